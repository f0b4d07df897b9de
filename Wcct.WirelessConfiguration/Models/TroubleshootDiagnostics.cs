/*
 * Holds adapter and driver details together with one _DC_STATISTICS counter set. Only DriverDate
 * has logic: its setter parses a year-month-day string split on '-' and stores it as a short date
 * in the current culture, while every other member is stored as given.
 */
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

            string _driverDate;
            public string DriverDate
            {
                get
                {

                    return _driverDate;
                }
                set
                {
                    // Null, empty or unparsable input leaves the earlier value in place; input
                    // with no '-' gives one part, so reading dateParts[1] throws
                    // IndexOutOfRangeException, which is caught and logged, and any parts after
                    // the third are ignored.
                    if (value != null && value.Length > 0)
                    {
                        try
                        {
                            string[] dateParts = value.Split(new Char[] { '-' });
                            int year = Convert.ToInt32(dateParts[0]);
                            int mon = Convert.ToInt32(dateParts[1]);
                            int day = Convert.ToInt32(dateParts[2]);
                            DateTime dt = new DateTime(year, mon, day);
                            // ToShortDateString follows the current thread culture, so the stored
                            // text need not match the input format.
                            _driverDate = dt.ToShortDateString();
                        }
                        catch (Exception exception)
                        {
                            Logging.Info("troubleshooting DriverDate exception=" + exception.Message + ",vlaue=" + value);
                        }
                    }
                }
            }
            public string ClientName { get; set; }

            public string CardName { get; set; }

            public string Driver { get; set; }

            public _DC_STATISTICS DC_Statistics = new _DC_STATISTICS();

            /// <summary>
            /// Returns the same object as DC_Statistics, not a copy, so a change made through
            /// either name shows in both.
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
