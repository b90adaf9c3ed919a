/*
 * Keeps the most recent 1000 log lines in memory, each prefixed with a local time stamp, behind
 * one lock so logging and reading can run on different threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorriNo.Utils
{
    public static class Logger
    {
        private static readonly int MAX_LINES = 1000;
        private static readonly Queue<string> lines = new Queue<string>();
        private static object locker = new object();

        public static void Log(string text)
        {
            lock (locker)
            {
                lines.Enqueue(ToLine(text));

                while (lines.Count > MAX_LINES)
                {
                    lines.Dequeue();
                }
            }
        }

        public static List<string> GetLastLines(int count)
        {
            lock (locker)
            {
                // When count exceeds the stored lines, the skip count is negative and all lines
                // are returned; the list is a copy made under the lock.
                return lines.Skip(lines.Count - count).ToList();
            }
        }

        private static string ToLine(string text)
        {
            return DateTime.Now.ToString("HH:mm:ss.fff") + ": " + text;
        }
    }
}
