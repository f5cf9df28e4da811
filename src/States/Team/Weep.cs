/*
 * On entry, every player of the team is switched into the player Weep state.
 */
using ByTheTale.StateMachine;

namespace States.Team
{
	public class Weep : State
	{
		public Entities.Team owner { get { return (Entities.Team)(this.machine); } }

		override public void Enter()
		{
			base.Enter();
			owner.Players.ForEach(x => x.ChangeState<States.Player.Weep>());
		}
	}
}
