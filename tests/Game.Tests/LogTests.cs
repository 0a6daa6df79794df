using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class LogTests
    {
        private static string[] Uploaded(string dir, string log)
        {
            return Directory.Exists(dir)
                ? Directory.GetFiles(dir, "*.txt", SearchOption.AllDirectories).Where(f => f.Contains(log + "_log")).SelectMany(File.ReadAllLines).ToArray()
                : new string[0];
        }

        // The upload host set to the game server stand-in: the event log goes at the first start, the wave
        // and event logs at the result, each with the file's lines, and each local file is deleted once the
        // server took it.
        [Fact]
        public void LogsGoToTheSetHostAndAreDeletedOnceTaken()
        {
            string uploads = TestGame.ServerUploads;
            Environment.SetEnvironmentVariable("LOG_UPLOAD_HOST", new Uri(TestGame.Server()).Authority);
            try
            {
                Play.FirstGame();
                TestGame.StepUntil(() => Uploaded(uploads, "event").Length > 0);
                Assert.All(Uploaded(uploads, "event"), l => Assert.StartsWith("1.0.6\t", l));
                // The comic's upload may still travel; the next lines are written once it has landed (a
                // landing upload deletes the local file with what was written meanwhile) and in a later
                // second (uploads are named by the second).
                TestGame.StepUntil(() => false, 1.5);

                TestGame.Run("press UI/ScreenUI_Canvas/Pause/Pause");
                Play.Retire();
                TestGame.StepUntil(() => Play.Lines("wave_log.txt").Length == 0 && Uploaded(uploads, "event").Any(l => Play.Field(l, 1) == "13"));
                Assert.Empty(Play.Lines("wave_log.txt"));
                string[] waves = Uploaded(uploads, "wave");
                Assert.Single(waves);
                Assert.Equal("2", Play.Field(waves[0], 5));
                Assert.Contains(Uploaded(uploads, "event"), l => Play.Field(l, 1) == "13");
            }
            finally
            {
                Environment.SetEnvironmentVariable("LOG_UPLOAD_HOST", null);
            }
        }

        // Nothing answers at the set host: the log stays, with its lines (the new profile, the login).
        [Fact]
        public void AFailedUploadKeepsTheLog()
        {
            Environment.SetEnvironmentVariable("LOG_UPLOAD_HOST", "127.0.0.1:" + TestGame.FreePort());
            try
            {
                TestGame.Start();
                TestGame.StepUntil(() => false, 1);
                string[] events = Play.Lines("event_log.txt");
                Assert.Contains(events, l => Play.Field(l, 1) == "0");
                Assert.Contains(events, l => Play.Field(l, 1) == "31");
            }
            finally
            {
                Environment.SetEnvironmentVariable("LOG_UPLOAD_HOST", null);
            }
        }
    }
}
