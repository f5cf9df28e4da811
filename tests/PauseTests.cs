/*
 * Drives a running match through text commands and checks the pause menu, the squad and tactics
 * controls, the possession figures and the achievement counts. Each test starts the game and
 * issues commands through Run: waits, button presses and "call GameManager ..." method calls. It
 * then reads the result from the Stadium and Team objects or from Screen, a line-per-element text
 * dump whose lines end in ": " and the element's shown value. The helpers above the tests turn
 * that dump into short strings, so one assertion can compare several fields. Achievement tests
 * read counts back from PlayerPrefs and the reported progress from Output.
 */
using System;
using System.IO;
using System.Linq;
using Entities;
using Managers;
using Others.Enums;
using UnityEngine;
using Xunit;

namespace Tests;

/// <summary>
/// Pause menu and achievement tests; each one calls Start before driving the match.
/// </summary>
public class PauseTests : GameTest
{
    /// <summary>
    /// Prefix of a host command that calls a GameManager method by name, with the arguments after
    /// it.
    /// </summary>
    const string GM = "call GameManager ";

    // The text shown at the end of a path, e.g. "HomeStats/Possession".
    static string Shown(string end) => Screen.Split('\n').First(l => l.Contains("/" + end + ": ")).Split(": ")[1];

    /// <summary>
    /// Reads several paths that share a prefix and joins their texts with single spaces;
    /// Shown("GamePaused/", "Time", "Score") gives e.g. "5:09 0-0".
    /// </summary>
    static string Shown(string prefix, params string[] ends) => string.Join(" ", ends.Select(e => Shown(prefix + e)));

    /// <summary>
    /// The swap button is on screen only while a swap is offered, so the suffix lets one assertion
    /// check the selection and the button together.
    /// </summary>
    static string Swap => Screen.Contains("SwapButton") ? " +swap" : "";

    /// <summary>
    /// Lists the rows whose checkmark is ticked by taking the path segment just before Checkmark:
    /// ".../HomeFirstEleven2/Checkmark: [x]" yields "HomeFirstEleven2". An empty result means
    /// nothing is selected.
    /// </summary>
    static string Checked => string.Join(" ", Screen.Split('\n').Where(l => l.EndsWith("/Checkmark: [x]")).Select(l => l.Split('/')[^2])) + Swap;

    static string Text(string name) => Find<UnityEngine.UI.Text>(name).text;

    /// <summary>
    /// Goal, win and day counters as stored in PlayerPrefs, 0 when unset.
    /// </summary>
    static (int, int, int) Counts => (PlayerPrefs.GetInt("Goal"), PlayerPrefs.GetInt("Win"), PlayerPrefs.GetInt("Day"));

    static Team TeamOf(string side) => side == "Home" ? Stadium.HomeTeam : Stadium.AwayTeam;

    // A click on a squad row, e.g. "HomeFirstEleven2".
    static string Pick(string row) => GM + "Process" + row[..4] + "TeamManagementPlayerSelectonCustomToggles " + row;

    /// <summary>
    /// Starts a match with the user on the given side, lets it run for wait seconds, pauses it and
    /// opens the team management menu.
    /// </summary>
    void Paused(string side = "Home", float wait = 1)
    {
        Start();
        StartMatch(side);
        Run("wait " + wait, GM + "PauseMatch", "call TeamManagementMenu SetActive true");
    }

    /// <summary>
    /// Polls up to 40 times at 0.2 s, about 8 s in all, until the match status is on; it returns
    /// without failing if that never happens, leaving the caller's assertions to catch it.
    /// </summary>
    void KickedOff()
    {
        for (int i = 0; i < 40 && Stadium.MatchStatus != MatchStatus.on; i++)
            Run("wait 0.2");
    }

    // The ball enters the away goal at 5:00: the home side scores; play goes on after the kick-off.
    void HomeScores(string score = "1-0")
    {
        KickedOff();
        Stadium.Minutes = 5;
        // The away goal's trigger is fired directly with the ball's collider.
        Stadium.AwayTeam.Goal.OnTriggerEnter(Ball.Instance.GetComponent<Collider>());
        // The score argument is the expected Score text, so callers that preset the scores pass
        // their own.
        Run("wait 0.1", "press Pass/Press", "wait 0.1", "press Pass/Press", "wait 2");
        Assert.Equal(score, Text("Score"));
    }

    /// <summary>
    /// Puts the clock at minute 90 of the second half, with added time already given and the next
    /// stop at 90, so the following frames end the match. The first Screen line, the panel list,
    /// must then include GamePaused.
    /// </summary>
    void FullTime()
    {
        (Stadium.MatchHalf, Stadium.HasAddedAdditionalTime, Stadium.Minutes, Stadium.NextStopTime) = (MatchHalf.secondHalf, true, 90, 90);
        Run("wait 0.2");
        Assert.Contains("GamePaused", Screen.Split('\n')[0]);
    }

    [Fact]
    public void PauseShowsTheMatchAndBothSquadsAndStopsTheClockUntilResumed()
    {
        Paused("Home", 3);
        // A single-digit second is set so the time text can be built as minutes, ":0" and seconds;
        // the second PauseMatch refreshes the panel with it.
        Stadium.Seconds = 9;
        Run(GM + "PauseMatch");
        string time = Stadium.Minutes + ":09";
        Assert.StartsWith("panels: MenuBackground, GamePaused, TeamManagementMenu\n", Screen);
        Assert.Equal(time + " " + Stadium.HomeTeam.Scores + "-" + Stadium.AwayTeam.Scores, Shown("GamePaused/", "Time", "Score"));
        // Both possession percentages, stripped of their %, must add up to 100.
        Assert.Equal(100, new[] { "Home", "Away" }.Sum(s => int.Parse(Shown(s + "Stats/Possession").TrimEnd('%'))));
        foreach (string side in new[] { "Home", "Away" })
        {
            Team team = TeamOf(side);
            Assert.Contains($"{side}Logo: image {team.Logo.name}\nCanvas/GamePaused/{side}Name: {team.Name}\n", Screen);
            Assert.Equal($"{team.Shots} {team.CornerKicks} {team.ThrowIns}", Shown(side + "Stats/", "Shots", "CornerKicks", "ThrowIns"));
            // Rows are numbered from 1: FirstEleven11 shows Players[10] and Substitute1 shows
            // Substitutes[0], each expected at 100% energy.
            Player p = team.Players[10];
            Assert.Equal($"{p._name} {p.surname} {p.rating}% {p.kitNumber}. 100% image {p.matchRole.ToString().ToUpper()}",
                Shown(side + "FirstEleven11/", "Name", "Rating", "Number", "Energy", "Position"));
            DataManager.Player s = team.Substitutes[0];
            Assert.Equal($"{s.name} {s.surname} {s.rating}% {s.kitNumber}. 100%", Shown(side + "Substitute1/", "Name", "Rating", "Number", "Energy"));
            Assert.Equal("image " + team.Players[1].matchRole.ToString().ToUpper(), Shown(side + "Substitute2/Position"));
            Assert.Equal(FormationManager.Instance.GetFormation(team.Formation.name).alternateName, Shown(side + "/FormationName"));
            // The toggles for the current formation, attack setting and defence setting must all
            // read on.
            Assert.Equal("on on on", Shown(side, team.Formation.name.ToString(), "Attack" + team.Attack, "Defence" + team.Defence));
        }

        // While paused, a further second of waiting must leave the clock unchanged; after resuming
        // it must move.
        Run("wait 1");
        Assert.Equal(time, Stadium.Minutes + ":0" + Stadium.Seconds);
        Run(GM + "ResumeGame", "wait 0.5");
        Assert.DoesNotContain("GamePaused", Screen.Split('\n')[0]);
        Assert.NotEqual(time, Stadium.Minutes + ":0" + Stadium.Seconds);
    }

    [Fact]
    public void FormationTogglesGiveThePlayersTheNewRolesPositionsAndIcons()
    {
        Paused();
        Team team = Stadium.HomeTeam;
        // The first formation value that differs from the current one, so the change is real.
        Others.Enums.Formation chosen = Enum.GetValues<Others.Enums.Formation>().First(f => f != team.Formation.name);
        Run($"{GM}ChangeHomeTeamFormation Home{chosen}");
        // Exactly one formation object sits under FormationRoot after the change.
        Assert.Equal((chosen, 1), (team.Formation.name, team.FormationRoot.childCount));
        Assert.Equal(FormationManager.Instance.GetFormation(chosen).alternateName, Shown("Home/FormationName"));
        // Player i takes the i-th kick-off spot, his role is named after that spot, and row i+1
        // shows that name in upper case as its icon.
        for (int i = 0; i < 11; i++)
        {
            Transform kickOff = team.Formation.kickOffRoot.GetChild(i);
            Assert.Same(kickOff, team.Players[i].FormationPositions.kickOff);
            Assert.Equal(kickOff.name, team.Players[i].matchRole.ToString());
            Assert.Equal("image " + kickOff.name.ToUpper(), Shown($"HomeFirstEleven{i + 1}/Position"));
        }
    }

    [Fact]
    public void TacticsTogglesChangeAttackAndDefenceAndTheFormationLinesFollow()
    {
        Start();
        StartMatch("Home");
        KickedOff();
        Team home = Stadium.HomeTeam;
        // The distance from the own goal of the line the team's state places in the frames after
        // the click: the midfield line when in control (Attack), the defenders' when not (Defend),
        // with the ball held still out wide.
        float Line(string tactic, string value)
        {
            bool attack = tactic == "Attack";
            Team inControl = attack ? home : home.Opponents;
            // Handing the ball to player 5 of the chosen side decides whether the home team enters
            // Attack or Defend.
            inControl.SetInControl(inControl.Players[5]);
            Ball.Instance.Trap();
            Ball.Instance.Position = new Vector3(-30, 0, 0);
            // The tactic is changed through the pause menu, and play resumes for 0.3 s so the line
            // can move before it is measured.
            Run(GM + "PauseMatch", $"{GM}ChangeHomeTeam{tactic}Tactics Home{tactic}{value}", GM + "ResumeGame", "wait 0.3");
            Assert.Equal(attack ? "Attack" : "Defend", home.currentState.GetType().Name);
            return Mathf.Abs((attack ? home.Formation.midfieldersRootRegionsRoot : home.Formation.defendersRootRegionsRoot).position.z - home.Goal.Position.z);
        }
        // The low settings, deep and slow, are measured first and kept as baselines; the high
        // ones, measured later, must place their lines farther from the home goal.
        float deep = Line("Defence", "deep"), slow = Line("Attack", "slow");
        // Both low settings are in force together, so each toggle changes only its own setting.
        Assert.Equal((Attack.slow, Defence.deep), (home.Attack, home.Defence));
        Assert.True(Line("Defence", "high") > deep);
        Assert.True(Line("Attack", "fast") > slow);
    }

    [Fact]
    public void SwapButtonSwapsTheTwoSelectedRowsAndTheSquadListShowsIt()
    {
        Paused();
        // Names of the two rows in this order, compared later in the opposite order.
        string before = Shown("Home", "FirstEleven2/Name", "Substitute1/Name");
        Run(Pick("HomeFirstEleven2"));
        Assert.Equal("HomeFirstEleven2", Checked);
        Run(Pick("HomeSubstitute1"));
        // Two selected rows tick both checkmarks and bring up the swap button.
        Assert.Equal("HomeFirstEleven2 HomeSubstitute1 +swap", Checked);
        Run(GM + "SwapHomeTeamPlayersInTeamManagementUI");
        Assert.Equal(before, Shown("Home", "Substitute1/Name", "FirstEleven2/Name"));
        // The swap also clears the selection and hides the button.
        Assert.Equal("", Checked);
    }

    [Fact]
    public void AchievementsCountTheUsersGoalAndWinReportThemAndKeepThemAfterARestart()
    {
        Start();
        StartMatch("Home");
        HomeScores();
        Assert.Equal("1 goal", Text("AchievementText"));
        // A two-digit score is read whole.
        (Stadium.HomeTeam.Scores, Stadium.AwayTeam.Scores) = (9, 3);
        // With 9-3 preset, one more home goal must show as 10-3.
        HomeScores("10-3");
        FullTime();
        Assert.Equal("1 win", Text("AchievementText"));
        // Each of the day, goal and win achievements is reported with progress 100 in the host
        // output.
        foreach (string id in new[] { "DAY_1", "GOAL_1", "WIN_1" })
            Assert.Contains("Social.ReportProgress YOUR_ACHIEVEMENT_ID_" + id + " 100\n", Output.ToString());

        // After a restart the stored counters must read two goals, one win and one day, and the
        // text shows the day count followed by today's date as yyyyMMdd.
        Host.Program.Start(0);
        Run("wait 0.1");
        Assert.Equal((2, 1, 1), Counts);
        Assert.Equal("1 Day" + DateTime.Now.ToString("yyyyMMdd"), Text("AchievementText"));
    }

    [Fact]
    public void SelectionKeepsTwoRowsClearsAClickedRowAndReplacesTheSecond()
    {
        Paused();
        // The selection carries over between calls, since nothing resets it.
        string Select(params int[] rows)
        {
            foreach (int row in rows)
                Run(Pick("HomeFirstEleven" + row));
            return Checked;
        }
        // Clicking the same row twice clears it.
        Assert.Equal("", Select(1, 1));
        // A third pick replaces the second: 3 takes the place of 2.
        Assert.Equal("HomeFirstEleven1 HomeFirstEleven3 +swap", Select(1, 2, 3));
        // Clicking a selected row clears only that row.
        Assert.Equal("HomeFirstEleven3", Select(1));
        Assert.Equal("HomeFirstEleven3 HomeFirstEleven4 +swap", Select(4));
        // Clicking 3 clears it, leaving only 4.
        Assert.Equal("HomeFirstEleven4", Select(3));

        // GUIManager's pair of player toggles: a third toggle switches the second off.
        Run(GM + "ResetHomeSideSquadManagementUI");
        string Toggle(params int[] rows)
        {
            foreach (int row in rows)
                Run("call GUIManager ProcessHomeTeamSubstitutionToggles HomeSubstitute" + row);
            // Reads the on or off state of the three substitute toggles, plus the swap suffix.
            return Shown("HomeSubstitute", "1", "2", "3") + Swap;
        }
        // Two toggles on bring up the swap button, and a third switches the second off. Toggling 3
        // again leaves one on and hides the button.
        Assert.Equal("on on off +swap", Toggle(1, 2));
        Assert.Equal("on off on +swap", Toggle(3));
        Assert.Equal("on off off", Toggle(3));
        Assert.Equal("off off off", Toggle(1));
    }

    [Fact]
    public void EachSwapKindExchangesTheTwoRows()
    {
        Paused("Away");
        // The pairs cover first eleven with first eleven, substitute with first eleven, and
        // substitute with substitute.
        foreach (string[] pair in new[] { new[] { "FirstEleven2", "FirstEleven3" }, new[] { "Substitute2", "FirstEleven4" }, new[] { "Substitute1", "Substitute3" } })
        {
            // Each row is captured as "Name ID"; after the swap the pair must read in reverse.
            string[] before = pair.Select(r => Shown("Away" + r + "/", "Name", "ID")).ToArray();
            Run(Pick("Away" + pair[0]), Pick("Away" + pair[1]), GM + "SwapAwayTeamPlayersInTeamManagementUI");
            Assert.Equal(before.Reverse(), pair.Select(r => Shown("Away" + r + "/", "Name", "ID")));
        }
        // The display must match the team data after the swaps: FirstEleven4 holds Players[3] and
        // Substitute2 holds Substitutes[1].
        Assert.Equal(Shown("Away", "FirstEleven4/ID", "Substitute2/ID"), Stadium.AwayTeam.Players[3].id + " " + Stadium.AwayTeam.Substitutes[1].id);
        // Each player's steering force is the host's 10 scaled once, by his own speed.
        Assert.All(Stadium.AwayTeam.Players, p => Assert.Equal(10f, p.SteeringBehavioursController.SteeringForce / p.speed, 3));
    }

    [Fact]
    public void PossessionIsEachTeamsShareOfBothCounts()
    {
        Start();
        StartMatch();
        (Stadium.HomeTeam.BallPossession, Stadium.AwayTeam.BallPossession) = (0, 0);
        Run(GM + "PauseMatch");
        // Both counts at zero must show an even 50% split.
        Assert.Equal("50% 50%", Shown("", "HomeStats/Possession", "AwayStats/Possession"));
        (Stadium.Minutes, Stadium.Seconds, Stadium.HomeTeam.BallPossession, Stadium.AwayTeam.BallPossession) = (1, 30, 10, 30);
        Run(GM + "PauseMatch");
        // 10 of 40 counts is 25% and 30 of 40 is 75%, so the expected shares follow from the two
        // counts alone, not from the 1:30 clock.
        Assert.Equal("25% 75%", Shown("", "HomeStats/Possession", "AwayStats/Possession"));
    }

    [Fact]
    public void ClickBlockerCoversTheSquadControlsOfTheTeamNoUserControls()
    {
        // With the user on Home, only the away squad controls are covered.
        Paused("Home", 0);
        Assert.Contains("AwayClickBlocker", Screen);
        Assert.DoesNotContain("HomeClickBlocker", Screen);
    }

    [Fact]
    public void AchievementsSkipTheOpponentsGoalAndALossAndCountANewDay()
    {
        // Seeds the prefs file with a day count of 1 and a DateInt2 entry; this start is expected
        // to count as a new day, raising the count to 2.
        File.WriteAllText("PlayerPrefs.txt", "Day\t1\nDateInt2\t20000101\n");
        Start();
        StartMatch("Away");
        // With the user on Away, the home goal and the home win belong to the opponent, so the
        // goal and win counts stay 0 and no GOAL report appears at all.
        HomeScores();
        FullTime();
        Assert.Equal((0, 0, 2), Counts);
        Assert.Equal("2 Day", Text("AchievementText"));
        Assert.Contains("Social.ReportProgress YOUR_ACHIEVEMENT_ID_DAY_2 100\n", Output.ToString());
        Assert.DoesNotContain("GOAL", Output.ToString());
    }
}
