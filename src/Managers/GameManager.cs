/*
 * Runs the game's menu and match flow as one state machine and handles the UI callbacks that feed
 * it. Start publishes the component as the static Instance and caches the Animator, and AddStates
 * registers the menu and match states, beginning in Load. The side, country, competition, team and
 * kit pickers write their choices into the two UserController objects, matched by the side the
 * button belongs to. During a paused match the formation, tactics and squad handlers change
 * Entities.Stadium.Instance teams directly, then refresh GUIManager widgets. Squad swaps need two
 * toggles picked first through the selection handlers, which keep state between calls.
 */
using System;
using System.Collections.Generic;
using ByTheTale.StateMachine;
using Entities;
using Managers;
using Others;
using Others.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace Managers
{
    /// <summary>
    /// A singleton state-machine behaviour that the scene's UI events call by name, so the public
    /// methods are entry points for buttons and toggles.
    /// </summary>
    public class GameManager : MachineBehaviour
    {
        /// <summary>
        /// Inspector-set values; they are exposed as read-write properties at the end of the class.
        /// </summary>
        [SerializeField] private bool showDebugInfo;
        [SerializeField] private GameObject stadiumPrefab;
        [SerializeField] private Player playerPrefab;
        [SerializeField] private int loadWaitTime;
        [SerializeField] private AIUpdateFrequency aiUpdateFrequencies;
        [SerializeField] private MatchParameters matchParameters;

        /// <summary>
        /// The Animator found on this object in Start, driven by the SetTrigger and ResetTrigger
        /// wrappers.
        /// </summary>
        private Animator stateMachine;
        /// <summary>
        /// Created at field initialisation, so MatchSettings is non-null before any menu handler
        /// writes to it.
        /// </summary>
        private MatchSettings matchSettings = new MatchSettings();
        /// <summary>
        /// These four hold the squad-screen toggles picked for a swap, a first and a second slot
        /// per team; null means the slot is empty.
        /// </summary>
        private GameObject awayTeamFirstPlayer;
        private GameObject awayTeamSecondPlayer;
        private GameObject homeTeamFirstPlayer;
        private GameObject homeTeamSecondPlayer;
        private Settings settings;
        private TeamData homeTeam;
        private TeamData awayTeam;
        private UserController userControllerOne = new UserController();
        private UserController userControllerTwo = new UserController();
        /// <summary>
        /// Hash of the full state path "Base Layer.ShowNotification", computed once so code can
        /// compare it with the Animator's full path hash without hashing each frame.
        /// </summary>
        private int showNotificationStateHash = Animator.StringToHash("Base Layer.ShowNotification");

        /// <summary>
        /// Set only in Start, so Instance reads as null for any code that runs before this
        /// component's Start.
        /// </summary>
        private static GameManager instance;

        public override void Start()
        {
            // Base setup runs before the singleton is published and the Animator is cached.
            base.Start();

            instance = this;

            stateMachine = GetComponent<Animator>();
        }

        /// <summary>
        /// All eight states are registered here, and every state named by the ChangeState wrappers
        /// below appears in this list.
        /// </summary>
        public override void AddStates()
        {
            AddState<States.GameManager.GameOn>();
            AddState<States.GameManager.Load>();
            AddState<States.GameManager.MainMenu>();
            AddState<States.GameManager.MatchInfo>();
            AddState<States.GameManager.SelectKits>();
            AddState<States.GameManager.SelectSides>();
            AddState<States.GameManager.SelectTeams>();
            AddState<States.GameManager.Settings>();

            // The machine starts in Load, so the menus are reached only by transitions out of it.
            SetInitialState<States.GameManager.Load>();
        }

        /// <summary>
        /// Swaps the away team's formation prefab for the one named by the toggle, then rebuilds
        /// each player's positions and role from the new prefab's transforms.
        /// </summary>
        public void ChangeAwayTeamFormation(Toggle selectedToggle)
        {
            // Destroy is deferred to the end of the frame, but the Formation reference is replaced
            // on the next line, so the code that follows reads only the new instance.
            Destroy(Entities.Stadium.Instance.AwayTeam.Formation.gameObject);

            // The toggle's child "ID" Text must hold the exact name of a Formation enum member;
            // Enum.Parse is case-sensitive and throws on unknown text.
            Entities.Stadium.Instance.AwayTeam.Formation = Instantiate<Entities.Formation>(FormationManager.Instance.GetFormation((Others.Enums.Formation)Enum.Parse(typeof(Others.Enums.Formation), selectedToggle.transform.Find("ID").GetComponent<Text>().text)), Vector3.zero, Entities.Stadium.Instance.AwayTeam.transform.rotation, Entities.Stadium.Instance.AwayTeam.FormationRoot.transform);

            // The pause-menu name label and sprite are looked up again by the new instance's name
            // to match the new formation.
            GUIManager.Instance.PauseMenuTeamManagementGUI.awayTeamUI.formationTeamManagementInfo.formationName.text = FormationManager.Instance.GetFormation(Entities.Stadium.Instance.AwayTeam.Formation.name).alternateName;
            GUIManager.Instance.PauseMenuTeamManagementGUI.awayTeamUI.formationTeamManagementInfo.formation.sprite = FormationManager.Instance.GetFormation(Entities.Stadium.Instance.AwayTeam.Formation.name).formationSprite;

            // Player i is paired with child i of each formation root, so every root must have at
            // least as many children as the team has players, or GetChild throws.
            for (int i = 0; i < Entities.Stadium.Instance.AwayTeam.Players.Count; i++)
            {
                Player.Positions position = new Player.Positions();
                // The kick-off child's name is the key for this slot, used both to find the
                // in-game transform and to set the role.
                position.kickOff = Entities.Stadium.Instance.AwayTeam.Formation.kickOffRoot.GetChild(i).transform;
                position.attackCornerKick = Entities.Stadium.Instance.AwayTeam.Formation.cornerKickRoot.Find("Attacking").GetChild(i);
                position.defendCornerKick = Entities.Stadium.Instance.AwayTeam.Formation.cornerKickRoot.Find("Defending").GetChild(i);

                // The in-game transform is searched for by that name in inGameRoot, then the
                // defenders, midfielders and attackers roots, and the first root that has it wins.
                // If none has it, inGame keeps its default value.
                if (Entities.Stadium.Instance.AwayTeam.Formation.inGameRoot.Find(Entities.Stadium.Instance.AwayTeam.Formation.kickOffRoot.GetChild(i).name) != null)
                {
                    position.inGame = Entities.Stadium.Instance.AwayTeam.Formation.inGameRoot.Find(Entities.Stadium.Instance.AwayTeam.Formation.kickOffRoot.GetChild(i).name);
                }
                else if (Entities.Stadium.Instance.AwayTeam.Formation.defendersRootRegionsRoot.Find(Entities.Stadium.Instance.AwayTeam.Formation.kickOffRoot.GetChild(i).name) != null)
                {
                    position.inGame = Entities.Stadium.Instance.AwayTeam.Formation.defendersRootRegionsRoot.Find(Entities.Stadium.Instance.AwayTeam.Formation.kickOffRoot.GetChild(i).name);
                }
                else if (Entities.Stadium.Instance.AwayTeam.Formation.midfieldersRootRegionsRoot.Find(Entities.Stadium.Instance.AwayTeam.Formation.kickOffRoot.GetChild(i).name) != null)
                {
                    position.inGame = Entities.Stadium.Instance.AwayTeam.Formation.midfieldersRootRegionsRoot.Find(Entities.Stadium.Instance.AwayTeam.Formation.kickOffRoot.GetChild(i).name);
                }
                else if (Entities.Stadium.Instance.AwayTeam.Formation.attackersRoot.Find(Entities.Stadium.Instance.AwayTeam.Formation.kickOffRoot.GetChild(i).name) != null)
                {
                    position.inGame = Entities.Stadium.Instance.AwayTeam.Formation.attackersRoot.Find(Entities.Stadium.Instance.AwayTeam.Formation.kickOffRoot.GetChild(i).name);
                }

                Entities.Stadium.Instance.AwayTeam.Players[i].FormationPositions = position;
                // The role comes from the lower-cased kick-off name, so a child named "ST" parses
                // as "st" and Role must have a member spelled that way, or Enum.Parse throws.
                Entities.Stadium.Instance.AwayTeam.Players[i].matchRole = (Role)Enum.Parse(typeof(Role), Entities.Stadium.Instance.AwayTeam.Formation.kickOffRoot.GetChild(i).name.ToLower());

                // The sprite path uses the upper-cased role, so role st loads "Positions/ST";
                // Resources.Load returns null when no such sprite exists.
                GUIManager.Instance.PauseMenuTeamManagementGUI.awayTeamUI.squadTeamManagementInfo.firstEleven[i].position.sprite = Resources.Load<Sprite>("Positions/" + Entities.Stadium.Instance.AwayTeam.Players[i].matchRole.ToString().ToUpper());
            }
        }

        /// <summary>
        /// Mirrors ChangeAwayTeamFormation for the home team, with the same child-count and naming
        /// rules for the formation roots.
        /// </summary>
        public void ChangeHomeTeamFormation(Toggle selectedToggle)
        {
            Destroy(Entities.Stadium.Instance.HomeTeam.Formation.gameObject);

            Entities.Stadium.Instance.HomeTeam.Formation = Instantiate<Entities.Formation>(FormationManager.Instance.GetFormation((Others.Enums.Formation)Enum.Parse(typeof(Others.Enums.Formation), selectedToggle.transform.Find("ID").GetComponent<Text>().text)), Vector3.zero, Entities.Stadium.Instance.HomeTeam.transform.rotation, Entities.Stadium.Instance.HomeTeam.FormationRoot.transform);

            GUIManager.Instance.PauseMenuTeamManagementGUI.homeTeamUI.formationTeamManagementInfo.formationName.text = FormationManager.Instance.GetFormation(Entities.Stadium.Instance.HomeTeam.Formation.name).alternateName;
            GUIManager.Instance.PauseMenuTeamManagementGUI.homeTeamUI.formationTeamManagementInfo.formation.sprite = FormationManager.Instance.GetFormation(Entities.Stadium.Instance.HomeTeam.Formation.name).formationSprite;

            for (int i = 0; i < Entities.Stadium.Instance.HomeTeam.Players.Count; i++)
            {
                Player.Positions position = new Player.Positions();
                position.kickOff = Entities.Stadium.Instance.HomeTeam.Formation.kickOffRoot.GetChild(i).transform;
                position.attackCornerKick = Entities.Stadium.Instance.HomeTeam.Formation.cornerKickRoot.Find("Attacking").GetChild(i);
                position.defendCornerKick = Entities.Stadium.Instance.HomeTeam.Formation.cornerKickRoot.Find("Defending").GetChild(i);

                // Same lookup order as for the away team: inGameRoot, then defenders, midfielders
                // and attackers.
                if (Entities.Stadium.Instance.HomeTeam.Formation.inGameRoot.Find(Entities.Stadium.Instance.HomeTeam.Formation.kickOffRoot.GetChild(i).name) != null)
                {
                    position.inGame = Entities.Stadium.Instance.HomeTeam.Formation.inGameRoot.Find(Entities.Stadium.Instance.HomeTeam.Formation.kickOffRoot.GetChild(i).name);
                }
                else if (Entities.Stadium.Instance.HomeTeam.Formation.defendersRootRegionsRoot.Find(Entities.Stadium.Instance.HomeTeam.Formation.kickOffRoot.GetChild(i).name) != null)
                {
                    position.inGame = Entities.Stadium.Instance.HomeTeam.Formation.defendersRootRegionsRoot.Find(Entities.Stadium.Instance.HomeTeam.Formation.kickOffRoot.GetChild(i).name);
                }
                else if (Entities.Stadium.Instance.HomeTeam.Formation.midfieldersRootRegionsRoot.Find(Entities.Stadium.Instance.HomeTeam.Formation.kickOffRoot.GetChild(i).name) != null)
                {
                    position.inGame = Entities.Stadium.Instance.HomeTeam.Formation.midfieldersRootRegionsRoot.Find(Entities.Stadium.Instance.HomeTeam.Formation.kickOffRoot.GetChild(i).name);
                }
                else if (Entities.Stadium.Instance.HomeTeam.Formation.attackersRoot.Find(Entities.Stadium.Instance.HomeTeam.Formation.kickOffRoot.GetChild(i).name) != null)
                {
                    position.inGame = Entities.Stadium.Instance.HomeTeam.Formation.attackersRoot.Find(Entities.Stadium.Instance.HomeTeam.Formation.kickOffRoot.GetChild(i).name);
                }

                Entities.Stadium.Instance.HomeTeam.Players[i].FormationPositions = position;
                Entities.Stadium.Instance.HomeTeam.Players[i].matchRole = (Role)Enum.Parse(typeof(Role), Entities.Stadium.Instance.HomeTeam.Formation.kickOffRoot.GetChild(i).name.ToLower());

                GUIManager.Instance.PauseMenuTeamManagementGUI.homeTeamUI.squadTeamManagementInfo.firstEleven[i].position.sprite = Resources.Load<Sprite>("Positions/" + Entities.Stadium.Instance.HomeTeam.Players[i].matchRole.ToString().ToUpper());
            }
        }

        /// <summary>
        /// The toggle's "ID" text must name an Attack member exactly; the new value is stored on
        /// the away team straight away.
        /// </summary>
        public void ChangeAwayTeamAttackTactics(Toggle selectedToggle)
        {
            Entities.Stadium.Instance.AwayTeam.Attack = (Attack)Enum.Parse(typeof(Attack), selectedToggle.transform.Find("ID").GetComponent<Text>().text);
        }

        /// <summary>
        /// Parses the toggle's "ID" text as a Defence member; unknown text throws before the team
        /// is changed.
        /// </summary>
        public void ChangeAwayTeamDefenceTactics(Toggle selectedToggle)
        {
            Entities.Stadium.Instance.AwayTeam.Defence = (Defence)Enum.Parse(typeof(Defence), selectedToggle.transform.Find("ID").GetComponent<Text>().text);
        }

        /// <summary>
        /// Home-team counterpart of the away attack handler.
        /// </summary>
        public void ChangeHomeTeamAttackTactics(Toggle selectedToggle)
        {
            Entities.Stadium.Instance.HomeTeam.Attack = (Attack)Enum.Parse(typeof(Attack), selectedToggle.transform.Find("ID").GetComponent<Text>().text);
        }

        /// <summary>
        /// Home-team counterpart of the away defence handler.
        /// </summary>
        public void ChangeHomeTeamDefenceTactics(Toggle selectedToggle)
        {
            Entities.Stadium.Instance.HomeTeam.Defence = (Defence)Enum.Parse(typeof(Defence), selectedToggle.transform.Find("ID").GetComponent<Text>().text);
        }

        /// <summary>
        /// These parameterless wrappers let UI events, which cannot call the generic ChangeState,
        /// move the machine to each state.
        /// </summary>
        public void ChangeStateToGameOn()
        {
            ChangeState<States.GameManager.GameOn>();
        }

        public void ChangeStateToMainMenu()
        {
            ChangeState<States.GameManager.MainMenu>();
        }

        public void ChangeToMatchInfo()
        {
            ChangeState<States.GameManager.MatchInfo>();
        }

        public void ChangeStateToSelectKits()
        {
            ChangeState<States.GameManager.SelectKits>();
        }

        public void ChangeStateToSelectSides()
        {
            ChangeState<States.GameManager.SelectSides>();
        }

        public void ChangeStateToSelectTeams()
        {
            ChangeState<States.GameManager.SelectTeams>();
        }

        public void ChangeToSettingsState()
        {
            ChangeState<States.GameManager.Settings>();
        }

        /// <summary>
        /// Ends play by returning to MainMenu, the same transition as ChangeStateToMainMenu.
        /// </summary>
        public void EndMath()
        {
            ChangeState<States.GameManager.MainMenu>();
        }

        /// <summary>
        /// Tracks up to two picked away-squad toggles for a swap. A first click fills slot one, a
        /// second toggle fills slot two, clicking a picked toggle clears its slot, and a third
        /// toggle replaces slot two. Example: click A, then B, then C, and A stays first while C
        /// replaces B, whose checkmark is turned off.
        /// </summary>
        public void ProcessAwayTeamManagementPlayerSelectonCustomToggles(GameObject selectedToggle)
        {
            if (awayTeamFirstPlayer == null)
            {
                awayTeamFirstPlayer = selectedToggle;
                awayTeamFirstPlayer.transform.Find("Checkmark").gameObject.SetActive(true);
            }
            else if (awayTeamFirstPlayer != null)
            {
                if (awayTeamFirstPlayer == selectedToggle)
                {
                    awayTeamFirstPlayer.transform.Find("Checkmark").gameObject.SetActive(false);
                    awayTeamFirstPlayer = null;
                }
                else if (awayTeamSecondPlayer == null)
                {
                    awayTeamSecondPlayer = selectedToggle;
                    awayTeamSecondPlayer.transform.Find("Checkmark").gameObject.SetActive(true);
                }
                else if (awayTeamSecondPlayer != null)
                {                    
                    if(awayTeamSecondPlayer == selectedToggle)
                    {
                        awayTeamSecondPlayer.transform.Find("Checkmark").gameObject.SetActive(false);
                        awayTeamSecondPlayer = null;
                    }
                    else
                    {
                        // The old second pick's checkmark is turned off before the slot is reused,
                        // so at most two checkmarks show.
                        awayTeamSecondPlayer.transform.Find("Checkmark").gameObject.SetActive(false);
                        awayTeamSecondPlayer = selectedToggle;
                        awayTeamSecondPlayer.transform.Find("Checkmark").gameObject.SetActive(true);
                    }
                }
            }

            // The swap button shows only while both slots are filled, which is what
            // SwapAwayTeamPlayersInTeamManagementUI needs to read both IDs.
            if (awayTeamFirstPlayer != null && awayTeamSecondPlayer != null)
            {
                GUIManager.Instance.PauseMenuTeamManagementGUI.awayTeamUI.squadTeamManagementInfo.swapButton.gameObject.SetActive(true);
            }
            else
            {
                GUIManager.Instance.PauseMenuTeamManagementGUI.awayTeamUI.squadTeamManagementInfo.swapButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Home-squad counterpart of the away selection handler, with the same two-slot rules and
        /// swap-button visibility.
        /// </summary>
        public void ProcessHomeTeamManagementPlayerSelectonCustomToggles(GameObject selectedToggle)
        {
            if (homeTeamFirstPlayer == null)
            {
                homeTeamFirstPlayer = selectedToggle;
                homeTeamFirstPlayer.transform.Find("Checkmark").gameObject.SetActive(true);
            }
            else if (homeTeamFirstPlayer != null)
            {
                if (homeTeamFirstPlayer == selectedToggle)
                {
                    homeTeamFirstPlayer.transform.Find("Checkmark").gameObject.SetActive(false);
                    homeTeamFirstPlayer = null;
                }
                else if (homeTeamSecondPlayer == null)
                {
                    homeTeamSecondPlayer = selectedToggle;
                    homeTeamSecondPlayer.transform.Find("Checkmark").gameObject.SetActive(true);
                }
                else if (homeTeamSecondPlayer != null)
                {
                    if (homeTeamSecondPlayer == selectedToggle)
                    {
                        homeTeamSecondPlayer.transform.Find("Checkmark").gameObject.SetActive(false);
                        homeTeamSecondPlayer = null;
                    }
                    else
                    {
                        homeTeamSecondPlayer.transform.Find("Checkmark").gameObject.SetActive(false);
                        homeTeamSecondPlayer = selectedToggle;
                        homeTeamSecondPlayer.transform.Find("Checkmark").gameObject.SetActive(true);
                    }
                }
            }

            if (homeTeamFirstPlayer != null && homeTeamSecondPlayer != null)
            {
                GUIManager.Instance.PauseMenuTeamManagementGUI.homeTeamUI.squadTeamManagementInfo.swapButton.gameObject.SetActive(true);
            }
            else
            {
                GUIManager.Instance.PauseMenuTeamManagementGUI.homeTeamUI.squadTeamManagementInfo.swapButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Pausing and resuming are passed on to the stadium's own state machine, not to this one.
        /// </summary>
        public void PauseMatch()
        {
            Entities.Stadium.Instance.ChangeStateToGamePause();
        }

        /// <summary>
        /// Clears both away picks and their checkmarks and hides the swap button, so a new
        /// selection starts empty. It runs after each swap.
        /// </summary>
        public void ResetAwaySideSquadManagementUI()
        {
            if (awayTeamFirstPlayer != null)
            {
                awayTeamFirstPlayer.transform.Find("Checkmark").gameObject.SetActive(false);
                awayTeamFirstPlayer = null;
            }

            if (awayTeamSecondPlayer != null)
            {
                awayTeamSecondPlayer.transform.Find("Checkmark").gameObject.SetActive(false);
                awayTeamSecondPlayer = null;
            }

            GUIManager.Instance.PauseMenuTeamManagementGUI.awayTeamUI.squadTeamManagementInfo.swapButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Home-side counterpart of the away reset.
        /// </summary>
        public void ResetHomeSideSquadManagementUI()
        {
            if (homeTeamFirstPlayer != null)
            {
                homeTeamFirstPlayer.transform.Find("Checkmark").gameObject.SetActive(false);
                homeTeamFirstPlayer = null;
            }

            if (homeTeamSecondPlayer != null)
            {
                homeTeamSecondPlayer.transform.Find("Checkmark").gameObject.SetActive(false);
                homeTeamSecondPlayer = null;
            }

            GUIManager.Instance.PauseMenuTeamManagementGUI.homeTeamUI.squadTeamManagementInfo.swapButton.gameObject.SetActive(false);
        }

        public void ResumeGame()
        {
            Entities.Stadium.Instance.ChangeStateToGameOn();
        }

        /// <summary>
        /// Choosing away puts the other user on home, so both users never stay on away together.
        /// Both user indices are then redrawn.
        /// </summary>
        public void PlayerSelectAwaySide(int player)
        {
            // Only 1 and 2 are handled; any other value changes nothing, but both users'
            // checkmarks are still redrawn.
            if (player == 1)
            {
                UserControllerOne.isControllingTeam = true;

                if (UserControllerTwo.side != Side.home)
                {
                    UserControllerTwo.side = Side.home;
                }

                UserControllerOne.side = Side.away;
            }
            else if (player == 2)
            {
                UserControllerTwo.isControllingTeam = true;

                if (UserControllerOne.side != Side.home)
                {
                    UserControllerOne.side = Side.home;
                }

                UserControllerTwo.side = Side.away;
            }

            UpdateSelectSidesUI(userControllerOne, UserControllerOne.side);
            UpdateSelectSidesUI(UserControllerTwo, UserControllerTwo.side);
        }

        /// <summary>
        /// Unlike choosing away, the other user is moved only when it is already on home: it goes
        /// to away, and a user on none stays on none.
        /// </summary>
        public void PlayerSelectHomeSide(int player)
        {
            if (player == 1)
            {
                UserControllerOne.isControllingTeam = true;

                if (UserControllerTwo.side == Side.home)
                {
                    UserControllerTwo.side = Side.away;
                }

                UserControllerOne.side = Side.home;
            }
            else if (player == 2)
            {
                UserControllerTwo.isControllingTeam = true;

                if (UserControllerOne.side == Side.home)
                {
                    UserControllerOne.side = Side.away;
                }

                UserControllerTwo.side = Side.home;
            }

            UpdateSelectSidesUI(userControllerOne, UserControllerOne.side);
            UpdateSelectSidesUI(UserControllerTwo, UserControllerTwo.side);
        }

        /// <summary>
        /// Only the chosen user is changed, to side none with no team control; the other user's
        /// side is left as it was.
        /// </summary>
        public void PlayerSelectNoSide(int player)
        {
            if (player == 1)
            {
                UserControllerOne.isControllingTeam = false;
                UserControllerOne.side = Side.none;
            }
            else if (player == 2)
            {
                UserControllerTwo.isControllingTeam = false;
                UserControllerTwo.side = Side.none;
            }

            UpdateSelectSidesUI(userControllerOne, UserControllerOne.side);
            UpdateSelectSidesUI(UserControllerTwo, UserControllerTwo.side);
        }

        /// <summary>
        /// The side string must name a Side member. User one is checked first, so when both users
        /// share that side only user one advances. The index wraps: with 3 competitions, index 2
        /// goes back to 0, and 0 goes to 1.
        /// </summary>
        public void SelectCompetition(string side)
        {
            if ((Side)Enum.Parse(typeof(Side), side) == userControllerOne.side)
            {
                // The competition count is read from the user's current country, so
                // selectedCountry must be a valid index into Countries.
                if (userControllerOne.selectedCompetition == DataManager.Instance.Countries[userControllerOne.selectedCountry].competitions.Count - 1)
                {
                    userControllerOne.selectedCompetition = 0;
                }
                else
                {
                    userControllerOne.selectedCompetition++;
                }

                // The team index is reset because it pointed into the previous competition's team
                // list.
                userControllerOne.selectedTeam = 0;
            }
            else if ((Side)Enum.Parse(typeof(Side), side) == userControllerTwo.side)
            {
                if (userControllerTwo.selectedCompetition == DataManager.Instance.Countries[userControllerTwo.selectedCountry].competitions.Count - 1)
                {
                    userControllerTwo.selectedCompetition = 0;
                }
                else
                {
                    userControllerTwo.selectedCompetition++;
                }

                userControllerTwo.selectedTeam = 0;
            }
        }

        /// <summary>
        /// Compares user by reference against the two stored controllers and sets that user's three
        /// side checkmarks so that only the one matching user.side shows. A controller that is
        /// neither stored one changes no checkmarks.
        /// </summary>
        public void UpdateSelectSidesUI(UserController user, Side side)
        {
            if (user == userControllerOne)
            {
                GUIManager.Instance.SelectSidesUI.playerOneToggleGroup.awaySideSelectCustomToggle.cherkmark.gameObject.SetActive(user.side == Side.away);
                GUIManager.Instance.SelectSidesUI.playerOneToggleGroup.homeSideSelectCustomToggle.cherkmark.gameObject.SetActive(user.side == Side.home);
                GUIManager.Instance.SelectSidesUI.playerOneToggleGroup.noSideSelectCustomToggle.cherkmark.gameObject.SetActive(user.side == Side.none);
            }
            else if (user == userControllerTwo)
            {
                GUIManager.Instance.SelectSidesUI.playerTwoToggleGroup.awaySideSelectCustomToggle.cherkmark.gameObject.SetActive(user.side == Side.away);
                GUIManager.Instance.SelectSidesUI.playerTwoToggleGroup.homeSideSelectCustomToggle.cherkmark.gameObject.SetActive(user.side == Side.home);
                GUIManager.Instance.SelectSidesUI.playerTwoToggleGroup.noSideSelectCustomToggle.cherkmark.gameObject.SetActive(user.side == Side.none);
            }
        }

        /// <summary>
        /// Advances the user on the given side to the next country, wrapping to 0 after the last
        /// one.
        /// </summary>
        public void SelectCountry(string side)
        {
            if ((Side)Enum.Parse(typeof(Side), side) == userControllerOne.side)
            {
                if (userControllerOne.selectedCountry == DataManager.Instance.Countries.Count - 1)
                {
                    userControllerOne.selectedCountry = 0;
                }
                else
                {
                    userControllerOne.selectedCountry++;
                }

                // Competition and team are reset because both indices belong to the previous
                // country's lists.
                userControllerOne.selectedCompetition = 0;
                userControllerOne.selectedTeam = 0;
            }
            else if ((Side)Enum.Parse(typeof(Side), side) == userControllerTwo.side)
            {
                if (userControllerTwo.selectedCountry == DataManager.Instance.Countries.Count - 1)
                {
                    userControllerTwo.selectedCountry = 0;
                }
                else
                {
                    userControllerTwo.selectedCountry++;
                }

                userControllerTwo.selectedCompetition = 0;
                userControllerTwo.selectedTeam = 0;
            }
        }

        /// <summary>
        /// Flips the kit between home and away for the user on the given side; any other Kit value
        /// is left unchanged.
        /// </summary>
        public void SelectKit(string side)
        {
            if ((Side)Enum.Parse(typeof(Side), side) == UserControllerOne.side)
            {
                if (userControllerOne.selectedTeamKit == Kit.home)
                {
                    userControllerOne.selectedTeamKit = Kit.away;
                }
                else if (userControllerOne.selectedTeamKit == Kit.away)
                {
                    userControllerOne.selectedTeamKit = Kit.home;
                }
            }
            else if ((Side)Enum.Parse(typeof(Side), side) == UserControllerTwo.side)
            {
                if (userControllerTwo.selectedTeamKit == Kit.home)
                {
                    userControllerTwo.selectedTeamKit = Kit.away;
                }
                else if (userControllerTwo.selectedTeamKit == Kit.away)
                {
                    userControllerTwo.selectedTeamKit = Kit.home;
                }
            }
        }

        /// <summary>
        /// Copies the game-wide difficulty into the settings for the coming match.
        /// </summary>
        public void SetMatchDifficulty()
        {
            MatchSettings.difficulty = Settings.difficulty;
        }

        public void SetMatchSettingsHalfLength()
        {
            MatchSettings.halfLength = 1;
        }

        /// <summary>
        /// The value must name a MatchType member exactly, or Enum.Parse throws and the match type
        /// stays as it was.
        /// </summary>
        public void SelectMatchType(string value)
        {
            MatchSettings.matchType = (MatchType)Enum.Parse(typeof(MatchType), value);
        }

        /// <summary>
        /// Advances the team within the user's current country and competition, wrapping at the
        /// end: with 20 teams, index 19 goes to 0. Both stored indices must be in range for the
        /// lookup.
        /// </summary>
        public void SelectTeam(string side)
        {
            if ((Side)Enum.Parse(typeof(Side), side) == userControllerOne.side)
            {
                if (userControllerOne.selectedTeam == DataManager.Instance.Countries[userControllerOne.selectedCountry].competitions[userControllerOne.selectedCompetition].teams.Count - 1)
                {
                    userControllerOne.selectedTeam = 0;
                }
                else
                {
                    userControllerOne.selectedTeam++;
                }
            }
            else if ((Side)Enum.Parse(typeof(Side), side) == userControllerTwo.side)
            {
                if (userControllerTwo.selectedTeam == DataManager.Instance.Countries[userControllerTwo.selectedCountry].competitions[userControllerTwo.selectedCompetition].teams.Count - 1)
                {
                    userControllerTwo.selectedTeam = 0;
                }
                else
                {
                    userControllerTwo.selectedTeam++;
                }
            }
        }

        /// <summary>
        /// The text must name a Difficulty member; only the stored settings change here, and
        /// SetMatchDifficulty copies the value later.
        /// </summary>
        public void SetGameDifficulty(string difficulty)
        {
            settings.difficulty = (Difficulty)Enum.Parse(typeof(Difficulty), difficulty);
        }

        /// <summary>
        /// The toggle state is stored and pushed to the SoundManager at once, so the change is
        /// heard without a separate apply step.
        /// </summary>
        public void SetGameSound(Toggle selectedToggle)
        {
            settings.sound = selectedToggle.isOn;
            UpdateSoundSettings();
        }

        public void SetHalfLength(string length)
        {
            settings.halfLength = 1;
        }

        /// <summary>
        /// Swaps the two picked away players, each tagged by its toggle's "Source" text as first
        /// eleven or substitute. This expects both slots to be filled (the swap button shows only
        /// then), and int.Parse throws if an "ID" text is not a number.
        /// </summary>
        public void SwapAwayTeamPlayersInTeamManagementUI()
        {
            int playerOneID = int.Parse(awayTeamFirstPlayer.transform.Find("ID").GetComponent<Text>().text.ToString());
            int playerTwoID = int.Parse(awayTeamSecondPlayer.transform.Find("ID").GetComponent<Text>().text.ToString());

            // Four cases by source pair. Two first-eleven players swap data in place, a starter
            // and a substitute swap through the substitutes list, and two substitutes swap list
            // entries. A source other than these two strings swaps nothing, but the selection is
            // still reset.
            if (awayTeamFirstPlayer.transform.Find("Source").GetComponent<Text>().text == "FirstEleven")
            {
                if (awayTeamSecondPlayer.transform.Find("Source").GetComponent<Text>().text == "FirstEleven")
                {
                    SwapFirstElevenPlayers(Entities.Stadium.Instance.AwayTeam.Players, playerOneID, playerTwoID);
                }
                else if (awayTeamSecondPlayer.transform.Find("Source").GetComponent<Text>().text == "Substitutes")
                {
                    // A copy of the substitute is taken before the helper overwrites that list
                    // slot with the starter's data; without it the substitute's data would be
                    // lost.
                    DataManager.Player temporaryPlayer = new DataManager.Player(Entities.Stadium.Instance.AwayTeam.Substitutes.Find(x => x.id == playerTwoID));

                    SwapFirstElevelPlayerWithExtraPlayerData(Entities.Stadium.Instance.AwayTeam.Players, playerOneID, Entities.Stadium.Instance.AwayTeam.Substitutes, Entities.Stadium.Instance.AwayTeam.Substitutes.FindIndex(x => x.id == playerTwoID), temporaryPlayer);
                }
            }
            else if (awayTeamFirstPlayer.transform.Find("Source").GetComponent<Text>().text == "Substitutes")
            {
                // Copied up front for both substitute cases, since either one overwrites this
                // entry before reading it back.
                DataManager.Player temporaryPlayer = new DataManager.Player(Entities.Stadium.Instance.AwayTeam.Substitutes.Find(x => x.id == playerOneID));

                if (awayTeamSecondPlayer.transform.Find("Source").GetComponent<Text>().text == "FirstEleven")
                {
                    SwapFirstElevelPlayerWithExtraPlayerData(Entities.Stadium.Instance.AwayTeam.Players, playerTwoID, Entities.Stadium.Instance.AwayTeam.Substitutes, Entities.Stadium.Instance.AwayTeam.Substitutes.FindIndex(x => x.id == playerOneID), temporaryPlayer);
                }
                else if (awayTeamSecondPlayer.transform.Find("Source").GetComponent<Text>().text == "Substitutes")
                {
                    // Swaps within the substitutes list: slot one takes slot two's entry and slot
                    // two takes the copy of slot one.
                    SwapPlayers(Entities.Stadium.Instance.AwayTeam.Substitutes, Entities.Stadium.Instance.AwayTeam.Substitutes.FindIndex(x => x.id == playerOneID), Entities.Stadium.Instance.AwayTeam.Substitutes, Entities.Stadium.Instance.AwayTeam.Substitutes.FindIndex(x => x.id == playerTwoID), temporaryPlayer);
                }
            }

            // Clearing the picks before the reload keeps the selection fields from pointing at
            // toggles the rebuilt UI no longer uses.
            ResetAwaySideSquadManagementUI();

            // The pause-menu squad panel is rebuilt from the team's current data so it shows the
            // new order.
            Entities.Stadium.Instance.LoadGamePausedTeammanagementUI(GUIManager.Instance.PauseMenuTeamManagementGUI.awayTeamUI, Entities.Stadium.Instance.AwayTeam);
        }

        /// <summary>
        /// Home-team counterpart of the away swap, with the same four source cases and the same
        /// need for both picks.
        /// </summary>
        public void SwapHomeTeamPlayersInTeamManagementUI()
        {
            int playerOneID = int.Parse(homeTeamFirstPlayer.transform.Find("ID").GetComponent<Text>().text.ToString());
            int playerTwoID = int.Parse(homeTeamSecondPlayer.transform.Find("ID").GetComponent<Text>().text.ToString());

            if (homeTeamFirstPlayer.transform.Find("Source").GetComponent<Text>().text == "FirstEleven")
            {
                if (homeTeamSecondPlayer.transform.Find("Source").GetComponent<Text>().text == "FirstEleven")
                {
                    SwapFirstElevenPlayers(Entities.Stadium.Instance.HomeTeam.Players, playerOneID, playerTwoID);
                }
                else if (homeTeamSecondPlayer.transform.Find("Source").GetComponent<Text>().text == "Substitutes")
                {
                    DataManager.Player temporaryPlayer = new DataManager.Player(Entities.Stadium.Instance.HomeTeam.Substitutes.Find(x => x.id == playerTwoID));

                    SwapFirstElevelPlayerWithExtraPlayerData(Entities.Stadium.Instance.HomeTeam.Players, playerOneID, Entities.Stadium.Instance.HomeTeam.Substitutes, Entities.Stadium.Instance.HomeTeam.Substitutes.FindIndex(x => x.id == playerTwoID), temporaryPlayer);
                }
            }
            else if (homeTeamFirstPlayer.transform.Find("Source").GetComponent<Text>().text == "Substitutes")
            {
                // Taken before any list slot is written, for the same reason as in the away swap.
                DataManager.Player temporaryPlayer = new DataManager.Player(Entities.Stadium.Instance.HomeTeam.Substitutes.Find(x => x.id == playerOneID));

                if (homeTeamSecondPlayer.transform.Find("Source").GetComponent<Text>().text == "FirstEleven")
                {
                    SwapFirstElevelPlayerWithExtraPlayerData(Entities.Stadium.Instance.HomeTeam.Players, playerTwoID, Entities.Stadium.Instance.HomeTeam.Substitutes, Entities.Stadium.Instance.HomeTeam.Substitutes.FindIndex(x => x.id == playerOneID), temporaryPlayer);
                }
                else if (homeTeamSecondPlayer.transform.Find("Source").GetComponent<Text>().text == "Substitutes")
                {
                    SwapPlayers(Entities.Stadium.Instance.HomeTeam.Substitutes, Entities.Stadium.Instance.HomeTeam.Substitutes.FindIndex(x => x.id == playerOneID), Entities.Stadium.Instance.HomeTeam.Substitutes, Entities.Stadium.Instance.HomeTeam.Substitutes.FindIndex(x => x.id == playerTwoID), temporaryPlayer);
                }
            }

            ResetHomeSideSquadManagementUI();

            Entities.Stadium.Instance.LoadGamePausedTeammanagementUI(GUIManager.Instance.PauseMenuTeamManagementGUI.homeTeamUI, Entities.Stadium.Instance.HomeTeam);
        }

        /// <summary>
        /// Player components stay in their list positions; only their data are exchanged through
        /// RefreshData. A copy of player one's data is made first, because player one is refreshed
        /// before player two and would otherwise hand player two its own new data.
        /// </summary>
        public void SwapFirstElevenPlayers(List<Player> playersArray, int playerOneID, int playerTwoID)
        {
            DataManager.Player temporaryPlayer = new DataManager.Player(playersArray.Find(x => x.id == playerOneID));
            Player playerTwo = playersArray.Find(x => x.id == playerTwoID);

            // The argument builds a fresh DataManager.Player from player two before player one
            // changes.
            playersArray.Find(x => x.id == playerOneID).RefreshData(new DataManager.Player(playersArray.Find(x => x.id == playerTwoID)));
            playerTwo.RefreshData(temporaryPlayer);
        }

        /// <summary>
        /// Moves a starter to the substitutes list and the substitute onto the pitch. The list slot
        /// gets a copy of the starter's data, then the starter is refreshed from tempPlayer, which
        /// the caller must have copied from that slot beforehand. A substituteIndex of -1 from a
        /// failed FindIndex makes the indexer throw.
        /// </summary>
        public void SwapFirstElevelPlayerWithExtraPlayerData(List<Player> playersArray, int playerID, List<DataManager.Player> substititesArray, int substituteIndex, DataManager.Player tempPlayer)
        {
            substititesArray[substituteIndex] = new DataManager.Player(playersArray.Find(x => x.id == playerID));
            playersArray.Find(x => x.id == playerID).RefreshData(tempPlayer);
        }

        /// <summary>
        /// Exchanges two entries that may be in one list or in two. tempPlayer must be the entry at
        /// toArray[toIndex] taken before the call, since that slot is overwritten first.
        /// </summary>
        public void SwapPlayers(List<DataManager.Player> toArray, int toIndex, List<DataManager.Player> fromArray, int fromIndex, DataManager.Player tempPlayer)
        {
            toArray[toIndex] = fromArray[fromIndex];
            fromArray[fromIndex] = tempPlayer;
        }

        /// <summary>
        /// Passes trigger names from UI events to the cached Animator; the names must match its
        /// trigger parameters.
        /// </summary>
        public void SetTrigger(string triggerName)
        {
            stateMachine.SetTrigger(triggerName);
        }

        public void ResetTrigger(string triggerName)
        {
            stateMachine.ResetTrigger(triggerName);
        }

        /// <summary>
        /// Init is given the stored sound flag and volume before the refresh, so the refresh works
        /// from the new values.
        /// </summary>
        public void UpdateSoundSettings()
        {
            SoundManager.Instance.Init(settings.sound, settings.volume);
            SoundManager.Instance.RefreshSoundManager();
        }

        /// <summary>
        /// The static access point used across the code; it stays null until Start has run on this
        /// component.
        /// </summary>
        public static GameManager Instance
        {
            get
            {
                return instance;
            }
        }     

        /// <summary>
        /// Replacing the Animator here redirects later SetTrigger and ResetTrigger calls.
        /// </summary>
        public Animator StateMachine
        {
            get
            {
                return stateMachine;
            }

            set
            {
                stateMachine = value;
            }
        }     

        public TeamData HomeTeam
        {
            get
            {
                return homeTeam;
            }

            set
            {
                homeTeam = value;
            }
        }

        public TeamData AwayTeam
        {
            get
            {
                return awayTeam;
            }

            set
            {
                awayTeam = value;
            }
        }

        public UserController UserControllerOne
        {
            get
            {
                return userControllerOne;
            }

            set
            {
                userControllerOne = value;
            }
        }

        public UserController UserControllerTwo
        {
            get
            {
                return userControllerTwo;
            }

            set
            {
                userControllerTwo = value;
            }
        }

        /// <summary>
        /// Holds the ShowNotification full-path hash computed at field initialisation; setting it
        /// changes the state hash this property reports.
        /// </summary>
        public int ShowNotificationStateHash
        {
            get
            {
                return showNotificationStateHash;
            }

            set
            {
                showNotificationStateHash = value;
            }
        }

        /// <summary>
        /// Inspector-set value read through this property; the setter overwrites it at runtime.
        /// </summary>
        public int LoadWaitTime
        {
            get
            {
                return loadWaitTime;
            }

            set
            {
                loadWaitTime = value;
            }
        }

        /// <summary>
        /// Returns the stadium prefab from the inspector, not the live Entities.Stadium.Instance
        /// used by the match handlers above.
        /// </summary>
        public GameObject Stadium
        {
            get
            {
                return stadiumPrefab;
            }

            set
            {
                stadiumPrefab = value;
            }
        }

        public Player PlayerPrefab
        {
            get
            {
                return playerPrefab;
            }

            set
            {
                playerPrefab = value;
            }
        }

        /// <summary>
        /// The stored game-wide settings that SetGameDifficulty, SetGameSound and
        /// UpdateSoundSettings read and write, and that SetMatchDifficulty copies from.
        /// </summary>
        public Settings Settings
        {
            get
            {
                return settings;
            }

            set
            {
                settings = value;
            }
        }

        /// <summary>
        /// The settings for the coming match, written by SelectMatchType and SetMatchDifficulty;
        /// the setter replaces the whole object.
        /// </summary>
        public MatchSettings MatchSettings
        {
            get
            {
                return matchSettings;
            }

            set
            {
                matchSettings = value;
            }
        }

        public MatchParameters MatchParameters
        {
            get
            {
                return matchParameters;
            }

            set
            {
                matchParameters = value;
            }
        }

        /// <summary>
        /// Inspector-set AI update frequencies, exposed for other code to read.
        /// </summary>
        public AIUpdateFrequency AiUpdateFrequencies
        {
            get
            {
                return aiUpdateFrequencies;
            }

            set
            {
                aiUpdateFrequencies = value;
            }
        }

        /// <summary>
        /// Inspector flag for showing debug information, readable and writable at runtime.
        /// </summary>
        public bool ShowDebugInfo
        {
            get
            {
                return showDebugInfo;
            }

            set
            {
                showDebugInfo = value;
            }
        }
    }
}
