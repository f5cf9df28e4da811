/*
 * Runs the kit selection screen as a state of the GameManager machine. Enter shows the kits panel
 * and Exit hides it. In between, each PostExecute call rebuilds the home and away kit displays
 * from both user controllers. Each controller writes into HomeTeamKitUI or AwayTeamKitUI according
 * to its side, and a controller on any other side is skipped. Team names and kit sprites are
 * looked up in DataManager's country, competition and team tables, using the controller's selected
 * indexes.
 */
using Managers;
using Others;
using Enums = Others.Enums;
using System;
using UnityEngine;

namespace States.GameManager
{
    using GameManager = Managers.GameManager;

    public class SelectKits : ByTheTale.StateMachine.State
    {
        /// <summary>
        /// The cast to GameManager means this state only works when its machine is a GameManager;
        /// any other machine type throws an invalid cast on first use.
        /// </summary>
        public GameManager owner { get { return (GameManager)machine; } }
        public override void Enter()
        {
            base.Enter();
            GUIManager.Instance.SelectKitsMenuPanel.SetActive(true);
        }

        public override void Execute()
        {
            base.Execute();
        }

        /// <summary>
        /// The displays are rebuilt on every call, so when other code changes a controller's
        /// selection, the change appears on the next call without any explicit refresh.
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();
            //Player One Kit Selection.
            if(owner.UserControllerOne.side == Enums.Side.home)
            {
                // Countries, competitions and teams are indexed directly with the stored
                // selections, so each index must be within range or the lookup throws.
                GUIManager.Instance.HomeTeamKitUI.team.text = DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].name;
                // The kit enum's name is capitalised and suffixed: Kit.home gives "home", then "H"
                // + "ome" + " Kit", giving "Home Kit".
                GUIManager.Instance.HomeTeamKitUI.kit.text = GameManager.Instance.UserControllerOne.selectedTeamKit.ToString().Substring(0, 1).ToUpper() + GameManager.Instance.UserControllerOne.selectedTeamKit.ToString().Substring(1) + " Kit";
                // The team's kit entry whose kit equals the selected kit supplies kitRoot, and the
                // sprite is loaded from kitRoot + "/Image". The team must have an entry for that
                // kit, and Resources.Load returns null for a missing asset, which clears the
                // image.
                GUIManager.Instance.HomeTeamKitUI.image.sprite = Resources.Load<Sprite>(DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].kits.Find(x => x.kit == GameManager.Instance.UserControllerOne.selectedTeamKit).kitRoot + "/Image");
            }
            else if(owner.UserControllerOne.side == Enums.Side.away)
            {
                GUIManager.Instance.AwayTeamKitUI.team.text = DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].name;
                GUIManager.Instance.AwayTeamKitUI.kit.text = GameManager.Instance.UserControllerOne.selectedTeamKit.ToString().Substring(0, 1).ToUpper() + GameManager.Instance.UserControllerOne.selectedTeamKit.ToString().Substring(1) + " Kit";
                GUIManager.Instance.AwayTeamKitUI.image.sprite = Resources.Load<Sprite>(DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].kits.Find(x => x.kit == GameManager.Instance.UserControllerOne.selectedTeamKit).kitRoot + "/Image");
            }

            //Player Two Kit Selection.
            if(owner.UserControllerTwo.side == Enums.Side.home)
            {
                // Player two is handled after player one, so if both controllers have the same
                // side, player two's team and kit overwrite player one's in that panel.
                GUIManager.Instance.HomeTeamKitUI.team.text = DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].name;
                GUIManager.Instance.HomeTeamKitUI.kit.text = GameManager.Instance.UserControllerTwo.selectedTeamKit.ToString().Substring(0, 1).ToUpper() + GameManager.Instance.UserControllerTwo.selectedTeamKit.ToString().Substring(1) + " Kit";
                GUIManager.Instance.HomeTeamKitUI.image.sprite = Resources.Load<Sprite>(DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].kits.Find(x => x.kit == GameManager.Instance.UserControllerTwo.selectedTeamKit).kitRoot + "/Image");
            }
            else if (owner.UserControllerTwo.side == Enums.Side.away)
            {
                // Mirrors the home branch above, but writes into AwayTeamKitUI.
                GUIManager.Instance.AwayTeamKitUI.team.text = DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].name;
                GUIManager.Instance.AwayTeamKitUI.kit.text = GameManager.Instance.UserControllerTwo.selectedTeamKit.ToString().Substring(0, 1).ToUpper() + GameManager.Instance.UserControllerTwo.selectedTeamKit.ToString().Substring(1) + " Kit";
                GUIManager.Instance.AwayTeamKitUI.image.sprite = Resources.Load<Sprite>(DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].kits.Find(x => x.kit == GameManager.Instance.UserControllerTwo.selectedTeamKit).kitRoot + "/Image");
            }
        }

        public override void Exit()
        {
            base.Exit();
            GUIManager.Instance.SelectKitsMenuPanel.SetActive(false);
        }
    }
}
