using UnityEngine;
using Entities;
using Managers;
using Test;
using Others;

public class ShortPass : StateMachineBehaviour
{
    /// <summary>
    /// Fraction of the clip's normalized time at which the kick moment is reached.
    /// </summary>
    [SerializeField, Range(0.1f, 1.0f)]
    float point;

    bool hasKickedTheBall;

    Test.Player owner;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Cached on first entry; the behaviour keeps it across later entries into the state.
        if(owner == null)
        {
            owner = animator.gameObject.GetComponent<Test.Player>();
        }
        // Reset on every entry so the kick point fires once per play of the state.
        hasKickedTheBall = false;
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // normalizedTime keeps growing past 1 on looping clips; the flag stops it from firing
        // again.
        if(stateInfo.normalizedTime >= point && !hasKickedTheBall)
        {
            hasKickedTheBall = true;
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        
    }
}
