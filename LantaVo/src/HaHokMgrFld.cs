/*
 * Holds one shortcut's settings and state as plain get and set properties with no checks or
 * events: the key and modifier, program name and path, action, process details, and the Handle, Id
 * and Shows values that HaHokMgr's hide and show methods change in place.
 */
using System.Windows.Forms;
using ElroVio;

namespace LantaVo
{
    public class HaHokMgrFld
    {
        private KeyModifiers hModi;
        private Keys hkey;

        private string application;
        private string path;
        private Target target;

        private string processName;
        private string processTitle;
        private int handle;
        private int id;
        private bool shows;

        public KeyModifiers HModi
        {
            get
            {
                return hModi;
            }

            set
            {
                hModi = value;
            }
        }

        public Keys Hkey
        {
            get
            {
                return hkey;
            }

            set
            {
                hkey = value;
            }
        }

        public string Application
        {
            get
            {
                return application;
            }

            set
            {
                application = value;
            }
        }

        /// <summary>
        /// Compared exactly with a process's MainModule.FileName by Close and the hide methods, and
        /// launched by Start.
        /// </summary>
        public string Path
        {
            get
            {
                return path;
            }

            set
            {
                path = value;
            }
        }

        public Target Target
        {
            get
            {
                return target;
            }

            set
            {
                target = value;
            }
        }

        public string ProcessName
        {
            get
            {
                return processName;
            }

            set
            {
                processName = value;
            }
        }

        public string ProcessTitle
        {
            get
            {
                return processTitle;
            }

            set
            {
                processTitle = value;
            }
        }

        /// <summary>
        /// Window handle as int, set by the hide methods to the window they hid and used by the
        /// show methods to show it again.
        /// </summary>
        public int Handle
        {
            get
            {
                return handle;
            }

            set
            {
                handle = value;
            }
        }

        /// <summary>
        /// Set by Add from RegisterHotKey and passed to UnregisterHotKey; the hide methods
        /// overwrite it with the hidden window's process id.
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        /// <summary>
        /// False after a hide and true after a show; Hide_Show_Single picks hiding or showing by
        /// this value.
        /// </summary>
        public bool Shows
        {
            get
            {
                return shows;
            }

            set
            {
                shows = value;
            }
        }
    }
}
