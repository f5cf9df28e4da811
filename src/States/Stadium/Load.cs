/*
 * Prepares a match. On entry it resets the period, clock and status and applies external settings,
 * half length and the difficulty's comfort distance. On a first load it picks the kick-off side,
 * binds the user controllers to their teams and fills each player's steering lists. Coming back
 * from GameStopped only resets the stadium. The scoreboard and load panel are set up, and after
 * one second the player can start, which moves to GameStopped.
 */
using UnityEngine;
using ByTheTale.StateMachine;
using Managers;
using Others.Enums;
using Entities;

namespace States.Stadium {
	using GameManager = Managers.GameManager;
	
	public class Load : State {

		private float waitTime;

		public Load() {
		}

		public new Entities.Stadium owner {
			get { return ((Entities.Stadium)machine); }
		}

		public override void Enter() {
            base.Enter();
			// This one-second delay comes before the start prompt replaces the loading text.
			this.waitTime = 1;

			owner.HasAddedAdditionalTime = false;
			// The first stop is at minute 45 of the match clock, whatever HalfLength is.
			owner.NextStopTime = 45;
			owner.MatchHalf = MatchHalf.firstHalf;
			owner.MatchStatus = MatchStatus.prepareforkickoff;
			owner.TimeInPlay = TimeInPlay.normalTime;

			if (owner.UseExternalMatchSettings) {
				owner.Difficulty = GameManager.Instance.MatchSettings.difficulty;
				owner.HalfLength = GameManager.Instance.MatchSettings.halfLength;
				owner.MatchType = GameManager.Instance.MatchSettings.matchType;
			}

			// A half length of 0 falls back to 3. TimeUpdateFreq is then 3 / 45, about 0.067.
			owner.HalfLength = owner.HalfLength == 0 ? 3 : owner.HalfLength;
			owner.TimeUpdateFreq = owner.HalfLength / 45f;

			// The minimum comfort distance depends on difficulty. Any other difficulty leaves the
			// current value unchanged.
			if (owner.Difficulty == Difficulty.easy)
				owner.MinComfortZoneSq = GameManager.Instance.MatchParameters.minSafetyDistancesSq.easy;
			else if (owner.Difficulty == Difficulty.normal)
				owner.MinComfortZoneSq = GameManager.Instance.MatchParameters.minSafetyDistancesSq.normal;
			if (owner.Difficulty == Difficulty.hard)
				owner.MinComfortZoneSq = GameManager.Instance.MatchParameters.minSafetyDistancesSq.hard;

			// The team set-up below appends to the players' steering lists. It runs only when the
			// previous state was not GameStopped, which reuses the stadium through Reset.
			if (owner.IsPreviousState<GameStopped>())
				owner.Reset();
			else {
				// A value of 0.5 or less gives away the kick-off, and anything higher gives it to
				// home.
				if (Random.Range(0.0f, 1.0f) <= 0.5f) owner.AwayTeam.HasKickOff = true;
				else owner.HomeTeam.HasKickOff = true;

				// Each controller binds to the team on its side. A controller with neither side
				// binds to no team.
				if(GameManager.Instance.UserControllerOne.side == Side.away)
					owner.AwayTeam.Init(GameManager.Instance.UserControllerOne);
				else if(GameManager.Instance.UserControllerOne.side == Side.home)
					owner.HomeTeam.Init(GameManager.Instance.UserControllerOne);

				if (GameManager.Instance.UserControllerTwo.side == Side.away)
					owner.AwayTeam.Init(GameManager.Instance.UserControllerTwo);
				else if (GameManager.Instance.UserControllerTwo.side == Side.home)
					owner.HomeTeam.Init(GameManager.Instance.UserControllerTwo);

				// This assumes 11 players per team. Each player avoids all 11 opponents and
				// separates from its 10 teammates, since the check skips the player itself.
				for (int i = 0; i < 11; i++) {
					for (int j = 0; j < 11; j++) {
						owner.AwayTeam.Players[i].SteeringBehavioursController.CollisionAvoidanceEntities.Add(owner.HomeTeam.Players[j].transform);
						owner.HomeTeam.Players[i].SteeringBehavioursController.CollisionAvoidanceEntities.Add(owner.AwayTeam.Players[j].transform);
						if (owner.AwayTeam.Players[i] != owner.AwayTeam.Players[j])
							owner.AwayTeam.Players[i].SteeringBehavioursController.SeperationEntities.Add(owner.AwayTeam.Players[j].transform);
						if (owner.HomeTeam.Players[i] != owner.HomeTeam.Players[j])
							owner.HomeTeam.Players[i].SteeringBehavioursController.SeperationEntities.Add(owner.HomeTeam.Players[j].transform);
					}
				}
			}

			// The scoreboard starts at 0-0 with no stoppage time shown.
			GUIManager.Instance.GameOnGUI.score.text = "0-0";
			GUIManager.Instance.GameOnGUI.additionalTime.text = string.Empty;
			GUIManager.Instance.GameOnGUI.awayTeamLogo.sprite = owner.AwayTeam.Logo;
			GUIManager.Instance.GameOnGUI.homeTeamLogo.sprite = owner.HomeTeam.Logo;
			GUIManager.Instance.GameOnGUI.awayTeam.text = owner.AwayTeam.ShortName;
			GUIManager.Instance.GameOnGUI.homeTeam.text = owner.HomeTeam.ShortName;

			GUIManager.Instance.LoadMatchPanel.transform.Find("StartText").gameObject.SetActive(false);
			GUIManager.Instance.LoadMatchPanel.SetActive(true);
		}
		public override void Execute() {

			base.Execute();

			if (this.waitTime > 0) waitTime -= Time.deltaTime;

			if(this.waitTime <= 0) {
				// The swap from loading text to start prompt happens once, on the first update
				// after the wait ends.
				if(GUIManager.Instance.LoadMatchPanel.transform.Find("LoadingText").gameObject.activeInHierarchy) {
					GUIManager.Instance.LoadMatchPanel.transform.Find("LoadingText").gameObject.SetActive(false);
					GUIManager.Instance.LoadMatchPanel.transform.Find("StartText").gameObject.SetActive(true);
				}

				// A mouse click or any key starts the match, except Escape pressed that frame.
				if (Input.GetMouseButton(0) || Input.anyKeyDown) {
					if (!Input.GetKeyDown(KeyCode.Escape))
						owner.ChangeState<GameStopped>();
				}
			}
		}

        public override void Exit() {
			base.Exit();	

			GUIManager.Instance.LoadMatchPanel.SetActive(false);
			// The panel is put back to its loading look, so the next load begins showing the
			// loading text.
			GUIManager.Instance.LoadMatchPanel.transform.Find("StartText").gameObject.SetActive(false);
			GUIManager.Instance.LoadMatchPanel.transform.Find("LoadingText").gameObject.SetActive(true);
		}
	}
}
