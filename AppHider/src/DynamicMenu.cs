using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;

namespace App_Hider
{
    public class DynamicMenu
    {
        public ContextMenuStrip MainMenuStrip = new ContextMenuStrip();
        public DynamicMenu()
        {
            MainMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler(MainMenuStrip_ItemClicked);
        }

        public void AddMenu(string header, int handle)
        {
            ToolStripMenuItem ts = new ToolStripMenuItem(header);
            ts.Name = header;
            ts.Tag = handle;
            ts.Checked = false;
            // Inserting at index 0 puts the newest item on top, so a caller adds items bottom-up.
            // Name is the header, so Items.Find and Items[header] look it up by that text.
            MainMenuStrip.Items.Insert(0, ts);
        }
        public void AddSeparator()
        {
            MainMenuStrip.Items.Insert(0, new ToolStripSeparator());
        }

        public void RemoveMenu(string header)
        {
            try
            {
                // Find searches submenus too, and with duplicate headers only the first match
                // goes. An unknown header makes ElementAt throw, which is swallowed, so the call
                // does nothing.
                MainMenuStrip.Items.Remove(MainMenuStrip.Items.Find(header, true).ElementAt(0));
            }
            catch (Exception)
            {
            }

        }
        private void OpenEditor()
        {
            Process[] processlist = Process.GetProcesses();
            // The name match ignores case, and a second click starts no second editor while one
            // runs.
            if (!processlist.Any(a => a.ProcessName.ToUpper().Equals("ElroVio".ToUpper())))
            {
                

                try
                {
                    System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();
                    processStartInfo.FileName = "ElroVio.exe";
                    processStartInfo.Arguments = "Vellafen Solution App Hider Editor";
                    System.Diagnostics.Process winproc = new System.Diagnostics.Process();
                    winproc.StartInfo = processStartInfo;
                    // Exited fires only with EnableRaisingEvents set. When the editor ends, the
                    // whole program restarts.
                    winproc.EnableRaisingEvents = true;
                    winproc.Exited += new EventHandler(Editor_Exited);
                    winproc.Start();
                }
                catch (Exception e)
                {

                    Console.WriteLine(e.Message);
                }
            }
           
        }


        void Editor_Exited(object sender, EventArgs e)
        {
            Application.Restart();
        }
        void MainMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripMenuItem selectedItem = e.ClickedItem as ToolStripMenuItem;
            if (selectedItem == null)
                return;

            // This dispatches on the shown text, so renaming either item silently disables it.
            // Separators are no ToolStripMenuItem and return above.
            if (selectedItem.Text == "Open App Hider" )
            {
                    OpenEditor();
            }
            else  if (selectedItem.Text.Equals("Exit"))
            {
                Application.Exit();
            }
            else
            {

            }
        }
    }
}
