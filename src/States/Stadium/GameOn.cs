/*
 * Runs live play. Entering starts the stadium ambience and the owner's "IncrementGameTime"
 * coroutine and shows the in-play panel. After each update it adds stoppage time once, ends play
 * when the clock reaches the stop time or the status leaves on, and otherwise redraws the clock.
 * Exiting stops the coroutine, the sound and the panel.
 */
using UnityEngine;
using ByTheTale.StateMachine;
using Managers;
using Entities;

namespace States.Stadium {
	public class GameOn : State {

		private bool hasAddedAdditionalTime = false;

		public GameOn() {
		}

		/// <summary>
		/// The stadium is itself the state machine, so the machine is cast to reach its match data.
		/// </summary>
		public new Entities.Stadium owner {
			get { return ((Entities.Stadium)machine); }
		}

		public override void Enter() {
			base.Enter();
            SoundManager.Instance.PlayStadiumAtmosphereAC();
            owner.StartCoroutine("IncrementGameTime");
			GUIManager.Instance.GameOnGUI.score.text = owner.HomeTeam.Scores.ToString() + "-" + owner.AwayTeam.Scores.ToString();
			GUIManager.Instance.GameOnMenuPanel.SetActive(true);
			GUIManager.Instance.MenuBackground.SetActive(false);
        }
		
		public override void Execute() {  base.Execute();    }

		public override void PostExecute() {
			base.PostExecute();
			// The draw happens exactly two minutes before the stop time, guarded by the owner's
			// flag. At minute 43 with NextStopTime 45 and a draw of 3, play now stops at 48.
			// Unity's int overload excludes the maximum.
			if (owner.NextStopTime - owner.Minutes == 2 && !owner.HasAddedAdditionalTime) {
                owner.HasAddedAdditionalTime = true;
				owner.AdditionalTime = Random.Range((int)owner.AdditionalTimeRange.min, (int)owner.AdditionalTimeRange.max);
				owner.NextStopTime += owner.AdditionalTime;
			}
			// The stop time is checked before the status, so running out of time is always
			// recorded as ended.
			if (owner.Minutes >= owner.NextStopTime) {
				owner.MatchStatus = Others.Enums.MatchStatus.ended;
                machine.ChangeState<GameStopped>();
            }
			else if (owner.MatchStatus != Others.Enums.MatchStatus.on) machine.ChangeState<GameStopped>();
			else {

				if (owner.AdditionalTime != 0)
					GUIManager.Instance.GameOnGUI.additionalTime.text = "+" + owner.AdditionalTime;

				// This pads seconds so 5 minutes 7 seconds shows as 5:07.
				if (owner.Seconds < 10)
					GUIManager.Instance.GameOnGUI.time.text = owner.Minutes.ToString() + ":0" + owner.Seconds.ToString();
				else
					GUIManager.Instance.GameOnGUI.time.text = owner.Minutes.ToString() + ":" + owner.Seconds.ToString();
			}
		}

        public override void Exit() {
			base.Exit();
            SoundManager.Instance.StopStadiumAtmosphereSound();
			owner.StopCoroutine("IncrementGameTime");
			GUIManager.Instance.GameOnMenuPanel.SetActive(false);
			GUIManager.Instance.MenuBackground.SetActive(false);
		}
	}
}
