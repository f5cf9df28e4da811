/*
 * On entry the attacking team is set up for a corner kick. Each player is set to Idle and
 * teleported to the matching child of the corner-kick layout, player index 6 is put on the taker
 * spot, and the ball is trapped on the corner spot. A short countdown, or the Pass/Press button,
 * then sends the taker into TakeSetPiece once. The team moves to Attack once the match status is
 * on.
 */
using ByTheTale.StateMachine;
using Entities;
using Others.Enums;
using States.Player;
using UnityEngine;
using Managers;

namespace States.Team
{
    using Stadium = Entities.Stadium;

    public class AttackCornerKick : State
    {
        public Entities.Team owner { get { return (Entities.Team)machine; } }

        private bool hasSendMesssage;

        /// <summary>
        /// Enter resets this to 1 each time, so the countdown before the kick is 1 second rather
        /// than the initializer's 3.
        /// </summary>
        private float waitTime = 3f;

        public override void Enter()
        {
            base.Enter();

            this.hasSendMesssage = false;

            this.waitTime = 1f;

            this.owner.CornerKicks++;

            this.owner.Players.ForEach(player =>
            {
                player.ChangeState<Idle>();                        
            });

            // The loop expects at least 11 players and 11 children under the "Attacking" corner
            // root. Child i becomes player i's home spot, and the player is moved there
            // immediately.
            for (int i = 0; i < 11; i++)
            {
                this.owner.Players[i].HomePosition = this.owner.Formation.cornerKickRoot.Find("Attacking").GetChild(i).transform.position;
                this.owner.Players[i].Position = this.owner.Players[i].HomePosition;
            }

            // The taker is always the player at index 6, whatever that player's role.
            this.owner.ControllingPlayer = this.owner.Players[6];
            this.owner.ControllingPlayer.Position = this.owner.TriggeredCornerKickGoalKickTrigger.cornerKickTackerSpot.transform.position;

            Ball.Instance.Trap();

            Ball.Instance.Position = this.owner.TriggeredCornerKickGoalKickTrigger.cornerKickSpot.transform.position;
        }

        public override void CustomExecute()
        {
            base.CustomExecute();

            if (Stadium.Instance.MatchStatus == MatchStatus.on)
            {
                this.machine.ChangeState<Attack>();
            }
        }

        public override void Execute()
		{
            base.Execute();

            if (this.waitTime > 0f)
            {
                this.waitTime -= Time.deltaTime;
            }

            // The kick starts when the countdown ends or when Pass/Press is pressed, whichever
            // comes first. hasSendMesssage makes TakeSetPiece fire only once per entry.
            if (this.waitTime <= 0f || Input.GetButtonDown("Pass/Press"))
            {
                if (this.hasSendMesssage == false)
                {
                    this.hasSendMesssage = true;
                    
                    this.owner.ControllingPlayer.ChangeState<TakeSetPiece>();
				}
			}
		}
	}
}
