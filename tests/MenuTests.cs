/*
 * Walks the menus through GameManager calls and reads the result from the Screen dump, where each
 * UI element is a "Canvas/panel/path: value" line. Toggle states are read from their "/Checkmark:
 * [x]" lines, and team choices are checked against DataManager's country, competition and team
 * lists through each UserController's selection indices. Settings persistence uses
 * Saves/settings.binary inside the per-test working folder, so a second Start in the same test
 * reads what the first one wrote.
 */
using File = System.IO.File;
using Directory = System.IO.Directory;
using System.Linq;
using Managers;
using Others.Enums;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Most tests begin at the main menu through Start; a test may call Start twice to act as the
    /// next launch.
    /// </summary>
    public class MenuTests : GameTest
    {
        /// <summary>
        /// Each call gets the GameManager prefix and is run in order.
        /// </summary>
        void Call(params string[] calls) => Run(calls.Select(c => "call GameManager " + c).ToArray());

        // The names of the toggles whose checkmark shows on a panel, in scene order.
        static string Checked(string panel) => string.Join(" ", Screen.Split('\n')
            .Where(l => l.StartsWith("Canvas/" + panel + "/") && l.EndsWith("/Checkmark: [x]")).Select(l => l.Split('/')[^2]));

        /// <summary>
        /// Indexes country, then competition, then team with the user's three selection indices; an
        /// index out of range throws.
        /// </summary>
        static DataManager.Team TeamOf(UserController user) =>
            DataManager.Instance.Countries[user.selectedCountry].competitions[user.selectedCompetition].teams[user.selectedTeam];

        [Fact]
        public void StartUpShowsTheLoadPanelThenTheMainMenuWithTheGameSound()
        {
            // Program.Start is called directly, without the load-screen wait in Start, so the load
            // panel can be seen first.
            Host.Program.Start(0);
            Assert.StartsWith("panels: MenuBackground, LoadPanel\n", Screen);
            Run("wait 3");
            Assert.StartsWith("panels: MenuBackground, StartMenu\nsounds: GameSound\n", Screen);
        }

        [Fact]
        public void SettingsAreShownChangedSavedAndReadBackAtTheNextStart()
        {
            Start();
            Call("ChangeToSettingsState");
            // The defaults are normal difficulty and short halves, with sound on.
            Assert.Equal("Normal Short", Checked("SettingsMenu"));
            Assert.Contains("SoundToggle: on", Screen);
            Call("SetGameDifficulty hard", "SetHalfLength 3", "SetGameSound SoundToggle");
            // The sound toggle takes effect at once: the sounds line is empty.
            Assert.Contains("sounds: \n", Screen);
            Call("ChangeStateToMainMenu");
            // Returning to the main menu writes the settings file.
            Assert.True(File.Exists("Saves/settings.binary"));

            // The second start in the same folder reads the file back: hard difficulty and no
            // sound.
            Start();
            Assert.Contains("sounds: \n", Screen);
            Call("ChangeToSettingsState");
            Assert.Equal("Hard Short", Checked("SettingsMenu"));
            Assert.Contains("SoundToggle: off", Screen);
        }

        [Fact]
        public void ADamagedSettingsFileGivesTheDefaults()
        {
            Directory.CreateDirectory("Saves");
            // Text that is not a settings file must leave normal difficulty, sound on and a half
            // length of one.
            File.WriteAllText("Saves/settings.binary", "not a settings file");
            Start();
            Assert.Equal((Difficulty.normal, true, 1), (Game.Settings.difficulty, Game.Settings.sound, Game.Settings.halfLength));
            Assert.Contains("sounds: GameSound\n", Screen);
        }

        [Fact]
        public void SelectSidesResetsBothUsersAndLocksPlayerTwoWithoutJoypads()
        {
            Start();
            // With no joypads, putting player one on away sends player two to home, and player
            // two's away choice is locked.
            Call("ChangeStateToSelectSides", "PlayerSelectAwaySide 1");
            Assert.Equal("PlayerOneAway PlayerTwoHome", Checked("SelectSidesMenu"));
            Assert.Contains("PlayerTwo/PlayerTwoAway: (locked)", Screen);
            // Leaving and re-entering the sides menu sets both users back to none.
            Call("ChangeStateToMainMenu", "ChangeStateToSelectSides");
            Assert.Equal("PlayerOneNone PlayerTwoNone", Checked("SelectSidesMenu"));
        }

        [Fact]
        public void ChoosingASideMovesTheOtherUserAsTheRulesSay()
        {
            Start(2);
            // Player two picking away puts player one on home; picking home then swaps them.
            Call("ChangeStateToSelectSides", "PlayerSelectAwaySide 2");
            Assert.Equal("PlayerOneHome PlayerTwoAway", Checked("SelectSidesMenu"));
            Call("PlayerSelectHomeSide 2");
            Assert.Equal("PlayerOneAway PlayerTwoHome", Checked("SelectSidesMenu"));
            // The method argument is used as it stands. After player one picks away, player two
            // stays on home.
            Call("PlayerSelectNoSide 1", "PlayerSelectNoSide 3", "PlayerSelectAwaySide 1");
            Assert.Equal("PlayerOneAway PlayerTwoHome", Checked("SelectSidesMenu"));
            Call("PlayerSelectAwaySide 2");
            Assert.Equal("PlayerOneHome PlayerTwoAway", Checked("SelectSidesMenu"));
            // Taking player one off a side leaves player two where he is.
            Call("PlayerSelectNoSide 1");
            Assert.Equal("PlayerOneNone PlayerTwoAway", Checked("SelectSidesMenu"));
        }

        [Fact]
        public void JoypadsUnlockPlayerTwoAndBindThePlayersToThem()
        {
            Start(1);
            Call("ChangeStateToSelectSides");
            Assert.DoesNotContain("(locked)", Screen);
            // One joypad binds player one to joystick 0 and leaves player two on the keyboard; two
            // joypads bind player two to joystick 1.
            Assert.Equal((ControllingDevice.joystick, 0), (Game.UserControllerOne.controllingDevice, Game.UserControllerOne.deviceID));
            Assert.Equal(ControllingDevice.keyboard, Game.UserControllerTwo.controllingDevice);
            Start(2);
            Call("ChangeStateToSelectSides");
            Assert.Equal((ControllingDevice.joystick, 1), (Game.UserControllerTwo.controllingDevice, Game.UserControllerTwo.deviceID));
        }

        [Fact]
        public void SelectTeamsFillsTheSidesAndShowsTheLeagueNames()
        {
            Start();
            Call("ChangeStateToSelectSides", "ChangeStateToSelectTeams", "SelectTeam away");
            UserController one = Game.UserControllerOne, two = Game.UserControllerTwo;
            // With no sides chosen, player one is on home and player two on away; SelectTeam away
            // moves player two from team 1 to team 2.
            Assert.Equal((Side.home, Side.away, 2), (one.side, two.side, two.selectedTeam));
            var country = DataManager.Instance.Countries[0];
            // Both users start in the first country and its first competition.
            Assert.Contains("SelectTeamsMenu/Home/Country: " + country.name + "\n", Screen);
            Assert.Contains("SelectTeamsMenu/Home/Competition: " + country.competitions[0].name + "\n", Screen);
            Assert.Contains("SelectTeamsMenu/Home/Team: " + TeamOf(one).name + "\n", Screen);
            Assert.Contains("SelectTeamsMenu/Away/Team: " + TeamOf(two).name + "\n", Screen);
        }

        [Fact]
        public void TeamCompetitionAndCountryChoicesWrapAndResetWhatTheyContain()
        {
            Start();
            Call("ChangeStateToSelectSides", "ChangeStateToSelectTeams", "SelectTeam none");
            UserController one = Game.UserControllerOne;
            // SelectTeam none changes neither user's team.
            Assert.Equal((0, 1), (one.selectedTeam, Game.UserControllerTwo.selectedTeam));
            // Some competition has teams without a logo (ids 4 and up): they show no emblem.
            for (int i = 0; i < 30 && DataManager.Instance.Countries[one.selectedCountry].competitions[one.selectedCompetition].teams.Count < 5; i++)
                Call(i % 3 == 2 ? "SelectCountry home" : "SelectCompetition home");
            int teams = DataManager.Instance.Countries[one.selectedCountry].competitions[one.selectedCompetition].teams.Count;
            // Each press advances by one and wraps: with five teams, the fifth press gives 5 % 5 =
            // 0.
            for (int i = 1; i <= teams; i++)
            {
                Call("SelectTeam home");
                Assert.Equal(i % teams, one.selectedTeam);
                // The emblem shows exactly when the team has a logo.
                Assert.Equal(TeamOf(one).logo != null, Screen.Contains("Home/Emblem: image"));
            }
            Call("SelectTeam home");
            // Stepping the competition as many times as remain to the end wraps it to 0 and resets
            // the team to 0.
            Call(Enumerable.Repeat("SelectCompetition home", DataManager.Instance.Countries[one.selectedCountry].competitions.Count - one.selectedCompetition).ToArray());
            Assert.Equal((0, 0), (one.selectedCompetition, one.selectedTeam));
            int country = one.selectedCountry;
            Call("SelectCompetition home", "SelectTeam home");
            // Stepping the country once per country comes back to the same one, with competition
            // and team reset.
            Call(Enumerable.Repeat("SelectCountry home", DataManager.Instance.Countries.Count).ToArray());
            Assert.Equal((country, 0, 0), (one.selectedCountry, one.selectedCompetition, one.selectedTeam));
        }

        [Fact]
        public void SelectKitsShowsEachSidesTeamAndKitAndSelectKitFlipsIt()
        {
            Start();
            Call("ChangeStateToSelectSides", "ChangeStateToSelectTeams", "ChangeStateToSelectKits");
            // By default home wears the home kit and away the away kit.
            Assert.Contains("SelectKitsMenu/Home/Team: " + TeamOf(Game.UserControllerOne).name + "\nCanvas/SelectKitsMenu/Home/Kit: Home Kit\nCanvas/SelectKitsMenu/Home/Image: image Image\n", Screen);
            Assert.Contains("SelectKitsMenu/Away/Team: " + TeamOf(Game.UserControllerTwo).name + "\nCanvas/SelectKitsMenu/Away/Kit: Away Kit\n", Screen);
            // SelectKit home flips the home side to the away kit; after SelectKit none, player two
            // is still on the away kit.
            Call("SelectKit home", "SelectKit none");
            Assert.Contains("Home/Kit: Away Kit", Screen);
            Assert.Equal(Kit.away, Game.UserControllerTwo.selectedTeamKit);
        }

        [Fact]
        public void MatchInfoShowsBothLineUpsDifficultyAndHalfLengthOnEveryVisit()
        {
            Start();
            // Match info is visited twice, the second time after the kits screen, and must still
            // be filled in.
            Call("ChangeToSettingsState", "SetGameDifficulty easy", "ChangeStateToSelectSides", "ChangeStateToSelectTeams", "ChangeToMatchInfo", "ChangeStateToSelectKits", "ChangeToMatchInfo");
            DataManager.Team home = TeamOf(Game.UserControllerOne);
            Entities.Formation formation = FormationManager.Instance.GetFormation(home.formation);
            // The positions are the names of the first eleven children of the formation's kick-off
            // root.
            string positions = string.Join(" | ", Enumerable.Range(0, 11).Select(i => formation.kickOffRoot.GetChild(i).name));
            Assert.Contains("MatchKickOffInfo/Difficulty: Easy\nCanvas/MatchKickOffInfo/HalfLength: 1mins\n", Screen);
            // The logo is shown without the first six characters of the team's logo string.
            Assert.Contains("Home/Logo: image " + home.logo.Substring(6) + "\nCanvas/MatchKickOffInfo/Home/Name: " + home.name + "\nCanvas/MatchKickOffInfo/Home/Positions: " + positions + "\n", Screen);
            // The line-up is the first eleven players, as name and surname.
            Assert.Contains("Home/LineUp: " + string.Join(" | ", home.players.Take(11).Select(p => p.name + " " + p.surname)) + "\n", Screen);
            Assert.Contains("Away/Name: " + TeamOf(Game.UserControllerTwo).name + "\n", Screen);
        }

        [Fact]
        public void MatchSettingsReachTheStadium()
        {
            Start();
            Call("SelectMatchType normalTimeOnly", "ChangeStateToSelectSides");
            // The sides screen is entered after one normalTimeOnly call; the type then reads
            // normalTimeAndAdditionalTimeOnly.
            Assert.Equal(MatchType.normalTimeAndAdditionalTimeOnly, Game.MatchSettings.matchType);
            // A second normalTimeOnly call, then the difficulty and half length are copied to the
            // match settings before the match starts.
            Call("SelectMatchType normalTimeOnly", "SetGameDifficulty hard", "SetMatchDifficulty", "SetMatchSettingsHalfLength", "ChangeStateToSelectTeams", "ChangeStateToGameOn");
            Run("wait 0.5");
            // The stadium receives hard difficulty, half length 1 and normal time only.
            Assert.Equal((Difficulty.hard, 1, MatchType.normalTimeOnly), (Stadium.Difficulty, Stadium.HalfLength, Stadium.MatchType));
        }

        [Fact]
        public void TheNotificationShowsInItsAnimatorStateUntilSubmit()
        {
            Start();
            Call("ChangeStateToSelectSides", "SetTrigger showNotification");
            // Pass/Press leaves the notification on screen; only Submit hides it.
            Run("press Pass/Press", "wait 0.1");
            Assert.Contains("SelectSidesMenu/Notification/Text", Screen);
            Run("press Submit", "wait 0.1");
            Assert.DoesNotContain("Notification", Screen);
        }

        [Fact]
        public void TheMatchLoadsStartsOnAKeyButEscapeAndEndsBackInTheMenu()
        {
            Start();
            Call("ChangeStateToSelectSides", "ChangeStateToSelectTeams", "ChangeStateToGameOn");
            Run("wait 0.5");
            // While the match loads no sound plays.
            Assert.StartsWith("panels: MenuBackground, LoadMatch\nsounds: \nCanvas/MenuBackground/Title: Soccer\nCanvas/LoadMatch/LoadingText: ", Screen);
            // Escape does not start the match: the start prompt shows and the stadium stays in
            // Load.
            Run("wait 1", "press Escape", "wait 0.1");
            Assert.Contains("Canvas/LoadMatch/StartText: ", Screen);
            Assert.True(Stadium.IsCurrentState<States.Stadium.Load>());
            // Shoot/Tackle does start it, and the stadium waits stopped for the kick-off.
            Run("press Shoot/Tackle", "wait 0.1");
            Assert.Equal(MatchStatus.prepareforkickoff, Stadium.MatchStatus);
            Assert.True(Stadium.IsCurrentState<States.Stadium.GameStopped>());
            // Forfeiting from the pause menu returns to the main menu and removes the stadium; the
            // comparison with null uses the engine's own test for destroyed objects.
            Call("PauseMatch", "EndMath");
            Run("wait 0.1");
            Assert.StartsWith("panels: MenuBackground, StartMenu\nsounds: GameSound\n", Screen);
            Assert.True(Stadium == null);
            // The next match starts after the forfeit from the pause menu.
            Call("ChangeStateToSelectSides", "ChangeStateToSelectTeams", "ChangeStateToGameOn");
            Run("wait 1.5", "press Submit", "wait 0.1");
            Assert.Equal(MatchStatus.prepareforkickoff, Stadium.MatchStatus);
        }
    }
}
