/*
 * Builds the pre-match summary screen on entry: half length, difficulty, and, for each user
 * controller, the name, logo, formation positions and starting eleven of its selected team. Each
 * team goes in the home or away column according to that controller's side. Controller one is
 * written first and controller two second; each looks up its team through Countries, competitions
 * and teams with its own selected indices. The panel is shown only after all text is filled, and
 * leaving the state hides it again.
 */
using UnityEngine;
using Entities;
using Managers;
using ByTheTale.StateMachine;

namespace States.GameManager
{
    using GameManager = Managers.GameManager;

    public class MatchInfo : State
    {
        /// <summary>
        /// Casts the state machine to GameManager; Enter reads each controller's side through this
        /// property but its selection indices through GameManager.Instance.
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
            // Half length is shown as the number with "mins" appended and no space, e.g. 45
            // becomes "45mins".
            GUIManager.Instance.PrematchGUI.halfLengthText.text = owner.Settings.halfLength.ToString() + "mins";
            // Capitalises the first letter of the difficulty enum name and keeps the rest as
            // written, e.g. a name "abc" shows as "Abc".
            GUIManager.Instance.PrematchGUI.difficultyText.text = owner.Settings.difficulty.ToString().Substring(0, 1).ToUpper() + owner.Settings.difficulty.ToString().Substring(1);

            // These four fields are cleared because the loops below append with +=; without this,
            // re-entering the state would stack the earlier lists under the new ones. Name and
            // logo are assigned outright, so they need no clearing.
            GUIManager.Instance.PrematchGUI.homeTeamInfoUI.positions.text = string.Empty;
            GUIManager.Instance.PrematchGUI.homeTeamInfoUI.teamLineUp.text = string.Empty;
            GUIManager.Instance.PrematchGUI.awayTeamInfoUI.teamLineUp.text = string.Empty;
            GUIManager.Instance.PrematchGUI.awayTeamInfoUI.positions.text = string.Empty;


            // A side that is neither home nor away writes nothing for that controller: its column
            // keeps whatever name and logo were set before, and the cleared lists stay empty.
            if (owner.UserControllerOne.side == Others.Enums.Side.home)
            {
                // The selected country, competition and team indices pick the team; an index out
                // of range throws before anything else in this branch is set.
                GUIManager.Instance.PrematchGUI.homeTeamInfoUI.name.text = DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].name;
                // With random data, the team's logo field is used as the full Resources path;
                // otherwise the path is "Logos/" followed by the team name. Resources.Load returns
                // null for a missing asset, which leaves the image without a sprite.
                if (DataManager.Instance.UseRandomData)
                {
                    GUIManager.Instance.PrematchGUI.homeTeamInfoUI.logo.sprite = Resources.Load<Sprite>(DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].logo);
                }
                else
                {
                    GUIManager.Instance.PrematchGUI.homeTeamInfoUI.logo.sprite = Resources.Load<Sprite>("Logos/" + DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].name);
                }

                // The team's formation value picks a Formation whose kickOffRoot children are read
                // by index, so it needs at least eleven children or GetChild throws.
                Formation formation = FormationManager.Instance.GetFormation(DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].formation);
                // Lists the first eleven child names one per line in child order, so line r of
                // positions sits beside line r of the lineup.
                for (int r = 0; r < 11; r++)
                {
                    GUIManager.Instance.PrematchGUI.homeTeamInfoUI.positions.text += formation.kickOffRoot.GetChild(r).name + "\n";
                }

                // Each line is the player's name, a space and the surname; the team needs at least
                // eleven players or the index throws.
                for (int r = 0; r < 11; r++)
                {
                    GUIManager.Instance.PrematchGUI.homeTeamInfoUI.teamLineUp.text += DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].players[r].name + " " + DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].players[r].surname + "\n";
                }
            }
            else if (owner.UserControllerOne.side == Others.Enums.Side.away)
            {
                // Same steps as the home branch above, writing into the away column.
                GUIManager.Instance.PrematchGUI.awayTeamInfoUI.name.text = DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].name;
                if (DataManager.Instance.UseRandomData)
                {
                    GUIManager.Instance.PrematchGUI.awayTeamInfoUI.logo.sprite = Resources.Load<Sprite>(DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].logo);
                }
                else
                {
                    GUIManager.Instance.PrematchGUI.awayTeamInfoUI.logo.sprite = Resources.Load<Sprite>("Logos/" + DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].name);
                }

                Formation formation = FormationManager.Instance.GetFormation(DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].formation);
                for (int r = 0; r < 11; r++)
                {
                    GUIManager.Instance.PrematchGUI.awayTeamInfoUI.positions.text += formation.kickOffRoot.GetChild(r).name + "\n";
                }

                for (int r = 0; r < 11; r++)
                {
                    GUIManager.Instance.PrematchGUI.awayTeamInfoUI.teamLineUp.text += DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].players[r].name + " " + DataManager.Instance.Countries[GameManager.Instance.UserControllerOne.selectedCountry].competitions[GameManager.Instance.UserControllerOne.selectedCompetition].teams[GameManager.Instance.UserControllerOne.selectedTeam].players[r].surname + "\n";
                }
            }

            // Controller two runs after controller one. If both share a side, controller two's
            // name and logo replace the first's, while positions and lineup are appended, giving
            // 22 lines in that column.
            if (owner.UserControllerTwo.side == Others.Enums.Side.home)
            {
                // Controller two's home branch repeats the lookups above using UserControllerTwo's
                // indices.
                GUIManager.Instance.PrematchGUI.homeTeamInfoUI.name.text = DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].name;
                if (DataManager.Instance.UseRandomData)
                {
                    GUIManager.Instance.PrematchGUI.homeTeamInfoUI.logo.sprite = Resources.Load<Sprite>(DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].logo);
                }
                else
                {
                    GUIManager.Instance.PrematchGUI.homeTeamInfoUI.logo.sprite = Resources.Load<Sprite>("Logos/" + DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].name);
                }

                Formation formation = FormationManager.Instance.GetFormation(DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].formation);
                for (int r = 0; r < 11; r++)
                {
                    GUIManager.Instance.PrematchGUI.homeTeamInfoUI.positions.text += formation.kickOffRoot.GetChild(r).name + "\n";
                }

                for (int r = 0; r < 11; r++)
                {
                    GUIManager.Instance.PrematchGUI.homeTeamInfoUI.teamLineUp.text += DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].players[r].name + " " + DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].players[r].surname + "\n";
                }
            }
            else if (owner.UserControllerTwo.side == Others.Enums.Side.away)
            {
                GUIManager.Instance.PrematchGUI.awayTeamInfoUI.name.text = DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].name;
                if (DataManager.Instance.UseRandomData)
                {
                    GUIManager.Instance.PrematchGUI.awayTeamInfoUI.logo.sprite = Resources.Load<Sprite>(DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].logo);
                }
                else
                {
                    GUIManager.Instance.PrematchGUI.awayTeamInfoUI.logo.sprite = Resources.Load<Sprite>("Logos/" + DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].name);
                }

                Formation formation = FormationManager.Instance.GetFormation(DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].formation);
                for (int r = 0; r < 11; r++)
                {
                    GUIManager.Instance.PrematchGUI.awayTeamInfoUI.positions.text += formation.kickOffRoot.GetChild(r).name + "\n";
                }

                for (int r = 0; r < 11; r++)
                {
                    GUIManager.Instance.PrematchGUI.awayTeamInfoUI.teamLineUp.text += DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].players[r].name + " " + DataManager.Instance.Countries[GameManager.Instance.UserControllerTwo.selectedCountry].competitions[GameManager.Instance.UserControllerTwo.selectedCompetition].teams[GameManager.Instance.UserControllerTwo.selectedTeam].players[r].surname + "\n";
                }
            }

            // Shown last so the panel appears with all its text already filled.
            GUIManager.Instance.MatchInfoPanel.SetActive(true);
        }

        public override void Execute()
        {
            // Adds nothing to the base per-frame step.
            base.Execute();
        }

        public override void Exit()
        {
            base.Exit();
            // Only this panel is hidden on exit; the other menu panels are left as they are.
            GUIManager.Instance.MatchInfoPanel.SetActive(false);
        }
    }
}
