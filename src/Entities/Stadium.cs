/*
 * Drives a football match as a state machine, starting in Load and moving among GameOn, GamePaused
 * and GameStopped, while holding the clock, both teams, the pitch corners and the match settings.
 * A single static instance, set in Awake, gives other code access to that shared state.
 * ChangeStateToGameOn resumes play or, coming from GameStopped, moves to the next period by
 * setting the clock, the stop minute and the team orientation and sides. IncrementGameTime is a
 * coroutine that advances the clock and counts possession. InsideArea,
 * LoadGamePausedTeammanagementUI and Reset serve the pitch bounds, the pause screen and a fresh
 * match.
 */
using System.Collections;

using UnityEngine;

using ByTheTale.StateMachine;
using static ByTheTale.StateMachine.State;

using Managers;
using static Others.Utilities;
using Others.Enums;
using States.Stadium;

namespace Entities
{
    public class Stadium : MachineBehaviour
    {
        /// <summary>
        /// Pitch marker transforms set in the inspector; InsideArea reads only topLeft, topRight
        /// and bottomLeft, so those three must be assigned before it is called.
        /// </summary>
        [System.Serializable]
        public struct Points
        {
            public Transform centerSpot;
            public Transform topLeft, topRight, bottomLeft, bottomRight;
        }

        [SerializeField]
        private bool useExternalMatchSettings;

        [SerializeField]
        private int halfLength;

        [SerializeField]
        private Range additionalTimeRange;

        [SerializeField]
        private Difficulty difficulty;

        [SerializeField]
        private MatchType matchType;

        [SerializeField]
        private Team awayTeam;

        [SerializeField]
        private Team homeTeam;

        [SerializeField]
        private Points pitchPoints;

        private bool keeperHasBall;

        private bool hasAddedAdditionalTime;

        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        private float aiUpdateFrequency;

        private float minComfortZoneSq;

        /// <summary>
        /// Seconds to wait between clock ticks in IncrementGameTime; WaitForSeconds uses scaled
        /// time, so a time scale of zero stalls the clock.
        /// </summary>
        private float timeUpdateFreq;

        private int additionalTime;

        public int minutes;

        /// <summary>
        /// Minute at which the current period is due to stop; ChangeStateToGameOn sets it to 90,
        /// 105 or 120 as each period begins.
        /// </summary>
        private int nextStopTime;

        private int seconds;

        private MatchHalf matchHalf;

        private MatchStatus matchStatus;

        private TimeInPlay timeInPlay;

        /// <summary>
        /// Holds whichever Stadium ran Awake last, so a second Stadium in the scene replaces the
        /// first.
        /// </summary>
        private static Stadium instance;

        public int Minutes { get { return minutes; } set { minutes = value; } }
        public int NextStopTime { get { return nextStopTime; } set { nextStopTime = value; } }
        public int Seconds { get { return seconds; } set { seconds = value; } }
        public MatchStatus MatchStatus { get { return matchStatus; } set { matchStatus = value; } }
        public Team AwayTeam { get { return awayTeam; } set { awayTeam = value; } }
        public Team HomeTeam { get { return homeTeam; } set { homeTeam = value; } }

        public static Stadium Instance
        {
            get
            {
                return instance;
            }

            set
            {
                instance = value;
            }
        }

        public bool HasAddedAdditionalTime
        {
            get
            {
                return hasAddedAdditionalTime;
            }

            set
            {
                hasAddedAdditionalTime = value;
            }
        }

        public int AdditionalTime
        {
            get
            {
                return additionalTime;
            }

            set
            {
                additionalTime = value;
            }
        }

        public Range AdditionalTimeRange
        {
            get
            {
                return additionalTimeRange;
            }

            set
            {
                additionalTimeRange = value;
            }
        }

        public MatchHalf MatchHalf
        {
            get
            {
                return matchHalf;
            }

            set
            {
                matchHalf = value;
            }
        }

        public TimeInPlay TimeInPlay
        {
            get
            {
                return timeInPlay;
            }

            set
            {
                timeInPlay = value;
            }
        }

        public MatchType MatchType
        {
            get
            {
                return matchType;
            }

            set
            {
                matchType = value;
            }
        }

        public bool UseExternalMatchSettings
        {
            get
            {
                return useExternalMatchSettings;
            }

            set
            {
                useExternalMatchSettings = value;
            }
        }

        public int HalfLength
        {
            get
            {
                return halfLength;
            }

            set
            {
                halfLength = value;
            }
        }

        public float TimeUpdateFreq
        {
            get
            {
                return timeUpdateFreq;
            }

            set
            {
                timeUpdateFreq = value;
            }
        }

        public Difficulty Difficulty
        {
            get
            {
                return difficulty;
            }

            set
            {
                difficulty = value;
            }
        }

        public Points PitchPoints
        {
            get
            {
                return pitchPoints;
            }

            set
            {
                pitchPoints = value;
            }
        }

        public float MinComfortZoneSq
        {
            get
            {
                return minComfortZoneSq;
            }

            set
            {
                minComfortZoneSq = value;
            }
        }

        public bool KeeperHasBall
        {
            get
            {
                return keeperHasBall;
            }

            set
            {
                keeperHasBall = value;
            }
        }

        /// <summary>
        /// Publishes this object as Instance; code that reads Instance before this runs gets null.
        /// </summary>
        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Registers the four match states and makes Load the first one entered.
        /// </summary>
        public override void AddStates()
        {
            AddState<Load>();
            AddState<GameOn>();
            AddState<GamePaused>();
            AddState<GameStopped>();
            SetInitialState<Load>();
        }

        /// <summary>
        /// Runs the base late update first, then blanks both teams' debug text every frame, so that
        /// text stays visible only if it is written again each frame.
        /// </summary>
        public override void LateUpdate()
        {
            base.LateUpdate();
            GUIManager.Instance.TeamsDebugInfo.awayTeamDebugInfoText.text = string.Empty;
            GUIManager.Instance.TeamsDebugInfo.homeTeamDebugInfoText.text = string.Empty;
        }

        /// <summary>
        /// 
        /// This function checks the game timeintaplay and matchhalf and call the right function
        /// (Gameon, secondhaldstart, extratimestart, etc) and change the game state.
        /// 
        /// </summary>
        public void ChangeStateToGameOn()
        {
            // From any state other than GameStopped, such as GamePaused, play simply resumes with
            // the clock and halves untouched.
            if (!IsCurrentState<GameStopped>())
            {
                ChangeState<GameOn>();
                return;
            }

            // Example: stopped at the end of the normal first half, the clock is set to 45:00, the
            // next stop becomes minute 90, the half becomes secondHalf and the teams turn round
            // and swap sides.
            switch (TimeInPlay)
            {
                case TimeInPlay.normalTime:

                    switch (MatchHalf)
                    {
                        case MatchHalf.firstHalf:
                            NextStopTime = 90;
                            Minutes = 45;
                            Seconds = 0;
                            MatchHalf = MatchHalf.secondHalf;
                            // Rotating each team 180 degrees about Y and swapping Side makes them
                            // attack the opposite ends for the new half.
                            HomeTeam.transform.Rotate(0, 180, 0);
                            AwayTeam.transform.Rotate(0, 180, 0);
                            HomeTeam.Side = Side.away;
                            AwayTeam.Side = Side.home;
                            break;

                        case MatchHalf.secondHalf:
                            switch (MatchType)
                            {
                                // A match with normal time only ends here by going back to Load,
                                // and the early return skips the kick-off setup below.
                                case MatchType.normalTimeOnly: ChangeState<Load>(); return;

                                // Extra time starts at 90:00 and runs to minute 105; sides go back
                                // to home and away because the second half had swapped them, and
                                // the extra rotation restores the first-half facing.
                                case MatchType.normalTimeAndAdditionalTimeOnly:
                                    NextStopTime = 105;
                                    Minutes = 90;
                                    Seconds = 0;
                                    MatchHalf = MatchHalf.firstHalf;
                                    TimeInPlay = TimeInPlay.extraTime;
                                    HomeTeam.transform.Rotate(0, 180, 0);
                                    AwayTeam.transform.Rotate(0, 180, 0);
                                    HomeTeam.Side = Side.home;
                                    AwayTeam.Side = Side.away;
                                    break;

                                // Any other match type leaves the clock and half as they are, but
                                // the kick-off block below still runs, so the game stops again
                                // with the same period.
                                default: break;
                            }
                            break;

                        default: break;
                    }

                    break;

                case TimeInPlay.extraTime:

                    switch (MatchHalf)
                    {
                        case MatchHalf.firstHalf:
                            NextStopTime = 120;
                            Minutes = 105;
                            Seconds = 0;
                            MatchHalf = MatchHalf.secondHalf;
                            HomeTeam.transform.Rotate(0, 180, 0);
                            AwayTeam.transform.Rotate(0, 180, 0);
                            HomeTeam.Side = Side.away;
                            AwayTeam.Side = Side.home;
                            break;

                        // At the end of extra time the clock is fixed at 120:00 and the period
                        // becomes penaltiesTime; since the block below is then skipped, the game
                        // stays in GameStopped and no kick-off is prepared.
                        case MatchHalf.secondHalf:
                            Minutes = 120;
                            Seconds = 0;
                            TimeInPlay = TimeInPlay.penaltiesTime;
                            Debug.Log("TODO::Implement penalties here");
                            break;

                        default: break;
                    }

                    break;

                default: break;
            }

            // Every other path sets up a kick-off from GameStopped and hides the pause panel; the
            // new period draws its own stoppage time.
            if (TimeInPlay != TimeInPlay.penaltiesTime)
            {
                HasAddedAdditionalTime = false;
                AdditionalTime = 0;
                // Blanks the added-time label so the previous period's value is not shown after
                // the restart.
                GUIManager.Instance.GameOnGUI.additionalTime.text = string.Empty;
                MatchStatus = MatchStatus.prepareforkickoff;
                ChangeState<GameStopped>();
                GUIManager.Instance.GamePausedPanel.SetActive(false);
            }
        }

        public void ChangeStateToGamePause()
        {
            ChangeState<GamePaused>();
        }

        /// <summary>
        /// Loops with no exit of its own, so it runs until the coroutine is stopped or its owner is
        /// disabled. Each tick either rolls a minute over or adds 1 or 2 seconds, because the float
        /// from Random.Range(1f, 3f) is truncated to an int (3 only when the maximum itself is
        /// returned). Example: at 58 seconds, adding 2 gives 60, and the next tick resets to 0 and
        /// adds one minute.
        /// </summary>
        public IEnumerator IncrementGameTime()
        {
            while (true)
            {
                yield return new WaitForSeconds(timeUpdateFreq);

                // The rollover test is >= 59 rather than == 60 because random steps can pass 60
                // without landing on it.
                if (seconds >= 59)
                {
                    seconds = 0;
                    minutes++;
                }

                else
                {
                    // Possession counts ticks rather than seconds and is credited only on ticks
                    // that do not roll the minute over; if both teams report control, the home
                    // team is checked first and gets the credit.
                    if (HomeTeam.InControl())
                        HomeTeam.BallPossession++;

                    else if (AwayTeam.InControl())
                        AwayTeam.BallPossession++;

                    seconds += (int)Random.Range(1f, 3f);
                }
            }
        }

        /// <summary>
        /// 
        /// This function determines whether a given position is inside the pitch area
        /// 
        /// </summary>
        public bool InsideArea(Vector3 pos)
        {
            // Uses strict comparisons, so a point exactly on a touchline or goal line counts as
            // outside. It relies on topLeft having a smaller x than topRight and a larger z than
            // bottomLeft; the y coordinate is ignored.
            return (pos.x > pitchPoints.topLeft.transform.position.x &&
                    pos.x < pitchPoints.topRight.transform.position.x &&
                    pos.z < pitchPoints.topLeft.transform.position.z &&
                    pos.z > pitchPoints.bottomLeft.transform.position.z);
        }

        /// <summary>
        /// 
        /// This function loads the Squad UI in the teammanagement info
        /// 
        /// </summary>
        public void LoadGamePausedTeammanagementUI(Managers.GUIManager.TeamTeamManagementInfo teamUI, Team team)
        {
            // The first eleven is always filled from indices 0 to 10, so team.Players and the UI's
            // firstEleven must each have at least 11 entries or indexing throws.
            for (int i = 0; i < 11; i++)
            {
                teamUI.squadTeamManagementInfo.firstEleven[i].name.text = (team.Players[i]._name + " " + team.Players[i].surname);
                teamUI.squadTeamManagementInfo.firstEleven[i].energy.fillAmount = team.Players[i].energy;
                teamUI.squadTeamManagementInfo.firstEleven[i].rating.text = team.Players[i].rating.ToString() + "%";
                teamUI.squadTeamManagementInfo.firstEleven[i].number.text = team.Players[i].kitNumber.ToString() + ".";
                // Sprites load from Resources under Positions/ plus the upper-cased role name;
                // when no sprite has that name, Resources.Load returns null and the image is left
                // without a sprite.
                teamUI.squadTeamManagementInfo.firstEleven[i].position.sprite = Resources.Load<Sprite>("Positions/" + team.Players[i].matchRole.ToString().ToUpper());
                teamUI.squadTeamManagementInfo.firstEleven[i].id.text = team.Players[i].id.ToString();
            }

            // Rows are filled only up to team.Substitutes.Count, so the UI must have at least that
            // many substitute rows; extra rows keep whatever they showed before.
            for (int j = 0; j < team.Substitutes.Count; j++)
            {
                teamUI.squadTeamManagementInfo.substitutes[j].name.text = team.Substitutes[j].name + " " + team.Substitutes[j].surname;
                teamUI.squadTeamManagementInfo.substitutes[j].energy.fillAmount = team.Substitutes[j].energy;
                teamUI.squadTeamManagementInfo.substitutes[j].rating.text = team.Substitutes[j].rating.ToString() + "%";
                teamUI.squadTeamManagementInfo.substitutes[j].number.text = team.Substitutes[j].kitNumber.ToString() + ".";
                teamUI.squadTeamManagementInfo.substitutes[j].position.sprite = Resources.Load<Sprite>("Positions/" + team.Players[j].defaultRole.ToString().ToUpper());
                teamUI.squadTeamManagementInfo.substitutes[j].id.text = team.Substitutes[j].id.ToString();
            }

            // The formation is looked up twice by its name, once for the label and once for the
            // sprite.
            teamUI.formationTeamManagementInfo.formationName.text = FormationManager.Instance.GetFormation(team.Formation.name).alternateName;
            teamUI.formationTeamManagementInfo.formation.sprite = FormationManager.Instance.GetFormation(team.Formation.name).formationSprite;
            // Switches on the toggle whose id text equals the formation name; if no entry matches,
            // Find returns null and the member access throws.
            teamUI.formationTeamManagementInfo.formations.Find(x => x.id.text == team.Formation.name.ToString()).formationToggle.isOn = true;

            #region attackstyle

            // Maps fast, normal and slow to the above-normal, normal and below-normal toggles; any
            // other value turns none of them on.
            if (team.Attack == Attack.fast)
                teamUI.tacticsManagementInfo.attackingToggles.aboveNormalToggle.isOn = true;

            else if (team.Attack == Attack.normal)
                teamUI.tacticsManagementInfo.attackingToggles.normalToggle.isOn = true;

            else if (team.Attack == Attack.slow)
                teamUI.tacticsManagementInfo.attackingToggles.belowNormalToggle.isOn = true;

            #endregion

            #region defencestyle

            // Defence follows the same mapping, with high, normal and deep giving the
            // above-normal, normal and below-normal toggles.
            if (team.Defence == Defence.high)
                teamUI.tacticsManagementInfo.defendingToggles.aboveNormalToggle.isOn = true;

            else if (team.Defence == Defence.normal)
                teamUI.tacticsManagementInfo.defendingToggles.normalToggle.isOn = true;

            else if (team.Defence == Defence.deep)
                teamUI.tacticsManagementInfo.defendingToggles.belowNormalToggle.isOn = true;

                #endregion
        }

        /// <summary>
        /// 
        /// This function resets the match clock, the added time, the two teams' counters and rotations in order to get ready for a new match
        /// 
        /// </summary>
        public void Reset()
        {
            // Only the clock, the added time, the team counters and the team rotations change;
            // half, period, sides, HasAddedAdditionalTime and the current state are left as they
            // were.
            Minutes = 0;
            Seconds = 0;
            AdditionalTime = 0;
            foreach (Team team in new[] { HomeTeam, AwayTeam })
                team.BallPossession = team.Scores = team.Shots = team.CornerKicks = team.ThrowIns = 0;

            // The identity assignments are overwritten at once: in the end the home team faces 180
            // degrees about Y and the away team keeps the identity rotation.
            AwayTeam.transform.rotation = Quaternion.identity;
            HomeTeam.transform.rotation = Quaternion.identity;
            HomeTeam.transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
            AwayTeam.transform.rotation = Quaternion.AngleAxis(0, Vector3.up);
        }
    }
}
