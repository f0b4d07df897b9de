/*
 * Wireless hosted-network failure that adds a reason value to the native error code of
 * WlanException. GetObjectData stores the reason under Reason after the base data, and ToString
 * appends it after the error code text.
 */
namespace Pritebex.Net
{
    using System;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Security.Permissions ;

    [Serializable]
    public class WlanHostedNetworkException : WlanException
    {
        /// <summary>
        /// Reason stays at the default value of WlanHostedNetworkReason.
        /// </summary>
        public WlanHostedNetworkException(uint error)
            : base(error)
        {
        }

        public WlanHostedNetworkException(uint error, WlanHostedNetworkReason reason)
            : base(error)
        {
            Reason = reason;
        }

        /// <summary>
        /// Both the error code and Reason keep their default values.
        /// </summary>
        public WlanHostedNetworkException(string message)
            : base(message)
        {
        }

        public WlanHostedNetworkException(uint error, WlanHostedNetworkReason reason, string message)
            : base(error, message)
        {
            Reason = reason;
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Reason", Reason);
        }

        public WlanHostedNetworkReason Reason { get; private set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},Reason={1}", base.ToString(), this.Reason);
        }
    }
}
