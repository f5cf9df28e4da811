/*
 * Sets up this team for an opposing throw-in by moving three outfield players to fixed points
 * around where the ball left play, then idling every player. It switches to Defend once the match
 * is on.
 */
using System.Linq;
using System.Collections.Generic;
using Managers;
using Others.Enums;
using UnityEngine;
using Entities;
using ByTheTale.StateMachine;

namespace States.Team
{
	using Stadium = Entities.Stadium;
	using Player = Entities.Player;

	public class DefendThrowIn : State
	{
		public Entities.Team owner { get { return (Entities.Team)(this.machine); } }

		/// <summary>
		/// Holds three points rebuilt on each Enter, in this order: toward this team's goal, toward
		/// the centre spot, and toward the opponents' goal.
		/// </summary>
		private List<Vector3> positions = new List<Vector3>();

		override public void Enter()
		{
			base.Enter();

			positions.Clear();
			// Each point is 20 units from the ball's old position along the unit direction to its
			// target. For example, a ball at (30,0,0) with this team's goal at (0,0,-50) gives a
			// point about 20 units from the ball toward that goal.
			positions.Add(Ball.Instance.OldPosition + ((owner.Goal.Position - Ball.Instance.OldPosition).normalized*20));
			positions.Add(Ball.Instance.OldPosition + ((Stadium.Instance.PitchPoints.centerSpot.transform.position - Ball.Instance.OldPosition).normalized*20));
			positions.Add(Ball.Instance.OldPosition + ((owner.Opponents.Goal.Position - Ball.Instance.OldPosition).normalized*20));

			// Picks the non-keeper nearest to the ball's old position who is not already on the
			// first point. Each later search also skips the points already filled, so a player
			// moved earlier is not taken again.
			owner.Players.OrderBy(x => Vector3.Distance(x.Position, Ball.Instance.OldPosition)).ToList().
				Find(x => (x.Position != positions[0] && x.matchRole != Role.gk)).Position = positions[0];

			owner.Players.OrderBy(x => Vector3.Distance(x.Position, Ball.Instance.OldPosition)).ToList().
				Find(x => (x.Position != positions[0]) && x.Position != positions[1] && x.matchRole != Role.gk).Position = positions[1];

			owner.Players.OrderBy(x => Vector3.Distance(x.Position, Ball.Instance.OldPosition)).ToList().
				Find(x =>(x.Position != positions[0]) && x.Position != positions[1] && x.Position != positions[2] && x.matchRole != Role.gk).Position = positions[2];

			owner.Players.ForEach(x =>
				{
					x.ChangeState<States.Player.Idle>();
				}		
			);

		}

		override public void CustomExecute()
		{
			base.CustomExecute();

			if(Stadium.Instance.MatchStatus == MatchStatus.on)
				machine.ChangeState<Defend>();

		}
	}

}
