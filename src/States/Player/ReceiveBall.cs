/*
 * A player state for the team mate a pass is aimed at, which runs toward the kick's destination
 * and takes the ball on contact. Enter makes the owner both the controlling and the receiving
 * player of its team, picks a run speed from the difficulty and steers to the destination. Each
 * custom tick gives up and goes to ReturnToHomePosition as soon as the pass no longer belongs to
 * it, and otherwise stops and watches the ball once it arrives. A ball collision decides between
 * ControlBall and ChaseBall, and Exit clears the arrive behaviour and hides the user-control
 * indicators.
 */
using ByTheTale.StateMachine;
using Entities;
using Others.Enums;
using UnityEngine;

namespace States.Player
{
    using Stadium = Entities.Stadium;

    public class ReceiveBall : State
    {
        public Entities.Player owner
        {
            get { return (Entities.Player)machine; }
        }

        public override void Enter()
        {
            base.Enter();

            owner.Team.SetInControl(owner);
            owner.Team.ReceivingPlayer = owner;

            // Easy always runs at normal speed and hard always sprints; normal picks one or the
            // other, each about half the time, since Random.value is in [0, 1]. Any other
            // difficulty leaves MaxSpeed at whatever the previous state set.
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

            owner.SteeringBehavioursController.CanArrive = true;
            owner.SteeringBehavioursController.ArriveWeight = 1.0f;

            // The destination comes from the BallKickData that is current when this state is
            // entered, so a kick must already have filled it in.
            owner.SteeringBehavioursController.SteeringTarget = owner.BallKickData.destination;
            owner.SteeringBehavioursController.LookTarget = owner.BallKickData.destination;

            if (owner.Team.IsUserControlled)
            {
                owner.arrow.gameObject.SetActive(true);
                owner.UserControlledIconRoot.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// This method is called on every per frame tick of the current state 
        /// </summary>
        public override void CustomExecute()
        {
            base.CustomExecute();

            // Control passing to the other team, to another team mate, or a keeper holding the
            // ball all end the run, so at most one receiver keeps chasing a given pass.
            if (!owner.Team.InControl() || owner.Team.ControllingPlayer != owner || Stadium.Instance.KeeperHasBall)
            {
                machine.ChangeState<ReturnToHomePosition>();
                return;
            }

            owner.FindSupportSpotForAttackingPlayer();

            // On arrival the steering target is pinned to the player's own position so arrive does
            // not pull them on, and they turn to face the ball instead.
            if (owner.AtTarget())
            {
                owner.SteeringBehavioursController.StopAllSteeringBehaviours();
                owner.SteeringBehavioursController.SteeringTarget = owner.Position;
                owner.SteeringBehavioursController.LookTarget = Entities.Ball.Instance.Position;
                owner.SteeringBehavioursController.Velocity = Vector3.zero;
            }
        }

        /// <summary>
        /// This method is invoked when a collision between this and another game object is trigerred
        /// </summary>
        /// <param name="collision"></param>
        public override void OnCollisionEnter(Collision collision)
        {
            base.OnCollisionEnter(collision);

            if (collision.gameObject.tag == "Ball")
            {
                // Touching the ball restarts play if it was stopped, so a receiver on a restart
                // puts the match back on.
                if (Stadium.Instance.MatchStatus != MatchStatus.on)
                {
                    Stadium.Instance.MatchStatus = MatchStatus.on;
                }

                // The dot product is positive only when the ball lies in the half-space in front
                // of the player; for example, a ball straight ahead gives 1 and one directly
                // behind gives -1, so only balls from the front are trapped.
                if (Vector3.Dot(owner.transform.forward, (Entities.Ball.Instance.Position - owner.Position).normalized) > 0)
                {
                    Entities.Ball.Instance.Trap();
                    Entities.Ball.Instance.transform.rotation = owner.transform.rotation;
                    owner.PlaceBallInFrontOfPlayer();
                    machine.ChangeState<ControlBall>();
                }
                else
                {
                    owner.Team.SetInControl(owner);
                    machine.ChangeState<ChaseBall>();
                }
            }
        }

        /// <summary>
        /// Use to reset stuff that was fiddled with in this state on exit to default nonplayer values
        /// </summary>
        public override void Exit()
        {
            base.Exit();

            // Arrive is switched off here because the following state may not set it itself.
            owner.SteeringBehavioursController.CanArrive = false;
            owner.SteeringBehavioursController.ArriveWeight = 0f;

            if (owner.Team.IsUserControlled)
            {
                owner.arrow.gameObject.SetActive(false);
                owner.UserControlledIconRoot.gameObject.SetActive(false);
            }
        }
    }
}
