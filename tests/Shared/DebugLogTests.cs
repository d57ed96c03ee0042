/*
 * Checks that a FileAppender added to DebugLog writes only messages at or above the current level.
 * Each line is tagged with its level and ends in the message, and an exception's message gets a
 * line of its own.
 */
using System;
using System.IO;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using Xunit;

namespace LORVOLIA.Tests.Shared
{
    public class DebugLogTests
    {
        [Fact]
        public void FileAppenderWritesMessagesAtOrAboveTheLevel()
        {
            string file = Path.Combine(TestData.NewDataDir(), "DebugLog.txt");
            DebugLog.Appenders.Add(new FileAppender(file));
            // At INFO, Debug calls are filtered out.
            DebugLog.DebugLevel = Level.INFO;
            try
            {
                DebugLog.Debug("quiet");
                DebugLog.Info("hello");
                DebugLog.Error("broken", new Exception("boom"));
            }
            finally
            {
                // Shutdown comes before the file is read, and restoring VERBOSE runs even if
                // logging throws, because DebugLog's level is static and shared with other tests.
                DebugLog.Shutdown();
                DebugLog.DebugLevel = Level.VERBOSE;
            }

            string[] lines = File.ReadAllLines(file);
            Assert.Contains(lines, l => l.Contains(" INFO ") && l.EndsWith("] hello"));
            Assert.Contains(lines, l => l.Contains(" ERROR ") && l.EndsWith("] broken"));
            // The exception's message stands alone as a whole line.
            Assert.Contains("Exception caught: boom", lines);
            Assert.DoesNotContain(lines, l => l.Contains("quiet"));
        }
    }
}
