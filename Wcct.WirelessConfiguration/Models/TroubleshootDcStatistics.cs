/*
 * Holds 34 traffic and error counters, nested in the partial Troubleshoot class and grouped by the
 * ullXmit and ullRcv prefixes, with nine more outside either group. Every member is a nullable
 * decimal auto-property with no logic, so null marks a counter that was never set, which is
 * distinct from a count of zero. Decimal keeps whole counts exactly above 2^53, where a double
 * would start rounding.
 */
namespace Wcct.WirelessConfiguration.Models
{
    public partial class Troubleshoot
    {
        /// <summary>
        /// No constructor sets defaults, so all counters start null; DiaDiagnostics creates one
        /// instance as soon as it is itself created.
        /// </summary>
        public class _DC_STATISTICS
        {
            public decimal? ullXmitFramesOK { get; set; }

            public decimal? ullXmitMulticastFrames { get; set; }

            public decimal? ullXmitBroadcastFrames { get; set; }

            public decimal? ullXmitUnicastFrames { get; set; }

            public decimal? ullXmitTotalBytes { get; set; }

            public decimal? ullXmitBeacons { get; set; }

            public decimal? ullXmitFramesRetried { get; set; }

            public decimal? ullXmitFramesDropped{ get; set; }

            public decimal? ullXmitRTSFrames { get; set; }

            public decimal? ullXmitRetriedRTScount { get; set; }

            public decimal? ullXmitHwAcksMissing { get; set; }

            public decimal? ullXmitHwAcks { get; set; }

            public decimal? ullXmitCTSFrames { get; set; }

            public decimal? ullXmitNoCTSFrames { get; set; }

            /// <summary>
            /// Counters are independent, so code that totals them must handle null: lifted decimal
            /// addition gives null, e.g. 5 + null yields null rather than 5.
            /// </summary>
            public decimal? ullRcvFramesOK { get; set; }

            public decimal? ullRcvMulticastFrames { get; set; }

            public decimal? ullRcvBroadcastFrames { get; set; }

            public decimal? ullRcvUnicastFrames { get; set; }

            public decimal? ullRcvTotalBytes { get; set; }

            public decimal? ullRcvBeacons { get; set; }

            public decimal? ullRcvEncryptionErrors { get; set; }

            public decimal? ullRcvDuplicateFrames { get; set; }

                
            public decimal? ullRcvAuthenticationRejects { get; set; }

            public decimal? ullRcvAssociationRejects { get; set; }

            public decimal? ullRcvFramesWithErrors { get; set; }

            /// <summary>
            /// The remaining counters carry neither the ullXmit nor the ullRcv prefix and belong to
            /// neither group.
            /// </summary>
            public decimal? ullCRCErrors { get; set; }

            public decimal? ullAPMismatches { get; set; }

            public decimal? ullDataRateMismatches { get; set; }

            public decimal? ullAssociationTimeouts { get; set; }

            public decimal? ullCKIPMicErrors { get; set; }

            public decimal? ullCKIPMicNoErrors { get; set; }

            public decimal? ullAuthenticationTimeouts { get; set; }

            public decimal? ullTKIPMicErrors { get; set; }

            public decimal? ullTKIPMicNoErrors { get; set; }
        }
    }
}
