using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ElroVio;
using LantaVo;
using Xunit;

namespace Tests
{
    public class ShortcutTests : IDisposable
    {
        private readonly Workspace ws = new Workspace();

        private static void Press(string keys)
        {
            Process.Start("xdotool", "key " + keys).WaitForExit();
        }

        [Fact]
        public void PressedShortcutRunsItsAction()
        {
            ws.Write("hello.sh", "#!/bin/sh\ntouch started.txt\n");
            Process.Start("chmod", "+x hello.sh").WaitForExit();
            // One shortcut per line, in the field order Add writes.
            ws.Write("apps.txt", "Alt,S,hello," + Path.Combine(ws.Dir, "hello.sh") + ",Start,,,0,0,True\n");
            // As Program.Main joins it: InitEvent, Load, then the message loop delivers the press.
            HaHokMgr.InitEvent();
            HaHokMgr.Load();
            Press("alt+s");
            // Pumping lets the hotkey message reach the handler.
            Assert.True(Workspace.PumpUntil(() => File.Exists("started.txt")));
        }

        [Fact]
        public void TakenCombinationKeepsItsEntryInTheFile()
        {
            // Alt+Q is held first, so Add cannot register it.
            int other = HotKeyManager.RegisterHotKey(Keys.Q, KeyModifiers.Alt);
            try
            {
                HaHokMgr.Add("Q", "Alt", "x", "/bin/true", Target.Start, "", "", 0, 0, true);
                // A combination that could not be taken still gets an entry, with Id 0.
                Assert.Equal(0, HaHokMgr.hotkeys[0].Id);
                Assert.Equal("Alt,Q,x,/bin/true,Start,,,0,0,True\n", ws.Read("apps.txt"));
            }
            finally
            {
                HotKeyManager.UnregisterHotKey(other);
            }
        }

        [Fact]
        public void LoadSkipsAMalformedLineAndReadsQuotedCommas()
        {
            // The second line has a non-number in the eighth field and is skipped. The third
            // quotes fields that hold commas.
            ws.Write("apps.txt", "Alt,A,a,/bin/a,Start,,,0,0,True\nAlt,B,b,/bin/b,Start,,,handle,0,True\nAlt,C,\"c,d\",\"/bin/c,d\",Start,,,0,0,True\n");
            HaHokMgr.Load();
            Assert.Equal(new[] { Keys.A, Keys.C }, HaHokMgr.hotkeys.ConvertAll(a => a.Hkey).ToArray());
            Assert.Equal("/bin/c,d", HaHokMgr.hotkeys[1].Path);
            // Add saved the list again with the comma fields quoted, and without the malformed line.
            Assert.Matches("^Alt,A,a,/bin/a,Start,,,0,\\d+,True\nAlt,C,\"c,d\",\"/bin/c,d\",Start,,,0,\\d+,True\n$", ws.Read("apps.txt"));
        }

        [Fact]
        public void RemoveAndReleaseAllFreeTheirCombinations()
        {
            HaHokMgr.Add("R", "Alt", "r", "/bin/r", Target.Start, "", "", 0, 0, true);
            HaHokMgr.Add("K", "Control", "k", "/bin/k", Target.Close, "", "", 0, 0, true);
            // Remove takes the entry's Id, not its list index.
            HaHokMgr.Remove(HaHokMgr.hotkeys[0].Id);
            Assert.Equal(new[] { Keys.K }, HaHokMgr.hotkeys.ConvertAll(a => a.Hkey).ToArray());
            Assert.StartsWith("Control,K,k,/bin/k,Close", ws.Read("apps.txt"));
            HaHokMgr.ReleaseAll();
            // Both combinations can be registered again once they are unregistered.
            HotKeyManager.UnregisterHotKey(HotKeyManager.RegisterHotKey(Keys.R, KeyModifiers.Alt));
            HotKeyManager.UnregisterHotKey(HotKeyManager.RegisterHotKey(Keys.K, KeyModifiers.Control));
        }

        public void Dispose()
        {
            // The hotkey list is static, so each test must start with it empty for hotkeys[0] to
            // mean its own entry.
            HaHokMgr.ReleaseAll();
            HaHokMgr.hotkeys.Clear();
            ws.Dispose();
        }
    }

    public class AppListTests
    {
        [Fact]
        public void RefreshDropsClosedProgramsFromRapps()
        {
            using (Workspace ws = new Workspace())
            {
                // The test host itself is a process sure to be running.
                string running = Process.GetCurrentProcess().ProcessName;
                // The running program should stay and nosuchprogram be dropped.
                ws.Write("rapps.txt", running + "@11\nnosuchprogram@12\n");
                // As Program.Main starts it.
                AppList.InitAppList();
                AppList.InitTimer();
                // The timer writes rapps.txt on its own thread: a read in the middle of a write
                // counts as not yet rewritten.
                Func<string> rapps = () => { try { return ws.Read("rapps.txt"); } catch (IOException) { return ""; } };
                try
                {
                    Assert.True(Workspace.PumpUntil(() => rapps() == running + "@11\n"));
                }
                finally
                {
                    // Lets a tick that is under way end before the folder goes.
                    AppList.maint.Enabled = false;
                    Thread.Sleep(1500);
                }
            }
        }

        [Fact]
        public void HidingAgainDoesNotRepeatSavedPrograms()
        {
            using (Workspace ws = new Workspace())
            {
                ws.Write("rapps.txt", Process.GetCurrentProcess().ProcessName + "@0\n");
                AppList.InitAppList();
                AppList.HideAllRunningApp();
                // The second call must not add the saved program again.
                AppList.HideAllRunningApp();
                Assert.Single(AppList.Apps);
            }
        }
    }
}
