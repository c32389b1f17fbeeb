/*
 * Binds global keyboard shortcuts to actions on other programs and keeps them in apps.txt. Add
 * registers a combination through HotKeyManager and stores a HaHokMgrFld; Load rebuilds the list
 * by calling Add for each file line, and Remove and ReleaseAll unregister by stored Id. InitEvent
 * subscribes HotKeyManager_HotKeyPressed, which finds the pressed entry, keeps it in
 * currentselected, snapshots the processes into processlist and dispatches on its Target to start
 * a program, kill processes, or hide and show windows. Start, Close, Close_All_Running,
 * Hide_Listed_Running and Hide_Show_Single read one or both of these fields, so they act on the
 * last pressed shortcut and the snapshot taken at that press.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using ElroVio;

namespace LantaVo
{
    public static class HaHokMgr
    {
        /// <summary>
        /// Null until the first press, so Start, Close and Hide_Show_Single called before then
        /// throw inside their try blocks and do nothing.
        /// </summary>
        static HaHokMgrFld currentselected=null;
        /// <summary>
        /// Scratch holder for the module path of the process being examined; Close and
        /// Hide_Listed_Running reset it to empty first.
        /// </summary>
        static string moduleFileName = "";

        /// <summary>
        /// Letters still free for Control shortcuts; Add and Load take a letter out when it is
        /// bound with Control.
        /// </summary>
        static List<string> ControlKeys = new List<string>() { "B", "D", "E", "F", "G", "H", "I", "J", "K", "Q", "R", "T" };
        /// <summary>
        /// Letters still free for shortcuts with any other modifier, taken out the same way.
        /// </summary>
        static List<string> OtherKeys = new List<string>() { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
      
        /// <summary>
        /// Win32 show-state codes for ShowWindow: 0 hides the window, and 5 shows it.
        /// </summary>
        static int SW_HIDE = 0;
        static int SW_SHOW = 5;
        [DllImport("User32", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(int hwnd, int nCmdShow);

        /// <summary>
        /// Maps a saved target name back to Target, and any string matching none of the seven names
        /// becomes Close.
        /// </summary>
        static Target ToTarget(string target)
        {
            if (target.Equals("Close_All_Running"))
            {
                return Target.Close_All_Running;
            }
            else if (target.Equals("Hide_All_Running"))
            {
                return Target.Hide_All_Running;
            }
            else if (target.Equals("Hide_Listed_Running"))
            {
                return Target.Hide_Listed_Running;
            }
            else if (target.Equals("Hide_Show_Single"))
            {
                return Target.Hide_Show_Single;
            }
            else if (target.Equals("Show_All_Running"))
            {
                return Target.Show_All_Running;
            }
            else if (target.Equals("Show_Listed_Running"))
            {
                return Target.Show_Listed_Running;
            }
            else if (target.Equals("Start"))
            {
                return Target.Start;
            }
            else
            {
                return Target.Close;
            }
        }
        
        /// <summary>
        /// Maps a single upper-case letter to its Keys value; lower case or any other string falls
        /// through to Z, so an unreadable saved key binds Z.
        /// </summary>
        static Keys ToAltKey(string key)
        {
            if (key.Equals("A"))
            {
                return Keys.A;
            }
            else if (key.Equals("B"))
            {
                return Keys.B;
            }
            else if (key.Equals("C"))
            {
                return Keys.C;
            }
            else if (key.Equals("D"))
            {
                return Keys.D;
            }
            else if (key.Equals("E"))
            {
                return Keys.E;
            }
            else if (key.Equals("F"))
            {
                return Keys.F;
            }
            else if (key.Equals("G"))
            {
                return Keys.G;
            }
            else if (key.Equals("H"))
            {
                return Keys.H;
            }
            else if (key.Equals("I"))
            {
                return Keys.I;
            }
            else if (key.Equals("J"))
            {
                return Keys.J;
            }
            else if (key.Equals("K"))
            {
                return Keys.K;
            }
            else if (key.Equals("L"))
            {
                return Keys.L;
            }
            else if (key.Equals("M"))
            {
                return Keys.M;
            }
            else if (key.Equals("N"))
            {
                return Keys.N;
            }
            else if (key.Equals("O"))
            {
                return Keys.O;
            }
            else if (key.Equals("P"))
            {
                return Keys.P;
            }
            else if (key.Equals("Q"))
            {
                return Keys.Q;
            }
            else if (key.Equals("R"))
            {
                return Keys.R;
            }
            else if (key.Equals("S"))
            {
                return Keys.S;
            }
            else if (key.Equals("T"))
            {
                return Keys.T;
            }
            else if (key.Equals("U"))
            {
                return Keys.U;
            }
            else if (key.Equals("V"))
            {
                return Keys.V;
            }
            else if (key.Equals("W"))
            {
                return Keys.W;
            }
            else if (key.Equals("X"))
            {
                return Keys.X;
            }
            else if (key.Equals("Y"))
            {
                return Keys.Y;
            }
            else
            {
                return Keys.Z;
            }
        }

        /// <summary>
        /// Covers only the twelve letters in ControlKeys; any other string, such as A, falls
        /// through to T.
        /// </summary>
        static Keys ToControlKey(string key)
        {
            if (key.Equals("B"))
            {
                return Keys.B;
            }
            else if (key.Equals("D"))
            {
                return Keys.D;
            }
            else if (key.Equals("E"))
            {
                return Keys.E;
            }
            else if (key.Equals("F"))
            {
                return Keys.F;
            }
            else if (key.Equals("G"))
            {
                return Keys.G;
            }
            else if (key.Equals("H"))
            {
                return Keys.H;
            }
            else if (key.Equals("I"))
            {
                return Keys.I;
            }
            else if (key.Equals("J"))
            {
                return Keys.J;
            }
            else if (key.Equals("K"))
            {
                return Keys.K;
            }
            else if (key.Equals("Q"))
            {
                return Keys.Q;
            }
            else if (key.Equals("R"))
            {
                return Keys.R;
            }
            else
            {
                return Keys.T;
            }
        }
        
        /// <summary>
        /// Only Alt and Control are named, and every other string, Shift included, maps to Shift.
        /// </summary>
        static KeyModifiers ToModifier(string modifiers)
        {
            if (modifiers.Equals("Alt"))
            {
                return KeyModifiers.Alt;
            }
            else if (modifiers.Equals("Control"))
            {
                return KeyModifiers.Control;
            }
            else
            {
                return KeyModifiers.Shift;
            }
        }

        /// <summary>
        /// A combination that user32 refuses gets id 0 and keeps its entry, so the file still holds
        /// it; the file is saved either way.
        /// </summary>
        public static void Add(string key, string modifier, string name, string apppath, Target target, string processname, string processtitle, int handle, int id, bool shows)
        {
            try
            {
                // Control uses the restricted letter map and every other modifier the full one;
                // the id passed in is replaced by what RegisterHotKey returns, so a saved Id is
                // not carried over. If RegisterHotKey throws, no entry is added and the letter
                // stays in its free list, but Save still rewrites the file from the current list.
                if (modifier.Equals("Control"))
                {
                    id = HotKeyManager.RegisterHotKey(ToControlKey(key), ToModifier(modifier));
                    hotkeys.Add(new HaHokMgrFld() { HModi = ToModifier(modifier), Hkey = ToControlKey(key), Application = name, Path = apppath, Target = target, ProcessName = processname, ProcessTitle = processtitle, Handle = handle, Id = id, Shows = shows });
                    ControlKeys.Remove(key);
                }
                else
                {
                    id = HotKeyManager.RegisterHotKey(ToAltKey(key), ToModifier(modifier));
                    hotkeys.Add(new HaHokMgrFld() { HModi = ToModifier(modifier), Hkey = ToAltKey(key), Application = name, Path = apppath, Target = target, ProcessName = processname, ProcessTitle = processtitle, Handle = handle, Id = id, Shows = shows });
                    OtherKeys.Remove(key);
                }
            }
            catch (Exception)
            {
               
            }
            // Runs on every Add, including each one made by Load.
            Save();
        }

        /// <summary>
        /// Unregisters the id and drops the first entry with that Id; when none matches, indexing
        /// the empty result throws, the catch swallows it, and the file is rewritten with the same
        /// entries.
        /// </summary>
        public static void Remove(int id)
        {
            try
            {
                HotKeyManager.UnregisterHotKey(id);
                hotkeys.Remove(hotkeys.Where(a => a.Id.Equals(id)).ToList()[0]);
            }
            catch (Exception)
            {
              
            }
            Save();
        }

        static Process[] processlist = null;
        /// <summary>
        /// All bound shortcuts in file order; Save writes them, and the hide and show methods
        /// change entries in place.
        /// </summary>
        public static List<HaHokMgrFld> hotkeys = new List<HaHokMgrFld> { };
        public static void InitEvent()
        {
            // Each call adds one more subscription, and each subscription runs the handler once
            // per press.
            HotKeyManager.HotKeyPressed += new EventHandler<HotKeyEventArgs>(HotKeyManager_HotKeyPressed);          
        }

        static void HotKeyManager_HotKeyPressed(object sender, HotKeyEventArgs e)
        {          
            Console.WriteLine(e.Modifiers.ToString() + " : " + e.Key.ToString());              
            try
            {
                // Matches on the key's text and the modifier, and the first matching entry wins;
                // when none matches, [0] throws and the outer catch ignores the press.
                currentselected = hotkeys.Where(a => (a.Hkey.ToString().Equals(e.Key.ToString()) && a.HModi.Equals(e.Modifiers))).ToList()[0];
                // Close, Close_All_Running, Hide_Listed_Running and Hide_Show_Single iterate this
                // snapshot, so a program started after the press is not seen.
                processlist = Process.GetProcesses();  
                Console.WriteLine(currentselected.Path);
                if (currentselected.Target == Target.Start)
                {
                    try
                    {
                        // Both an application name and an existing file are needed here, and Start
                        // checks the path again.
                        if (currentselected.Application != "")
                        {
                            if (System.IO.File.Exists(currentselected.Path))
                            {
                                Start();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }                    
                }
                else if(currentselected.Target == Target.Close)
                {
                    Close();
                }
                else if (currentselected.Target == Target.Close_All_Running)
                {
                    Close_All_Running();
                }
                else if (currentselected.Target == Target.Hide_All_Running)
                {
                    AppList.HideAllRunningApp();
                }
                else if (currentselected.Target == Target.Show_All_Running)
                {
                    AppList.ShowAllRunningApp();
                }
                else if (currentselected.Target == Target.Hide_Listed_Running)
                {
                    Hide_Listed_Running();
                }
                else if (currentselected.Target == Target.Show_Listed_Running)
                {
                    Show_Listed_Running();
                }
                else if (currentselected.Target == Target.Hide_Show_Single)
                {
                    Hide_Show_Single();
                }
                else
                {
                }
            }
            catch (Exception)
            {
               
            }
        }

        /// <summary>
        /// Writes one line per shortcut in the order modifier, key, name, path, target, process
        /// name, title, handle, id, shows, which is the order Load reads back.
        /// </summary>
        static void Save()
        {
            try
            {
                using (System.Windows.Forms.RichTextBox richTextBox1 = new System.Windows.Forms.RichTextBox())
                {
                    foreach (HaHokMgrFld hotkey in hotkeys)
                    {
                        // A field that holds a comma is quoted, so it reloads as one field.
                        richTextBox1.AppendText(AppsLine.Join(hotkey.HModi, hotkey.Hkey, hotkey.Application, hotkey.Path, hotkey.Target, hotkey.ProcessName, hotkey.ProcessTitle, hotkey.Handle, hotkey.Id, hotkey.Shows));
                        richTextBox1.AppendText(Environment.NewLine);
                    }
                    richTextBox1.SaveFile("apps.txt", RichTextBoxStreamType.PlainText);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void Load()
        {
            try
            {
                // Clearing first means a missing or unreadable apps.txt leaves the list empty.
                hotkeys.Clear();              
                using (RichTextBox richTextBox1 = new RichTextBox())
                {
                    // The whole file is read into the box before the loop, so the Save inside each
                    // Add rewrites apps.txt without changing the lines still being read; after the
                    // loop the file holds only the lines that loaded, provided at least one did.
                    richTextBox1.LoadFile("apps.txt", RichTextBoxStreamType.PlainText);
                    string[] fields;
                    // A line with fewer than ten fields or a bad number throws and is skipped, as
                    // the trailing empty line is; the lines after it still load.
                    foreach (string line in richTextBox1.Lines)
                    {
                        try
                        {
                            fields = AppsLine.Split(line);
                            //              key, modifier, name, apppath, target,     processname,  processtitle,         handle,                 id,                 shows      
                            Add(fields[1], fields[0], fields[2], fields[3], ToTarget(fields[4]), fields[5], fields[6], Convert.ToInt32(fields[7]), Convert.ToInt32(fields[8]), Convert.ToBoolean(fields[9]));
                            // Add has already taken this letter out, and List.Remove on an item
                            // that is not there returns false and changes nothing.
                            if (fields[0] == "Control")
                            {
                                ControlKeys.Remove(fields[1]);
                            }
                            else
                            {
                                OtherKeys.Remove(fields[1]);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unregisters each stored Id but keeps the entries and the file; one throw ends the loop,
        /// since a single try wraps it.
        /// </summary>
        public static void ReleaseAll()
        {
            try
            {
                foreach (HaHokMgrFld hotkey in hotkeys)
                {
                    HotKeyManager.UnregisterHotKey(hotkey.Id);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Launches the selected Path when the file exists, without checking for a running copy, so
        /// each press starts another instance.
        /// </summary>
        public static void Start()
        {
            try
            {
                if (currentselected.Path != "")
                {
                    if (System.IO.File.Exists(currentselected.Path))
                    {
                        Process.Start(currentselected.Path);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Kills each process in the press snapshot whose main module path equals the selected Path
        /// exactly, compared case-sensitively; processes without a titled main window are passed
        /// over.
        /// </summary>
        public static void Close()
        {
            moduleFileName = "";
            try
            {
                foreach (Process a in processlist)
                {
                    if (a.MainWindowTitle.Length > 0 && a.MainWindowHandle.ToInt32() > 0)
                    {
                        try
                        {
                            // Reading MainModule can throw for processes this one may not inspect,
                            // and the inner catch skips only that process.
                            moduleFileName = a.MainModule.FileName;
                            if (moduleFileName.Equals(currentselected.Path))
                            {
                                // Kill ends the process at once instead of asking it to close.
                                a.Kill();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Kills every process that has a titled main window, except this one.
        /// </summary>
        public static void Close_All_Running()
        {
            // The check is by process id, so other instances of this program are killed like any
            // other.
            int self = Process.GetCurrentProcess().Id;
            try
            {
                foreach (Process a in processlist)
                {
                    if (a.MainWindowTitle.Length > 0 && a.MainWindowHandle.ToInt32() > 0 && a.Id != self)
                    {
                        try
                        {
                            a.Kill();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Same action as the Hide_All_Running target, which the press handler sends to AppList
        /// directly.
        /// </summary>
        public static void Hide_All_Running()
        {
            AppList.HideAllRunningApp();
        }

        public static void Show_All_Running()
        {
            AppList.ShowAllRunningApp();
        }

        public static void Hide_Listed_Running()
        {
            moduleFileName = "";
            // Tracks entries already used in this pass: with two shortcuts for one path and three
            // windows from it, the first two windows are hidden, one per entry, and the third
            // stays visible.
            List<HaHokMgrFld> hidden = new List<HaHokMgrFld>();
            try
            {
                foreach (Process p in processlist)
                {
                    if (p.MainWindowTitle.Length > 0 && p.MainWindowHandle.ToInt32() > 0)
                    {
                        try
                        {
                            // A MainModule failure skips only this process, as in the other loops.
                            moduleFileName = p.MainModule.FileName;
                            // Each shortcut with this path keeps one window's handle, so every
                            // window hidden here can be shown again.
                            var entry = hotkeys.FirstOrDefault(a => a.Path.Equals(moduleFileName) && !hidden.Contains(a));
                            if (entry != null)
                            {
                                hidden.Add(entry);
                                int index = hotkeys.IndexOf(entry);
                                // Handle and Id take this window's handle and process id, and
                                // Shows false marks the entry for Show_Listed_Running and the
                                // toggle.
                                entry.Handle = p.MainWindowHandle.ToInt32();
                                entry.Id = p.Id;
                                entry.Shows = false;
                                // Inserting the same object at index and then removing the entry
                                // now at index + 1 leaves the list's order and count as before.
                                hotkeys.Insert(index, entry);
                                hotkeys.RemoveAt(index + 1);
                                // The window is hidden, not closed, so its process keeps running.
                                ShowWindow(entry.Handle, SW_HIDE);
                                Console.WriteLine("Hide");
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Shows each entry whose Shows is false and whose Handle is positive, then sets Shows
        /// true; an entry never hidden here is shown too when it was loaded or added with those
        /// values.
        /// </summary>
        public static void Show_Listed_Running()
        {
            try
            {
                for (int i = 0; i < hotkeys.Count; i++)
                {
                    try
                    {
                        if (!(hotkeys[i].Shows) && hotkeys[i].Handle > 0)
                        {
                            Console.WriteLine(hotkeys[i].Path);
                            // IndexOf finds hotkeys[i] itself, so index equals i unless the same
                            // object also sits earlier in the list.
                            int index = hotkeys.IndexOf(hotkeys[i]);
                            // Nothing here calls Save, so apps.txt holds the new Shows and Handle
                            // values only after the next Add or Remove, as with the hide methods.
                            hotkeys[i].Shows = true;
                            hotkeys.Insert(index, hotkeys[i]);
                            hotkeys.RemoveAt(index + 1);
                            ShowWindow(hotkeys[i].Handle, SW_SHOW);
                            Console.WriteLine("show");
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
        /// Toggles the selected shortcut: with Shows true it hides the first matching window in the
        /// press snapshot and sets Shows false, and with Shows false it shows the stored Handle and
        /// sets Shows true. For example, one press hides the window and stores its handle, and the
        /// next press shows that same handle. If no window in the snapshot matches, Shows stays
        /// true and nothing is hidden.
        /// </summary>
        public static void Hide_Show_Single()
        {
            try
            {
                if (currentselected.Shows)
                {
                    try
                    {
                        foreach (Process p in processlist)
                        {
                            if (p.MainWindowTitle.Length > 0 && p.MainWindowHandle.ToInt32() > 0)
                            {
                                try
                                {
                                    moduleFileName = p.MainModule.FileName;
                                    // Only the first matching window is hidden, since Handle keeps one
                                    // window for the toggle to show again.
                                    if (moduleFileName.Equals(currentselected.Path))
                                    {
                                        int index = hotkeys.IndexOf(currentselected);
                                        currentselected.Handle = p.MainWindowHandle.ToInt32();
                                        currentselected.Id = p.Id;
                                        currentselected.Shows = false;
                                        hotkeys.Insert(index, currentselected);
                                        hotkeys.RemoveAt(index + 1);
                                        ShowWindow(currentselected.Handle, SW_HIDE);
                                        Console.WriteLine("Hide");
                                        break;
                                    }
                                }
                                catch (Exception)
                                {
                                   
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                       
                    }
                }
                else
                {
                    try
                    {
                        // The stored Handle is used as is, even if that window has closed since,
                        // and ShowWindow's result is not checked.
                        int index = hotkeys.IndexOf(currentselected);
                        currentselected.Shows = true;
                        hotkeys.Insert(index, currentselected);
                        hotkeys.RemoveAt(index + 1);
                        ShowWindow(currentselected.Handle, SW_SHOW);
                        Console.WriteLine("Show");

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
}
