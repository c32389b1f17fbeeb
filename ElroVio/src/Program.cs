/*
 * Opens the editor only when the first five arguments, joined with single spaces, equal the
 * editor's phrase; any other input returns without showing a window.
 */
using System;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Interop;

namespace ElroVio
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // An exception from building or showing the window is shown before the process exits.
            try
            {
                // Five or fewer arguments exit silently, and any arguments after the fifth are
                // ignored.
                if (args.Length > 4)
                {
                    if ((args[0] + " " + args[1] + " " + args[2] + " " + args[3] + " " + args[4]).Equals("Vellafen Solution App Hider Editor"))
                    {
                        MainWindow win = new MainWindow(args[0] + " " + args[1] + " " + args[2] + " " + args[3] + " " + args[4]);
                        win.ShowDialog();
                    }
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "App Hider Editor");
            }
        }


       

    }
}
