/*
 * Handles every break in play. On entry it reads the stadium's match status and sets up the
 * restart: it puts both teams and the ball in place for kick-off, sets corner, goal-kick or
 * throw-in roles, or shows the end-of-period menu. Each update counts down a three-second wait. A
 * "Pass/Press" press or the end of the wait moves a preparing status to its next status and asks
 * for GameStopped again. An on status hands control to GameOn. Exiting restores the pause-menu
 * buttons' default labels and state.
 */
using UnityEngine;
using ByTheTale.StateMachine;
using UnityEngine.UI;
using Managers;
using Entities;

namespace States.Stadium {
	
	public class GameStopped : State {

		/// <summary>
		/// This is the countdown in seconds. A preparing status advances early on a button press or
		/// once it reaches 0.
		/// </summary>
		private float waitTime;

		public GameStopped() {
		}

		public new Entities.Stadium owner {
			get { return ((Entities.Stadium)machine); }
		}

		public override void Enter() {
			base.Enter();
			this.waitTime = 3f;

			// Goal and the three prepare statuses need no setup on entry. They only wait in
			// Execute.
			switch (owner.MatchStatus) {

                case Others.Enums.MatchStatus.goal:
                    break;
                case Others.Enums.MatchStatus.prepareForCornerKick: case Others.Enums.MatchStatus.prepareForGoalKick: case Others.Enums.MatchStatus.prepareForThrowIn:
                    break;
                case Others.Enums.MatchStatus.prepareforkickoff:
                    // For kick-off, both teams take kick-off positions, and the ball is trapped
                    // and placed on the centre spot with no keeper holding it.
                    owner.AwayTeam.ChangeState<Team.PrepareForKickOff>();
                    owner.HomeTeam.ChangeState<Team.PrepareForKickOff>();

                    Ball.Instance.Trap();
                    Ball.Instance.Position = owner.PitchPoints.centerSpot.transform.position;
                    owner.KeeperHasBall = false;

                    // Only the camera's z is reset to 0. Its x and y stay where they were.
                    Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);

                    GUIManager.Instance.MenuBackground.SetActive(false);
                    break;
				// At the end of a period the pause menu shows the final clock and score. Its
				// buttons are relabelled for what comes next.
				case Others.Enums.MatchStatus.ended:
					if (owner.Seconds <= 9)
						GUIManager.Instance.PauseMenuGUI.pauseMenuBasicGUI.pauseMenuTimeText.text = owner.Minutes.ToString() + ":0" + owner.Seconds.ToString();
					else
						GUIManager.Instance.PauseMenuGUI.pauseMenuBasicGUI.pauseMenuTimeText.text = owner.Minutes.ToString() + ":" + owner.Seconds.ToString();

					GUIManager.Instance.PauseMenuGUI.pauseMenuBasicGUI.pauseMenuScoreText.text = owner.HomeTeam.Scores.ToString() + "-" + owner.AwayTeam.Scores.ToString();
					GUIManager.Instance.PauseMenuGUI.pauseMenuBasicGUI.awayTeamPauseMenuUI.name.text = owner.AwayTeam.Name;
					GUIManager.Instance.PauseMenuGUI.pauseMenuBasicGUI.awayTeamPauseMenuUI.logo.sprite = owner.AwayTeam.Logo;
					GUIManager.Instance.PauseMenuGUI.pauseMenuBasicGUI.homeTeamPauseMenuUI.name.text = owner.HomeTeam.Name;
					GUIManager.Instance.PauseMenuGUI.pauseMenuBasicGUI.homeTeamPauseMenuUI.logo.sprite = owner.HomeTeam.Logo;

					// The resume button's label follows half and match type. After the first half
					// it offers the second. After the second half of a normal-time match it offers
					// a restart, turns squad management off and offers to end the match. If extra
					// time is possible, it offers extra time after normal time or penalties after
					// extra time.
					if (owner.MatchHalf == Others.Enums.MatchHalf.firstHalf)
						GUIManager.Instance.PauseMenuGUI.pauseMenuButton.resumeButton.transform.Find("Text").GetComponent<Text>().text = "2nd Half";
					else if(owner.MatchHalf == Others.Enums.MatchHalf.secondHalf) {
						if (owner.MatchType == Others.Enums.MatchType.normalTimeOnly)
						{
							GUIManager.Instance.PauseMenuGUI.pauseMenuButton.resumeButton.transform.Find("Text").GetComponent<Text>().text = "Restart";
							GUIManager.Instance.PauseMenuGUI.pauseMenuButton.teamManagementButton.interactable = false;
							GUIManager.Instance.PauseMenuGUI.pauseMenuButton.forfeitButton.transform.Find("Text").GetComponent<Text>().text = "End Match";
						}
						else if (owner.MatchType == Others.Enums.MatchType.normalTimeAndAdditionalTimeOnly) {
							if (owner.TimeInPlay == Others.Enums.TimeInPlay.normalTime)
								GUIManager.Instance.PauseMenuGUI.pauseMenuButton.resumeButton.transform.Find("Text").GetComponent<Text>().text = "Extra Time";
							else if (owner.TimeInPlay == Others.Enums.TimeInPlay.extraTime)
								GUIManager.Instance.PauseMenuGUI.pauseMenuButton.resumeButton.transform.Find("Text").GetComponent<Text>().text = "Penalties";
							GUIManager.Instance.PauseMenuGUI.pauseMenuButton.teamManagementButton.interactable = false;
						}
					}
					GUIManager.Instance.GamePausedPanel.SetActive(true);
					break;
                case Others.Enums.MatchStatus.cornerKick:
                    // Whichever team is in Attack switches to defending the corner, and the other
                    // side attacks it. If neither is in Attack, no team changes state.
                    if (owner.AwayTeam.IsCurrentState<Team.Attack>()) {
                        owner.AwayTeam.ChangeState<Team.DefendCornerKick>();
                        owner.HomeTeam.ChangeState<Team.AttackCornerKick>();
                    }
                    else if (owner.HomeTeam.IsCurrentState<Team.Attack>()) {
                        owner.AwayTeam.ChangeState<Team.AttackCornerKick>();
                        owner.HomeTeam.ChangeState<Team.DefendCornerKick>();
                    }
                    break;
                case Others.Enums.MatchStatus.goalKick:
					// For a goal kick, the team in Defend takes it and the other side defends it.
					// With neither in Defend, nothing changes.
					if (owner.AwayTeam.IsCurrentState<Team.Defend>()) {
						owner.AwayTeam.ChangeState<Team.AttackGoalKick>();
						owner.HomeTeam.ChangeState<Team.DefendGoalKick>();
					}
					else if (owner.HomeTeam.IsCurrentState<Team.Defend>())
					{
						owner.HomeTeam.ChangeState<Team.AttackGoalKick>();
						owner.AwayTeam.ChangeState<Team.DefendGoalKick>();
					}
					break;
				case Others.Enums.MatchStatus.throwIn:
					// For a throw-in, the team in Attack becomes the defending side and the other
					// side takes the throw-in.
					if (owner.AwayTeam.IsCurrentState<Team.Attack>()) {
						owner.AwayTeam.ChangeState<Team.DefendThrowIn>();
						owner.HomeTeam.ChangeState<Team.AttackThrowIn>();
					}
					else if (owner.HomeTeam.IsCurrentState<Team.Attack>()) {
						owner.AwayTeam.ChangeState<Team.AttackThrowIn>();
						owner.HomeTeam.ChangeState<Team.DefendThrowIn>();
					}
					break;
			}
		}

        public override void Execute() {
			base.Execute();

			// The wait only counts down while positive, so it settles at or just below 0.
			if (this.waitTime > 0) waitTime -= Time.deltaTime;

			switch (owner.MatchStatus) {
				case Others.Enums.MatchStatus.goal:
					// A press or the elapsed wait turns a goal into preparation for kick-off. That
					// status's setup then applies under a fresh GameStopped.
					if(Input.GetButtonDown("Pass/Press") || this.waitTime <= 0) {
						owner.MatchStatus = Others.Enums.MatchStatus.prepareforkickoff;
						machine.ChangeState<GameStopped>();
					}
					break;
				case Others.Enums.MatchStatus.prepareForCornerKick:
					if (Input.GetButtonDown("Pass/Press") || this.waitTime <= 0) {
						owner.MatchStatus = Others.Enums.MatchStatus.cornerKick;
						machine.ChangeState<GameStopped>();
					}
					break;
				case Others.Enums.MatchStatus.prepareForGoalKick:
					if(Input.GetButtonDown("Pass/Press") || this.waitTime <= 0) {
						owner.MatchStatus = Others.Enums.MatchStatus.goalKick;
						machine.ChangeState<GameStopped>();
					}
					break;
				// Here the state is not changed. The wait is reset to 3 and the status becomes
				// waitForGameOn, which no case in this switch handles. From then on this state
				// only counts down until the status becomes on.
				case Others.Enums.MatchStatus.prepareforkickoff:
					if(Input.GetButtonDown("Pass/Press") || this.waitTime <= 0) {
						this.waitTime = 3;
						owner.MatchStatus = Others.Enums.MatchStatus.waitForGameOn;
					}
					break;
				case Others.Enums.MatchStatus.prepareForThrowIn:
					if (Input.GetButtonDown("Pass/Press") || this.waitTime <= 0) {
						this.waitTime = 3;
						owner.MatchStatus = Others.Enums.MatchStatus.throwIn;
						machine.ChangeState<GameStopped>();
					}
					break;
				// Once the status is on, play resumes in GameOn.
				case Others.Enums.MatchStatus.on:
					machine.ChangeState<GameOn>();
					break;
			}
		}

        /// <summary>
        /// The pause-menu buttons get back the labels and interactivity that the ended case may
        /// have changed.
        /// </summary>
        public override void Exit() {
			base.Exit();
			GUIManager.Instance.PauseMenuGUI.pauseMenuButton.resumeButton.transform.Find("Text").GetComponent<Text>().text = "Resume";
			GUIManager.Instance.PauseMenuGUI.pauseMenuButton.forfeitButton.transform.Find("Text").GetComponent<Text>().text = "Forfeit";
			GUIManager.Instance.PauseMenuGUI.pauseMenuButton.teamManagementButton.interactable = true;
			// The paused panel is hidden only for an ended status, the one case above that showed
			// it.
			if (owner.MatchStatus == Others.Enums.MatchStatus.ended)
				GUIManager.Instance.GamePausedPanel.SetActive(false);
            GUIManager.Instance.GameOnMenuPanel.SetActive(false);
			GUIManager.Instance.MenuBackground.SetActive(false);
		}
	}
}
