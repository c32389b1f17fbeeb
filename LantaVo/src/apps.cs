/*
 * Holds one tracked program for AppList: its process name, which AppList uses as the key, and its
 * main window handle as an int.
 */
namespace LantaVo
{
    public class apps
    {
        private string name;
        private int handle;

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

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
    }
}
