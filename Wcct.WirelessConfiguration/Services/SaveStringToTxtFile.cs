/*
 * Asks the user for a destination through a save dialog and writes a string to the chosen file. On
 * newer Windows versions it uses the Microsoft.Win32 dialog, otherwise the Windows Forms one, and
 * both share the same localized filter.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.IO;
using Pritebex.Toolkit;

namespace Wcct.WirelessConfiguration.Services
{
    public static class SaveStringToTxtFile
    {
        /// <summary>
        /// Read once from the localization resources when the class is first used, and shared by
        /// both dialogs.
        /// </summary>
        static string filter = ResourceManager.GetLocalization<string>("WirelessConfiguration/WCTroubleShootingSaveFileFilter");
        public static void save(string data)
        {
            string fileName = null;
            // A numeric version compare: for example "6.1.7601.0" is below 6.2 and takes the Forms
            // dialog branch, while "10.0.x" is above.
            if (Environment.OSVersion.Version > new Version(6, 2))
            {
                fileName = GetFilePathWin8();
            }
            else
            {
                fileName = GetFilePathWin7();
            }

            // Null means the dialog was cancelled, so nothing is written.
            if (fileName != null)
            {
                // FileMode.Create truncates an existing file, so its previous contents are
                // replaced by the data.
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(data);
                        sw.Flush();
                        sw.Close();
                        fs.Close();
                    }
                }
            }
        }
        private static string GetFilePathWin7()
        {
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.Filter = filter;
            DialogResult result = sfd.ShowDialog();
            if (result == DialogResult.OK)
            {
                return sfd.FileName;
            }

            return null;
        }
        private static string GetFilePathWin8()
        {
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Filter = filter;
            // ShowDialog returns bool?, so null and false both count as a cancel.
            if (sfd.ShowDialog() == true)
            {
                return sfd.FileName;
            }

            return null;
        }
    }
}
