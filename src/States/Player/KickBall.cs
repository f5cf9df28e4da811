/*
 * Carries out the pass or shot chosen before entry, using the player's Decision and BallKickData.
 * At kick-off it looks for a receiver and kicks at once, starting the match. Otherwise Enter halts
 * the player and turns it toward the destination, Execute keeps the ball in front until it is
 * released, and CustomExecute kicks once the destination lies in front. For a pass with a
 * receiver, that receiver gets its own KickData built from the kicker's and enters ReceiveBall;
 * for a shot with a receiver, the receiver enters InterceptBall. The kicker then goes to Idle.
 */
using Others.Enums;
using Entities;
using Others;
using Managers;
using ByTheTale.StateMachine;

namespace States.Player
{
    using Stadium = Entities.Stadium;
    using GameManager = Managers.GameManager;

    public class KickBall : State
    {
        /// <summary>
        /// False until the kick, so Execute keeps placing the ball in front of the player only
        /// while it is still held.
        /// </summary>
        bool hasReleasedBall;
        bool hasKickedTheBall;

        public Entities.Player owner { get { return (Entities.Player)machine; } }

        public override void Enter()
        {
            base.Enter();            
            hasKickedTheBall = false;
            // Kick-off starts play with a pass ahead, else in any direction. Without a receiver
            // CustomExecute tries again on the next tick.
            if (Stadium.Instance.MatchStatus == MatchStatus.waitForGameOn)
            {
                // The second CanPass call runs only if the first, restricted to forward, finds no
                // one.
                if (owner.CanPass(GameManager.Instance.MatchParameters.minPassDistance, owner.transform.forward, true)
                    || owner.CanPass(GameManager.Instance.MatchParameters.minPassDistance, owner.transform.forward))
                {
                    SoundManager.Instance.PlayBallKickAC();
                    hasReleasedBall = true;
                    Ball.Instance.Owner = owner;                        
                    owner.BallKickData.receiver.BallKickData = new Entities.Player.KickData(owner.BallKickData);
                    owner.BallKickData.receiver.ChangeState<ReceiveBall>();
                    Ball.Instance.Kick(owner.BallKickData);
                    // Play is set to on before the kicker goes Idle, because Idle does nothing
                    // while the match is not on.
                    Stadium.Instance.MatchStatus = MatchStatus.on;
                    machine.ChangeState<Idle>();
                }
            }
            else
            {
                // The player stops and is marked as the controller so that it can turn in place
                // toward the destination.
                owner.SteeringBehavioursController.StopAllSteeringBehaviours();
                owner.SteeringBehavioursController.Velocity = UnityEngine.Vector3.zero;
                owner.Team.SetInControl(owner);
                hasReleasedBall = false;
                owner.SteeringBehavioursController.LookTarget = owner.BallKickData.destination;
                if (owner.Team.IsUserControlled)
                {
                    owner.arrow.gameObject.SetActive(true);
                    owner.UserControlledIconRoot.gameObject.SetActive(true);
                }
            }            
        }        

        public override void CustomExecute()
        {
            base.CustomExecute();
            if (Stadium.Instance.MatchStatus == MatchStatus.waitForGameOn)
            {
                // During kick-off, Enter is rerun on every call until a receiver is found.
                Enter();
                return;
            }
            if (Stadium.Instance.KeeperHasBall)
            {
                machine.ChangeState<Idle>();
                return;
            }
            // The kick waits until the player has turned enough for the destination to lie in
            // front of it.
            if (owner.PositionInFrontOfPlayer(owner.BallKickData.destination))
            {                
                hasReleasedBall = true;
                SoundManager.Instance.PlayBallKickAC();
                if (owner.Decision == Decision.pass)
                {
                    // Noise scaled by accuracy is added before the data is copied, so the receiver
                    // heads for the noisy destination the ball will actually take.
                    owner.BallKickData.destination = Ball.Instance.AddNoiseToKick(Ball.Instance.Position, owner.BallKickData.destination, owner.accuracy);
                    if (owner.BallKickData.receiver != null)
                    {
                        owner.BallKickData.receiver.BallKickData = new Entities.Player.KickData(owner.BallKickData);
                        owner.BallKickData.receiver.ChangeState<ReceiveBall>();
                    }
                    Ball.Instance.Kick(owner.BallKickData);
                    machine.ChangeState<Idle>();
                }
                else if (owner.Decision == Decision.shoot)
                {
                    // Each shot is counted on the kicking team whether or not a receiver is named.
                    owner.Team.Shots++;
                    owner.BallKickData.destination = Ball.Instance.AddNoiseToKick(Ball.Instance.Position, owner.BallKickData.destination, owner.accuracy); 
                    if (owner.BallKickData.receiver != null)
                    {
                        owner.BallKickData.receiver.BallKickData = new Entities.Player.KickData(owner.BallKickData);
                        owner.BallKickData.receiver.ChangeState<InterceptBall>();
                    }
                    Ball.Instance.Kick(owner.BallKickData);                    
                    machine.ChangeState<Idle>();
                }
            }
        }

        public override void Execute()
        {
            base.Execute();
            if (!hasReleasedBall)
            {
                owner.PlaceBallInFrontOfPlayer();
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
        }
    }
}
