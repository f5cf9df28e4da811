/*
 * Runs a set piece by choosing a receiver, walking up to the ball and handing over to KickBall.
 * Enter puts the owner in control of its team and clears both flags. Each frame, until someone is
 * found, it tries FindPlayerWhoCanScore first and then FindRandomPlayer(5f, 20f), filling in
 * BallKickData for the first hit. Once a receiver is known it steers to the ball at normal speed
 * and switches to KickBall when the ball is within control distance.
 */
using ByTheTale.StateMachine;
using Entities;
using Managers;
using Others.Enums;
using UnityEngine;

namespace States.Player
{
    using GameManager = Managers.GameManager;

    public class TakeSetPiece : State
    {
        /// <summary>
        /// Once canPass is set no further receivers are searched for; steering makes the movement
        /// setup run on only one frame.
        /// </summary>
        private bool canPass;
        private bool steering;
        private Entities.Player receiver;

        public Entities.Player owner
        {
            get { return (Entities.Player)machine; }
        }

        public override void Enter()
        {
            base.Enter();

            canPass = steering = false;
            owner.Team.SetInControl(owner);
        }

        /// <summary>
        /// This method is called on every per frame tick of the current state
        /// </summary>
        public override void Execute()
        {
            base.Execute();

            if (!canPass)
            {
                receiver = owner.FindPlayerWhoCanScore();

                /// If we didnt find a player who can score, then we search for passing options random players
                if (receiver == null)
                {
                    receiver = owner.FindRandomPlayer(5f, 20f);
                }

                if(receiver != null)
                {
                    canPass = true;
                    owner.Decision = Decision.pass;
                    owner.BallKickData = new Entities.Player.KickData();
                    owner.BallKickData.destination = receiver.Position;
                    owner.BallKickData.receiver = receiver;

                    // Passes farther than shortPassDistanceRange become long balls whose flight
                    // time is distance / (longBallVelocityScaleFactor * ballArriveVelocity); for
                    // example, 40 units at a factor of 2 and a velocity of 10 gives 2 seconds.
                    // Shorter passes get a power from FindPower that aims to reach the receiver at
                    // ballArriveVelocity.
                    if(Vector3.Distance(Entities.Ball.Instance.Position, receiver.Position) > GameManager.Instance.MatchParameters.shortPassDistanceRange)
                    {
                        owner.BallKickData.ballKickType = BallKickType.longBall;
                        owner.BallKickData.power = owner.power * GameManager.Instance.MatchParameters.ballKickForce;
                        owner.BallKickData.time = Vector3.Distance(Entities.Ball.Instance.Position, receiver.Position) / (GameManager.Instance.MatchParameters.longBallVelocityScaleFactor * GameManager.Instance.MatchParameters.ballArriveVelocity);
                    }
                    else
                    {
                        owner.BallKickData.ballKickType = BallKickType.shortBall;
                        owner.BallKickData.power = Entities.Ball.Instance.FindPower(Entities.Ball.Instance.Position, receiver.Position, GameManager.Instance.MatchParameters.ballArriveVelocity);
                    }
                   
                }
            }

            if (canPass)
            {
                if (!steering)
                {
                    steering = true;
                    owner.SteeringBehavioursController.MaxSpeed = GameManager.Instance.MatchParameters.playerMoveNormalSpeed;
                    // The ball's position is read only once, when steering starts, so the player
                    // heads to where the ball lay at that moment.
                    owner.SteeringBehavioursController.SteeringTarget = owner.SteeringBehavioursController.LookTarget = Entities.Ball.Instance.Position;
                    owner.SteeringBehavioursController.CanArrive = true;
                    owner.SteeringBehavioursController.ArriveWeight = 1.0f;
                }
                else
                {
                    if(owner.BallWithinControlDistance())
                    {
                        machine.ChangeState<KickBall>();
                    }
                }
            }
        }
    }
}
