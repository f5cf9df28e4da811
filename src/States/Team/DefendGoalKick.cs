/*
 * Sets up this team for an opposing goal kick and switches to Defend once the match is on again.
 * Enter idles every player and places the three formation roots at fixed offsets from the
 * opponents' goal. It then copies each player's in-game anchor into HomePosition, updates the
 * waiting players' targets and moves every player straight onto its home spot.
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

	public class DefendGoalKick : State
	{
		/// <summary>
		/// Declared but not read in the code shown.
		/// </summary>
		private float min;
		private float max;

		public Entities.Team owner { get { return (Entities.Team)(this.machine); } }

		override public void Enter()
		{
			base.Enter();

			owner.Players.ForEach(x =>
				{
					x.ChangeState<States.Player.Idle>();
				}		
			);

			// Uses the same 30, 15, 15 chain as the keeper-holds-ball case in Defend: attackers
			// from the opponents' goal, then midfielders from the attackers and defenders from the
			// midfielders. Only z is set.
			owner.Formation.attackersRoot.transform.position = new Vector3(0, 0, owner.CalculateFormationDisplacementZValue(30, owner.Opponents.Goal.Position, owner.Opponents.Goal.transform.forward));
			owner.Formation.midfieldersRootRegionsRoot.transform.position = new Vector3(0, 0, owner.CalculateFormationDisplacementZValue(15, owner.Formation.attackersRoot.transform.position, owner.Opponents.Goal.transform.forward));
			owner.Formation.defendersRootRegionsRoot.transform.position = new Vector3(0, 0, owner.CalculateFormationDisplacementZValue(15, owner.Formation.midfieldersRootRegionsRoot.transform.position, owner.Opponents.Goal.transform.forward));

			owner.Players.ForEach(x =>
				{
					x.HomePosition = x.FormationPositions.inGame.transform.position;
				}		
			);

			owner.UpdateTargetsOfWaitingPlayers();

			// Runs after the targets are updated, and moves the players onto their home spots at
			// once rather than letting them walk there.
			owner.Players.ForEach(x =>
				{
					x.Position = x.HomePosition;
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
