using ByTheTale.StateMachine;
using Entities;
using Others.Enums;
using UnityEngine;

namespace States.Player
{
    using Stadium = Entities.Stadium;

    /// <summary>
    /// When someone on our team has the ball and I am not the closestplayerToball, then 
    /// I go and head towards the SupportSpot to support the person with the ball
    /// </summary>
    public class SupportControllingPlayer : State
    {
        private float requestPassWaitTime;
        private float waitTime;

        public Entities.Player owner
        {
            get { return (Entities.Player)machine; }
        }

        public override void Enter()
        {
            base.Enter();

            waitTime = 0.5f;
            // This value is set here but is not read anywhere in this class.
            requestPassWaitTime = 0.3f; /// This is to ensure the player doesn't spam calling for the ball
            owner.Team.SupportingPlayer = owner;
            owner.SteeringBehavioursController.CanArrive = true;
            owner.SteeringBehavioursController.ArriveWeight = 1.0f;
            owner.SteeringBehavioursController.CanSeperate = true;
            owner.SteeringBehavioursController.SeperationWeight = 1f;

            if (Stadium.Instance.Difficulty == Difficulty.easy)
            {
                owner.SteeringBehavioursController.MaxSpeed = Managers.GameManager.Instance.MatchParameters.playerMoveNormalSpeed;
            }
            else if (Stadium.Instance.Difficulty == Difficulty.normal)
            {
                if (UnityEngine.Random.value <= 0.5)
                {
                    owner.SteeringBehavioursController.MaxSpeed = Managers.GameManager.Instance.MatchParameters.playerMoveNormalSpeed;
                }
                else
                {
                    owner.SteeringBehavioursController.MaxSpeed = owner.SprintSpeed;
                }
            }
            else if (Stadium.Instance.Difficulty == Difficulty.hard)
            {
                owner.SteeringBehavioursController.MaxSpeed = owner.SprintSpeed;
            }

            owner.SteeringBehavioursController.SteeringTarget = owner.FindSupportSpotForAttackingPlayer();
            owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;

        }

        /// <summary>
        /// This method is called on every per frame tick of the current state
        /// </summary>
        public override void CustomExecute()
        {
            base.CustomExecute();

            if (Stadium.Instance.MatchStatus != MatchStatus.on || Stadium.Instance.KeeperHasBall)
            {
                machine.ChangeState<Idle>();
                return;
            }

            // This mirrors SupportChasingPlayer: the state is kept only while the team has the
            // ball and this player is still the named supporter.
            if (!owner.Team.InControl() || owner.Team.SupportingPlayer != owner)
            {
                machine.ChangeState<ReturnToHomePosition>();
                return;
            }

            if (waitTime < 0f)
            {
                waitTime = 0.5f;
                owner.SteeringBehavioursController.CanArrive = true;
                // A new support spot is picked every 0.5 seconds as the ball carrier moves.
                owner.SteeringBehavioursController.SteeringTarget = owner.FindSupportSpotForAttackingPlayer();
                owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;
                
            }
            else
            {
                if (owner.AtTarget())
                {
                    // Arrive is turned off at the spot so the player stays put and faces the ball
                    // until the next refresh.
                    owner.SteeringBehavioursController.CanArrive = false;
                    owner.SteeringBehavioursController.LookTarget = Entities.Ball.Instance.Position;
                    owner.SteeringBehavioursController.Velocity = Vector3.zero;
                }               
            }
        }

        /// <summary>
        /// This method is called on every physics tick of the current state
        /// </summary>
        public override void PhysicsExecute()
        {
            base.PhysicsExecute();
            waitTime -= Time.deltaTime;
        }

        /// <summary>
        /// This method is called on exiting this state
        /// </summary>
        public override void Exit()
        {
            base.Exit();
            owner.SteeringBehavioursController.StopAllSteeringBehaviours();           
        }
    }
}
