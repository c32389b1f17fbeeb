using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The shortcut window lives on the thread that first registers, so every test runs on one thread.
[assembly: CollectionBehavior(DisableTestParallelization = true, MaxParallelThreads = 1)]

namespace Tests
{
    /// <summary>
    /// A temporary working directory, where the program reads and writes apps.txt and rapps.txt;
    /// the previous one is restored and the folder deleted on dispose.
    /// </summary>
    public sealed class Workspace : IDisposable
    {
        private readonly string previous = Environment.CurrentDirectory;

        public Workspace()
        {
            Dir = Path.Combine(Path.GetTempPath(), "apphider-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            Environment.CurrentDirectory = Dir;
        }

        public string Dir { get; private set; }

        public string Read(string name)
        {
            return File.ReadAllText(Path.Combine(Dir, name));
        }

        public void Write(string name, string text)
        {
            File.WriteAllText(Path.Combine(Dir, name), text);
        }

        /// <summary>Runs the message loop until done holds, for ten seconds at the most.</summary>
        public static bool PumpUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 10)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return done();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previous;
            Directory.Delete(Dir, true);
        }
    }
}
