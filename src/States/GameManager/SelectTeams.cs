/*
 * Runs the team selection screen. Enter fills in any side still set to none, so that the two
 * controllers end on opposite sides. A controller that gets its side this way also gets the
 * matching kit, is marked as not controlling a team, and is put on the keyboard. Enter then resets
 * both controllers' country, competition and team indexes and shows the panel. Each PostExecute
 * call redraws the country, competition, team name and emblem for the side each controller holds.
 * Exit hides the panel.
 */
using Managers;
using Others;
using Enums = Others.Enums;
using UnityEngine;

namespace States.GameManager
{
    using GameManager = Managers.GameManager;

    public class SelectTeams : ByTheTale.StateMachine.State
    {
        public GameManager owner { get { return (GameManager)machine; } }
        private bool hasChosenAwayTeam;
        private bool hasChosenHomeTeam;

        public override void Enter()
        {
            // Both flags are cleared together with a chained assignment.
            hasChosenAwayTeam = hasChosenHomeTeam = false;
            // Cases are checked in order: both none gives one home and two away; one home with two
            // none sets two away; one away with two none sets two home; one none with two set
            // takes the opposite side. When both already have sides, nothing here changes.
            if (owner.UserControllerOne.side == Enums.Side.none && owner.UserControllerTwo.side == Enums.Side.none)
            {
                owner.UserControllerOne.side = Enums.Side.home;
                owner.UserControllerTwo.side = Enums.Side.away;

                owner.UserControllerOne.selectedTeamKit = Enums.Kit.home;
                owner.UserControllerTwo.selectedTeamKit = Enums.Kit.away;

                // The chained assignment marks both controllers as not controlling a team.
                owner.UserControllerOne.isControllingTeam = owner.UserControllerTwo.isControllingTeam = false;
                // Only player two's device is assigned here, twice over, so player one keeps the
                // device chosen in SelectSides.
                owner.UserControllerTwo.controllingDevice = owner.UserControllerTwo.controllingDevice = Enums.ControllingDevice.keyboard;
            }
            else if(owner.UserControllerOne.side == Enums.Side.home && owner.UserControllerTwo.side == Enums.Side.none)
            {
                owner.UserControllerTwo.side = Enums.Side.away;
                owner.UserControllerTwo.selectedTeamKit = Enums.Kit.away;
                owner.UserControllerTwo.isControllingTeam = false;
                owner.UserControllerTwo.controllingDevice = Enums.ControllingDevice.keyboard;
            }
            else if (owner.UserControllerOne.side == Enums.Side.away && owner.UserControllerTwo.side == Enums.Side.none)
            {
                owner.UserControllerTwo.side = Enums.Side.home;
                owner.UserControllerTwo.selectedTeamKit = Enums.Kit.home;
                owner.UserControllerTwo.isControllingTeam = false;
                owner.UserControllerTwo.controllingDevice = Enums.ControllingDevice.keyboard;
            }
            else if (owner.UserControllerOne.side == Enums.Side.none)
            {
                // This is the opposite of player two's side: two on away gives one home, and two
                // on home gives one away.
                owner.UserControllerOne.side = owner.UserControllerTwo.side == Enums.Side.home ? Enums.Side.away : Enums.Side.home;
                // The kit follows the side just chosen, so a home side gets the home kit and an
                // away side gets the away kit.
                owner.UserControllerOne.selectedTeamKit = owner.UserControllerOne.side == Enums.Side.home ? Enums.Kit.home : Enums.Kit.away;
                owner.UserControllerOne.isControllingTeam = false;
                owner.UserControllerOne.controllingDevice = Enums.ControllingDevice.keyboard;
            }
            // Indexes are reset on every entry, so each visit starts from the first country and
            // competition.
            owner.UserControllerOne.selectedCountry = 0;
            owner.UserControllerOne.selectedCompetition = 0;
            owner.UserControllerOne.selectedTeam = 0;

            owner.UserControllerTwo.selectedCountry = 0;
            owner.UserControllerTwo.selectedCompetition = 0;
            // Player two starts on team index 1 while player one starts on 0, so the two show
            // different teams at first. This requires at least two teams in the first competition,
            // or PostExecute's lookup throws.
            owner.UserControllerTwo.selectedTeam = 1;

            GUIManager.Instance.SelectTeamsMenuPanel.SetActive(true);
        }

        public override void Execute()
        {
            base.Execute();
        }

        /// <summary>
        /// Each side is redrawn on every call from the controller that holds it. Player two is
        /// written after player one, so if they share a side, player two's values are the ones
        /// shown.
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();
            if(owner.UserControllerOne.side == Enums.Side.home)
            {
                GUIManager.Instance.HomeTeamSelectTeamUI.country.text = DataManager.Instance.Countries[owner.UserControllerOne.selectedCountry].name;
                GUIManager.Instance.HomeTeamSelectTeamUI.competition.text = DataManager.Instance.Countries[owner.UserControllerOne.selectedCountry].competitions[owner.UserControllerOne.selectedCompetition].name;
                GUIManager.Instance.HomeTeamSelectTeamUI.team.text = DataManager.Instance.Countries[owner.UserControllerOne.selectedCountry].competitions[owner.UserControllerOne.selectedCompetition].teams[owner.UserControllerOne.selectedTeam].name;
                // The emblem is loaded from the Resources path stored in the team's logo field; a
                // missing asset yields null and clears the emblem.
                GUIManager.Instance.HomeTeamSelectTeamUI.emblem.sprite = Resources.Load<Sprite>(DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].logo);
            }
            else if (owner.UserControllerOne.side == Enums.Side.away)
            {
                // Same lookups as the home branch, but written into the away panel.
                GUIManager.Instance.AwaySelectTeamTeamUI.country.text = DataManager.Instance.Countries[owner.UserControllerOne.selectedCountry].name;
                GUIManager.Instance.AwaySelectTeamTeamUI.competition.text = DataManager.Instance.Countries[owner.UserControllerOne.selectedCountry].competitions[owner.UserControllerOne.selectedCompetition].name;
                GUIManager.Instance.AwaySelectTeamTeamUI.team.text = DataManager.Instance.Countries[owner.UserControllerOne.selectedCountry].competitions[owner.UserControllerOne.selectedCompetition].teams[owner.UserControllerOne.selectedTeam].name;
                GUIManager.Instance.AwaySelectTeamTeamUI.emblem.sprite = Resources.Load<Sprite>(DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].logo);
            }
            if(owner.UserControllerTwo.side == Enums.Side.home)
            {
                GUIManager.Instance.HomeTeamSelectTeamUI.country.text = DataManager.Instance.Countries[owner.UserControllerTwo.selectedCountry].name;
                GUIManager.Instance.HomeTeamSelectTeamUI.competition.text = DataManager.Instance.Countries[owner.UserControllerTwo.selectedCountry].competitions[owner.UserControllerTwo.selectedCompetition].name;
                GUIManager.Instance.HomeTeamSelectTeamUI.team.text = DataManager.Instance.Countries[owner.UserControllerTwo.selectedCountry].competitions[owner.UserControllerTwo.selectedCompetition].teams[owner.UserControllerTwo.selectedTeam].name;
                GUIManager.Instance.HomeTeamSelectTeamUI.emblem.sprite = Resources.Load<Sprite>(DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].logo);
            }
            else if (owner.UserControllerTwo.side == Enums.Side.away)
            {
                GUIManager.Instance.AwaySelectTeamTeamUI.country.text = DataManager.Instance.Countries[owner.UserControllerTwo.selectedCountry].name;
                GUIManager.Instance.AwaySelectTeamTeamUI.competition.text = DataManager.Instance.Countries[owner.UserControllerTwo.selectedCountry].competitions[owner.UserControllerTwo.selectedCompetition].name;
                GUIManager.Instance.AwaySelectTeamTeamUI.team.text = DataManager.Instance.Countries[owner.UserControllerTwo.selectedCountry].competitions[owner.UserControllerTwo.selectedCompetition].teams[owner.UserControllerTwo.selectedTeam].name;
                GUIManager.Instance.AwaySelectTeamTeamUI.emblem.sprite = Resources.Load<Sprite>(DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].logo);
            }
        }

        /// <summary>
        /// Exit only hides the panel; the controllers' sides, kits and indexes are left as they are
        /// for the following states.
        /// </summary>
        public override void Exit()
        {
            GUIManager.Instance.SelectTeamsMenuPanel.SetActive(false);
        }
    }
}
