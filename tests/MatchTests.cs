/*
 * Plays whole matches through the host's text commands and checks the engine state that results.
 * Each test walks the menus to a home kick-off with Begin, then advances the clock with Until and
 * reads team and player state names, the ball's rigidbody, stadium fields and the Screen dump. Set
 * pieces and goals are forced with Put, which places the ball beyond a line with a velocity,
 * usually once Loose has confirmed open play. Calling Begin a second time starts the game again
 * inside the same test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entities;
using Others.Enums;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Match play, started through the menus as a user starts them. The coin toss is set so
    /// the home team kicks off; set pieces and goals are set up by putting the loose ball over a
    /// line right after a kick, when the team of the kicker is in control.
    /// </summary>
    public class MatchTests : GameTest
    {
        /// <summary>
        /// Home and Away are read from Stadium.Instance on every use, so after a second Begin they
        /// refer to the new match's teams.
        /// </summary>
        Team Home => Stadium.HomeTeam;
        Team Away => Stadium.AwayTeam;
        /// <summary>
        /// Home players come before away players, so FirstOrDefault over All prefers a home player
        /// when both teams match.
        /// </summary>
        IEnumerable<Player> All => Home.Players.Concat(Away.Players);
        /// <summary>
        /// Returns the class name of the current state, so assertions compare against plain strings
        /// such as "Attack"; renaming a state class breaks them.
        /// </summary>
        static string State(ByTheTale.StateMachine.MachineBehaviour m) => m.currentState.GetType().Name;

        /// <summary>Through the menus to the kick-off (home kicks off), extra calls after the sides.</summary>
        void Begin(string side = "No", params string[] calls) => Begin(side, 0, calls);

        /// <summary>
        /// The side is spliced into the method name, so "Home" calls PlayerSelectHomeSide 1; the
        /// extra calls run after the side is chosen and before the teams screen.
        /// </summary>
        void Begin(string side, int joypads, params string[] calls)
        {
            Start(joypads);
            Run("call GameManager ChangeStateToSelectSides", "call GameManager PlayerSelect" + side + "Side 1");
            // Each extra call gets the GameManager prefix, so "SetGameDifficulty hard" is sent as
            // "call GameManager SetGameDifficulty hard".
            Run(calls.Select(c => "call GameManager " + c).ToArray());
            Run("call GameManager ChangeStateToSelectTeams", "call GameManager ChangeStateToGameOn", "wait 1.5");
            // Both flags are written after the load wait and before Submit, so exactly one team
            // has the kick-off whatever the coin toss gave.
            Away.HasKickOff = false;
            Home.HasKickOff = true;
            Run("press Submit", "wait 0.5");
        }

        /// <summary>Runs tenths of a second (or frames) until the condition holds; false after the limit.</summary>
        bool Until(Func<bool> condition, float seconds = 8f, Action each = null, bool everyFrame = false)
        {
            // The counter advances one step per pass, either a tenth or one EngineHost.FrameTime;
            // with the default eight seconds in tenths that is about eighty checks.
            for (float t = 0; t < seconds; t += everyFrame ? EngineHost.FrameTime : 0.1f)
            {
                // The check comes before the wait, so a condition that already holds costs no game
                // time.
                if (condition()) return true;
                Run(everyFrame ? "wait 0.03" : "wait 0.1");
                // The callback runs after each wait, so it samples the world at every step but not
                // before the first one.
                each?.Invoke();
            }
            // One last check after the limit, so a condition that turns true on the final step
            // still passes.
            return condition();
        }

        /// <summary>Waits for play on with the ball kicked, nobody holding it and the team states current.</summary>
        void Loose() => Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on && Ball.Instance.RigidbodyComponent().velocity.magnitude > 1f
            && !Ball.Instance.RigidbodyComponent().isKinematic && State(Home) == (Home.InControl() ? "Attack" : "Defend") && State(Away) == (Away.InControl() ? "Attack" : "Defend")
            && !All.Any(p => new[] { "ControlBall", "KickBall", "TakeThrowIn", "TakeSetPiece", "PutBallBackIntoPlay" }.Contains(State(p)))));

        /// <summary>Sends the away players to the far touch line, out of the user's way for a moment.</summary>
        void AwayAside() => Away.Players.ForEach(p => p.Position = new Vector3(-30, 0, p.Position.z));

        /// <summary>
        /// The ball is trapped before it is moved, then given a velocity on the ground plane;
        /// Put(0, -52.2, 0, -6) sets it at mid-width past z -52, rolling toward -z.
        /// </summary>
        static void Put(float x, float z, float vx, float vz)
        {
            Ball.Instance.Trap();
            Ball.Instance.Position = new Vector3(x, 0, z);
            Ball.Instance.RigidbodyComponent().velocity = new Vector3(vx, 0, vz);
        }

        [Fact]
        public void KickOffLinesBothTeamsUpAndTheKickOffTeamPassesFromTheCentre()
        {
            Begin();
            // The last home player is left out here because he stands on the team's kick-off spot,
            // checked exactly next; the others must be within 0.01 of their formation spot.
            foreach (Player p in All.Where(p => p != Home.Players.Last()))
                Assert.True(Vector3.Distance(p.FormationPositions.kickOff.position, p.Position) < 0.01f, p.name);
            Assert.Equal(Home.KickOffPosition.position, Home.Players.Last().Position);
            Assert.Equal(Vector3.zero, Ball.Instance.Position);
            Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on));
            // Single throws unless exactly one home player is receiving the kick-off pass.
            Player receiver = Home.Players.Single(p => State(p) == "ReceiveBall");
            Assert.Equal(receiver.BallKickData.destination, receiver.SteeringBehavioursController.SteeringTarget);
            Assert.True(Ball.Instance.RigidbodyComponent().velocity.magnitude > 1f);
            Run("wait 1");
            // "Time: 0:" matches only the minute prefix, so any seconds value passes.
            foreach (string line in new[] { "HomeTeam: " + Home.ShortName, "Score: 0-0", "AwayTeam: " + Away.ShortName, "Time: 0:" })
                Assert.Contains("Canvas/GameOnMenu/" + line, Screen);
        }

        [Fact]
        public void ComputerTeamsChaseControlPassSupportMarkAndKeepersCatchAndRestart()
        {
            // The hard difficulty is chosen before SetMatchDifficulty, which is called after it.
            Begin("No", "SetGameDifficulty hard", "SetMatchDifficulty");
            // A ball rolling at the away keeper: he tends goal, comes out, catches and passes it on.
            Loose();
            // Slot 0 is the keeper.
            Player keeper = Away.Players[0];
            // The ball rolls toward -z at 2 units a second in line with the keeper, from 45 units
            // out.
            Put(keeper.Position.x, -45f, 0, -2f);
            Assert.True(Until(() => State(keeper) == "PutBallBackIntoPlay", 5f));
            Assert.True(Stadium.KeeperHasBall);
            var seen = new HashSet<string>();
            // States are collected while the keeper holds the ball and until he has played it on
            // faster than one unit a second.
            Assert.True(Until(() => !Stadium.KeeperHasBall && Ball.Instance.RigidbodyComponent().velocity.magnitude > 1f, 8f, () => seen.UnionWith(All.Select(State))));
            Assert.Equal(MatchStatus.on, Stadium.MatchStatus);
            var midfield = new HashSet<int>();
            // A condition that never holds turns Until into a plain twelve-second wait with
            // sampling; its result is ignored. Each step records the rounded z of the away
            // midfield root.
            Until(() => false, 12f, () => { seen.UnionWith(All.Select(State)); midfield.Add(Mathf.RoundToInt(Away.Formation.midfieldersRootRegionsRoot.position.z)); });
            foreach (string s in new[] { "ReceiveBall", "ControlBall", "ChaseBall", "ReturnToHomePosition", "SupportControllingPlayer" })
                Assert.True(seen.Contains(s), s + " not in " + string.Join(",", seen));
            // Two or more distinct rounded positions show that the line moved.
            Assert.True(midfield.Count > 1, "the away midfield line moves with the ball");
        }

        [Fact]
        public void AChaserReachingTheCarrierTacklesAndTheTackledPlayerFallsAndGetsUp()
        {
            Begin();
            // A kinematic ball together with a ControlBall state means a home player is holding
            // it.
            Assert.True(Until(() => Home.Players.Any(p => State(p) == "ControlBall") && Ball.Instance.RigidbodyComponent().isKinematic));
            Player carrier = Home.ControllingPlayer;
            Player chaser = Away.Players[5];
            // The chaser is placed one unit in front of the carrier along the carrier's facing and
            // turned to face him, so the chase is short.
            chaser.Position = Ball.Instance.Position + carrier.transform.forward;
            chaser.transform.rotation = Quaternion.LookRotation(carrier.Position - chaser.Position);
            chaser.ChangeState<States.Player.ChaseBall>();
            Player fallen = null;
            var tacklers = new HashSet<Team>();
            // Sampled every frame because Tackle and Stumble may last only a few frames; every
            // team seen tackling is kept, and the first player found stumbling ends the wait.
            Assert.True(Until(() => fallen != null, 8f, () => { tacklers.UnionWith(All.Where(p => State(p) == "Tackle").Select(p => p.Team)); fallen = All.FirstOrDefault(p => State(p) == "Stumble"); }, true));
            // Some opponent of the fallen player's team must have tackled.
            Assert.Contains(fallen.Team.Opponents, tacklers);
            // The fall still lasts after a second and a half, and it ends within five more
            // seconds.
            Run("wait 1.5");
            Assert.Equal("Stumble", State(fallen));
            Assert.True(Until(() => State(fallen) != "Stumble", 5f));
        }

        [Fact]
        public void AGoalScoresForTheOtherTeamWhoCelebrateAndTheConcedersKickOffAgain()
        {
            Begin();
            Loose();
            Put(0, -52.2f, 0, -6f);     // into the away goal (away defends -z in the first half)
            Stadium.KeeperHasBall = true;   // as when the keeper catches it in the goal's frame
            Run("wait 0.2");
            // The tuple compares both scores at once: home one, away none.
            Assert.Equal((1, 0), (Home.Scores, Away.Scores));
            Assert.Equal(MatchStatus.goal, Stadium.MatchStatus);
            Assert.All(Home.Players, p => Assert.Equal("Celebrate", State(p)));
            Assert.All(Away.Players, p => Assert.Equal("Weep", State(p)));
            // No team mate ahead of the away taker (he faces -z): he passes to one beside him.
            Assert.True(Until(() => State(Away) == "PrepareForKickOff", 9f));
            // Slots 1 to 9 move to z -1, alternating sides and spreading out: i=1 goes to x -9,
            // i=2 to x 10, i=9 to x -17. Setting the position, home position and steering target
            // together keeps them there.
            for (int i = 1; i < 10; i++)
                Away.Players[i].Position = Away.Players[i].HomePosition = Away.Players[i].SteeringBehavioursController.SteeringTarget = new Vector3(i % 2 == 0 ? 8 + i : -8 - i, 0, -1);
            Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on, 9f));
            // The keeper flag that was forced on before the goal is cleared again by the restart.
            Assert.False(Stadium.KeeperHasBall);
            Assert.True(Away.InControl() && !Home.InControl());
            Run("wait 0.1");
            // The trailing newline makes the match exact, so a score such as "1-0x" would fail.
            Assert.Contains("Canvas/GameOnMenu/Score: 1-0\n", Screen);
        }

        [Fact]
        public void ABallOverATouchLineIsThrownInByTheOtherTeamAndPlayGoesOn()
        {
            // Player one takes the away side, so the home team is run by the computer.
            Begin("Away");
            Loose();
            Assert.True(Home.InControl());
            Put(-33.8f, 48f, -6f, 0);   // near the goal line that away attacks: nobody ahead of the taker
            Assert.True(Until(() => State(Away) == "AttackThrowIn"));
            Assert.Equal("DefendThrowIn", State(Home));
            Assert.Equal((1, 0), (Away.ThrowIns, Home.ThrowIns));
            Player taker = Away.ControllingPlayer;
            // The taker stands on the touch line, whose x is minus HalfWidth after rounding.
            Assert.Equal(-Host.MatchScene.HalfWidth, MathF.Round(taker.Position.x));
            var home = new List<string>();
            // The home team state is recorded every frame through the throw and the return to open
            // play.
            Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on && Ball.Instance.RigidbodyComponent().velocity.magnitude > 1f, 10f, () => home.Add(State(Home)), true));
            Assert.True(Until(() => State(Away) == "Attack" || State(Away) == "Defend", 1f, () => home.Add(State(Home)), true));
            // Distinct keeps first-seen order, so home must move from DefendThrowIn to Defend and
            // enter no other state.
            Assert.Equal(new[] { "DefendThrowIn", "Defend" }, home.Distinct());
        }

        [Fact]
        public void TheGoalLineTriggerGivesACornerToTheOpponentsOfTheTeamInControlElseAGoalKick()
        {
            Begin();
            // Home in control, ball over home's own goal line (+z): corner to away, taken by slot 6.
            Loose();
            // The ball is sent toward +z, past the line that home defends.
            Put(-20f, 52.3f, 0, 6f);
            Assert.True(Until(() => State(Away) == "AttackCornerKick"));
            Assert.Equal("DefendCornerKick", State(Home));
            Assert.Equal(1, Away.CornerKicks);
            // Slot 6 takes the corner.
            Assert.Equal(Away.Players[6], Away.ControllingPlayer);
            // The trigger recorded for the corner is the GoalLineTrigger child of the home team,
            // whose line was crossed.
            Assert.Same(Home.transform.Find("GoalLineTrigger").GetComponent<Others.GoalKickCornerKickTrigger>(), Away.TriggeredCornerKickGoalKickTrigger);
            Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on, 12f));
            // Home in control, ball over away's goal line (-z): away's own goal kick, by its keeper.
            Begin();
            Loose();
            Put(20f, -52.3f, 0, -6f);
            Assert.True(Until(() => State(Away) == "AttackGoalKick"));
            Assert.Equal("DefendGoalKick", State(Home));
            Assert.Equal(Away.Players[0], Away.ControllingPlayer);
            // A goal kick counts no corner for either team.
            Assert.Equal((0, 0), (Away.CornerKicks, Home.CornerKicks));
            Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on, 12f));
        }

        [Fact]
        public void PeriodsEndInThePausePanelAndResumeWithEndsChangedThroughExtraTimeToPenalties()
        {
            Begin();
            Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on));
            // Each period draws its own stoppage time two minutes before its end.
            void AddedTime(int minute)
            {
                // Two minutes before the end of the period; after a tenth of a second the stop
                // time must equal the end plus the drawn added time, shown as "+n".
                Stadium.Minutes = minute - 2;
                Run("wait 0.1");
                Assert.Equal(minute + Stadium.AdditionalTime, Stadium.NextStopTime);
                Assert.Equal("+" + Stadium.AdditionalTime, Find<UnityEngine.UI.Text>("AdditionalTime").text);
            }
            AddedTime(45);
            // Jumping the clock to the stop time ends the half and opens the pause panel.
            Stadium.Minutes = Stadium.NextStopTime;
            Run("wait 0.1");
            Assert.Equal(MatchStatus.ended, Stadium.MatchStatus);
            Assert.Contains("panels: GamePaused\n", Screen);
            Assert.Contains("ResumeButton/Text: 2nd Half\n", Screen);
            Run("call GameManager ResumeGame");
            // After resuming, the clock reads 45, away now plays on the home side, and the home
            // team faces +z, which shows the ends have changed.
            Assert.Equal((45, MatchHalf.secondHalf, Side.home, 1f), (Stadium.Minutes, Stadium.MatchHalf, Away.Side, MathF.Round(Home.transform.forward.z)));
            Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on));
            // At most one team is in control at the second-half kick-off.
            Assert.True(Away.InControl() == false || Home.InControl() == false);
            Run("wait 0.1");
            Assert.Contains("GameOnMenu/Time: 45:", Screen);
            Assert.DoesNotContain("AdditionalTime", Screen);
            AddedTime(90);
            // Each tuple gives the minute a period ends, the label on the resume button and the
            // minute the clock shows after resuming; at 90 the button reads "Extra Time" and the
            // clock stays 90.
            foreach ((int minute, string label, int resumeAt) in new[] { (90, "Extra Time", 90), (105, "2nd Half", 105), (120, "Penalties", 120) })
            {
                Stadium.NextStopTime = minute;
                Stadium.Minutes = minute;
                Run("wait 0.1");
                Assert.Contains("ResumeButton/Text: " + label + "\n", Screen);
                Run("call GameManager ResumeGame");
                Assert.Equal(resumeAt, Stadium.Minutes);
                // After 120 comes the shoot-out, so there is no kick-off to wait for.
                if (minute < 120) Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on));
            }
            Assert.Equal(TimeInPlay.penaltiesTime, Stadium.TimeInPlay);
            // The method name is used exactly as GameManager spells it.
            Run("call GameManager EndMath");
            // The first line of the dump lists the panels shown.
            Assert.Contains("StartMenu", Screen.Split('\n')[0]);
        }

        [Fact]
        public void NormalTimeOnlyEndsWithRestartAndEndMatchAndRestartStartsAgain()
        {
            // The extra call sets a match of normal time only.
            Begin("No", "SelectMatchType normalTimeOnly");
            Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on));
            // Reaching 45 ends the first half; resuming starts the second.
            Stadium.Minutes = 45;
            Run("wait 0.1", "call GameManager ResumeGame");
            Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on));
            (Home.Scores, Away.Shots, Home.CornerKicks, Away.ThrowIns, Home.BallPossession, Stadium.AdditionalTime) = (2, 3, 4, 5, 60, 3);
            // Minute 90 ends the match, and the counters set just before it must not carry into
            // the restart.
            Stadium.Minutes = 90;
            Run("wait 0.1");
            Assert.Contains("ResumeButton/Text: Restart\n", Screen);
            Assert.Contains("ForfeitButton/Text: End Match\n", Screen);
            Assert.Contains("TeamManagementButton: (locked)", Screen);

            // Resuming from the final pause restarts the match, which goes back to the load panel.
            Run("call GameManager ResumeGame", "wait 1.5");
            Assert.StartsWith("panels: LoadMatch\n", Screen);
            Run("press Submit");
            Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on));
            Assert.InRange(Stadium.Minutes, 0, 1);
            // Every counter from the first match is zero again.
            Assert.Equal((0, 0, 0, 0, 0), (Home.Scores + Away.Scores, Home.Shots + Away.Shots, Home.CornerKicks + Away.CornerKicks, Home.ThrowIns + Away.ThrowIns, Stadium.AdditionalTime));
            // Possession is only bounded, because a little play has run since the restart.
            Assert.InRange(Home.BallPossession, 0, 10);
            Run("call GameManager PauseMatch");
            Assert.Contains("GamePaused/Score: 0-0\n", Screen);
        }
        [Fact]
        public void AUserMovesHisPlayerByTheAxesAndShootsWithTheShootButton()
        {
            Begin("Home");
            Assert.True(Until(() => Home.Players.Any(p => State(p) == "ControlBall") && Ball.Instance.RigidbodyComponent().isKinematic));
            Player user = Home.ControllingPlayer;
            // The user's arrow and icon are shown; no away player has an arrow.
            Assert.True(user.arrow.gameObject.activeSelf && user.UserControlledIconRoot.gameObject.activeSelf);
            AwayAside();
            Assert.DoesNotContain(Away.Players, p => p.arrow.gameObject.activeSelf);
            float z = user.Position.z;
            // Home attacks -z, so a negative horizontal axis moves the user toward -z by more than
            // a unit in half a second.
            Run("axis Horizontal -1", "wait 0.5", "axis Horizontal 0");     // home attacks -z
            Assert.True(user.Position.z < z - 1f);
            Run("press Shoot/Tackle");
            // The shot must be counted within two seconds of the press.
            Assert.True(Until(() => Home.Shots == 1, 2f));
        }

        [Fact]
        public void AUserPassesWithThePassTouchButtonAndSprintsToTheBallOnPassPress()
        {
            Begin("Home");
            Assert.True(Until(() => Home.Players.Any(p => State(p) == "ControlBall") && Ball.Instance.RigidbodyComponent().isKinematic));
            Player passer = Home.ControllingPlayer;
            Run("touch Pass");
            // After the pass the passer goes idle and the ball is free.
            Assert.True(Until(() => State(passer) == "Idle" && !Ball.Instance.RigidbodyComponent().isKinematic, 2f));

            // Waits up to thirty seconds for the away team to win the ball.
            Assert.True(Until(() => Away.InControl(), 30f));
            Run("hold Pass/Press");
            // While Pass/Press is held and away has the ball, some home player must chase at his
            // sprint speed.
            Assert.True(Until(() => Home.Players.Any(p => State(p) == "ChaseBall" && p.SteeringBehavioursController.MaxSpeed == p.SprintSpeed), 3f));
            Run("release Pass/Press");
        }

        [Fact]
        public void AJoypadUserIsMovedByTheJoystickAxes()
        {
            // With one joypad, player one on home is bound to the joystick.
            Begin("Home", 1);
            Assert.Equal(ControllingDevice.joystick, Home.ControllingDevice);
            Assert.True(Until(() => Home.Players.Any(p => State(p) == "ControlBall") && Ball.Instance.RigidbodyComponent().isKinematic));
            Player user = Home.ControllingPlayer;
            AwayAside();
            float z = user.Position.z;
            Run("axis Horizontal 1", "wait 0.5");
            // The keyboard Horizontal axis leaves the joypad user within half a unit of where he
            // stood.
            Assert.InRange(user.Position.z, z - 0.5f, z + 0.5f);
            // The joystick axis moves him toward +z by more than a unit.
            Run("axis JoyStickOneHorizontal 1", "wait 0.5", "axis JoyStickOneHorizontal 0");
            Assert.True(user.Position.z > z + 1f);
        }

        [Fact]
        public void PlayerTwoAloneOnASideLeavesTheOtherSideToTheComputer()
        {
            // Two joypads, player one on no side and player two on home.
            Begin("No", 2, "PlayerSelectHomeSide 2");
            // The away side is computer-run with all eleven players.
            Assert.Equal((true, false, 11), (Home.IsUserControlled, Away.IsUserControlled, Away.Players.Count));
            Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on));
        }

        [Fact]
        public void TheCameraFollowsTheBallWithinItsBoundsAndSoundsFollowTheSetting()
        {
            Begin();
            Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on));
            Run("wait 0.1");
            Assert.Contains("sounds: BallKick, StadiumAtmosphere\n", Screen);
            Loose();
            // The ball is placed still at z 45; after three seconds the camera's z lies between 25
            // and 35, following the ball while staying inside its bounds.
            Put(0, 45f, 0, 0);
            Run("wait 3");
            Camera cam = Camera.main;
            Assert.InRange(cam.transform.position.z, 25f, 35f);
            Put(0, 52.2f, 0, 6f);       // into the home goal
            Run("wait 0.2");
            // The second dump line lists the sounds playing; a goal adds GoalCelebrate.
            Assert.Contains("GoalCelebrate", Screen.Split('\n')[1]);
            // Sound is switched off in the settings before the match starts again.
            Begin("No", "ChangeToSettingsState", "SetGameSound SoundToggle");
            Assert.False(Game.Settings.sound);
            Assert.True(Until(() => Stadium.MatchStatus == MatchStatus.on));
            // With sound off the sounds line is empty.
            Assert.Equal("sounds: ", Screen.Split('\n')[1]);
        }
    }
}
