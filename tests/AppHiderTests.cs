using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using App_Hider;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class TrialTests : IDisposable
    {
        /// <summary>
        /// A fresh key per test, so no test sees another's trial date.
        /// </summary>
        private readonly string path = @"Software\PrinoLioTest\" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// Dispose deletes this folder recursively, so every test stops here unless HOME has been
        /// moved.
        /// </summary>
        public TrialTests()
        {
            // Mono keeps the user's registry under HOME, which test.runsettings moves.
            Assert.Equal("/tmp/apphider-tests-home", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }

        [Fact]
        public void FirstStartBeginsTheTrialAndGoesOn()
        {
            Assert.True(new AppH.Secure().Algorithm("PrinoLio", path));
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(path))
            {
                // The first run stores today's date in invariant yyyy-MM-dd form under the given
                // value name.
                Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), rk.GetValue("PrinoLio"));
            }
            Assert.True(new AppH.Secure().Algorithm("PrinoLio", path));
        }

        [Fact]
        public void EndedTrialSetsOverAndStops()
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(path))
            {
                // A date seven days back must count as an ended trial.
                rk.SetValue("PrinoLio", DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }
            Assert.False(new AppH.Secure().Algorithm("PrinoLio", path));
            // This key is fixed, not under the per-test path, so all tests share it.
            using (RegistryKey hs = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\HS"))
            {
                Assert.Equal("True", hs.GetValue("Over"));
            }
        }

        public void Dispose()
        {
            Directory.Delete("/tmp/apphider-tests-home", true);
        }
    }

    public class TrayMenuTests
    {
        private static DynamicMenu TrayMenu()
        {
            // The items TaskNoti.Display puts in the tray menu.
            DynamicMenu menu = new DynamicMenu();
            // AddMenu inserts at the top, so the order is reversed: Open App Hider, separator,
            // Exit.
            menu.AddMenu("Exit", 0);
            menu.AddSeparator();
            menu.AddMenu("Open App Hider", 0);
            return menu;
        }

        /// <summary>Opens the tray menu and clicks the item with the mouse, as a user does.</summary>
        private static void Click(DynamicMenu menu, string item)
        {
            menu.MainMenuStrip.Show(100, 100);
            // Lets the menu lay itself out so Bounds holds real values.
            Application.DoEvents();
            Rectangle r = menu.MainMenuStrip.Items[item].Bounds;
            // Centre of the item, e.g. bounds X=2, Y=4, W=100, H=22 give (52, 15), then converted
            // to screen coordinates.
            Point p = menu.MainMenuStrip.PointToScreen(new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
            Process.Start("xdotool", "mousemove " + p.X + " " + p.Y + " click 1").WaitForExit();
        }

        [Fact]
        public void OpenStartsTheEditorWithThePassphraseAndExitEndsTheProgram()
        {
            using (Workspace ws = new Workspace())
            {
                // A stand-in editor that records its arguments and stays until the test host has
                // ended, so that its exit does not restart the test host.
                ws.Write("ElroVio.exe", "#!/bin/sh\necho \"$@\" > args.txt\nwhile kill -0 " + Process.GetCurrentProcess().Id + " 2>/dev/null; do sleep 1; done\n");
                Process.Start("chmod", "+x ElroVio.exe").WaitForExit();
                DynamicMenu menu = TrayMenu();
                Click(menu, "Open App Hider");
                Assert.True(Workspace.PumpUntil(() => File.Exists("args.txt") && ws.Read("args.txt").Length > 0));
                // echo ends its output with a newline.
                Assert.Equal("Vellafen Solution App Hider Editor\n", ws.Read("args.txt"));

                bool timedOut = false;
                // Forms timers tick inside Application.Run. The Exit item must end the loop;
                // otherwise the limit ends it after ten seconds and the test fails instead of
                // hanging.
                Timer click = new Timer() { Interval = 100 };
                click.Tick += (s, e) => { click.Stop(); Click(menu, "Exit"); };
                Timer limit = new Timer() { Interval = 10000 };
                limit.Tick += (s, e) => { timedOut = true; Application.ExitThread(); };
                click.Start();
                limit.Start();
                Application.Run();
                limit.Stop();
                Assert.False(timedOut);
            }
        }
    }
}
