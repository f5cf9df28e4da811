/*
 * Runs a type-keyed state machine on a Unity component. Subclasses fill `states` in `AddStates`,
 * which `Initialize` calls from `Start`, and must pick an initial state there. Unity's per-frame,
 * physics, IK, collision and trigger callbacks are forwarded to `currentState`. `ChangeState` only
 * records the target and raises `onExit`. The next `Update` then runs Exit on the old state, Enter
 * on the new one and Execute, in that order and in the same frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ByTheTale.StateMachine
{
    /// <summary>
    /// Machine Behaviour for Monobehaviour Machines
    /// </summary>
    public abstract class MachineBehaviour: MonoBehaviour, MachineInterface
    {
        /// <summary>
        /// One instance per state type: `AddState` ignores a type already present, so a later add
        /// never replaces the registered instance.
        /// </summary>
        private Dictionary
            < Type, State> states =
            new Dictionary
                < Type, State> ();

        /// <summary>
        /// Must add every state and call `SetInitialState`, or `Initialize` throws.
        /// </summary>
        public abstract void AddStates ();

        public State currentState { get; set; }
        protected State nextState { get; set; }
        protected State initialState { get; set; }
        protected State previousState { get; set; }
        /// <summary>
        /// Set by `Initialize` and by each swap, cleared after the first `Enter`, so `Enter` runs
        /// once per state activation.
        /// </summary>
        protected bool onEnter { get; set; }
        /// <summary>
        /// Set by `ChangeState`, consumed at the top of the next `Update`.
        /// </summary>
        protected bool onExit { get; set; }

        public Dictionary < Type, State> States { get { return states; } set { states = value; } }

        /// <summary>
        /// Maps the interface's `name` onto the Unity object's name, so error messages show the
        /// GameObject's name.
        /// </summary>
        string MachineInterface.name { get { return base.name; } set { base.name = value; } }

        //Monobehaviour Methods
        //-------------------------------------------------------------------------------------------------------------

        public virtual void Start () {
            Initialize ();
        }

        public virtual void Initialize () {
            // Runs first so that `initialState` has been chosen before it is copied.
            AddStates ();

            currentState = initialState;
            previousState = initialState;

            if(currentState == null) {
                throw new Exception ("\n" + name + ".nextState is null on Initialize()!" +
                    "\tDid you forget to call SetInitialState()?\n");
            }

            foreach (var key in states) {
                // Each state's own `Initialize` runs only after all states are registered, so
                // states can look each other up with `GetState`.
                key.Value.Initialize ();
            }

            // Makes the first `Update` call `Enter` on the initial state before its first
            // `Execute`.
            onEnter = true;
            onExit = false;
        }

        public virtual void Custom () {
            // Skips only when both flags are set, e.g. `ChangeState` called after `Initialize` but
            // before the first `Update`.
            if(onEnter == false || onExit == false) {
                currentState.CustomExecute ();
            }
        }

        public virtual void Update () {
            // Pending transition. For example, `ChangeState<B>()` while in A gives A.Exit, then
            // currentState = B, then B.Enter and B.Execute, all in this call.
            if(onExit) {
                currentState.Exit ();
                //Swap States
                currentState = nextState;
                // Cleared so a later `ChangeState` fills it again, before the next swap.
                nextState = null;

                onEnter = true;
                onExit = false;
            }
            if(onEnter) {
                currentState.Enter ();
                onEnter = false;
            }

            // Any NullReferenceException during `Execute`, including one raised inside the state,
            // is rethrown with a hint chosen by whether an initial state was ever set.
            try {
                currentState.Execute ();
            } catch(NullReferenceException nullEx) {
                if(initialState == null) {
                    throw new Exception ("\n" + name +
                        ".currentState is null when calling Execute()!\tDid you set initial state?\n"
                        + nullEx.Message);
                } else {
                    throw new Exception ("\n" + name +
                        ".currentState is null when calling Execute()!\tDid you change state to a valid state?\n"
                        + nullEx.Message);
                }
            }
        }

        public virtual void FixedUpdate () {
            if(onEnter == false || onExit == false) {
                try {
                    currentState.PhysicsExecute ();
                } catch(NullReferenceException nullEx) {
                    if(initialState == null) {
                        throw new Exception ("\n" + name +
                            ".currentState is null when calling Execute()!\tDid you set initial state?\n"
                            + nullEx.Message);
                    } else {
                        throw new Exception ("\n" + name +
                            ".currentState is null when calling Execute()!\tDid you change state to a valid state?\n"
                            + nullEx.Message);
                    }
                }
            }
        }

        public virtual void LateUpdate () {
            if(onEnter == false || onExit == false) {
                try {
                    currentState.PostExecute ();
                } catch(NullReferenceException nullEx) {
                    if(initialState == null) {
                        throw new Exception ("\n" + name +
                            ".currentState is null when calling Execute()!\tDid you set initial state?\n"
                            + nullEx.Message);
                    } else {
                        throw new Exception ("\n" + name +
                            ".currentState is null when calling Execute()!\tDid you change state to a valid state?\n"
                            + nullEx.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Collision and trigger forwarding has no flag guard, so it reaches the state even while a
        /// transition is pending.
        /// </summary>
        public virtual void OnCollisionEnter (Collision collision) {
            currentState.OnCollisionEnter (collision);
        }

        public virtual void OnCollisionStay (Collision collision) {
            currentState.OnCollisionStay (collision);
        }

        public virtual void OnCollisionExit (Collision collision) {
            currentState.OnCollisionExit (collision);
        }

        public virtual void OnTriggerEnter (Collider collider) {
            currentState.OnTriggerEnter (collider);
        }

        public virtual void OnTriggerStay (Collider collider) {
            currentState.OnTriggerStay (collider);
        }

        public virtual void OnTriggerExit (Collider collider) {
            currentState.OnTriggerExit (collider);
        }

        /// <summary>
        /// Not virtual, unlike the other callbacks, so subclasses cannot override it.
        /// </summary>
        public void OnAnimatorIK (int layerIndex) {
            if(onEnter == false || onExit == false) {
                try {
                    currentState.OnAnimatorIK (layerIndex);
                } catch(NullReferenceException nullEx) {
                    if(initialState == null) {
                        throw new Exception ("\n" + name +
                            ".currentState is null when calling Execute()!\tDid you set initial state?\n"
                            + nullEx.Message);
                    } else {
                        throw new Exception ("\n" + name +
                            ".currentState is null when calling Execute()!\tDid you change state to a valid state?\n"
                            + nullEx.Message);
                    }
                }
            }
        }

        //MachineInterface Methods
        //-------------------------------------------------------------------------------------------------------------

        public void SetInitialState<T> () where T : State {
            // Throws KeyNotFoundException if the state was not added first.
            initialState = states[typeof (T)];
        }

        public void SetInitialState (Type T) {
            initialState = states[T];
        }

        public void ChangeState<T> () where T : State {
            ChangeState (typeof (T));
        }

        public void ChangeState (Type T) {
            try {
                // Overwritten before the lookup, so an unknown type still changes `previousState`
                // but leaves `nextState` and `onExit` untouched.
                previousState = currentState;

                nextState = states[T];
            } catch(KeyNotFoundException keyEx) {
                throw new Exception ("\n" + name +
                    ".ChangeState() cannot find the state in the machine!\tDid you add the state you are trying to change to?\n"
                    + keyEx.Message);
            }

            // If called twice before the next `Update`, the last target wins and `previousState`
            // still points to the unchanged current state.
            onExit = true;
        }

        public bool IsCurrentState<T> () where T : State {
            // Exact runtime type match: a subclass of T does not count. Throws if `currentState`
            // is null.
            return currentState.GetType () == typeof (T) ? true : false;
        }

        public bool IsCurrentState (Type T) {
            return currentState.GetType () == T ? true : false;
        }

        public bool IsPreviousState<T> () where T : State {
            // Throws NullReferenceException if no previous state has been recorded.
            return previousState.GetType () == typeof (T) ? true : false;

        }

        public bool IsPreviousState (Type T) {
            return previousState.GetType () == T ? true : false;
        }

        public void AddState<T> () where T : State, new() {
            // Silent no-op on duplicates.
            if(this.ContainsState<T> () == false) {
                State s = new T ();
                // Gives the state its back-reference before anyone can use it.
                s.machine = this;
                states.Add (typeof (T), s);
            }
        }

        public void AddState (Type T) {
            if(ContainsState (T) == false) {
                // Needs a public parameterless constructor. The cast throws if T does not derive
                // from State.
                State s = (State)Activator.CreateInstance (T);
                s.machine = this;
                states.Add (T, s);
            }
        }

        public void RemoveState<T> () where T : State {
            // Removing the active state does not clear `currentState` or `nextState`, which keep
            // the instance.
            states.Remove (typeof (T));
        }

        public void RemoveState (Type T) {
            states.Remove (T);
        }

        public bool ContainsState<T> () where T : State {
            return states.ContainsKey (typeof (T));
        }

        public bool ContainsState (Type T) {
            return states.ContainsKey (T);
        }

        public void RemoveAllStates () {
            // Leaves the current, next, initial and previous references as they were.
            states.Clear ();
        }

        public T CurrentState<T> () where T : State {
            // Cast throws InvalidCastException if the active state is not a T.
            return (T)currentState;
        }

        public T PreviousState<T> () where T : State {
            return (T)previousState;
        }

        public T GetState<T> () where T : State {
            // Throws KeyNotFoundException if T was never added.
            return (T)states[typeof (T)];
        }
    }
}
