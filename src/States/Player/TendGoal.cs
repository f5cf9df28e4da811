using ByTheTale.StateMachine;
using Entities;
using Managers;
using Others.Enums;
using UnityEngine;

namespace States.Player
{
    using Stadium = Entities.Stadium;
    using GameManager = Managers.GameManager;

    /// <summary>
    /// The goalkeeper player basically tends his goal
    /// </summary>
    public class TendGoal : State
    {
        public Entities.Player owner
        {
            get { return (Entities.Player)machine; }
        }

        public override void Enter()
        {
            base.Enter();
            owner.animator.SetBool("alert", true);
            owner.SteeringBehavioursController.StopAllSteeringBehaviours();
            owner.SteeringBehavioursController.MaxSpeed = GameManager.Instance.MatchParameters.keeperTendGoalSpeed;
            owner.SteeringBehavioursController.CanArrive = true;
            owner.SteeringBehavioursController.ArriveWeight = 1.0f;
        }

        /// <summary>
        /// This method is called on every per frame tick of the current state
        /// </summary>
        public override void Execute()
        {
            base.Execute();

            // The keeper faces the ball every frame, whatever the steering target is.
            owner.SteeringBehavioursController.LookTarget = Entities.Ball.Instance.Position;

            // The direction float tells the animator which side to shuffle toward, given the angle
            // between facing the ball and moving to the target.
            owner.animator.SetFloat("direction", Others.Utilities.AngleDir((owner.SteeringBehavioursController.LookTarget - owner.Position).normalized, (owner.SteeringBehavioursController.SteeringTarget - owner.Position).normalized, Vector3.up));
            // check if within range of the position near the goal
            /// Also, if the ball is heading towards my path, I should come out and chase it down
            if (owner.BallWithinRangeForKeeperToChaseDown()
                && Stadium.Instance.MatchStatus == MatchStatus.on
                && Vector3.SqrMagnitude(owner.Position - Entities.Ball.Instance.Position) <= Vector3.SqrMagnitude(owner.Team.ClosestPlayerToBall.Position - Entities.Ball.Instance.Position)
                && !owner.Team.InControl())
            {
                machine.ChangeState<ChaseBall>();
                return;
            }
            
            // if the ball is in front of my goal, I position myself between the ball and the goal
            if (Vector3.Dot(owner.Team.Goal.transform.forward, (Entities.Ball.Instance.Position - owner.Team.Goal.Position).normalized) > 0f)
            {
                if (Vector3.Dot(owner.Team.Goal.transform.forward, (Entities.Ball.Instance.Position - owner.Team.Goal.Position).normalized) > 0f)
                {
                        Vector3 target = owner.GetRearInterPoseTarget();
                        // The target sits keeperInterposeDist from the rear interpose point toward
                        // the ball: with the point at the origin, the ball at (10,0,0) and a
                        // distance of 2, it is (2,0,0).
                        owner.SteeringBehavioursController.SteeringTarget = target + (Entities.Ball.Instance.Position - target).normalized * GameManager.Instance.MatchParameters.keeperInterposeDist;
                        owner.SteeringBehavioursController.CanArrive = true;
                        owner.SteeringBehavioursController.ArriveWeight = 1.0f;
                }
            }

            // At the target the keeper stops, and the next frame sets arrive again if the ball has
            // moved.
            if (owner.AtTarget())
            {
                owner.SteeringBehavioursController.Velocity = Vector3.zero;
                owner.SteeringBehavioursController.StopAllSteeringBehaviours();
            }
        }

        /// <summary>
        /// This method is called on exiting this state
        /// </summary>
        public override void Exit()
        {
            base.Exit();
            owner.animator.SetBool("alert", false);
            owner.animator.SetFloat("direction", 0f);
            owner.SteeringBehavioursController.CanArrive = false;
            owner.SteeringBehavioursController.ArriveWeight = 0f;
        }
    }
}
