using ByTheTale.StateMachine;
using Entities;

namespace States.Player
{
    public class Weep : State
    {
        public Entities.Player owner
        {
            get { return (Entities.Player)machine; }
        }

        /// <summary>
        /// Used to initialize stuff on state entering the stack
        /// </summary>
        public override void Enter()
        {
            base.Enter();

            // The losing player stands still for as long as this state lasts, and nothing sets a
            // new target here.
            owner.SteeringBehavioursController.StopAllSteeringBehaviours();
            owner.SteeringBehavioursController.Velocity = UnityEngine.Vector3.zero;
        }
    }
}
