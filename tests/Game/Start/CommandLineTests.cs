/*
 * Runs the start scene with command-line options and checks where each one ends up: the track id
 * and training flag on Game, the log folder and debug-log file, and the verbosity level. A track
 * that is not a number makes the game ask to quit.
 */
using System.IO;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventLog;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Start
{
    public class CommandLineTests
    {
        [Fact]
        public void TheOptionsReachGame()
        {
            StartScene.NewFolders();
            string logs = Path.Combine(StartScene.UserPath, "logs");
            Directory.CreateDirectory(logs);

            global::Game game = StartScene.Run("-track", "2003", "-training", "-logdir", logs, "-debuglog", "run.txt", "-vv");

            Assert.Equal(2003, game.TrackId);
            Assert.True(game.StartMatch);
            Assert.Equal(logs, LoggerManager.Instance.LogDirectory);
            Assert.True(File.Exists(Path.Combine(logs, "run.txt")));
            Assert.Equal(Level.VERBOSE, DebugLog.DebugLevel);
        }

        [Fact]
        public void ATrackThatIsNoNumberQuitsTheGame()
        {
            StartScene.NewFolders();

            StartScene.Run("-track", "first");

            Assert.True(Engine.QuitRequested);
        }
    }
}
