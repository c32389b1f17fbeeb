/*
 * Keeps a list of hotkey entries, stores it in apps.txt and lets the user add, update and delete
 * entries through the form. The constructor calls Load once; Load passes each parsed line to Add,
 * and Add writes the whole list back through Save after every entry. Two letter pools feed the key
 * combo box through cmbModifier_SelectionChanged: ControlKeys for Control and OtherKeys for every
 * other modifier. Add and Load take letters out of the pools, while selecting or deleting an entry
 * puts its letter back. The string converters turn combo text and file fields into enum values and
 * fall back to a fixed default on unknown input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using System.Windows.Input;
using System.Security.Principal;
using System.IO;

namespace ElroVio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Constructor

        /// <summary>
        /// Letters still free for Control combinations. Add and Load take a letter out when it is
        /// used, and Delete puts it back. The set is smaller than OtherKeys, and ToControlKey only
        /// recognises these letters.
        /// </summary>
        List<string> ControlKeys = new List<string>() { "B", "D", "E", "F", "G", "H", "I", "J", "K", "Q", "R", "T" };
        /// <summary>
        /// Letters still free for every modifier other than Control, so Alt and Shift share one
        /// pool: an Alt entry on Q also takes Q away from Shift.
        /// </summary>
        List<string> OtherKeys = new List<string>() { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
        Process[] processlist = null;
        public ObservableCollection<HaHokMgrFld> hotkeys = new ObservableCollection<HaHokMgrFld>();

        /// <summary>
        /// The entry last selected in the list, which btnupdate_Click edits in place; it stays null
        /// until a selection happens and becomes null again when the selection is cleared.
        /// </summary>
        HaHokMgrFld current = null;
        /// <summary>
        /// key must equal Passphrase() exactly; Program builds it by joining five command-line
        /// arguments with single spaces.
        /// </summary>
        public MainWindow(string key)
        {
            InitializeComponent();
            // On a passphrase mismatch the process ends here, before loading or showing the window.
            if (!key.Equals(Passphrase()))
            {
                Environment.Exit(0);
            }

            // The collection is replaced before DataContext is set, and Load only clears and
            // refills it, so bindings keep working against this same instance.
            hotkeys = new ObservableCollection<HaHokMgrFld>();
            // Makes the window its own binding source, so bindings on it resolve against public
            // members such as HotKeys.
            this.DataContext = this;
            Load();
        }

        /// <summary>
        /// Win32 show-state values for ShowWindow: 0 hides a window and 5 shows it.
        /// </summary>
        private static int SW_HIDE = 0;
        private static int SW_SHOW = 5;

        [DllImport("User32", EntryPoint = "ShowWindow")]
        static extern int ShowWindow(int hwnd, int nCmdShow);

        /// <summary>
        /// Matching is exact and case-sensitive for every name except Start, which is upper-cased
        /// and trimmed first, so " start " gives Start but "close" gives Nothing. Empty combo text
        /// also gives Nothing, and a null string throws.
        /// </summary>
        private Target ToTarget(string target)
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
            else if (target.ToUpper().Trim().Equals("START"))
            {
                return Target.Start;
            }
            else if (target.Equals("Close"))
            {
                return Target.Close;
            }
            else
            {
                return Target.Nothing;
            }
        }

        HaHokMgrFld currentselected = null;
        string tempString = "";
        public System.Timers.Timer maint = new System.Timers.Timer();

        #endregion



        /// <summary>
        /// Exposes the same collection as hotkeys; being an ObservableCollection, it notifies bound
        /// views on Add, Remove and Clear.
        /// </summary>
        public ObservableCollection<HaHokMgrFld> HotKeys
        {
            get
            {
                return hotkeys;
            }
        }

        #region Others

        /// <summary>
        /// Used for every modifier other than Control. Any text that is not an upper-case letter
        /// from A to Y becomes Keys.Z, so "a", "" and "Z" all map to Z.
        /// </summary>
        private Keys ToAltKey(string key)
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
        /// The fixed phrase the constructor compares its argument against.
        /// </summary>
        private string Passphrase()
        {
            return "Vellafen Solution App Hider Editor";
        }

        /// <summary>
        /// Recognises only the twelve letters of the starting ControlKeys pool; anything else
        /// becomes Keys.T, so Control with "A" is stored as Control+T.
        /// </summary>
        private Keys ToControlKey(string key)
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
        /// Only the exact texts "Alt" and "Control" are matched; every other text, including
        /// "Shift" and the empty string, gives Shift, so an entry carries exactly one modifier.
        /// </summary>
        private KeyModifiers ToModifier(string modifiers)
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
        /// The modifier text picks both the key converter and the pool: Control uses ToControlKey
        /// and ControlKeys, and anything else uses ToAltKey and OtherKeys. An exception is
        /// swallowed, and Save runs either way, so a null modifier still rewrites the file with the
        /// list unchanged.
        /// </summary>
        public void Add(string key, string modifier, string name, string apppath, Target target,
            string processname, string processtitle, int handle, int id, bool shows)
        {
            try
            {
                if (modifier.Equals("Control"))
                {
                    hotkeys.Add(new HaHokMgrFld() { HModi = ToModifier(modifier), Hkey = ToControlKey(key), Application = name, Path = apppath, Target = target, ProcessName = processname, ProcessTitle = processtitle, Handle = handle, Id = id, Shows = shows });
                    // Removes the key text as given; List.Remove returns false and changes nothing
                    // when the letter has already left the pool.
                    ControlKeys.Remove(key);
                }
                else
                {
                    hotkeys.Add(new HaHokMgrFld() { HModi = ToModifier(modifier), Hkey = ToAltKey(key), Application = name, Path = apppath, Target = target, ProcessName = processname, ProcessTitle = processtitle, Handle = handle, Id = id, Shows = shows });
                    OtherKeys.Remove(key);

                }

            }
            catch (Exception e)
            {
            }
            Save();


        }

        /// <summary>
        /// Removes the first entry whose Id matches. Entries added from the form all get Id 0, so
        /// Remove(0) takes the first of those. With no match, indexing [0] throws, the exception is
        /// swallowed, and Save still rewrites the file.
        /// </summary>
        public void Remove(int id)
        {
            try
            {
                hotkeys.Remove(hotkeys.Where(a => a.Id.Equals(id)).ToList()[0]);

            }
            catch (Exception e)
            {
            }
            Save();

        }

        /// <summary>
        /// Overwrites apps.txt in the working directory. A RichTextBox is used just as a plain-text
        /// writer. An I/O error is shown to the user.
        /// </summary>
        private void Save()
        {
            try
            {

                using (System.Windows.Forms.RichTextBox rtb1 = new System.Windows.Forms.RichTextBox())
                {
                    foreach (HaHokMgrFld hotkey in hotkeys)
                    {

                        // The field order is the one Load indexes: modifier, key, application,
                        // path, target, process name, process title, handle, id, shows. Enums and
                        // booleans are written by name, so a new Alt+Q entry for notepad.exe
                        // becomes "Alt,Q,notepad,<path>,Start,,,0,0,True".
                        rtb1.AppendText(AppsLine.Join(hotkey.HModi, hotkey.Hkey, hotkey.Application, hotkey.Path, hotkey.Target, hotkey.ProcessName, hotkey.ProcessTitle, hotkey.Handle, hotkey.Id, hotkey.Shows));
                        rtb1.AppendText(Environment.NewLine);
                    }
                    rtb1.SaveFile("apps.txt", RichTextBoxStreamType.PlainText);
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Rebuilds the list from apps.txt. A line with fewer than ten fields or a bad number
        /// throws and is skipped, as the empty trailing line is; the lines after it still load.
        /// </summary>
        private void Load()
        {
            try
            {
                // Clearing first keeps a reload after an update from duplicating entries; the
                // letter pools are not refilled, so letters removed earlier stay removed.
                hotkeys.Clear();
                using (System.Windows.Forms.RichTextBox rtb1 = new System.Windows.Forms.RichTextBox())
                {
                    // A missing or unreadable file throws here, and the outer catch leaves the
                    // list empty without a message.
                    rtb1.LoadFile("apps.txt", RichTextBoxStreamType.PlainText);
                    foreach (string line in rtb1.Lines)
                    {
                        try
                        {
                            string[] fields = AppsLine.Split(line);
                            // Add takes the key before the modifier, so fields[1] and fields[0]
                            // appear swapped here. Add saves after each entry, so the file is
                            // rewritten while loading; once any line loads, apps.txt keeps only
                            // the lines that parsed.
                            Add(fields[1], fields[0], fields[2], fields[3], ToTarget(fields[4]), fields[5], fields[6], Convert.ToInt32(fields[7]),Convert.ToInt32(fields[8]),Convert.ToBoolean(fields[9]));
                            // Add has already taken the letter out of this pool, so this Remove
                            // normally finds nothing and returns false.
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
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Copies the selected entry into the form and puts its letter back into its pool, so the
        /// key combo box can offer the entry's own letter while it is edited. The letter stays in
        /// the pool if the selection moves on without an update. When the selection is cleared,
        /// current becomes null, reading Path throws, and the exception is swallowed.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                current = (HaHokMgrFld)lst.SelectedItem;
                txtapplication.Text = current.Path;
                cmbModifier.Text = current.HModi.ToString();
                if (current.HModi.ToString().Equals("Control"))
                {
                    if (!(ControlKeys.Exists((a => a.Equals(current.Hkey.ToString())))))
                    {
                        ControlKeys.Add(current.Hkey.ToString());
                    }
                }
                else
                {
                    if (!(OtherKeys.Exists((a => a.Equals(current.Hkey.ToString())))))
                    {
                        OtherKeys.Add(current.Hkey.ToString());
                    }
                }
                cmbkey.Text = current.Hkey.ToString();
                cmbAction.Text = current.Target.ToString();
            }
            catch (Exception ex)
            {
            }
        }

        private void cmbkey_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Index 1 shows the Control pool; index 0 and every other index, including -1 when nothing
        /// is chosen, show OtherKeys.
        /// </summary>
        private void cmbModifier_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cmbModifier.SelectedIndex == 0)
                {
                    cmbkey.ItemsSource = OtherKeys;
                }
                else if (cmbModifier.SelectedIndex == 1)
                {
                    cmbkey.ItemsSource = ControlKeys;
                }
                else
                {
                    cmbkey.ItemsSource = OtherKeys;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Clears only the form; current and the list selection stay as they were, so Update still
        /// edits the last selected entry.
        /// </summary>
        private void btnnew_Click(object sender, RoutedEventArgs e)
        {
            txtapplication.Text = "";
            cmbAction.Text = "";
            cmbkey.Text = "";
            cmbModifier.Text = "";
        }

        private void btnexit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Checks run in order: a non-empty path to an existing file, then the modifier, the key
        /// and the action, and the first that fails shows its message. New entries get empty
        /// process fields, handle 0, Id 0 and Shows true.
        /// </summary>
        private void btnadd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtapplication.Text != "" && File.Exists(txtapplication.Text))
                {
                    if (cmbModifier.Text != "")
                    {
                        if (cmbkey.Text != "")
                        {
                            if (cmbAction.Text != "")
                            {
                                // The file name without folder or extension, so a path ending in
                                // notepad.exe gives "notepad".
                                string name = System.IO.Path.GetFileNameWithoutExtension(txtapplication.Text);
                                bool taken = false;
                                try
                                {
                                    // Compares enum names with the combo text, so the combination
                                    // counts as taken only when the text matches a stored name
                                    // exactly, case included.
                                    HaHokMgrFld[] matches = hotkeys.Where(a => a.HModi.ToString().Equals(cmbModifier.Text) & a.Hkey.ToString().Equals(cmbkey.Text)).ToArray();
                                    if (matches.Length > 0)
                                    {
                                        taken = true;
                                    }
                                    else
                                    {
                                        taken = false;
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                                if (!taken)
                                {
                                    Add(cmbkey.Text, cmbModifier.Text, name, txtapplication.Text, ToTarget(cmbAction.Text),"","",0,0,true);
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show("Select Different Key Combination.");
                                }

                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Select Action From Dropdown");
                            }

                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Select Key From Dropdown");
                        }

                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Select Modifier From Dropdown");
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("Select Valid Application File");
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }



        /// <summary>
        /// Offers single .exe files only; cancelling leaves the path box unchanged.
        /// </summary>
        private void btnbrowse_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "EXE File (*.exe)|*.exe";
            dlg.Multiselect = false;
            if (dlg.ShowDialog() == true)
            {
                txtapplication.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// With nothing selected, SelectedItems[0] throws, the exception is swallowed, and nothing
        /// is removed or saved.
        /// </summary>
        private void btndelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                HaHokMgrFld selected = (HaHokMgrFld)lst.SelectedItems[0];
                // The letter goes back into its pool unless selecting the entry already put it there.
                if (selected.HModi.ToString()=="Control")
                {
                    if (!ControlKeys.Contains(selected.Hkey.ToString()))
                    {
                        ControlKeys.Add(selected.Hkey.ToString());
                    }
                }
                else
                {
                    if (!OtherKeys.Contains(selected.Hkey.ToString()))
                    {
                        OtherKeys.Add(selected.Hkey.ToString());
                    }
                }
                hotkeys.Remove(selected);
                Save();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Edits the selected entry in place, with no file-exists check; a combination that
        /// another entry holds is refused as in Add. A null current throws, and the exception is
        /// swallowed.
        /// </summary>
        private void btnupdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The selected entry itself is excluded, so keeping its own combination while
                // changing the path or action passes this check.
                if (hotkeys.Any(a => a != current && a.HModi.ToString().Equals(cmbModifier.Text) && a.Hkey.ToString().Equals(cmbkey.Text)))
                {
                    System.Windows.MessageBox.Show("Select Different Key Combination.");
                    return;
                }

                string name = System.IO.Path.GetFileNameWithoutExtension(this.txtapplication.Text);
                current.Application = name;
                current.Path = txtapplication.Text;
                current.HModi = ToModifier(cmbModifier.Text);
                current.Target = ToTarget(cmbAction.Text);
                // The modifier text picks the key converter in the same way as Add, so an unknown
                // letter falls back to T for Control and to Z otherwise.
                if (cmbModifier.Text.Equals("Control"))
                {
                    current.Hkey = ToControlKey(cmbkey.Text);
                }
                else
                {
                    current.Hkey = ToAltKey(cmbkey.Text);
                }
                Save();
                // Load re-adds every line, and its Add takes the new letter out of the pool; the
                // old letter went back when the entry was selected. After Load the list holds new
                // objects, so current refers to none of them until an entry is selected again.
                Load();
            }
            catch (Exception ex)
            {
            }

        }


        #endregion
    }
}
