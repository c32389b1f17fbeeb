using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ElroVio;

namespace LantaVo
{
    /// <summary>
    /// Registers system-wide shortcuts with user32 on a hidden message window and raises
    /// HotKeyPressed when one is pressed. The window is created on the thread of the first
    /// registration, whose message loop then delivers the presses.
    /// </summary>
    public static class HotKeyManager
    {
        private const int WM_HOTKEY = 0x0312;
        private static int lastId = 0;
        private static MessageWindow window = null;

        public static event EventHandler<HotKeyEventArgs> HotKeyPressed;

        [DllImport("User32", EntryPoint = "RegisterHotKey")]
        private static extern int RegisterHotKey(IntPtr hwnd, int id, int fsModifiers, int vk);

        [DllImport("User32", EntryPoint = "UnregisterHotKey")]
        private static extern int UnregisterHotKey(IntPtr hwnd, int id);

        /// <summary>
        /// Returns the new registration's id, or 0 when user32 refuses the combination (another
        /// program holds it); no registration has id 0.
        /// </summary>
        public static int RegisterHotKey(Keys key, KeyModifiers modifiers)
        {
            if (window == null)
            {
                window = new MessageWindow();
            }
            int id = Interlocked.Increment(ref lastId);
            if (RegisterHotKey(window.Handle, id, (int)modifiers, (int)key) == 0)
            {
                return 0;
            }
            return id;
        }

        public static void UnregisterHotKey(int id)
        {
            if (window != null)
            {
                UnregisterHotKey(window.Handle, id);
            }
        }

        private class MessageWindow : NativeWindow
        {
            public MessageWindow()
            {
                CreateHandle(new CreateParams() { Caption = "HotKeyManager" });
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_HOTKEY && HotKeyPressed != null)
                {
                    // The low word of lParam holds the modifiers, the high word the key.
                    int param = m.LParam.ToInt32();
                    HotKeyPressed(null, new HotKeyEventArgs((Keys)((param >> 16) & 0xFFFF), (KeyModifiers)(param & 0xFFFF)));
                }
                base.WndProc(ref m);
            }
        }
    }

    public class HotKeyEventArgs : EventArgs
    {
        private Keys key;
        private KeyModifiers modifiers;

        public HotKeyEventArgs(Keys key, KeyModifiers modifiers)
        {
            this.key = key;
            this.modifiers = modifiers;
        }

        public Keys Key
        {
            get
            {
                return key;
            }
        }

        public KeyModifiers Modifiers
        {
            get
            {
                return modifiers;
            }
        }
    }
}
