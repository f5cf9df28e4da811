/*
 * Declares a team state with no behaviour of its own beyond the base State.
 */
using ByTheTale.StateMachine;

namespace States.Team
{
	public class Load : State
	{
	
	}
}
