using ByTheTale.StateMachine;
using Entities;
using Managers;
using Others.Enums;
using UnityEngine;

namespace States.Player
{
    using Stadium = Entities.Stadium;

    /// <summary>
    /// Player state to return to homebase
    /// </summary>
    public class ReturnToHomePosition : State
    {
        public Entities.Player owner
        {
            get { return (Entities.Player)machine; }
        }

        /// <summary>
        /// Used to initialize stuff on state entering the stack
        /// </summary>
        public override void Enter()
        {
            base.Enter();

            owner.SteeringBehavioursController.CanArrive = true;
            owner.SteeringBehavioursController.ArriveWeight = 1f;

            owner.SteeringBehavioursController.CanSeperate = true;
            owner.SteeringBehavioursController.SeperationWeight = 1f;
            owner.SteeringBehavioursController.MaxSpeed = owner.SprintSpeed;
        }

        /// <summary>
        /// This method is called on every per frame tick of the current state
        /// </summary>
        public override void CustomExecute()
        {
            base.CustomExecute();

            // The home target is set again every frame so the player keeps steering home while
            // play is live.
            if (Stadium.Instance.MatchStatus == MatchStatus.on)
            {
                owner.SteeringBehavioursController.SteeringTarget = owner.HomePosition;
                owner.SteeringBehavioursController.LookTarget = owner.HomePosition;

                /// Someone on our team controls the ball and I will go and support 
                if (owner.Team.InControl())
                {
                    // With the team in possession, the player chases only if no one is receiving a
                    // pass. A goalkeeper never leaves for the ball from this state.
                    if (owner.Team.ReceivingPlayer == null && owner == owner.Team.ClosestPlayerToBall && !Stadium.Instance.KeeperHasBall && owner.matchRole != Role.gk)
                    {
                        machine.ChangeState<ChaseBall>();
                        return;
                    }
                }
                else
                {
                    if (owner == owner.Team.ClosestPlayerToBall && !Stadium.Instance.KeeperHasBall && owner.matchRole != Role.gk)
                    {
                        machine.ChangeState<ChaseBall>();
                        return;
                    }
                }
            }
            else
            {
                // With play stopped, the player goes idle. No return follows, so the AtTarget
                // check below can still ask for Idle in the same frame.
                machine.ChangeState<Idle>();
            }

            if (owner.AtTarget())
            {
                machine.ChangeState<Idle>();
            }
        }

        /// <summary>
        /// Use to reset stuff that was fiddled with in this state on exit to default nonplayer values
        /// </summary>
        public override void Exit()
        {
            base.Exit();
            owner.SteeringBehavioursController.StopAllSteeringBehaviours();
        }
    }
}
