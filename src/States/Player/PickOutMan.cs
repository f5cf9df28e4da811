/*
 * Marks an opposing player: the marker steers to a spot between ManToMark and its own goal, then
 * holds there facing the ball. Enter tags both players and turns on arrive steering. CustomExecute
 * leaves for Idle, ReturnToHomePosition or ChaseBall as play changes, and otherwise updates the
 * spot. Exit untags both players and clears ManToMark, so ManToMark has to be set before each
 * entry.
 */
using Others;
using Others.Enums;
using Entities;
using ByTheTale.StateMachine;
using Managers;

namespace States.Player
{
    using Stadium = Entities.Stadium;
    using GameManager = Managers.GameManager;

    public class PickOutMan : State
    {
        public Entities.Player owner { get { return (Entities.Player)machine; } }

        public override void Enter()
        {
            base.Enter();
            owner.Tag();
            owner.ManToMark.Tag();
            owner.SteeringBehavioursController.ArriveWeight = 1;
            owner.SteeringBehavioursController.CanArrive = true;
            owner.DetermineMoveSpeed();
            // The spot lies on the line from the marked man toward the team's own goal. With the
            // man at (0,0,0), the goal at (10,0,0) and a distance of 2, the spot is (2,0,0).
            owner.SteeringBehavioursController.SteeringTarget = owner.ManToMark.Position + (owner.Team.Goal.Position - owner.ManToMark.Position).normalized * GameManager.Instance.MatchParameters.playerContainDistance;
            owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;
        }

        public override void CustomExecute()
        {
            base.CustomExecute();
            if (Stadium.Instance.MatchStatus != MatchStatus.on || Stadium.Instance.KeeperHasBall)
            {
                machine.ChangeState<Idle>();
                return;
            }
            // Marking ends when the team wins the ball or the marked man is no longer a threat.
            if (owner.Team.InControl() || !owner.ManToMark.IsStillAThreat())
            {
                machine.ChangeState<ReturnToHomePosition>();
                return;
            }
            if (owner == owner.Team.ClosestPlayerToBall)
            {
                machine.ChangeState<ChaseBall>();
                return;
            }
            // The spot is recomputed with ballTackleDistance here, while Enter used
            // playerContainDistance.
            owner.SteeringBehavioursController.SteeringTarget = owner.ManToMark.Position + (owner.Team.Goal.Position - owner.ManToMark.Position).normalized * GameManager.Instance.MatchParameters.ballTackleDistance;
            // At the spot the marker stops and faces the ball; when it drifts off, arrive steering
            // resumes toward the spot.
            if (owner.AtTarget())
            {
                owner.SteeringBehavioursController.CanArrive = false;
                owner.SteeringBehavioursController.ArriveWeight = 0;
                owner.SteeringBehavioursController.Velocity = UnityEngine.Vector3.zero;
                owner.SteeringBehavioursController.LookTarget = Ball.Instance.Position;
            }
            else
            {
                owner.SteeringBehavioursController.LookTarget = owner.SteeringBehavioursController.SteeringTarget;
                owner.SteeringBehavioursController.ArriveWeight = 1;
                owner.SteeringBehavioursController.CanArrive = true;
            }
        }

        public override void Exit()
        {
            base.Exit();
            owner.UnTag();
            owner.ManToMark.UnTag();
            // ManToMark is cleared only after both players are untagged, because UnTag is called
            // on it first.
            owner.ManToMark = null;
            owner.SteeringBehavioursController.ArriveWeight = 0;
            owner.SteeringBehavioursController.CanArrive = false;
        }
    }
}
