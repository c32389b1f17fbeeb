using System;
using System.Linq;
using System.Timers;
using System.Diagnostics;

namespace App_Hider
{
    public static class UpDtct
    {
        static Timer maint = new Timer();

        public static void InitTimer()
        {
            // This replaces the timer from the field initialiser. A second call leaves the earlier
            // enabled timer ticking too.
            maint=new Timer(1000);
            maint.Elapsed += OnTimedEvent;
            maint.Enabled = true;
        }
        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            CheckAndRun();
        }
        private static void CheckAndRun()
        {
            try
            {
                Process[] processlist = Process.GetProcesses();
                // Once a second, on a pool thread, the program restarts whenever no ElroVio
                // process runs. Exceptions are swallowed so ticking goes on.
                if (!processlist.Any(a => a.ProcessName.ToUpper().Equals("ElroVio".ToUpper())))
                {
                    
                    
                    try
                    {
                        System.Windows.Forms.Application.Restart();
                    }
                    catch(Exception e)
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
