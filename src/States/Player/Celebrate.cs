/*
 * A player state that stops the player on entry, by halting every steering behaviour and zeroing
 * its velocity; it adds nothing else.
 */
using Entities;
using UnityEngine;

namespace States.Player
{
    using Player = Entities.Player;

    public class Celebrate : ByTheTale.StateMachine.State
    {
        public Player owner { get { return (Player)machine; } }
        public override void Enter()
        {
            base.Enter();
            //Can't move.
            owner.SteeringBehavioursController.StopAllSteeringBehaviours();
            owner.SteeringBehavioursController.Velocity = Vector3.zero;
        }
    }
}
