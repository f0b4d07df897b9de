/*
 * Exception for wireless API failures that carries a native error code alongside the message. The
 * code is written into serialization data under the name NativeErrorCode and read back from it.
 * ToString appends the code to the standard exception text. The message-only constructor leaves
 * the code at 0.
 */
namespace Pritebex.Net
{
    using System;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    [Serializable]
    public class WlanException : Exception
    {
        /// <summary>
        /// Uses the default exception message, so only the code identifies the failure.
        /// </summary>
        public WlanException(uint error)
            : base()
        {
            this.NativeErrorCode = error;
        }

        public WlanException(string message)
            : base(message)
        {
        }

        public WlanException(uint error, string message)
            : base(message)
        {
            this.NativeErrorCode = error;
        }

        protected WlanException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.NativeErrorCode = info.GetUInt32("NativeErrorCode");
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NativeErrorCode", this.NativeErrorCode);
        }

        public uint NativeErrorCode { get; private set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},NativeErrorCode={1}", base.ToString(), this.NativeErrorCode);
        }
    }
}
