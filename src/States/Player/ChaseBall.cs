/*
 * Drives a player toward the ball until it can win it, tackle for it or pass the job to another
 * state. Enter sets up steering: a user-controlled player starts still and waits for input, while
 * a computer player seeks or pursues the ball according to the stadium's difficulty. CustomExecute
 * checks the match status, the goalkeeper rules and whether this player is still the one closest
 * to the ball. From there it switches to Idle, TendGoal, PutBallBackIntoPlay, ControlBall or
 * Tackle. Execute turns a human's button and stick input into steering targets, and Exit hides the
 * user markers and stops all steering.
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

    public class ChaseBall : State
    {
        /// <summary>
        /// The state machine running this state is the player itself, so this cast gives access to
        /// that player's team, steering controller and helpers.
        /// </summary>
        public Entities.Player owner { get { return (Entities.Player)machine; } }

        public override void Enter()
        {
            base.Enter();
            if (owner.Team.IsUserControlled)
            {
                // Shows the arrow and icon on the chasing player; Exit hides them again.
                owner.arrow.gameObject.SetActive(true);
                owner.UserControlledIconRoot.gameObject.SetActive(true);
                // The human's chaser starts with no active behaviour, its target on itself and its
                // look target one unit straight ahead, so it stands still until Execute reads
                // input.
                owner.SteeringBehavioursController.StopAllSteeringBehaviours();
                owner.SteeringBehavioursController.SteeringTarget = owner.Position;
                owner.SteeringBehavioursController.LookTarget = owner.Position + owner.transform.forward;
            }
            else
            {
                // The computer aims at the ball's position at entry; CustomExecute refreshes this
                // target afterwards.
                owner.SteeringBehavioursController.SteeringTarget = Ball.Instance.Position;
                owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;
                // Easy only seeks, hard only pursues, and normal picks one of the two with even
                // odds, since Random.value lies in [0, 1]. A difficulty matching none of these
                // three enables neither behaviour.
                if (Stadium.Instance.Difficulty == Difficulty.easy)
                {
                    owner.SteeringBehavioursController.CanSeek = true;
                    owner.SteeringBehavioursController.SeekWeight = 1;
                }
                else if (Stadium.Instance.Difficulty == Difficulty.normal)
                {
                    if (Random.value <= .5f)
                    {
                        owner.SteeringBehavioursController.CanSeek = true;
                        owner.SteeringBehavioursController.SeekWeight = 1;
                    }
                    else
                    {
                        owner.SteeringBehavioursController.CanPursuit = true;
                        owner.SteeringBehavioursController.PursuitWeight = 1;
                    }
                }
                else if (Stadium.Instance.Difficulty == Difficulty.hard)
                {
                    owner.SteeringBehavioursController.CanPursuit = true;
                    owner.SteeringBehavioursController.PursuitWeight = 1;
                }
                // Only the computer's chaser gets its speed here; the human's MaxSpeed is set in
                // Execute.
                owner.DetermineMoveSpeed();
            }
        }

        public override void CustomExecute()
        {
            base.CustomExecute();
            // Chasing stops once play is not on or the keeper holds the ball.
            if (Stadium.Instance.MatchStatus != MatchStatus.on || Stadium.Instance.KeeperHasBall)
            {
                machine.ChangeState<Idle>();
                return;
            }
            owner.FindSupportingPlayerForChasingPlayer();
            // The velocity to pursue is the velocity of the opponent holding the ball, or the
            // ball's own rigidbody velocity when nobody on that side controls it.
            if (owner.Team.Opponents.InControl())
            {
                owner.SteeringBehavioursController.TargetVelocity = owner.Team.Opponents.ControllingPlayer.SteeringBehavioursController.Velocity;
            }
            else
            {
                owner.SteeringBehavioursController.TargetVelocity = Ball.Instance.RigidbodyComponent().velocity;
            }
            owner.SteeringBehavioursController.SteeringTarget = Ball.Instance.Position;
            if (owner.matchRole == Role.gk)
            {
                owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;
                // The keeper gives up the chase only when a teammate is nearer the ball and its
                // team holds it. Squared distances compare the same as real ones without a square
                // root: keeper 10 away (100) and teammate 4 away (16) gives 100 > 16.
                if (Vector3.SqrMagnitude(owner.Position - Ball.Instance.Position) > Vector3.SqrMagnitude(owner.Team.ClosestPlayerToBall.Position - Ball.Instance.Position) && owner.Team.InControl())
                {
                    machine.ChangeState<TendGoal>();
                    return;
                }
                // A ball in front and within keeper range is claimed. Setting KeeperHasBall sends
                // the other states in this file and ControlBall to Idle, and the kinematic
                // rigidbody stops physics moving the ball.
                if ((owner.PositionInFrontOfPlayer(Ball.Instance.Position) && owner.BallWithinKeeperRange()))
                {
                    Stadium.Instance.KeeperHasBall = true;
                    Ball.Instance.RigidbodyComponent().isKinematic = true;
                    Ball.Instance.Trap();
                    machine.ChangeState<PutBallBackIntoPlay>();
                }
            }
            else
            {
                // The human's look target stays as Execute sets it; only the computer turns to
                // face the ball.
                if (!owner.Team.IsUserControlled)
                {
                    owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;
                }
                // Only the team's closest player keeps chasing; any other chaser drops to Idle.
                if (owner != owner.Team.ClosestPlayerToBall)
                {
                    machine.ChangeState<Idle>();
                    return;
                }
                if (owner.Team.InControl())
                {
                    machine.ChangeState<ControlBall>();
                    return;
                }
                // With the ball in front and within tackle range, a free ball is taken with
                // ControlBall and a ball held by an opponent is contested with Tackle.
                if (owner.PositionInFrontOfPlayer(Ball.Instance.Position) && owner.BallWithinTackleDistance())
                {
                    if (owner.Team.Opponents.ControllingPlayer == null)
                    {
                        machine.ChangeState<ControlBall>();
                    }
                    else
                    {
                        machine.ChangeState<Tackle>();
                    }
                }
            }
        }

        public override void Execute()
        {
            base.Execute();
            if (owner.Team.IsUserControlled)
            {
                // Holding Pass/Press makes the player sprint after the ball with pursuit. The flag
                // check turns pursuit on only once instead of on every call.
                if (InputController.GetButton(owner.Team.ControllingDevice, owner.Team.DeviceID, "Pass/Press"))
                {
                    if (!owner.SteeringBehavioursController.CanPursuit)
                    {
                        owner.SteeringBehavioursController.CanPursuit = true;
                        owner.SteeringBehavioursController.PursuitWeight = 1;
                    }
                    owner.SteeringBehavioursController.SteeringTarget = Ball.Instance.Position;
                    owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;
                    owner.SteeringBehavioursController.MaxSpeed = owner.SprintSpeed;
                }
                else
                {
                    // The vertical axis is negated and mapped to world x, and the horizontal axis
                    // to world z. For example, vertical 0 and horizontal 1 gives a target
                    // playerContainDistance units along +z from the player.
                    float vertical = InputController.GetAxis(owner.Team.ControllingDevice, owner.Team.DeviceID, "Vertical") * -1f;
                    float horizontal = InputController.GetAxis(owner.Team.ControllingDevice, owner.Team.DeviceID, "Horizontal");
                    if (vertical != 0 || horizontal != 0)
                    {
                        if (!owner.SteeringBehavioursController.CanSeek)
                        {
                            owner.SteeringBehavioursController.CanSeek = true;
                            owner.SteeringBehavioursController.SeekWeight = 1;
                        }
                        owner.SteeringBehavioursController.SteeringTarget = owner.Position + new Vector3(vertical, 0, horizontal) * GameManager.Instance.MatchParameters.playerContainDistance;
                        owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;
                        owner.SteeringBehavioursController.MaxSpeed = owner.SprintSpeed;
                    }
                    else if(vertical == 0 && horizontal == 0)
                    {
                        // With the stick centred, the player's target is reset and steering is
                        // stopped only if a behaviour is still active, so this runs once after
                        // movement ends rather than on every call.
                        if (owner.SteeringBehavioursController.CanSeek || owner.SteeringBehavioursController.CanPursuit)
                        {
                            owner.SteeringBehavioursController.SteeringTarget = owner.Position;
                            owner.SteeringBehavioursController.LookTarget = owner.Position + owner.transform.forward;
                            owner.SteeringBehavioursController.StopAllSteeringBehaviours();
                        }                        
                    }
                }
            }
        }

        public override void Exit()
        {
            base.Exit();
            if (owner.Team.IsUserControlled)
            {
                owner.arrow.gameObject.SetActive(false);
                owner.UserControlledIconRoot.gameObject.SetActive(false);
            }
            // Steering is stopped for both human and computer teams, so the next state starts
            // without leftover behaviours.
            owner.SteeringBehavioursController.StopAllSteeringBehaviours();
        }
    }
}
