/*
 * Animator state behaviour with no overrides, so it adds nothing to its state.
 */
using UnityEngine;

namespace Managers.GameManagerStates
{
    public class TeamManagement : StateMachineBehaviour
    {
    }
}
