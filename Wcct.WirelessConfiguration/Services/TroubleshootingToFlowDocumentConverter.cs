/*
 * Turns a troubleshooting output list into a FlowDocument with one paragraph for each entry whose
 * text is not blank. Each paragraph holds the single styled inline that TroubleshootingToInline
 * builds from the entry.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System;
using System.Collections.ObjectModel;
using Wcct.WirelessConfiguration.Models;
using System.Text;


namespace Wcct.WirelessConfiguration.Services
{
    public static class TroubleshootingToFlowDocumentConverter
    {
        public static FlowDocument Convert(ObservableCollection<Troubleshoot.Troubleshooting> rbList)
        {
            FlowDocument document = new FlowDocument();

            // A null or empty list yields an empty document, never null.
            if (rbList == null || rbList.Count == 0) return document;

            foreach (Troubleshoot.Troubleshooting outtext in rbList)
            {
                if (outtext.text != null && outtext.text.Trim().Length != 0)
                {
                    Paragraph p1 = new Paragraph();

                    // The trim is written back into the entry, so the caller's collection keeps
                    // the trimmed text afterwards.
                    outtext.text = outtext.text.Trim();
                    p1.Inlines.Add(TroubleshootingToInline.Convert(outtext));

                    document.Blocks.Add(p1);
                }
            }

            return document;
        }             
    }
}
