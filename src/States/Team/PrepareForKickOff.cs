/*
 * Puts this team on its kick-off spots, clears the controlling, receiving and supporting players
 * and idles everyone. If the team has the kick-off, the last player in the list becomes the kicker
 * and is placed on the kick-off point. While the match waits to start, the kicker is told to kick
 * once both teams are at their targets and a short delay has passed. When play is on, the state
 * changes to Attack or Defend depending on who has control.
 */
using System.Linq;
using Managers;
using Others.Enums;
using Entities;
using ByTheTale.StateMachine;
using UnityEngine;

namespace States.Team
{
	using Stadium = Entities.Stadium;
	using Player = Entities.Player;

	public class PrepareForKickOff : State
	{
		private bool hasSendMessage;
		private float waitTime;

		public Entities.Team owner { get { return (Entities.Team)(this.machine); } }

		override public void Enter()
		{
			base.Enter();

			owner.ControllingPlayer = null;
			owner.ReceivingPlayer = null;
			owner.SupportingPlayer = null;
			hasSendMessage = false;
			// Delay in seconds. It counts down only on frames where both teams are at their
			// targets, so it measures time spent settled rather than time since Enter.
			waitTime = 0.1f;
			owner.Players.ForEach(x =>
				{
					x.Position = x.HomePosition = x.FormationPositions.kickOff.transform.position;
				
				});

			owner.Players.ForEach(x => x.ChangeState<States.Player.Idle>());


			if(owner.HasKickOff){
				// Relies on the kicker being the last element of Players.
				owner.ControllingPlayer = owner.Players.Last();
				owner.ControllingPlayer.Position = owner.KickOffPosition.position;
				owner.ControllingPlayer.transform.rotation = owner.KickOffPosition.rotation;
			}

			owner.UpdateTargetsOfWaitingPlayers();

		}

		override public void CustomExecute()
		{

			base.CustomExecute();

			if(Stadium.Instance.MatchStatus == MatchStatus.waitForGameOn) {
				if(owner.AllPlayersAtTarget() && owner.Opponents.AllPlayersAtTarget() && owner.HasKickOff){
					

					if(waitTime > 0){
						waitTime -= Time.deltaTime;
					}
				
					// hasSendMessage makes sure KickBall is requested only once, even though this
					// condition stays true on the frames after.
					if(waitTime <= 0f && !hasSendMessage){
						hasSendMessage = true;
						owner.ControllingPlayer.ChangeState<States.Player.KickBall>();
					}
				}
			}


			else if(Stadium.Instance.MatchStatus == MatchStatus.on) {
				if(owner.InControl())
					machine.ChangeState<Attack>();
				else
					machine.ChangeState<Defend>();
			}
		}

	}

}
