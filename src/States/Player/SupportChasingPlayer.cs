using ByTheTale.StateMachine;
using Entities;
using Managers;
using Others.Enums;
using UnityEngine;

namespace States.Player
{
    using Stadium = Entities.Stadium;

    /// <summary>
    /// When an opposition player has the ball and a team mate is chasing it down,
    /// I head towards a support spot for the chasing player
    /// </summary>
    public class SupportChasingPlayer : State
    {
        private float waitTime;

        public Entities.Player owner
        {
            get { return (Entities.Player)machine; }
        }

        public override void Enter()
        {
            base.Enter();

            // The support spot is recomputed every 0.5 seconds, timed by the physics tick instead
            // of every frame.
            waitTime = 0.5f;
            // Only one supporter per team: a player who loses this slot returns home on the next
            // tick.
            owner.Team.SupportingPlayer = owner;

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

            owner.SteeringBehavioursController.ArriveWeight = 1.0f;
            owner.SteeringBehavioursController.CanArrive = true;
            owner.SteeringBehavioursController.SteeringTarget = owner.FindSupportSpotForChasingPlayer();
            owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;
        }

        /// <summary>
        /// This method is called on every per frame tick of the current state(Like update())
        /// </summary>
        public override void CustomExecute()
        {
            base.CustomExecute();

            if (Stadium.Instance.MatchStatus != MatchStatus.on || Stadium.Instance.KeeperHasBall)
            {
                machine.ChangeState<Idle>();
                return;
            }

            // This state is only for defending, so if the team wins the ball the player drops back
            // home.
            if (owner.Team.InControl() || owner.Team.SupportingPlayer != owner)
            {
                machine.ChangeState<ReturnToHomePosition>();
                return;
            }

            /// In case i am the player closest to the ball, then I should be chasing the ball down
            if (owner == owner.Team.ClosestPlayerToBall && !Stadium.Instance.KeeperHasBall)
            {
                machine.ChangeState<ChaseBall>();
                return;
            }

            if (waitTime < 0f)
            {
                waitTime = 0.5f;
                owner.SteeringBehavioursController.ArriveWeight = 1.0f;
                owner.SteeringBehavioursController.CanArrive = true;
                owner.SteeringBehavioursController.SteeringTarget = owner.FindSupportSpotForChasingPlayer();
                owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;
              
            }
            else
            {
                if (owner.AtTarget())
                {
                    // At the spot the player stops moving and turns to watch the ball until the
                    // next refresh sets arrive again.
                    owner.SteeringBehavioursController.ArriveWeight = 0f;
                    owner.SteeringBehavioursController.CanArrive = false;
                    owner.SteeringBehavioursController.LookTarget = Entities.Ball.Instance.Position;
                    owner.SteeringBehavioursController.Velocity = Vector3.zero;
                }
            }        
        }

        /// <summary>
        /// This method is called on every physics tick of the current state(Like FixedUpdate())
        /// </summary>
        public override void PhysicsExecute()
        {
            base.PhysicsExecute();
            // The timer counts in PhysicsExecute, so Time.deltaTime gives the fixed step there and
            // the refresh keeps pace with physics time.
            waitTime -= Time.deltaTime;
        }

        /// <summary>
        /// This method is called on exiting this state
        /// </summary>
        public override void Exit()
        {
            base.Exit();
            owner.SteeringBehavioursController.ArriveWeight = 0f;
            owner.SteeringBehavioursController.CanArrive = false;
        }
    }
}
