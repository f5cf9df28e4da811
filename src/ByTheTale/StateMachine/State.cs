using UnityEngine;

namespace ByTheTale.StateMachine
{
    /// <summary>
    /// Base of every state. The machine sets machine when the state is added, and calls the
    /// methods below; each does nothing unless a state overrides it.
    /// </summary>
    public class State
    {
        public MachineInterface machine;

        public virtual void Initialize() { }

        public virtual void Enter() { }

        public virtual void Execute() { }

        public virtual void CustomExecute() { }

        public virtual void PhysicsExecute() { }

        public virtual void PostExecute() { }

        public virtual void Exit() { }

        public virtual void OnCollisionEnter(Collision collision) { }

        public virtual void OnCollisionStay(Collision collision) { }

        public virtual void OnCollisionExit(Collision collision) { }

        public virtual void OnTriggerEnter(Collider collider) { }

        public virtual void OnTriggerStay(Collider collider) { }

        public virtual void OnTriggerExit(Collider collider) { }

        public virtual void OnAnimatorIK(int layerIndex) { }
    }
}
