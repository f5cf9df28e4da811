// Stand-in for the Unity engine's animation state machine: UnityEngine.Animator, RuntimeAnimatorController,
// AnimatorStateInfo and StateMachineBehaviour (plain, for running the game's scripts on .NET): states with lengths,
// transitions on triggers or at the end of a state, parameters, and the behaviours' state messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // A controller built by the host: one layer ("Base Layer") of states and transitions.
    public class RuntimeAnimatorController : Object
    {
        internal class State
        {
            public string name;
            public float length;
            public StateMachineBehaviour[] behaviours;
        }

        internal class Transition
        {
            public string from, to, trigger;
        }

        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> transitions = new List<Transition>();

        // The first state added is the default state; length is in seconds.
        public void AddState(string name, float length = 1f, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { name = name, length = length, behaviours = behaviours ?? new StateMachineBehaviour[0] });
        }

        // from "Any" = from any state; trigger null = when the from state has played to its end.
        public void AddTransition(string from, string to, string trigger)
        {
            transitions.Add(new Transition { from = from, to = to, trigger = trigger });
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        internal float time, stateLength;

        public float normalizedTime => stateLength > 0f ? time / stateLength : 0f;
        public bool IsName(string n) => n == name || n == "Base Layer." + name;
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController controllerValue;

        readonly HashSet<int> triggers = new HashSet<int>();
        RuntimeAnimatorController.State current;
        float timeInState;

        // Setting a controller starts it again from its default state.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controllerValue;
            set
            {
                controllerValue = value;
                current = null;
            }
        }

        // FNV-1a of the UTF-16 code units: a fixed hash of the name.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name)
                    h = (h ^ c) * 16777619;
                return (int)h;
            }
        }

        public void SetTrigger(string name) => triggers.Add(StringToHash(name));
        public void ResetTrigger(string name) => triggers.Remove(StringToHash(name));
        // No transition reads float or bool parameters: setting one changes nothing.
        public void SetFloat(string name, float value) { }
        public void SetBool(string name, bool value) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            current == null ? default : new AnimatorStateInfo { name = current.name, time = timeInState, stateLength = current.length };

        // One animator update (after the scripts' Update, in scaled time): enter the default state the first time,
        // else take the first transition whose condition holds (consuming its trigger), else update the state.
        internal void Advance(float dt)
        {
            if (controllerValue == null || controllerValue.states.Count == 0)
                return;
            if (current == null)
            {
                Enter(controllerValue.states[0]);
                return;
            }
            timeInState += dt;
            foreach (RuntimeAnimatorController.Transition t in controllerValue.transitions)
            {
                if (t.from != "Any" && t.from != current.name)
                    continue;
                bool fire = t.trigger == null ? GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f : triggers.Remove(StringToHash(t.trigger));
                if (!fire)
                    continue;
                RuntimeAnimatorController.State next = controllerValue.states.FirstOrDefault(s => s.name == t.to);
                if (next == null)
                    continue;
                AnimatorStateInfo leaving = GetCurrentAnimatorStateInfo(0);
                foreach (StateMachineBehaviour b in current.behaviours)
                    Call(() => b.OnStateExit(this, leaving, 0));
                Enter(next);
                return;
            }
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in current.behaviours)
                Call(() => b.OnStateUpdate(this, info, 0));
        }

        void Enter(RuntimeAnimatorController.State state)
        {
            current = state;
            timeInState = 0f;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in state.behaviours)
                Call(() => b.OnStateEnter(this, info, 0));
        }

        // A behaviour's exception is logged and the game goes on, as in the player.
        static void Call(System.Action message)
        {
            try
            {
                message();
            }
            catch (System.Exception e)
            {
                EngineHost.LogException(e);
            }
        }
    }
}
