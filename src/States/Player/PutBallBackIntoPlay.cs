using ByTheTale.StateMachine;
using Entities;
using Managers;
using Others.Enums;
using UnityEngine;

namespace States.Player
{
    using Stadium = Entities.Stadium;
    using GameManager = Managers.GameManager;

    /*  Whenever a keeper starts a goal kick, they start the process towards putting the ball back into play
        This involves steering towards the ball, finding a player with whom to pass the ball to and kicking the ball
        A similar process is used when a throw in is being taken, the main differences being that the target to steer towards is 
        a the throw in position and the player who is taking the throw in has to execute the ball kicking 
        from behind their head as opposed to the keeper from on the ground
        */
    public class PutBallBackIntoPlay : State
    {
        // Helper status fields
        private bool canPutBallBackIntoPlay;
        /// <summary>
        /// Set once the steering target has been given, so the target and speed are only assigned
        /// on the first frame of each phase.
        /// </summary>
        private bool steering;
        private bool hasPassed;
        /// <summary>
        /// Seconds to hold the ball before a throw-in search starts; it counts down in Execute and
        /// never resets inside this state.
        /// </summary>
        private float waitTime;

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

            // Other states check KeeperHasBall to leave the ball alone, so it stays true for this
            // whole state and is cleared in Exit (or by a kick-off).
            Stadium.Instance.KeeperHasBall = true;
            steering = false;
            waitTime = 1f;
            hasPassed = false;

            // The owner takes control before the kick so that team mates switch to supporting
            // states rather than chasing the ball.
            owner.Team.SetInControl(owner);
            owner.SteeringBehavioursController.StopAllSteeringBehaviours();
            owner.SteeringBehavioursController.Velocity = Vector3.zero;
            canPutBallBackIntoPlay = false;

            if (owner.Team.IsUserControlled)
            {
                owner.arrow.gameObject.SetActive(true);
                owner.UserControlledIconRoot.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// This method is called on every per frame tick of the current state
        /// </summary>
        public override void Execute()
        {
            base.Execute();

            if (Stadium.Instance.MatchStatus == MatchStatus.goalKick)
            {
                if (!canPutBallBackIntoPlay)
                {
                    // A goal kick looks for an open team mate at least 30 units away, in any
                    // direction, ahead of any random receiver.
                    canPutBallBackIntoPlay = owner.CanPass(30f, owner.Team.Goal.transform.forward);
                }


                /// This is the part where we look for random players within the team to whom the keeper or player likely passes the ball
                /// taking a throw in
                Entities.Player playerPassedTo = null;

                // The variable is null just above, so this search runs on every goal kick frame.
                if (playerPassedTo == null)
                {
                    playerPassedTo = owner.FindRandomPlayer(30f, 60f);
                }

                // The random receiver is used only when CanPass failed, and canPutBallBackIntoPlay
                // set here stops the kick data being rebuilt each frame.
                if (playerPassedTo != null && !canPutBallBackIntoPlay)
                {
                    canPutBallBackIntoPlay = true;

                    owner.Decision = Decision.pass;
                    /// Start populating the BallKickData object, the player receiving the ball is already known 
                    /// as well as his location
                    owner.BallKickData = new Entities.Player.KickData();
                    owner.BallKickData.ballKickType = BallKickType.shortBall;
                    owner.BallKickData.destination = playerPassedTo.Position;
                    owner.BallKickData.receiver = playerPassedTo;

                    /// In case, the distance between the goal keeper and the receiving player is greater than the defined 
                    /// shortPassDistanceRange, then we have to play a long pass instead
                    if(Vector3.Distance(Entities.Ball.Instance.Position, playerPassedTo.Position) > GameManager.Instance.MatchParameters.shortPassDistanceRange)
                    {
                        owner.BallKickData.ballKickType = BallKickType.longBall;
                        owner.BallKickData.power = owner.power * GameManager.Instance.MatchParameters.ballKickForce;
                        owner.BallKickData.time = Vector3.Distance(Entities.Ball.Instance.Position, playerPassedTo.Position) / (GameManager.Instance.MatchParameters.longBallVelocityScaleFactor * GameManager.Instance.MatchParameters.ballArriveVelocity);                      
                    }
                }

                if (canPutBallBackIntoPlay)
                {
                    // The first frame only sets the arrive target on the ball. Later frames wait
                    // until the ball is within control distance before kicking.
                    if (!steering)
                    {
                        steering = true;
                        owner.SteeringBehavioursController.CanArrive = true;
                        owner.SteeringBehavioursController.ArriveWeight = 1.0f;
                        // The ball position is read once, so the keeper steers to where the ball
                        // was when steering began.
                        owner.SteeringBehavioursController.SteeringTarget = owner.SteeringBehavioursController.LookTarget = Entities.Ball.Instance.Position;

                        /// This is to smoothen things up by going normal speed as it makes the ball kick more "real", 
                        owner.SteeringBehavioursController.MaxSpeed = GameManager.Instance.MatchParameters.playerMoveNormalSpeed;
                    }
                    else
                    {
                        if (owner.BallWithinControlDistance())
                        {
                            machine.ChangeState<KickBall>();
                        }
                    }
                }
            }
            else
            {
                // The non goal kick branch first walks forward and stops, and only then, once
                // waitTime has run out, chooses a receiver.
                if (canPutBallBackIntoPlay)
                {
                    if (waitTime <= 0f)
                    {
                        /// First of all, we want to find players with CanPass within a range of 100f,
                        /// and not just a distance of 30f which is used for the goal kick
                        if(owner.CanPass(100f, owner.Team.Goal.transform.forward, true))
                        {
                            /// This is to prevent an infinite loop where PlayerPassed is still false even after 
                            /// passing the ball to a team mate
                            hasPassed = true;
                            machine.ChangeState<KickBall>();
                            return;
                        }
                        else
                        {                        
                            /// In case none of the players (team mates) is CanPass, we proceed to the random players
                            Entities.Player playerPassedTo = owner.FindRandomPlayer(20f, 60f);
                            // If neither search finds a receiver, the state stays and tries again
                            // on the next frame.
                            if (playerPassedTo != null)
                            {   
                                owner.Decision = Decision.pass;
                                owner.BallKickData = new Entities.Player.KickData();
                                owner.BallKickData.ballKickType = BallKickType.shortBall;
                                owner.BallKickData.destination = playerPassedTo.Position;
                                owner.BallKickData.receiver = playerPassedTo;

                                /// In case, the distance between the goal keeper and the receiving player is greater than the defined 
                                /// shortPassDistanceRange, then we have to play a long pass instead
                                if (Vector3.Distance(Entities.Ball.Instance.Position, playerPassedTo.Position) > GameManager.Instance.MatchParameters.shortPassDistanceRange)
                                {
                                    owner.BallKickData.ballKickType = BallKickType.longBall;
                                    owner.BallKickData.power = owner.power * GameManager.Instance.MatchParameters.ballKickForce;
                                    owner.BallKickData.time = Vector3.Distance(Entities.Ball.Instance.Position, playerPassedTo.Position) / (GameManager.Instance.MatchParameters.longBallVelocityScaleFactor * GameManager.Instance.MatchParameters.ballArriveVelocity);
                                }

                                machine.ChangeState<KickBall>();
                            }
                        }                     
                    }
                }
                else
                {
                    // The player walks 3 units out along the goal's forward axis, then faces the
                    // opponents' goal and stops before passing.
                    if (steering)
                    {
                        if (owner.AtTarget())
                        {
                            canPutBallBackIntoPlay = true;
                            owner.SteeringBehavioursController.LookTarget = owner.Team.Opponents.Goal.Position;
                            owner.SteeringBehavioursController.Velocity = Vector3.zero;
                            owner.SteeringBehavioursController.StopAllSteeringBehaviours();
                        }
                    }
                    else
                    {
                        steering = true;
                        owner.SteeringBehavioursController.MaxSpeed = GameManager.Instance.MatchParameters.playerMoveNormalSpeed;
                        owner.SteeringBehavioursController.SteeringTarget = owner.Position + owner.Team.Goal.transform.forward * 3.0f;
                        owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;
                        owner.SteeringBehavioursController.CanArrive = true;
                        owner.SteeringBehavioursController.ArriveWeight = 1.0f;
                    }
                }
            }

            if (waitTime > 0f)
            {
                waitTime -= Time.deltaTime;
            }
            // While walking out for a restart other than a goal kick, the ball is kept in front of
            // the player every frame so it moves with them.
            if(Stadium.Instance.MatchStatus != MatchStatus.goalKick)
            {
                if (steering)
                {
                    owner.PlaceBallInFrontOfPlayer();
                }
            }           
        }

        /// <summary>
        /// This method is called on exiting this state
        /// </summary>
        public override void Exit()
        {
            base.Exit();

            // The ball is made non-kinematic again on exit so physics moves it after the kick.
            Entities.Ball.Instance.RigidbodyComponent().isKinematic = false;

            Stadium.Instance.KeeperHasBall = false;

            if (owner.Team.IsUserControlled)
            {
                owner.arrow.gameObject.SetActive(false);
                owner.UserControlledIconRoot.gameObject.SetActive(false);
            }
        }
    }
}
