/*
 * Sets up this team for an opposing corner kick by placing each player on a fixed defending spot
 * and making every player idle. It then waits until the match is back on and switches to Defend.
 */
using Managers;
using Others.Enums;
using Entities;
using UnityEngine;
using ByTheTale.StateMachine;

namespace States.Team
{
	using Stadium = Entities.Stadium;
	using Player = Entities.Player;

	public class DefendCornerKick : State
	{
		public Entities.Team owner { get { return (Entities.Team)(this.machine); } }

		override public void Enter()
		{
			base.Enter();

			// Assumes exactly 11 players and at least 11 children under the "Defending" node;
			// player i takes child i and is moved there at once.
			for(int i = 0; i < 11; i++) {
				owner.Players[i].HomePosition = owner.Formation.cornerKickRoot.Find("Defending").GetChild(i).transform.position;
				owner.Players[i].Position = owner.Players[i].HomePosition;
			}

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
				this.machine.ChangeState<Defend>();
		}
	}
}
