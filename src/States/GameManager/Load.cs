/*
 * Holds two game-manager states. Load reads saved settings, starts the game sound and shows the
 * loading screen, then moves to MainMenu after LoadWaitTime seconds of frame time. GameOn stops
 * that sound and spawns the stadium prefab at the origin on entry. On exit it destroys the
 * stadium, restarts the sound, hides the pause panel and restores the time scale.
 */
using UnityEngine;
using Managers;
using ByTheTale.StateMachine;
using Others;

namespace States.GameManager
{
    using GameManager = Managers.GameManager;

    public class GameOn : State
    {

        private GameObject stadium;
        /// <summary>
        /// Hides the base owner with the state machine cast to GameManager; the cast throws if this
        /// state runs on any other machine type.
        /// </summary>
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
            Managers.SoundManager.Instance.StopGameSoundAC();
            stadium = Object.Instantiate(owner.Stadium, Vector3.zero, Quaternion.identity);
        }

        public override void Exit()
        {
            base.Exit();
            Managers.SoundManager.Instance.PlayGameSoundAC();
            Object.Destroy(stadium);
            Managers.GUIManager.Instance.GamePausedPanel.SetActive(false);
            // Restores normal speed so countdowns driven by Time.deltaTime, like Load's, advance
            // in later states.
            Time.timeScale = 1;
        }
    }
}

namespace States.GameManager
{
    using GameManager = Managers.GameManager;

    public class Load : State
    {
        private float waitTime;

        public new GameManager owner
        {
            get
            {
                return (GameManager)machine;
            }
        }


        /// <summary>
        /// Order matters here: settings are read from DataManager first, because SoundManager.Init
        /// takes its sound and volume values from them.
        /// </summary>
        public override void Enter()
        {
            base.Enter();
            //initialize settings.
            GameManager.Instance.Settings = DataManager.Instance.GetGameSettings();

            //initialize audio settings.
            SoundManager.Instance.Init(GameManager.Instance.Settings.sound, GameManager.Instance.Settings.volume);

            SoundManager.Instance.PlayGameSoundAC();
            //close unwanted windows.
            GUIManager.Instance.GameOnMenuPanel.SetActive(false);
            GUIManager.Instance.LoadGamePanel.SetActive(true);

            GUIManager.Instance.LoadMatchPanel.SetActive(false);
            GUIManager.Instance.GamePausedPanel.SetActive(false);
            GUIManager.Instance.MatchInfoPanel.SetActive(false);
            GUIManager.Instance.MenuBackground.SetActive(true);
            GUIManager.Instance.SelectKitsMenuPanel.SetActive(false);
            GUIManager.Instance.SelectSidesMenuPanel.SetActive(false);
            GUIManager.Instance.SelectTeamsMenuPanel.SetActive(false);
            GUIManager.Instance.StartMenuPanel.SetActive(false);
            GUIManager.Instance.SettingsMenuPanel.SetActive(false);
            GUIManager.Instance.TeamManagementPanel.SetActive(false);

            // Starts the countdown. E.g. LoadWaitTime 2 at 60 frames per second switches after
            // about 120 Execute calls; a value of 0 or less switches on the first call.
            waitTime = owner.LoadWaitTime;
        }

        public override void Execute()
        {
            base.Execute();

            waitTime -= Time.deltaTime;
            if(waitTime <= 0.0f)
            {
                machine.ChangeState<MainMenu>();
            }
        }

        public override void Exit()
        {
            base.Exit();
            GUIManager.Instance.LoadGamePanel.SetActive(false);
        }
    }
}
