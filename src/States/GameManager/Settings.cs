/*
 * Mirrors the stored game settings into the settings menu when the state is entered, then shows
 * the panel. Difficulty and half length each light one checkmark out of three, and the sound
 * toggle is set from the stored flag. On Exit, GameManager's Settings are saved through
 * DataManager and the panel is hidden, so any edits made while the menu is open are persisted only
 * when the state is left.
 */
using Managers;
using Others;
using Enums = Others.Enums;
using UnityEngine;

namespace States.GameManager
{
    using GameManager = Managers.GameManager;

    public class Settings : ByTheTale.StateMachine.State
    {
        public GameManager owner { get { return (GameManager)machine; } }

        public override void Enter()
        {
            base.Enter();

            // The mapping is easy to belowNormal, normal to normal, and hard to aboveNormal. Any
            // other difficulty value leaves the checkmarks as they were last set.
            if (owner.Settings.difficulty == Enums.Difficulty.easy)
            {
                GUIManager.Instance.SettingUI.difficultyToggles.aboveNormal.cherkmark.gameObject.SetActive(false);
                GUIManager.Instance.SettingUI.difficultyToggles.belowNormal.cherkmark.gameObject.SetActive(true);
                GUIManager.Instance.SettingUI.difficultyToggles.normal.cherkmark.gameObject.SetActive(false);
            }
            else if (owner.Settings.difficulty == Enums.Difficulty.normal)
            {
                GUIManager.Instance.SettingUI.difficultyToggles.aboveNormal.cherkmark.gameObject.SetActive(false);
                GUIManager.Instance.SettingUI.difficultyToggles.belowNormal.cherkmark.gameObject.SetActive(false);
                GUIManager.Instance.SettingUI.difficultyToggles.normal.cherkmark.gameObject.SetActive(true);
            }
            else if (owner.Settings.difficulty == Enums.Difficulty.hard)
            {
                GUIManager.Instance.SettingUI.difficultyToggles.aboveNormal.cherkmark.gameObject.SetActive(true);
                GUIManager.Instance.SettingUI.difficultyToggles.belowNormal.cherkmark.gameObject.SetActive(false);
                GUIManager.Instance.SettingUI.difficultyToggles.normal.cherkmark.gameObject.SetActive(false);
            }
            // The mapping is a half length of 1 to belowNormal, 2 to normal, and 3 to aboveNormal.
            // Any other value, for example 4, matches no branch and leaves the previous checkmarks
            // showing.
            if (owner.Settings.halfLength == 1)
            {
                GUIManager.Instance.SettingUI.halfLengthToggles.aboveNormal.cherkmark.gameObject.SetActive(false);
                GUIManager.Instance.SettingUI.halfLengthToggles.belowNormal.cherkmark.gameObject.SetActive(true);
                GUIManager.Instance.SettingUI.halfLengthToggles.normal.cherkmark.gameObject.SetActive(false);
            }
            else if (owner.Settings.halfLength == 2)
            {
                GUIManager.Instance.SettingUI.halfLengthToggles.aboveNormal.cherkmark.gameObject.SetActive(false);
                GUIManager.Instance.SettingUI.halfLengthToggles.belowNormal.cherkmark.gameObject.SetActive(false);
                GUIManager.Instance.SettingUI.halfLengthToggles.normal.cherkmark.gameObject.SetActive(true);
            }
            else if (owner.Settings.halfLength == 3)
            {
                GUIManager.Instance.SettingUI.halfLengthToggles.aboveNormal.cherkmark.gameObject.SetActive(true);
                GUIManager.Instance.SettingUI.halfLengthToggles.belowNormal.cherkmark.gameObject.SetActive(false);
                GUIManager.Instance.SettingUI.halfLengthToggles.normal.cherkmark.gameObject.SetActive(false);
            }
            // Assigning isOn on a Unity Toggle raises its onValueChanged event when the value
            // actually changes, so any listener runs here, before the panel is shown.
            GUIManager.Instance.SettingUI.soundToggle.isOn = owner.Settings.sound;
            GUIManager.Instance.SettingsMenuPanel.SetActive(true);
        }
        public override void Execute()
        {
            base.Execute();
        }
        public override void Exit()
        {
            base.Exit();
            // Saving happens on every exit, whether or not any setting changed while the menu was
            // open.
            DataManager.Instance.SaveGameSettings(GameManager.Instance.Settings);
            GUIManager.Instance.SettingsMenuPanel.SetActive(false);
        }
    }
}
