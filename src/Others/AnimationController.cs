/*
 * Turns points in a Player's animation into game actions on the serialized owner. GoToIdle
 * switches the owner to Idle. KickBall launches the Ball singleton with the owner's kick data and
 * may start the match. StartTackle steers the owner toward the ball and fires the animator
 * triggers.
 */
using Entities;
using Managers;
using States.Player;
using UnityEngine;
using Others.Enums;
using Tackle = Others.Enums.Tackle;

namespace Others
{
    public class AnimationController : MonoBehaviour
    {
        /// <summary>
        /// The inspector keeps this between 0.1 and 1. It is exposed through
        /// ShortPassAnimationKickPoint and not read in this file.
        /// </summary>
        [SerializeField]
        [Range(0.1f,1f)]
        float shortPassAnimationKickPoint;


        [SerializeField]
        Player owner;

        void Awake()
        {

        }


        public void GoToIdle()
        {
            this.owner.ChangeState<Idle>();
        }

        public void KickBall()
        {
            // First case it is before the kickoff, thus the game should be started
            if (Stadium.Instance.MatchStatus == MatchStatus.waitForGameOn)
            {
                // The receiver gets its own copy of the kick data before the ball is kicked and
                // before it enters ReceiveBall, so it works from the values the kick used.
                this.owner.BallKickData.receiver.BallKickData = new Player.KickData(owner.BallKickData);
                this.owner.BallKickData.receiver.ChangeState<ReceiveBall>();
                Ball.Instance.Kick(owner.BallKickData);
                // The status becomes on only after the kick, so this branch runs once per kickoff;
                // later kicks take the owner-check branch.
                Stadium.Instance.MatchStatus = MatchStatus.on;                
            } else if (Ball.Instance.Owner == this.owner) // Otherwise the game will continue to run
            {
                if (owner.Decision == Decision.pass) {
                    // Noise is applied before the receiver's copy is made, so the receiver expects
                    // the altered destination rather than the intended one.
                    owner.BallKickData.destination = Ball.Instance.AddNoiseToKick(Ball.Instance.Position, owner.BallKickData.destination, owner.accuracy);
                    owner.BallKickData.receiver.BallKickData = new Player.KickData(owner.BallKickData);
                    owner.BallKickData.receiver.ChangeState<ReceiveBall>();
                    Ball.Instance.Kick(owner.BallKickData);
                }
                else if (owner.Decision == Decision.shoot)
                {
                    // A shot copies the data to the receiver but neither adds noise nor switches
                    // the receiver to ReceiveBall.
                    owner.BallKickData.receiver.BallKickData = new Player.KickData(owner.BallKickData);
                    Ball.Instance.Kick(owner.BallKickData);
                }


            }
        }

        public void DecideNextStateFromTackle()
        {

        }

        public void StartTackle()
        {
            // With Tackle.none no steering or animation is started.
            if (owner.Tackle != Tackle.none)
            {
                if (owner.Tackle == Tackle.standingTackle)
                {
                    // The target is 1.5 units toward the ball. With the owner at (0,0,0) and the
                    // ball at (3,0,4), the direction is (0.6,0,0.8) and the target is (0.9,0,1.2).
                    // If the ball sits exactly on the owner, the direction is zero and the target
                    // is the owner's own position.
                    Vector3 standTackleTargetPosition = owner.Position + (Ball.Instance.Position - owner.Position).normalized * 1.5f;
                    owner.SteeringBehavioursController.MaxSpeed = GameManager.Instance.MatchParameters.playerMoveFastSpeed;
                    owner.SteeringBehavioursController.SteeringTarget = standTackleTargetPosition;
                    owner.SteeringBehavioursController.LookTarget = standTackleTargetPosition;
                    owner.SteeringBehavioursController.CanArrive = true;
                    owner.SteeringBehavioursController.ArriveWeight = 1f;
                    // The generic "tackle" trigger and the variant trigger are set together so the
                    // animator can enter the tackle and pick the stand or slide variant.
                    this.owner.animator.SetTrigger("tackle");
                    owner.animator.SetTrigger("standTackle");
                }
                else if (owner.Tackle == Tackle.slidingTackle)
                {
                    // The slide reaches twice as far as the stand tackle: for the same positions
                    // the target is (1.8,0,2.4).
                    Vector3 slideTackleTargetPosition = owner.Position + (Ball.Instance.Position - owner.Position).normalized * 3;
                    owner.SteeringBehavioursController.MaxSpeed = GameManager.Instance.MatchParameters.playerMoveFastSpeed;
                    owner.SteeringBehavioursController.SteeringTarget = slideTackleTargetPosition;
                    owner.SteeringBehavioursController.LookTarget = slideTackleTargetPosition;
                    owner.SteeringBehavioursController.CanArrive = true;
                    owner.SteeringBehavioursController.ArriveWeight = 1f;
                    this.owner.animator.SetTrigger("tackle");
                    owner.animator.SetTrigger("slidingTackle");
                }
            }

        }

        public float ShortPassAnimationKickPoint { get => shortPassAnimationKickPoint; set => shortPassAnimationKickPoint = value; }
    }
}
