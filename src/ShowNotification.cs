/*
 * While its animator state is active, the notification child of the select-sides panel is shown,
 * and pressing Submit sets the selectTeams trigger on GameManager; leaving the state hides the
 * notification again.
 */
using Managers;
using UnityEngine;

public class ShowNotification : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameManager.Instance.ResetTrigger("showNotification");

        GUIManager.Instance.SelectSidesMenuPanel.transform.Find("Notification").gameObject.SetActive(true);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // GetButtonDown is true only on the frame the button goes down, so holding Submit sets the
        // trigger once rather than on every update.
        if (Input.GetButtonDown("Submit"))
        {
            GameManager.Instance.SetTrigger("selectTeams");
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GUIManager.Instance.SelectSidesMenuPanel.transform.Find("Notification").gameObject.SetActive(false);
    }
}
