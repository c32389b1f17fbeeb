/*
 * Starts the tray program. It reads a flag from the current user's registry, and when the flag is
 * "True" it offers a purchase page and ends the program's processes. Otherwise it runs the trial
 * check in Secure.Algorithm, and while that returns true it sets up the app list, timer and
 * shortcut manager. It then shows the tray icon and runs a message loop with no main form. Any
 * exception from these steps is shown in a message box.
 */
using System;
using System.Windows.Forms;
using LantaVo;
using System.Diagnostics;
using System.Drawing;
using Microsoft.Win32;

namespace App_Hider
{
    class Program
    {
       /// <summary>
       /// The main entry point for the application.
       /// </summary>
        [STAThread]
        static void Main(String[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            RegistryKey rk = Registry.CurrentUser;
            // CreateSubKey opens the key or creates it if it is missing, so the GetValue call
            // below always has a key to read.
            rk = rk.CreateSubKey("Software\\Microsoft\\HS");
            // When the value is missing the cast gives null, which does not equal "True", so a
            // first start goes on to the trial check.
            string s = (string)rk.GetValue("Over");

            if (s == "True")
            {
                DialogResult res = MessageBox.Show("7-day's Trail over. Would you like to buy!", "App Hider", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (res == DialogResult.Yes)
                {
                    Process.Start("https://store.example/p/item/");
                }
                // Looks up processes by the name "App Hider" and ends each one, so nothing keeps
                // running after the message.
                var p = Process.GetProcessesByName("App Hider");
                foreach (var process in p)
                {
                    process.Kill();
                }
            }
            else
            {

                const string RegistryPath = @"Software\PrinoLio\Protection";
                {
                    try
                    {
                        
                        var secure = new AppH.Secure();
                        bool reg = secure.Algorithm("PrinoLio", RegistryPath);

                        // A false result means Secure has just written "True" to the flag, so this
                        // start exits silently and the next start takes the expired branch.
                        if (reg)
                        {
                            AppList.InitAppList();
                            AppList.InitTimer();

                            HaHokMgr.InitEvent();
                            HaHokMgr.Load();
                            using (TaskNoti notify = new TaskNoti())
                            {
                                notify.Display();
                                // Run with no form blocks until the application exits; the using
                                // then disposes the tray icon.
                                Application.Run();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "App Hider");
                    }
                }


            }
        }
    }
    /// <summary>
    /// Owns the tray icon that Display creates; Dispose releases only that icon.
    /// </summary>
    class TaskNoti : IDisposable
    {
        DynamicMenu menu;
        NotifyIcon ni;


        public void Display()
        {
            ni = new NotifyIcon();
            menu = new DynamicMenu();
            ni.Icon = global::App_Hider.Properties.Resources.favicon;
            ni.Text = "App Hider";
            ni.Visible = true;
            ni.ContextMenuStrip = menu.MainMenuStrip;
            menu.AddMenu("Exit",0);
            menu.AddSeparator();
            menu.AddMenu("Open App Hider",0);
        }
        public void Dispose()
        {
            ni.Dispose();
        }
    }
}
