/*
 * Moves the player named as receiver of a shot onto a point computed by Utilities.OrthPoint from
 * the ball's position, the kick destination and the player's own position, using arrive steering.
 * CustomExecute claims the ball when it is in front and within keeper range, falls back to
 * ChaseBall once the ball is behind the player, and waits facing the ball after arriving.
 */
using Others;
using Others.Enums;
using Entities;
using ByTheTale.StateMachine;

namespace States.Player
{
    using Stadium = Entities.Stadium;

    public class InterceptBall : State
    {
        bool hasDived;
        float direction;

        public Entities.Player owner { get { return (Entities.Player)machine; } }

        public override void Enter()
        {
            base.Enter();
            hasDived = false;
            owner.SteeringBehavioursController.StopAllSteeringBehaviours();
            owner.SteeringBehavioursController.SteeringTarget = Utilities.OrthPoint(Ball.Instance.Position, owner.BallKickData.destination, owner.Position);
            owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;
            owner.DetermineMoveSpeed();
            owner.SteeringBehavioursController.CanArrive = true;
            owner.SteeringBehavioursController.ArriveWeight = 1;
        }

        public override void CustomExecute()
        {
            base.CustomExecute();
            // The interception ends when the player's own team gains control or play stops.
            if (owner.Team.InControl() || Stadium.Instance.MatchStatus != MatchStatus.on)
            {
                machine.ChangeState<Idle>();
                return;
            }
            if (owner.BallWithinKeeperRange() && owner.PositionInFrontOfPlayer(Ball.Instance.Position))
            {
                // The claim matches the goalkeeper's claim in ChaseBall: the flag, a kinematic
                // ball, Trap, then PutBallBackIntoPlay.
                Stadium.Instance.KeeperHasBall = true;
                Ball.Instance.RigidbodyComponent().isKinematic = true;                
                Ball.Instance.Trap();
                machine.ChangeState<PutBallBackIntoPlay>();
                return;
            }
            else if (!owner.PositionInFrontOfPlayer(Ball.Instance.Position))
            {
                machine.ChangeState<ChaseBall>();
                return;
            }
            else if (owner.AtTarget())
            {
                owner.SteeringBehavioursController.LookTarget = Ball.Instance.Position;
                // At the target, the player stops dead and only turns to follow the ball.
                owner.SteeringBehavioursController.Velocity = UnityEngine.Vector3.zero;
                owner.SteeringBehavioursController.StopAllSteeringBehaviours();
            }
        }        
    }
}
