/*
 * Flattens a troubleshooting output list into plain text. Each entry with non-blank text
 * contributes its trimmed text plus Environment.NewLine, so a non-empty result ends with a line
 * break. Entries are left unchanged, and a null or empty list gives an empty string.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Wcct.WirelessConfiguration.Models;

namespace Wcct.WirelessConfiguration.Services
{
    public static class TroubleshootingToString
    {
        public static string Convert(ObservableCollection<Troubleshoot.Troubleshooting> rbList)
        {
            StringBuilder s = new StringBuilder();

            if (rbList == null || rbList.Count == 0) return s.ToString();

            foreach (Troubleshoot.Troubleshooting outtext in rbList)
            {
                if (outtext.text != null && outtext.text.Trim().Length != 0)
                {
                    s.Append(outtext.text.Trim());
                    s.Append(Environment.NewLine);
                }
            }

            return s.ToString();
        }
    }
}
