using System;
using Wcct.Infrastructure;

namespace Wcct.WirelessConfiguration.Models
{
    public partial class Troubleshoot
    {
        public class DiaDiagnostics
        {
            public string MacAddress { get; set; }

            public string SerialNumber { get; set; }

            public string DriverVersion { get; set; } 

            string _driverData;
            /// <summary>
            /// Expects year-month-day separated by '-' and stores it re-formatted as the current
            /// culture's short date. Null or empty input is ignored. Fewer than three parts,
            /// non-numeric parts or an impossible date are logged and leave the previous value
            /// unchanged.
            /// </summary>
            public string DriverDate
            {
                get
                {

                    return _driverData;
                }
                set
                {
                    string value1 = value;
                    if (value1 != null && value1.Length > 0)
                    {
                        try
                        {
                            string[] sArray = value1.Split(new Char[] { '-' });
                            int year = Convert.ToInt32(sArray[0]);
                            int mon = Convert.ToInt32(sArray[1]);
                            int day = Convert.ToInt32(sArray[2]);
                            DateTime dt = new DateTime(year, mon, day);
                            _driverData = dt.ToShortDateString();
                        }
                        catch (Exception exception)
                        {
                            Logging.Info("troubleshooting DriverDate exception=" + exception.Message + ",vlaue=" + value1);
                        }
                    }
                }
            }
            public string ClientName { get; set; }

            public string CardName { get; set; }

            public string Driver { get; set; }

            public _DC_STATISTICS DC_Statistics = new _DC_STATISTICS();

            /// <summary>
            /// Returns the same instance as DC_Statistics, not a copy; reassigning that field
            /// changes what this returns.
            /// </summary>
            public _DC_STATISTICS TransRecDC_Statistics
            {
                get
                {
                    return DC_Statistics;
                }
            }


        }
    }
}
