/*
 * Pairs a text line with an integer output type, both freely settable.
 */
namespace Wcct.WirelessConfiguration.Models
{
    public partial class Troubleshoot
    {
        public class Troubleshooting
        {
            public int outputType { get; set; }

            public string text { get; set; }  
        }
    }
}
