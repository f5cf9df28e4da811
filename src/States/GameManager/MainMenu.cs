/*
 * Shows the menu background and start panel when the main menu is entered. On exit it hides only
 * the start panel, so the background stays active.
 */
using UnityEngine;
using Entities;
using Managers;
using ByTheTale.StateMachine;

namespace States.GameManager
{
    using GameManager = Managers.GameManager;

    public class MainMenu : State
    {
        public new GameManager owner
        {
            get
            {
                return (GameManager)machine;
            }
        }

        public override void Enter()
        {
            base.Enter();
            GUIManager.Instance.MenuBackground.SetActive(true);
            GUIManager.Instance.StartMenuPanel.SetActive(true);
        }

        public override void Exit()
        {
            base.Exit();
            GUIManager.Instance.StartMenuPanel.SetActive(false);
        }
    }
}
