using System;
using System.Globalization;
using Microsoft.Win32;

namespace AppH
{
    /// <summary>
    /// The 7-day trial check: the first start is recorded under the user's registry, and once
    /// the trial is over "Over" is set under Software\Microsoft\HS, which Program reads at every
    /// start.
    /// </summary>
    public class Secure
    {
        private const int TrialDays = 7;
        private const string DateFormat = "yyyy-MM-dd";

        /// <summary>
        /// Returns true while the trial runs, starting it on the first call; false once it is over.
        /// </summary>
        public bool Algorithm(string name, string registryPath)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(registryPath))
            {
                string first = (string)rk.GetValue(name);
                if (first == null)
                {
                    rk.SetValue(name, DateTime.Today.ToString(DateFormat, CultureInfo.InvariantCulture));
                    return true;
                }
                DateTime start = DateTime.ParseExact(first, DateFormat, CultureInfo.InvariantCulture);
                if ((DateTime.Today - start).TotalDays < TrialDays)
                {
                    return true;
                }
            }
            using (RegistryKey hs = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\HS"))
            {
                hs.SetValue("Over", "True");
            }
            return false;
        }
    }
}
