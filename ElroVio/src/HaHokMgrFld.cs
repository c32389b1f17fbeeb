using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Controls;

namespace ElroVio
{
    /// <summary>
    /// One saved shortcut entry. Save writes the fields as one comma-separated line in this order:
    /// HModi, Hkey, Application, Path, Target, ProcessName, ProcessTitle, Handle, Id, Shows.
    /// </summary>
    public class HaHokMgrFld
    {
        /// <summary>
        /// The editor only ever sets Alt, Control or Shift here, never a combination.
        /// </summary>
        KeyModifiers _HModi;

        public KeyModifiers HModi
        {
            get { return _HModi; }
            set { _HModi = value; }
        }
        
        System.Windows.Forms.Keys _Hkey;

        public System.Windows.Forms.Keys Hkey
        {
            get { return _Hkey; }
            set { _Hkey = value; }
        }

        /// <summary>
        /// Application and Path are quoted in the comma-separated file when they hold a comma
        /// (AppsLine).
        /// </summary>
        string _Application;

        public string Application
        {
            get { return _Application; }
            set { _Application = value; }
        }

        string _Path;

        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        Target _Target;

        public Target Target
        {
            get { return _Target; }
            set { _Target = value; }
        }

        string _ProcessName;

        public string ProcessName
        {
            get { return _ProcessName; }
            set { _ProcessName = value; }
        }

        string _ProcessTitle;

        public string ProcessTitle
        {
            get { return _ProcessTitle; }
            set { _ProcessTitle = value; }
        }

        int _Handle;

        public int Handle
        {
            get { return _Handle; }
            set { _Handle = value; }
        }

        /// <summary>
        /// Remove matches entries by this value. Entries added from the editor all get 0.
        /// </summary>
        int _Id;

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        bool _Shows;

        public bool Shows
        {
            get { return _Shows; }
            set { _Shows = value; }
        }
    }

    /// <summary>
    /// Flag values that can be OR-ed together, e.g. Alt | Shift = 5.
    /// </summary>
    [Flags]
    public enum KeyModifiers
    {
        Alt = 1,
        Control = 2,
        Shift = 4,
         Windows = 8,
        NoRepeat = 0x4000
    }

    /// <summary>
    /// Stored in the file by name. ToTarget in MainWindow maps names back, and unknown names become
    /// Nothing.
    /// </summary>
    public enum Target
    {
        Hide_Show_Single = 0,
        Start = 1,
        Close = 2,
        Close_All_Running = 3,
        Hide_All_Running = 4,
        Show_All_Running = 5,
        Hide_Listed_Running = 6,
        Show_Listed_Running = 7,
        Nothing = 8
    }

    /// <summary>
    /// The fields of an apps.txt line, which the editor and the tray both read and write. A field
    /// that holds a comma is written in double quotes, which a Windows path cannot hold.
    /// </summary>
    public static class AppsLine
    {
        private static string Quote(string field)
        {
            return field != null && field.Contains(",") ? "\"" + field + "\"" : field;
        }

        /// <summary>
        /// Joins the fields with commas, quoting each one that holds a comma.
        /// </summary>
        public static string Join(params object[] fields)
        {
            return string.Join(",", fields.Select(a => Quote(Convert.ToString(a))));
        }

        /// <summary>
        /// Splits on the commas outside double quotes and drops the quotes.
        /// </summary>
        public static string[] Split(string line)
        {
            return Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)").Select(a => a.Trim('"')).ToArray();
        }
    }
}
