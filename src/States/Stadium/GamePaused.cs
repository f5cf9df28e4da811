/*
 * Pauses the match by freezing Unity's time scale and fills the pause menu from the stadium's
 * current data. That data covers the clock, score, team names and logos, and per-team corner
 * kicks, possession, shots and throw-ins. Both squad-management panels are then reset and rebuilt
 * from the teams, and only user-controlled sides can be edited. Exiting restores normal time and
 * hides the pause panel and background.
 */
using UnityEngine;
using ByTheTale.StateMachine;
using Managers;

namespace States.Stadium {
	using GameManager = Managers.GameManager;
	
	public class GamePaused : State {

		public GamePaused() {
		}

		public new Entities.Stadium owner {
			get { return ((Entities.Stadium)machine); }
		}

		public override void Enter() {
        	base.Enter();
			// A time scale of 0 stops Time.deltaTime-driven updates while the menu is open. Exit
			// puts it back to 1.
			Time.timeScale = 0;

			// Single-digit seconds get a leading zero, as in the in-play clock.
			GUIManager.Instance.PauseMenuGUI.pauseMenuBasicGUI.pauseMenuTimeText.text = owner.Minutes.ToString() + (owner.Seconds < 10 ? ":0" : ":") + owner.Seconds.ToString();
			GUIManager.Instance.PauseMenuGUI.pauseMenuBasicGUI.pauseMenuScoreText.text = owner.HomeTeam.Scores.ToString() + "-" + owner.AwayTeam.Scores.ToString();
			GUIManager.Instance.PauseMenuGUI.pauseMenuBasicGUI.awayTeamPauseMenuUI.name.text = owner.AwayTeam.Name;
			GUIManager.Instance.PauseMenuGUI.pauseMenuBasicGUI.awayTeamPauseMenuUI.logo.sprite = owner.AwayTeam.Logo;
			GUIManager.Instance.PauseMenuGUI.pauseMenuBasicGUI.homeTeamPauseMenuUI.name.text = owner.HomeTeam.Name;
			GUIManager.Instance.PauseMenuGUI.pauseMenuBasicGUI.homeTeamPauseMenuUI.logo.sprite = owner.HomeTeam.Logo;

			GUIManager.Instance.PauseMenuGUI.pauseMenuTeamStats.awayTeamStats.cornerKicks.text = owner.AwayTeam.CornerKicks.ToString();

			// Possession is away's share of both teams' counts; with no counts yet both sides show
			// 50% to avoid division by zero.
			float possessionCount = owner.HomeTeam.BallPossession + owner.AwayTeam.BallPossession;
			// With 540 home and 360 away counts, away shows 40% and home 60%.
			int awayPossessionPercentage = possessionCount > 0 ? Mathf.RoundToInt(100 * owner.AwayTeam.BallPossession / possessionCount) : 50;
			GUIManager.Instance.PauseMenuGUI.pauseMenuTeamStats.awayTeamStats.possession.text = awayPossessionPercentage.ToString() + "%";
			GUIManager.Instance.PauseMenuGUI.pauseMenuTeamStats.awayTeamStats.shots.text = owner.AwayTeam.Shots.ToString();
			GUIManager.Instance.PauseMenuGUI.pauseMenuTeamStats.awayTeamStats.throwIns.text = owner.AwayTeam.ThrowIns.ToString();

			GUIManager.Instance.PauseMenuGUI.pauseMenuTeamStats.homeTeamStats.cornerKicks.text = owner.HomeTeam.CornerKicks.ToString();
			// Home takes the remainder of away's rounded share, so the two always sum to 100%.
			GUIManager.Instance.PauseMenuGUI.pauseMenuTeamStats.homeTeamStats.possession.text = (100 - awayPossessionPercentage).ToString() + "%";
			GUIManager.Instance.PauseMenuGUI.pauseMenuTeamStats.homeTeamStats.shots.text = owner.HomeTeam.Shots.ToString();
			GUIManager.Instance.PauseMenuGUI.pauseMenuTeamStats.homeTeamStats.throwIns.text = owner.HomeTeam.ThrowIns.ToString();

			// Each side's squad-management UI is cleared before it is reloaded from its team. This
			// keeps entries from an earlier pause out of the rebuilt lists.
			GameManager.Instance.ResetAwaySideSquadManagementUI();
            GameManager.Instance.ResetHomeSideSquadManagementUI();
            owner.LoadGamePausedTeammanagementUI(GUIManager.Instance.PauseMenuTeamManagementGUI.awayTeamUI, owner.AwayTeam);
            owner.LoadGamePausedTeammanagementUI(GUIManager.Instance.PauseMenuTeamManagementGUI.homeTeamUI, owner.HomeTeam);

			// A team not controlled by a user gets an active click blocker, so its squad panel can
			// be seen but not changed.
			if (owner.HomeTeam.IsUserControlled)
				GUIManager.Instance.PauseMenuTeamManagementGUI.homeTeamUI.clickBlocker.SetActive(false);
			else
				GUIManager.Instance.PauseMenuTeamManagementGUI.homeTeamUI.clickBlocker.SetActive(true);

			if (owner.AwayTeam.IsUserControlled)
				GUIManager.Instance.PauseMenuTeamManagementGUI.awayTeamUI.clickBlocker.SetActive(false);
			else
				GUIManager.Instance.PauseMenuTeamManagementGUI.awayTeamUI.clickBlocker.SetActive(true);

			// The panel is shown only after every field above is filled in.
			GUIManager.Instance.GamePausedPanel.SetActive(true);
			GUIManager.Instance.MenuBackground.SetActive(true);
		}
		
		public override void Exit() {
			base.Exit();
			Time.timeScale = 1;
			GUIManager.Instance.GamePausedPanel.SetActive(false);
			GUIManager.Instance.MenuBackground.SetActive(false);
		}
	}
}
