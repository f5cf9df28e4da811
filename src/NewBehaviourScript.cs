using Managers;
using Others.Enums;
using UnityEngine;

/// <summary>
/// Keeps the match facts that Achievements reads current each frame: which side the first user
/// plays on, the match clock in minutes, and whether a match has been started.
/// </summary>
public class NewBehaviourScript : MonoBehaviour
{
    public bool awayBool;
    public bool homeBool;
    public int second;
    public bool matchStartPressed;

    void Update()
    {
        awayBool = GameManager.Instance.UserControllerOne.side == Side.away;
        homeBool = GameManager.Instance.UserControllerOne.side == Side.home;

        // The stadium exists only during a match; it leaves its Load state when the start key is pressed.
        bool inMatch = Entities.Stadium.Instance != null;
        second = inMatch ? Entities.Stadium.Instance.Minutes : 0;
        matchStartPressed = inMatch && Entities.Stadium.Instance.currentState != null && !Entities.Stadium.Instance.IsCurrentState<States.Stadium.Load>();
    }
}
