/*
 * Maps a troubleshooting entry's outputType code to a styled inline holding its text. Code 10
 * gives bold text inside a blue underline, 80 bold green, 50 bold red, 60 a plain bright-green
 * run, 40 a plain magenta run, and any other code a plain black run.
 */
using System.Windows.Documents;
using System.Windows.Media;
using Wcct.WirelessConfiguration.Models;

namespace Wcct.WirelessConfiguration.Services
{
    public static class TroubleshootingToInline
    {
        public static Inline Convert(Troubleshoot.Troubleshooting tb)
        {
            Inline inline = null;
            switch (tb.outputType)
            {
                case 10:
                    // The brush is set on the Underline, and the nested Bold inherits it as its
                    // foreground.
                    Underline underline = new Underline();
                    underline.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 255));
                    Bold bold = new Bold();
                    bold.Inlines.Add(tb.text);
                    underline.Inlines.Add(bold);
                    inline = underline;
                    break;
                case 80:
                    // Adding a string through the Inlines collection initializer wraps the text in
                    // a Run inside the Bold.
                    inline = new Bold { Inlines = { tb.text }, Foreground = new SolidColorBrush(Color.FromRgb(60, 150, 50)) };
                    break;
                case 50:
                    inline = new Bold { Inlines = { tb.text }, Foreground = new SolidColorBrush(Color.FromRgb(255, 0, 0)) };
                    break;
                case 60:
                    inline = new Run { Text = tb.text, Foreground = new SolidColorBrush(Color.FromRgb(0, 255, 0)) };
                    break;
                case 40:
                    inline = new Run { Text = tb.text, Foreground = new SolidColorBrush(Color.FromRgb(255, 0, 255)) };
                    break;
                default:
                    inline = new Run { Text = tb.text, Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)) };
                    break;
            }
            return inline;
        }

    }
}
