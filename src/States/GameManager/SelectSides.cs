/*
 * Prepares the side selection screen. Enter first copies difficulty and half length from the
 * stored Settings into MatchSettings and fixes the match type. It then shows the panel, clears
 * both controllers' sides to none, assigns input devices from the connected joypads, and redraws
 * the side toggles for both controllers. Execute does nothing. Exit re-enables player two's
 * toggles and hides the panel.
 */
using Managers;
using Others;
using Enums = Others.Enums;
using UnityEngine;

namespace States.GameManager
{
    using GameManager = Managers.GameManager;

    public class SelectSides : ByTheTale.StateMachine.State
    {
        public GameManager owner { get { return (GameManager)machine; } }
        private bool joyStickOnePressed;
        private bool isShowingNotification;
        private int selectedPlayerOneTeam;
        private int selectedPlayerTwoTeam;

        private TeamData homeTeam;
        private TeamData awayTeam;

        public override void Enter()
        {
            joyStickOnePressed = false;
            isShowingNotification = false;
            selectedPlayerOneTeam = 0;
            selectedPlayerTwoTeam = 0;

            ///Initialize all other settings to their default value.
            owner.MatchSettings.difficulty = owner.Settings.difficulty;
            owner.MatchSettings.halfLength = owner.Settings.halfLength;
            // The match type is overwritten on every entry, whatever value an earlier match left
            // behind.
            owner.MatchSettings.matchType = Enums.MatchType.normalTimeAndAdditionalTimeOnly;
            GUIManager.Instance.SelectSidesMenuPanel.SetActive(true);

            ///Always initialize the control to their default values...
            GameManager.Instance.UserControllerOne.side = Enums.Side.none;
            GameManager.Instance.UserControllerTwo.side = Enums.Side.none;

            // With no pads, or with an empty first entry, player two cannot pick a side and player
            // one uses the keyboard. The first-entry test comes first, so ["", "pad"] also lands
            // here, not in the two-pad branch. Player two's device is not changed in this branch.
            if (JoyStickManager.Instance.ConnectedJoyPads.Length == 0 || JoyStickManager.Instance.ConnectedJoyPads[0] == string.Empty)
            {
                GUIManager.Instance.SelectSidesUI.playerTwoToggleGroup.awaySideSelectCustomToggle.button.interactable = false;
                GUIManager.Instance.SelectSidesUI.playerTwoToggleGroup.homeSideSelectCustomToggle.button.interactable = false;
                GUIManager.Instance.SelectSidesUI.playerTwoToggleGroup.noSideSelectCustomToggle.button.interactable = false;
                GameManager.Instance.UserControllerOne.controllingDevice = Enums.ControllingDevice.keyboard;
            }
            else if(JoyStickManager.Instance.ConnectedJoyPads.Length == 1 && JoyStickManager.Instance.ConnectedJoyPads[0] != string.Empty)
            {
                // With exactly one named pad, player one takes pad 0 and player two falls back to
                // the keyboard.
                GameManager.Instance.UserControllerOne.controllingDevice = Enums.ControllingDevice.joystick;
                GameManager.Instance.UserControllerOne.deviceID = 0;
                GameManager.Instance.UserControllerTwo.controllingDevice = Enums.ControllingDevice.keyboard;
            }
            else if(JoyStickManager.Instance.ConnectedJoyPads.Length >= 2)
            {
                // With two or more pads, only the first two are used, as device IDs 0 and 1.
                GameManager.Instance.UserControllerOne.controllingDevice = Enums.ControllingDevice.joystick;
                GameManager.Instance.UserControllerOne.deviceID = 0;
                GameManager.Instance.UserControllerTwo.controllingDevice = Enums.ControllingDevice.joystick;
                GameManager.Instance.UserControllerTwo.deviceID = 1;
            }
            // The redraw runs after sides and devices are set, so the toggles reflect the freshly
            // cleared none state.
            GameManager.Instance.UpdateSelectSidesUI(GameManager.Instance.UserControllerOne, GameManager.Instance.UserControllerOne.side);
            GameManager.Instance.UpdateSelectSidesUI(GameManager.Instance.UserControllerTwo, GameManager.Instance.UserControllerTwo.side);
        }

        public override void Execute()
        {
        }

        /// <summary>
        /// Enter may have disabled player two's toggles, so they are re-enabled here. Otherwise
        /// they would stay disabled on a later visit, even with pads connected.
        /// </summary>
        public override void Exit()
        {
            GUIManager.Instance.SelectSidesUI.playerTwoToggleGroup.awaySideSelectCustomToggle.button.interactable = true;
            GUIManager.Instance.SelectSidesUI.playerTwoToggleGroup.homeSideSelectCustomToggle.button.interactable = true;
            GUIManager.Instance.SelectSidesUI.playerTwoToggleGroup.noSideSelectCustomToggle.button.interactable = true;
            GUIManager.Instance.SelectSidesMenuPanel.SetActive(false);
        }
    }
}
