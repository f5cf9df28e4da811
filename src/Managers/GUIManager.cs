using Entities;
using Others;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Managers
{

    /// <summary>
    /// Scene-wide UI hub: holds references to every menu panel and nested UI group, reached through
    /// the static Instance.
    /// </summary>
    public class GUIManager : MonoBehaviour
    {

        #region UIElements
        #region GameOnGUIStructs
        /// <summary>
        /// -> The in-game head-up display. it displays the home and away team, the time, the additional time
        /// and the score of each team
        /// </summary>
        [SerializeField]
        GameOnUI gameOnGUI;
        /// <summary>
        /// Serializable nested classes and structs let these groups be filled in the Unity
        /// inspector.
        /// </summary>
        [System.Serializable]
        public class FormationTeamManagementUI
        {
            public Image formation;
            public Text formationName;
            public List<FormationTeamManagement> formations = new List<FormationTeamManagement>();
        }

        [System.Serializable]
        public class PauseMenuTeamStats
        {
            public TeamStats awayTeamStats;
            public TeamStats homeTeamStats;
        }
        [System.Serializable]
        public class SquadTeamManagementInfo
        {
            public Button swapButton;
            public List<TeamManagementPlayerInfo> firstEleven = new List<TeamManagementPlayerInfo>();
            public List<TeamManagementPlayerInfo> substitutes = new List<TeamManagementPlayerInfo>();
            public List<TeamManagementPlayerInfo> reserves = new List<TeamManagementPlayerInfo>();
        }

        /// <summary>
        /// -> A custom toggle composed of a button and a third nested UI element which is a checkmark
        /// </summary>
        [System.Serializable]
        public struct CustomToggle
        {
            public Button button;
            /// <summary>
            /// Checkmark image shown when the custom toggle is on; the field name is used as it
            /// stands.
            /// </summary>
            public Image cherkmark;
        }

        [System.Serializable]
        public struct CustomTogglesGroup
        {
            public CustomToggle belowNormal;
            public CustomToggle normal;
            public CustomToggle aboveNormal;
        }

        [System.Serializable]
        public struct FormationTeamManagement
        {
            public Toggle formationToggle;
            public Text id;
        }
        // In-game head-up display
        [System.Serializable]
        public struct GameOnUI
        {
            public Image awayTeamLogo; // The Logo of the away team
            public Image homeTeamLogo; // The Logo of the home team           
            public Text additionalTime; // The additional time
            public Text awayTeam; // The Name of the away team           
            public Text homeTeam; // The home team name
            public Text score; // Score XX-YY
            public Text time; // Time in format MM:SS
        }

        [System.Serializable]
        public struct PauseMenuBasicGUI
        {
            public Text pauseMenuScoreText;
            public Text pauseMenuTimeText;
            public PauseMenuTeamInfo awayTeamPauseMenuUI;
            public PauseMenuTeamInfo homeTeamPauseMenuUI;
        }

        [System.Serializable]
        public struct PauseMenuButtons
        {
            public Button resumeButton;
            public Button teamManagementButton;
            public Button forfeitButton;
            
        }

        [System.Serializable]
        public struct PauseMenuTeamInfo
        {
            public Image logo;
            public Text name;
        }
        /// <summary>
        /// 
        /// -> The panel that shows when the game is paused in-game. It shows the score of the match and the game time and a  logo name of both teams
        /// </summary>
        [System.Serializable]
        public struct PauseMenuUI
        {
            public PauseMenuBasicGUI pauseMenuBasicGUI;
            public PauseMenuButtons pauseMenuButton;
            public PauseMenuTeamStats pauseMenuTeamStats;
        }
        /// <summary>
        /// 
        /// -> The UI that represents the match description. It displays the lineUp of each team,
        /// the game difficulty and the game half length.
        /// </summary>
        [System.Serializable]
        public struct PrematchUI
        {
            public Text difficultyText;
            public Text halfLengthText;
            public TeamMatchInfoObject homeTeamInfoUI;
            public TeamMatchInfoObject awayTeamInfoUI;
        }
        [System.Serializable]
        public struct SelectSidesCustomToggleGroups
        {
            public CustomToggle awaySideSelectCustomToggle;
            public CustomToggle homeSideSelectCustomToggle;
            public CustomToggle noSideSelectCustomToggle;
        }
        /// <summary>
        /// -> The SelectSidesGui which lets the user decide whether he/she wants to play away (player one or two), home or left the computer take the required decision
        /// </summary>
        [System.Serializable]
        public struct SelectSidesGUI {
            public SelectSidesCustomToggleGroups playerOneToggleGroup;
            public SelectSidesCustomToggleGroups playerTwoToggleGroup;
        }
        [System.Serializable]
        public struct SelectTeamObject
        {
            public Image emblem;
            public Text country;
            public Text competition;
            public Text team;
        }
        /// <summary>
        /// 
        /// -> A set of controls that lets the user control the sound of the game and the difficulty of the match being played and the match length. 
        /// 
        /// </summary>
        [System.Serializable]
        public struct SettingsInfo
        {
            /// <summary>
            /// -> The difficultyCustomToggleGroup which lets the control the difficulty of the match
            /// </summary>
            public CustomTogglesGroup difficultyToggles;

            /// <summary>
            /// -> The halfLengthCustomToggleGroup which lets the control the match length
            /// </summary>
            public CustomTogglesGroup halfLengthToggles;

            /// <summary>
            /// -> A toggle that lets turn on and off the game sound
            /// </summary>
            public Toggle soundToggle;
        }


        /// <summary>
        /// -> The toggles controlling the team tactics
        /// </summary>
        [System.Serializable]
        public struct TacticsManagementUI
        {
            public TacticsToggles attackingToggles;
            public TacticsToggles defendingToggles;
        }

        [System.Serializable]
        public struct TacticsToggles
        {
            public Toggle aboveNormalToggle;
            public Toggle belowNormalToggle;
            public Toggle normalToggle;
        }
        [System.Serializable]
        public struct TeamDebugInfo
        {
            public Text awayTeamDebugInfoText;
            public Text homeTeamDebugInfoText;
        }


        /// <summary>
        /// <para>
        /// -> This UI displays the team's kit image,
        /// its team name and the corresponding team kit type (Away or Home)
        /// </para>
        /// </summary>
        [System.Serializable]
        public struct TeamKitObject
        {
            public Image image;
            public Text team;
            public Text kit;
        }
        [System.Serializable]
        public struct TeamManagementPlayerInfo
        {
            public Image card;
            public Image position;
            public Text id;
            public Text number;
            public Text name;
            public Text rating;
            public Image energy;
        }

        /// <summary>
        /// The GUI that composes the team management menu. it is composed of the away team management interface and the home team management interface
        /// </summary>
        [System.Serializable]
        public struct TeamManagementUI
        {
            public TeamTeamManagementInfo awayTeamUI;
            public TeamTeamManagementInfo homeTeamUI;
        }

        [System.Serializable]
        public struct TeamMatchInfoObject
        {
            public Image logo;
            public Text name;
            public Text teamLineUp;
            public Text positions;
        }


        /// <summary>
        /// 
        /// -> The team match statistics: possession, throwIns, shots and corner kicks
        /// </summary>
        [System.Serializable]
        public struct TeamStats
        {
            public Text possession;
            public Text throwIns;
            public Text shots;
            public Text cornerKicks;
        }
        [System.Serializable]
        public struct TeamTeamManagementInfo
        {
            public GameObject clickBlocker;
            /// <summary>
            /// The tactics attacking and defending toggles
            /// </summary>
            public TacticsManagementUI tacticsManagementInfo;
            /// <summary>
            /// The formation selection
            /// </summary>
            public FormationTeamManagementUI formationTeamManagementInfo;
            public SquadTeamManagementInfo squadTeamManagementInfo;
        }

        #endregion

        #region Home team substitution toggles
        /// <summary>
        /// The two home-team player toggles picked for a swap; the swap button is shown only while
        /// both are set.
        /// </summary>
        Toggle homeTeamFirstSelectedToggle;
        Toggle homeTeamSecondSelectedToggle;

        #endregion
        #region UI Objects
        GameObject gameOnMenuPanel;
        GameObject loadGamePanel;
        GameObject loadMatchPanel;
        GameObject gamePausedPanel;
        GameObject matchInfoPanel;
        GameObject menuBackground;
        GameObject selectKitsMenuPanel;
        GameObject selectSidesMenuPanel;
        GameObject selectTeamsMenuPanel;
        GameObject startMenuPanel;
        GameObject settingsMenuPanel;
        GameObject teamManagementPanel;
        #endregion
        public GameObject MenuBackground
        {
            get
            {
                return this.menuBackground;
            }
        }
        public GameObject SelectKitsMenuPanel
        {
            get
            {
                return this.selectKitsMenuPanel;
            }
        }
        public GameObject SelectSidesMenuPanel
        {
            get
            {
                return this.selectSidesMenuPanel;
            }
        }
        public GameObject SelectTeamsMenuPanel
        {
            get
            {
                return this.selectTeamsMenuPanel;
            }
        }
        public GameObject StartMenuPanel
        {
            get
            {
                return this.startMenuPanel;
            }
        }

        /// <summary>
        /// Instance is set in Awake, so reading it earlier in another script's Awake can return
        /// null.
        /// </summary>
        public static GUIManager Instance { get => instance; }
        public GameObject TeamManagementPanel { get => teamManagementPanel; set => teamManagementPanel = value; }
        public GameObject LoadGamePanel { get => loadGamePanel; set => loadGamePanel = value; }
        public SelectTeamObject HomeTeamSelectTeamUI { get => homeTeamSelectTeamUI; set => homeTeamSelectTeamUI = value; }
        public SelectTeamObject AwaySelectTeamTeamUI { get => awaySelectTeamTeamUI; set => awaySelectTeamTeamUI = value; }
        public TeamKitObject HomeTeamKitUI { get => homeTeamKitUI; set => homeTeamKitUI = value; }
        public TeamKitObject AwayTeamKitUI { get => awayTeamKitUI; set => awayTeamKitUI = value; }
        public GameObject MatchInfoPanel { get => matchInfoPanel; set => matchInfoPanel = value; }
        public GameObject GameOnMenuPanel { get => gameOnMenuPanel; set => gameOnMenuPanel = value; }
        public GameObject LoadMatchPanel { get => loadMatchPanel; set => loadMatchPanel = value; }
        public GameObject GamePausedPanel { get => gamePausedPanel; set => gamePausedPanel = value; }
        public GameOnUI GameOnGUI { get => gameOnGUI; set => gameOnGUI = value; }
        public PrematchUI PrematchGUI { get => prematchGUI; set => prematchGUI = value; }
        public PauseMenuUI PauseMenuGUI { get => pauseMenuGUI; set => pauseMenuGUI = value; }
        public TeamManagementUI PauseMenuTeamManagementGUI { get => pauseMenuTeamManagementGUI; set => pauseMenuTeamManagementGUI = value; }
        public TeamDebugInfo TeamsDebugInfo { get => teamsDebugInfo; set => teamsDebugInfo = value; }
        public SettingsInfo SettingUI { get => settingUI; set => settingUI = value; }
        public GameObject SettingsMenuPanel { get => settingsMenuPanel; set => settingsMenuPanel = value; }
        public SelectSidesGUI SelectSidesUI { get => selectSidesUI; set => selectSidesUI = value; }

        /// <summary>
        /// The last GUIManager to run Awake becomes the instance; a second one in the scene
        /// replaces the first.
        /// </summary>
        private static GUIManager instance;

        [SerializeField]
        PauseMenuUI pauseMenuGUI;
        [SerializeField]
        TeamManagementUI pauseMenuTeamManagementGUI;
        [SerializeField]
        PrematchUI prematchGUI;
        [SerializeField]
        SelectTeamObject homeTeamSelectTeamUI;
        [SerializeField]
        SelectTeamObject awaySelectTeamTeamUI;
        [SerializeField]
        SelectSidesGUI selectSidesUI;
        [SerializeField]
        SettingsInfo settingUI;
        [SerializeField]
        TeamKitObject homeTeamKitUI;
        [SerializeField]
        TeamKitObject awayTeamKitUI;
        [SerializeField]
        TeamDebugInfo teamsDebugInfo;





        // Cache these variables 

        private void Awake()
        {
            // Panels are found by tag once here; a missing tag leaves its field null, and
            // FindGameObjectWithTag skips inactive objects, so these panels must be active when
            // the scene loads.
            instance = this;
            gameOnMenuPanel = GameObject.FindGameObjectWithTag("GameOnMenu");
            loadGamePanel = GameObject.FindGameObjectWithTag("LoadPanel");
            loadMatchPanel = GameObject.FindGameObjectWithTag("LoadMatch");
            gamePausedPanel = GameObject.FindGameObjectWithTag("GamePaused");
            matchInfoPanel = GameObject.FindGameObjectWithTag("MatchKickOffInfo");
            menuBackground = GameObject.FindGameObjectWithTag("MenuBackground");
            selectKitsMenuPanel = GameObject.FindGameObjectWithTag("SelectKitsMenu");
            selectSidesMenuPanel = GameObject.FindGameObjectWithTag("SelectSidesMenu");
            selectTeamsMenuPanel = GameObject.FindGameObjectWithTag("SelectTeamsMenu");
            startMenuPanel = GameObject.FindGameObjectWithTag("StartMenu");
            settingsMenuPanel = GameObject.FindGameObjectWithTag("SettingsMenu");
            teamManagementPanel = GameObject.FindGameObjectWithTag("TeamManagementMenu");
        }

        /// <summary>
        /// Tracks up to two selected toggles. Clicking a selected toggle clears its slot; a third
        /// distinct click switches the second toggle off and takes its slot, so the first pick
        /// always stays.
        /// </summary>
        public void ProcessHomeTeamSubstitutionToggles(Toggle selectedToggle)
        {
            if (homeTeamFirstSelectedToggle == null)
            {
                this.homeTeamFirstSelectedToggle = selectedToggle;
            } else if (homeTeamFirstSelectedToggle == selectedToggle)
            {
                this.homeTeamFirstSelectedToggle = null;
            } else if (homeTeamSecondSelectedToggle == null)
            {
                this.homeTeamSecondSelectedToggle = selectedToggle;
            }
            else if (homeTeamSecondSelectedToggle == selectedToggle)
            {
                this.homeTeamSecondSelectedToggle = null;
            }
            else if (homeTeamFirstSelectedToggle != null && homeTeamSecondSelectedToggle != null)
            {
                // Switching the old toggle off may fire its onValueChanged handler, which can call
                // this method again before the slot is replaced.
                this.homeTeamSecondSelectedToggle.isOn = false;
                this.homeTeamSecondSelectedToggle = selectedToggle;
            }

            // Enable or disable the swap button
            if (homeTeamFirstSelectedToggle != null && homeTeamSecondSelectedToggle != null)
            {
                this.pauseMenuTeamManagementGUI.homeTeamUI.squadTeamManagementInfo.swapButton.gameObject.SetActive(true);

            }
            else
            {
                this.pauseMenuTeamManagementGUI.homeTeamUI.squadTeamManagementInfo.swapButton.gameObject.SetActive(false);
            }
        }
        #endregion
    }
}
