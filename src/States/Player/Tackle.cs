using ByTheTale.StateMachine;
using Entities;
using Others.Enums;
using UnityEngine;
using Managers;

namespace States.Player
{
    using GameManager = Managers.GameManager;

    public class Tackle : State
    {
        private bool hasExited;
        private bool hasWonBall;
        private Entities.Player playerToTackle;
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

            playerToTackle = null;
            hasWonBall = false;
            hasExited = false;
            waitTime = 0.5f;

            // Enter reads the opponents' ControllingPlayer and needs it to be non-null. If that
            // player is beyond tackle distance, there is no tackle, and the tackler controls or
            // chases the ball depending on range.
            if (Vector3.Distance(owner.Position, owner.Team.Opponents.ControllingPlayer.Position) > GameManager.Instance.MatchParameters.ballTackleDistance)
            {
                if (owner.BallWithinControlDistance())
                {
                    machine.ChangeState<ControlBall>();
                }
                else
                {
                    machine.ChangeState<ChaseBall>();
                }
            }
            else
            {
                /// Dispossessing a player with the ball and also assigning possesion of the ball to 
                /// the tackler
                Entities.Ball.Instance.Owner = null;

                // the player with the ball is dispossessed by knocking the ball off his control
                // as well as telling him to stumble
                owner.Team.Opponents.ControllingPlayer.ChangeState<Stumble>();

                // A successful tackle changes state straight away, so the animation branch in
                // Execute only runs if the state is entered without this change.
                machine.ChangeState<ControlBall>();
            }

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

            if (!hasExited && owner.AtTarget())
            {
                hasExited = true;
                owner.animator.SetTrigger("exit");
                owner.animator.ResetTrigger("slidingTackle");
                owner.animator.ResetTrigger("standTackle");
            }
            if(hasExited && waitTime > 0f)
            {
                waitTime -= Time.deltaTime;
            }
            // The tackle lasts 0.5 seconds after the exit trigger fires, and then control of the
            // ball is taken.
            if(waitTime <= 0f)
            {
                machine.ChangeState<ControlBall>();
            }
        }

        /// <summary>
        /// This method is invoked when a collision between this and another game object is trigerred
        /// </summary>
        /// <param name="collision"></param>
        public override void OnCollisionEnter(Collision collision)
        {
            base.OnCollisionEnter(collision);
        }

        /// <summary>
        /// Use to reset stuff that was fiddled with in this state on exit to default nonplayer values
        /// </summary>
        public override void Exit()
        {
            base.Exit();
            owner.animator.SetTrigger("exit");

            if (owner.Team.IsUserControlled)
            {
                owner.arrow.gameObject.SetActive(false);
                owner.UserControlledIconRoot.gameObject.SetActive(false);
            }

            if (owner.Team.IsUserControlled)
            {
                owner.arrow.gameObject.SetActive(false);
                owner.UserControlledIconRoot.gameObject.SetActive(false);
            }
        }
    }
}
