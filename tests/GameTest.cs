using System;
using System.IO;
using Host;
using Managers;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts the game as the host does, in a fresh working folder (settings file and
    /// PlayerPrefs), with the console captured; an exception thrown inside a frame fails it.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "soccer-test-" + Guid.NewGuid().ToString("N"));
        readonly string previousFolder = Directory.GetCurrentDirectory();
        readonly TextWriter previousOut = Console.Out;
        readonly TextWriter previousError = Console.Error;
        protected readonly StringWriter Output = new StringWriter();
        protected readonly StringWriter Errors = new StringWriter();

        protected GameTest()
        {
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            Console.SetOut(Output);
            Console.SetError(Errors);
        }

        protected static GameManager Game => GameManager.Instance;

        protected static Entities.Stadium Stadium => Entities.Stadium.Instance;

        /// <summary>
        /// Starts the game and waits through the load screen to the main menu.
        /// </summary>
        protected void Start(int joypads = 0)
        {
            Program.Start(joypads);
            Run("wait 3");
        }

        protected void Run(params string[] commands)
        {
            foreach (string command in commands)
                Program.Run(command);
            Assert.Equal("", Errors.ToString());
        }

        protected static string Screen => Program.Show();

        /// <summary>
        /// From the main menu through sides (player one on the given side, or none) and teams
        /// into a match, past its load screen.
        /// </summary>
        protected void StartMatch(string playerOneSide = "No")
        {
            Run("call GameManager ChangeStateToSelectSides", "call GameManager PlayerSelect" + playerOneSide + "Side 1",
                "call GameManager ChangeStateToSelectTeams", "call GameManager ChangeStateToGameOn", "wait 1.5", "press Submit", "wait 0.5");
        }

        protected static T Find<T>(string name) where T : Component => Program.Find(name).GetComponent<T>();

        public void Dispose()
        {
            Console.SetOut(previousOut);
            Console.SetError(previousError);
            Directory.SetCurrentDirectory(previousFolder);
            EngineHost.Reset();
            Directory.Delete(folder, true);
        }
    }
}
