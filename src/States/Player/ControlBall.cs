/*
 * Keeps a player on the ball: it first closes in on a loose ball, then dribbles it toward the
 * opponents' goal and decides when to shoot or pass. Enter makes the player its team's controller,
 * clears the team's receiver, draws a random pass wait time and chooses between dribbling and
 * approaching. CustomExecute handles leaving the state and the computer's shot and pass decisions.
 * PhysicsExecute counts the wait time down, keeps the ball in front of the player and reads a
 * human's buttons, touch controls and stick. Every kick leaves for KickBall with Decision and
 * BallKickData set, and Exit lets physics move the ball again.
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

    public class ControlBall : State
    {
        public Entities.Player owner { get { return (Entities.Player)machine; } }

        /// <summary>
        /// On-screen objects found by name in Enter; the TouchDetection.touchStart of pass and
        /// shoot acts as a second Pass and Shoot button.
        /// </summary>
        GameObject pass, shoot, sprint;

        /// <summary>
        /// Computed once on entry and handed to the computer's CanPass calls as the restriction
        /// flag.
        /// </summary>
        bool canOnlyPassToPlayerInfrontOfMe;
        /// <summary>
        /// False while the player is still closing in on the ball. It becomes true once the ball is
        /// within control distance, and then switches the logic from approaching to dribbling.
        /// </summary>
        bool inControlOfBall;
        /// <summary>
        /// Seconds before a threatened computer player may pass. It is drawn on entry, counted down
        /// in PhysicsExecute and redrawn shorter after a failed pass attempt.
        /// </summary>
        float canPassWaitTime;
        Vector3 destination;

        public override void Enter()
        {
            pass = GameObject.Find("Pass");
            shoot = GameObject.Find("Shoot");
            sprint = GameObject.Find("Sprint");
            base.Enter();
            // The distance check happens before the team is marked in control, so entering with
            // the ball far away starts in the approaching branch.
            inControlOfBall = owner.BallWithinControlDistance();
            owner.Team.SetInControl(owner);
            // Clearing the receiver matters because Idle only lets the closest teammate take over
            // when ReceivingPlayer is null.
            owner.Team.ReceivingPlayer = null;
            // The first wait is a float drawn from the configured range, both ends inclusive.
            canPassWaitTime = Random.Range(GameManager.Instance.MatchParameters.canPassWaitTimeRange.min, GameManager.Instance.MatchParameters.canPassWaitTimeRange.max);
            owner.SteeringBehavioursController.CanSeek = true;
            owner.SteeringBehavioursController.SeekWeight = 1;
            // When dribbling, the player owns the ball and its rigidbody is kinematic, so
            // PlaceBallInFrontOfPlayer, not physics, positions it.
            if (inControlOfBall)
            {
                Ball.Instance.Owner = owner;
                Ball.Instance.RigidbodyComponent().isKinematic = true;
                // Accuracy works as a probability: with accuracy 0.8, collision avoidance is
                // switched on for about 80% of possessions, decided once per possession.
                if (Random.value <= owner.accuracy)
                {
                    owner.SteeringBehavioursController.CanAvoidCollisions = true;
                    owner.SteeringBehavioursController.AvoidCollisionsWeight = 1;                    
                }
                owner.SteeringBehavioursController.SteeringTarget = owner.Team.Opponents.Goal.Position;
                
            }
            else
            {
                owner.SteeringBehavioursController.SteeringTarget = Ball.Instance.Position;
                owner.SteeringBehavioursController.LookTarget = Ball.Instance.Position;
            }
            // Speed is set after the steering choice, whichever branch was taken.
            owner.DetermineMoveSpeed();
            canOnlyPassToPlayerInfrontOfMe = owner.DetermineIfIcanPassToPlayerInfronOfMe();
            if (owner.Team.IsUserControlled)
            {
                owner.arrow.gameObject.SetActive(true);
                owner.UserControlledIconRoot.gameObject.SetActive(true);
            }
               
        }        

        public override void CustomExecute()
        {
            base.CustomExecute();            
            if (Stadium.Instance.KeeperHasBall)
            {
                machine.ChangeState<Idle>();
                return;
            }
            // When play stops, the ball is handed the player's current velocity before the player
            // goes Idle.
            if (Stadium.Instance.MatchStatus != MatchStatus.on)
            {
                Ball.Instance.RigidbodyComponent().isKinematic = true;
                Ball.Instance.RigidbodyComponent().velocity = owner.SteeringBehavioursController.Velocity;
                machine.ChangeState<Idle>();
                return;
            }
            owner.FindSupportingPlayerForAttack();
            // Leaves as soon as the team loses control or another teammate becomes the controlling
            // player.
            if (!owner.Team.InControl() || owner.Team.ControllingPlayer != owner)
            {
                machine.ChangeState<Idle>();
                return;
            }
            if (inControlOfBall)
            {
                // A goalkeeper who gets the ball here restarts play through PutBallBackIntoPlay
                // instead of dribbling.
                if(owner.matchRole == Role.gk)
                {
                    machine.ChangeState<PutBallBackIntoPlay>();
                    return;
                }
                if (!owner.Team.IsUserControlled)
                {
                    // The computer shoots when CanScore succeeds. Otherwise it may still shoot
                    // with probability randomShotProbability, and FindRandomShot runs only when
                    // that draw passes, because of short-circuit evaluation.
                    if (owner.CanScore() || (Random.value <= GameManager.Instance.MatchParameters.randomShotProbability && owner.FindRandomShot()))
                    {
                        owner.Decision = Decision.shoot;
                        owner.BallKickData.ballKickType = BallKickType.shortBall;
                        machine.ChangeState<KickBall>();
                        return;
                    }
                    else
                    {
                        bool isThreatened = owner.IsThreatened();
                        // A pass is tried only when the wait has run out and the player is under
                        // threat, so an unthreatened player keeps dribbling.
                        if (canPassWaitTime <= 0 && isThreatened)
                        {
                            if (owner.CanPass(GameManager.Instance.MatchParameters.minPassDistance, owner.transform.forward, canOnlyPassToPlayerInfrontOfMe))
                            {
                                owner.Decision = Decision.pass;
                                machine.ChangeState<KickBall>();
                                return;
                            }
                            else
                            {
                                // With no pass available, the player recalculates its speed and
                                // waits again, this time for a random time between 0 and a third
                                // of the maximum. For example, a maximum of 1.5 gives at most 0.5
                                // seconds.
                                owner.DetermineMoveSpeed();
                                canPassWaitTime = Random.Range(0, GameManager.Instance.MatchParameters.canPassWaitTimeRange.max / 3);
                            }
                        }
                    }
                }
            }
            else
            {
                // While still approaching, a player who is no longer closest gives up to Idle.
                if(owner != owner.Team.ClosestPlayerToBall)
                {
                    machine.ChangeState<Idle>();
                    return;
                }
                owner.SteeringBehavioursController.SteeringTarget = Ball.Instance.Position;
                owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;
                // Reaching control distance sets up dribbling exactly as the dribbling branch of
                // Enter does.
                if (owner.BallWithinControlDistance())
                {
                    inControlOfBall = true;
                    Ball.Instance.Owner = owner;
                    Ball.Instance.RigidbodyComponent().isKinematic = true;
                    if (Random.value <= owner.accuracy)
                    {
                        owner.SteeringBehavioursController.CanAvoidCollisions = true;
                        owner.SteeringBehavioursController.AvoidCollisionsWeight = 1;                        
                    }
                    owner.SteeringBehavioursController.SteeringTarget = owner.Team.Opponents.Goal.Position;                    
                }                
            }            
        }

        public override void PhysicsExecute()
        {
            base.PhysicsExecute();
            // The countdown stops once it reaches zero or below, and the computer's pass check
            // treats anything at or below zero as expired.
            if (canPassWaitTime > 0)
            {
                canPassWaitTime -= Time.deltaTime;
            }
            if (inControlOfBall)
            {
                // The dribbler faces along its own velocity, and the ball is then placed in front
                // of it.
                owner.SteeringBehavioursController.LookTarget = owner.Position + owner.SteeringBehavioursController.Velocity;
                owner.PlaceBallInFrontOfPlayer();
                if (owner.Team.IsUserControlled)
                {
                    // The stick is mapped the same way as in ChaseBall: vertical negated onto x,
                    // horizontal onto z.
                    float vertical = InputController.GetAxis(owner.Team.ControllingDevice, owner.Team.DeviceID, "Vertical") * -1;
                    float horizontal = InputController.GetAxis(owner.Team.ControllingDevice, owner.Team.DeviceID, "Horizontal");
                    if (InputController.GetButtonDown(owner.Team.ControllingDevice, owner.Team.DeviceID, "Shoot/Tackle") || shoot.GetComponent<TouchDetection>().touchStart)
                    {
                        owner.Decision = Decision.shoot;
                        // Decision is set to shoot before the check, so both branches below kick
                        // as a shot.
                        if (owner.CanScore() || (Random.value <= GameManager.Instance.MatchParameters.randomShotProbability && owner.FindRandomShot()))
                        {                            
                            owner.BallKickData.ballKickType = BallKickType.shortBall;                            
                            machine.ChangeState<KickBall>();
                        }
                        else
                        {
                            // Without a good shot, the human still shoots at the opponents' goal
                            // position. Power comes from FindPower with the arrival velocity
                            // scaled by shotArriveVelocityMultiplier, and the opposing goalkeeper,
                            // found by role, is named as receiver so that KickBall sends it to
                            // InterceptBall.
                            Entities.Player.KickData kd = new Entities.Player.KickData
                            {
                                ballKickType = BallKickType.shortBall,
                                destination = owner.Team.Opponents.Goal.Position                                
                            };
                            kd.power = Ball.Instance.FindPower(Ball.Instance.Position, kd.destination, GameManager.Instance.MatchParameters.ballArriveVelocity * GameManager.Instance.MatchParameters.shotArriveVelocityMultiplier, owner.power * GameManager.Instance.MatchParameters.ballKickForce);
                            kd.receiver = owner.Team.Opponents.Players.Find(y => y.matchRole == Role.gk);
                            owner.BallKickData = kd;
                            machine.ChangeState<KickBall>();
                        }
                        return;
                    }
                    if (InputController.GetButtonDown(owner.Team.ControllingDevice, owner.Team.DeviceID, "Pass/Press")
                        || pass.GetComponent<TouchDetection>().touchStart)
                    {
                        // The pass direction is the stick direction, or the player's facing when
                        // the stick is centred. If CanPass finds no one, the ball is kicked into
                        // space: the destination is one unit ahead in that direction, the power is
                        // clamped between 0 and the player's kick force, and there is no receiver,
                        // so KickBall sends nobody to ReceiveBall.
                        if (!owner.CanPass(GameManager.Instance.MatchParameters.minPassDistance, vertical == 0 && horizontal == 0 ? owner.transform.forward : new Vector3(vertical, 0, horizontal), true))
                        {
                            owner.BallKickData.ballKickType = BallKickType.shortBall;                            
                            owner.BallKickData.destination = owner.Position + (vertical == 0 && horizontal == 0 ? owner.transform.forward : new Vector3(vertical, 0, horizontal).normalized);
                            owner.BallKickData.power = Mathf.Clamp( Ball.Instance.FindPower(Ball.Instance.Position, owner.BallKickData.destination, GameManager.Instance.MatchParameters.ballArriveVelocity),0, owner.power * GameManager.Instance.MatchParameters.ballKickForce );
                            owner.BallKickData.receiver = null;                            
                        }                        
                        owner.Decision = Decision.pass;
                        machine.ChangeState<KickBall>();
                        return;
                    }
                    if (vertical != 0 || horizontal != 0)
                    {
                        if (!owner.SteeringBehavioursController.CanSeek)
                        {
                            owner.SteeringBehavioursController.CanSeek = true;
                            owner.SteeringBehavioursController.SeekWeight = 1;
                        }
                        // The arrow turns from the player's rotation toward the stick direction by
                        // a fraction of Time.deltaTime each call, not all the way at once.
                        owner.arrow.transform.rotation = Quaternion.Slerp(owner.transform.rotation, Quaternion.LookRotation(new Vector3(vertical, 0, horizontal), Vector3.up), Time.deltaTime);
                        owner.SteeringBehavioursController.SteeringTarget = owner.Position + new Vector3(vertical, 0, horizontal) * GameManager.Instance.MatchParameters.playerContainDistance;
                        owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;
                        owner.SteeringBehavioursController.MaxSpeed = owner.SprintSpeed;
                    }
                    else if (vertical == 0 && horizontal == 0)
                    {
                        // With the stick centred, steering is stopped only while a behaviour is
                        // still active, so this reset happens once rather than on every call.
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
            // The ball must be non-kinematic again so that the kick, or the velocity set when play
            // stopped, can move it under physics.
            Ball.Instance.RigidbodyComponent().isKinematic = false;
            owner.SteeringBehavioursController.StopAllSteeringBehaviours();
            if (owner.Team.IsUserControlled)
            {
                owner.arrow.gameObject.SetActive(false);
                owner.UserControlledIconRoot.gameObject.SetActive(false);
            }            
        }
    }
}
