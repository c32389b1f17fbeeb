/*
 * Keeps a list of running programs that have a titled main window, stores it in rapps.txt, and
 * hides or shows their windows through user32 ShowWindow. InitAppList fills Apps from the file,
 * and InitTimer then starts a one-second timer whose handler adds newly seen programs, drops ones
 * no longer running and rewrites the file. HideAllRunningApp and ShowAllRunningApp take the same
 * lock as the timer handler, so the list does not change under them. Programs are keyed by process
 * name, so a program with several processes or windows has one entry and one stored handle.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;

namespace LantaVo
{
    public static class AppList
    {
        /// <summary>
        /// Win32 show-state codes passed to ShowWindow: 0 hides the window, and 5 shows it at its
        /// current size and position.
        /// </summary>
        private static int SW_HIDE = 0;
        private static int SW_SHOW = 5;
        /// <summary>
        /// hwnd is declared as int, so every handle kept in this class is the window IntPtr
        /// converted with ToInt32.
        /// </summary>
        [DllImport("User32", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(
              int hwnd,            // handle to window
              int nCmdShow         // show state
              );

        /// <summary>
        /// The Elapsed event runs on a thread-pool thread, not the UI thread, so the list is
        /// changed off the UI thread; sync keeps it from changing while hiding or showing.
        /// </summary>
        public static System.Timers.Timer maint = new System.Timers.Timer();
        private static readonly object sync = new object();
        /// <summary>
        /// Each entry wraps an apps with IsChecked false, and names are unique in the list, since
        /// both Load and AddNewIfAvailable check Name before adding.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<Applications<apps>> Apps = new System.Collections.ObjectModel.ObservableCollection<Applications<apps>>();

        public static void InitAppList()
        {
            // A new instance is made rather than the old one cleared, so handlers attached to the
            // previous collection see no later changes.
            Apps = new System.Collections.ObjectModel.ObservableCollection<Applications<apps>>();
            Load();
        }

        public static void InitTimer()
        {
            // AutoReset keeps its default of true, so the handler runs every second until Enabled
            // is set false; ticks arrive on thread-pool threads and can overlap, which the lock in
            // OnTimedEvent serializes.
            maint = new System.Timers.Timer(1000);
            // Hook up the Elapsed event for the timer. 
            maint.Elapsed += OnTimedEvent;
            maint.Enabled = true;
        }
        
        /// <summary>
        /// Writes one line per entry as Name@Handle, for example notepad@132456, into rapps.txt, a
        /// path relative to the current working directory; any failure is swallowed.
        /// </summary>
        private static void Save()
        {
            try
            {
                using (System.Windows.Forms.RichTextBox richTextBox1 = new System.Windows.Forms.RichTextBox())
                {
                    foreach (Applications<apps> app in Apps)
                    {
                        richTextBox1.AppendText(app.apps.Name + "@" + app.apps.Handle);   
                        richTextBox1.AppendText(Environment.NewLine);
                    }
                    richTextBox1.SaveFile("rapps.txt", RichTextBoxStreamType.PlainText);
                }
            }
            catch (Exception)
            {
               
            }
        }

        private static void Load()
        {
            try
            {
                using (RichTextBox richTextBox1 = new RichTextBox())
                {
                    // A missing or unreadable file throws here, and the catch leaves the list as
                    // it was.
                    richTextBox1.LoadFile("rapps.txt", System.Windows.Forms.RichTextBoxStreamType.PlainText);
                    // Lines without "@", with an empty name or handle, or with a program already in
                    // the list are skipped; a handle that is not an integer throws and ends the whole
                    // load.
                    if (richTextBox1.Lines.Length > 0)
                    {
                        string[] fields;
                        foreach (string line in richTextBox1.Lines)
                        {
                            fields = line.Split('@');
                            if (fields.Length > 1)
                            {
                                if (fields[0] != ""&&fields[1] != "" && !Apps.Any(a => a.apps.Name.Equals(fields[0])))
                                {
                                    // Fields after the second are ignored; for notepad@132456 the
                                    // entry gets Name notepad and Handle 132456.
                                    Apps.Add(new Applications<apps>(new apps { Name = fields[0], Handle = Convert.ToInt32(fields[1]) }, false));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
              
            }
        }

        /// <summary>
        /// Adds, then removes, then saves, so the file written matches the list after both updates.
        /// </summary>
        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            lock (sync)
            {
                AddNewIfAvailable();
                RemoveClosedFromList();
                Save();
            }
        }

        private static void AddNewIfAvailable()
        {
            try
            {
                // "." names the local machine.
                Process[] processes = Process.GetProcesses(".");
                foreach (Process pr in processes)
                {
                    try
                    {
                        // Keeps only processes with a non-empty window title and a positive main
                        // window handle, leaving out those named explorer or multo hote key in any
                        // letter case; ToInt32 throws OverflowException if a 64-bit handle does
                        // not fit in an int, and the inner catch then skips only that process.
                        if (pr.MainWindowTitle.Length > 0 && (pr.MainWindowHandle.ToInt32() > 0 && !pr.ProcessName.ToUpper().Equals("EXPLORER")) && !pr.ProcessName.ToUpper().Equals("MULTO HOTE KEY"))
                        {
                            // Adds the process when the list does not hold it yet.
                            if (Apps.Any(a => (a.apps.Name.Equals(pr.ProcessName))) == false)
                            {
                                // The handle is read once, when the program is first seen; later
                                // ticks do not refresh it while a process of that name keeps
                                // running.
                                Apps.Add(new Applications<apps>(new apps { Name = pr.ProcessName, Handle = pr.MainWindowHandle.ToInt32() }, false));
                                Console.WriteLine(pr.ProcessName);
                            }
                        }
                    }
                    catch (Exception)
                    {
                       
                    }
                }
            }
            catch (Exception)
            {
              
            }
        }

        /// <summary>
        /// Drops entries whose name matches no running process; the match is by name only, so an
        /// entry stays while any process of that name runs, whatever its stored handle now points
        /// to.
        /// </summary>
        private static void RemoveClosedFromList()
        {
            try
            {
                processRunning = Process.GetProcesses(".");
                // Removing at i shifts later items down, so i steps back to check the item that
                // moves into slot i.
                for (int i = 0; i < Apps.Count; i++)
                {
                    if (!(i > Apps.Count))
                    {
                        /*remove any entry if process not running*/
                        if (processRunning.Any(a => a.ProcessName.Equals(AppList.Apps[i].apps.Name)) == false)
                        {
                            Apps.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }
            catch (Exception)
            {
               
            }
        }

        static Process[] processRunning;
        /// <summary>
        /// Hides the stored window of each listed program except those named explorer or app hider
        /// in any case; the entries stay in the list, so ShowAllRunningApp can show the same
        /// handles again.
        /// </summary>
        public static void HideAllRunningApp()
        {
            lock (sync)
            {
                // Rereads the saved file before refreshing, so programs from rapps.txt that the list
                // lacks are added before hiding.
                Load();
                AddNewIfAvailable();
                RemoveClosedFromList();
                try
                {
                    foreach (Applications<apps> a in Apps)
                    {
                        try
                        {
                            if (!a.apps.Name.ToUpper().Equals("EXPLORER") && !a.apps.Name.ToUpper().Equals("APP HIDER"))
                            {                          
                                // The return value of ShowWindow is not checked.
                                ShowWindow(a.apps.Handle, SW_HIDE);
                            }
                        }
                        catch (Exception)
                        {
                       
                        }
                    }
                }
                catch (Exception)
                {
               
                }
            }
        }

        /// <summary>
        /// Shows every listed window, including the explorer and app hider entries that the hide
        /// skips, and unlike HideAllRunningApp it does not reload or refresh the list first.
        /// </summary>
        public static void ShowAllRunningApp()
        {
            lock (sync)
            {
                try
                {
                    foreach (Applications<apps> a in Apps)
                    {
                        try
                        {                       
                            ShowWindow(a.apps.Handle, SW_SHOW);
                        }
                        catch (Exception)
                        {
                       
                        }
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }
    }
}
