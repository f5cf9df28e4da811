/*
 * Runs xUnit checks on the game's core logic through the GameTest base: the game manager's state
 * changes, the random league data, the range helpers, steering, team control, formation lines and
 * pass safety. Most tests call Start, and the match tests also call StartMatch, before they read
 * DataManager, Stadium or the screen text.
 */
using System;
using System.Linq;
using Managers;
using Others.Enums;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CoreTests : GameTest
    {
        [Fact]
        public void AStateChangeTakesEffectOnTheNextUpdateAndOnlyTheLastRequestCounts()
        {
            Start();
            Game.ChangeState<States.GameManager.Settings>();
            Game.ChangeState<States.GameManager.SelectSides>();
            // Both requests are still pending, so the state stays MainMenu until the next frame
            // runs.
            Assert.True(Game.IsCurrentState<States.GameManager.MainMenu>());

            EngineHost.Frame();
            Assert.True(Game.IsCurrentState<States.GameManager.SelectSides>());
            Assert.StartsWith("panels: MenuBackground, SelectSidesMenu\n", Screen);
            // xUnit's Throws passes only when exactly Exception is thrown, not a subclass of it.
            Assert.Throws<Exception>(() => Game.ChangeState<States.Team.Load>());
        }

        [Fact]
        public void TheRandomLeagueStaysWithinItsRanges()
        {
            Start();
            var countries = DataManager.Instance.Countries;
            Assert.InRange(countries.Count, 3, 5);
            // Ids must run 0, 1, 2 and so on, in list order.
            Assert.Equal(Enumerable.Range(0, countries.Count), countries.Select(c => c.id));
            foreach (var team in countries.SelectMany(c => c.competitions).SelectMany(c => c.teams))
            {
                Assert.Equal(team.name.Substring(0, 3), team.shortName);
                Assert.InRange(team.players.Count, 16, 21);
                Assert.Equal(new[] { Kit.home, Kit.away }, team.kits.Select(k => k.kit));
                Assert.Matches("^Kits/(Black|Blue|Green|Red|White)Team/Home$", team.kits[0].kitRoot);
                // A logo of "Logos/RedTeam" becomes "Kits/RedTeam/Home". A null logo gives just
                // "/Home" and fails the check.
                Assert.Equal(team.kits[0].kitRoot, team.logo?.Replace("Logos/", "Kits/") + "/Home");
            }
            Assert.All(countries.SelectMany(c => c.competitions), c => Assert.InRange(c.teams.Count, 4, 5));
        }

        [Fact]
        public void RangeChecksIncludeOrExcludeBothEnds()
        {
            // Inclusive checks accept either end of the range, and exclusive checks reject both
            // ends.
            Assert.True(Others.Utilities.InBetweenInclusive(1, 1, 5));
            Assert.True(Others.Utilities.InBetweenInclusive(5f, 1f, 5f));
            Assert.False(Others.Utilities.InBetweenExclusive(5, 1, 5));
            Assert.False(Others.Utilities.InBetweenExclusive(1f, 1f, 5f));
        }

        [Fact]
        public void ArriveSlowsNearItsTargetAndPursuitLeadsAMovingTarget()
        {
            SteeringBehaviours steering = new GameObject("Steering").AddComponent<SteeringBehaviours>();
            steering.Init(5f);
            // A target 0.5 away gives a speed of 2.5, while one 3 away gives 5, the value passed
            // to Init. The last argument is the number of decimal places compared.
            Assert.Equal(2.5f, steering.Arrive(Vector3.zero, new Vector3(0, 0, 0.5f), 10f, 1f).magnitude, 3);
            Assert.Equal(5f, steering.Arrive(Vector3.zero, new Vector3(0, 0, 3f), 10f, 1f).magnitude, 3);
            // A target 10 ahead running to the right is met to the right of where it is now.
            Assert.True(steering.Pursuit(Vector3.zero, new Vector3(0, 0, 10f), new Vector3(5f, 0, 0), 10f, 0f).x > 0);
        }

        [Fact]
        public void TakingControlTakesItFromTheOpponents()
        {
            Start();
            StartMatch();
            Entities.Team home = Stadium.HomeTeam, away = Stadium.AwayTeam;
            away.SetInControl(away.Players[5]);
            away.ReceivingPlayer = away.Players[6];

            // The away team gave control to player 5 and chose player 6 to receive, and both must
            // be cleared once home takes control.
            home.SetInControl(home.Players[3]);
            Assert.True(home.InControl());
            Assert.False(away.InControl());
            Assert.Null(away.ReceivingPlayer);
        }

        [Fact]
        public void FormationLinesAreMeasuredFromTheGoalAndKeptInTheirBand()
        {
            Start();
            StartMatch();
            Entities.Team team = Stadium.AwayTeam;
            float min = 0, max = 0;
            // From a goal at z -50 facing +z, distances 10 and 30 give -40 and -20. From a goal at
            // z 50 facing -z, they give 40 and 20, which come back ordered as (20, 40).
            team.CalculateFormationZValues(10, 30, ref min, ref max, new Vector3(0, 0, -50), Vector3.forward, Side.away);
            Assert.Equal((-40f, -20f), (min, max));
            team.CalculateFormationZValues(10, 30, ref min, ref max, new Vector3(0, 0, 50), -Vector3.forward, Side.home);
            Assert.Equal((20f, 40f), (min, max));

            // The expected values match z 20 moved 5 along the direction and held in the 20–40
            // band: 25 going forward, and 15 raised to 20 going back. x is dropped to 0.
            Assert.Equal(new Vector3(0, 0, 25), team.CalculatePositionZValue(5, 20, 40, new Vector3(3, 0, 20), Vector3.forward));
            Assert.Equal(new Vector3(0, 0, 20), team.CalculatePositionZValue(5, 20, 40, new Vector3(3, 0, 20), -Vector3.forward));
        }

        [Fact]
        public void APassIsSafeUnlessAnOpponentCanReachItsPath()
        {
            Start();
            StartMatch();
            Entities.Team team = Stadium.AwayTeam;
            foreach (Entities.Player opponent in team.Opponents.Players)
                opponent.Position = new Vector3(0, 0, -40);
            Vector3 from = Vector3.zero, to = new Vector3(0, 0, 20);
            Assert.True(team.IsPassSafeFromAllOpponents(from, to, team.Players[9], 15f));

            // This opponent stands 1 unit to the side of the pass's midpoint, so the pass is no
            // longer safe.
            team.Opponents.Players[4].Position = new Vector3(1, 0, 10);
            Assert.False(team.IsPassSafeFromAllOpponents(from, to, team.Players[9], 15f));
        }
    }
}
