/*
 * Holds a player in place while it faces the ball, and decides in CustomExecute which active state
 * to move to. Enter zeroes the velocity, stops steering and targets the player's own position;
 * PhysicsExecute keeps the look target on the ball. When play is on, a goalkeeper near enough to
 * its goal tends it. Otherwise, with its team in control, the closest player takes the ball if no
 * receiver is pending. Without control, the closest player chases unless the keeper holds the
 * ball. Any remaining player that is not at its target goes home. Exit resets the animator
 * parameter that CustomExecute sets.
 */
using UnityEngine;
using Entities;
using Others;
using Others.Enums;
using Managers;
using ByTheTale.StateMachine;

namespace States.Player
{
    using Stadium = Entities.Stadium;
    using GameManager = Managers.GameManager;

    public class Idle : State
    {
        /// <summary>
        /// A countdown that runs while this player would be a safe pass target; when it drops below
        /// zero it restarts at 0.3 seconds.
        /// </summary>
        float requestPassWaitTime;

        public Entities.Player owner { get { return (Entities.Player)machine; } }

        public override void Enter()
        {
            base.Enter();
            owner.SteeringBehavioursController.Velocity = Vector3.zero;
            owner.SteeringBehavioursController.StopAllSteeringBehaviours();
            owner.SteeringBehavioursController.SteeringTarget = owner.Position;
        }
        public override void CustomExecute()
        {
            base.CustomExecute();
            if (Stadium.Instance.MatchStatus == MatchStatus.on)
            {
                // Feeds the animator with Utilities.AngleDir of the look direction against the
                // steering direction around the up axis.
                owner.animator.SetFloat("direction", Utilities.AngleDir((owner.SteeringBehavioursController.LookTarget - owner.Position).normalized, (owner.SteeringBehavioursController.SteeringTarget - owner.Position).normalized, Vector3.up));
                if (owner.matchRole == Role.gk && owner.BallWithinTendGoalDistance())
                {
                    machine.ChangeState<TendGoal>();
                    return;
                }
                else
                {
                    if (owner.Team.InControl())
                    {
                        // The closest teammate takes the ball only when no receiver is pending and
                        // the keeper does not hold it, so a player waiting for a pass is not
                        // overtaken.
                        if (owner.Team.ReceivingPlayer == null && owner == owner.Team.ClosestPlayerToBall && !Stadium.Instance.KeeperHasBall)
                        {
                            machine.ChangeState<ControlBall>();
                            return;
                        }
                        else if (owner.IsAheadOfAttacker() || owner.CanScore())
                        {
                            // A player ahead of the attacker, or able to score, is considered for
                            // a pass only if the pass is safe from every opponent at the
                            // controller's kick force and the distance is longer than
                            // minPassDistance.
                            if (owner.Team.IsPassSafeFromAllOpponents(Ball.Instance.Position, owner.Position, owner.Team.ControllingPlayer, owner.Team.ControllingPlayer.power * GameManager.Instance.MatchParameters.ballKickForce))
                            {
                                if (Vector3.Distance(owner.Position, owner.Team.ControllingPlayer.Position) > GameManager.Instance.MatchParameters.minPassDistance)
                                {
                                    if (requestPassWaitTime > 0)
                                    {
                                        requestPassWaitTime -= Time.deltaTime;
                                    }
                                    if (requestPassWaitTime < 0)
                                    {
                                        requestPassWaitTime = 0.3f;
                                    }
                                }
                            }
                        }
                    }
                    else if(owner == owner.Team.ClosestPlayerToBall && !Stadium.Instance.KeeperHasBall)
                    {                        
                        machine.ChangeState<ChaseBall>();
                        return;
                    }
                    // Reached by every player that no branch above moved away, including teammates
                    // in the in-control branch.
                    if (!owner.AtTarget())
                    {
                        machine.ChangeState<ReturnToHomePosition>();
                        return;
                    }
                }

            }
        }

        public override void PhysicsExecute()
        {
            base.PhysicsExecute();
            owner.SteeringBehavioursController.LookTarget = Ball.Instance.Position;
        }

        public override void Exit()
        {
            base.Exit();
            // Zeroing direction keeps the next state from inheriting Idle's turning animation.
            owner.animator.SetFloat("direction", 0);
        }
    }
}
