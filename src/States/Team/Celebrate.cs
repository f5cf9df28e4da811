/*
 * Team-level goal celebration: on entry every player of the owning team is switched into the
 * player Celebrate state, with no per-update work of its own.
 */
using UnityEngine;
using ByTheTale.StateMachine;
using Entities;
using Managers;
using Others.Enums;
using States.Player;


namespace States.Team
{
	public class Celebrate : State
	{
		public Entities.Team owner { get { return (Entities.Team)machine; } }
		
        public override void Enter()
        {
            base.Enter();

            this.owner.Players.ForEach(x => { x.ChangeState<States.Player.Celebrate>(); });
        }
	}
}
