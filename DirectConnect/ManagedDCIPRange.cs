/*
 * A pair of byte bounds whose text form is "(from, to)". Parse accepts only that shape and is the
 * inverse of ToString.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DirectConnect
{
    [Serializable]
    public struct ManagedDCIPRange
    {
        public byte from;
        public byte to;

        public static ManagedDCIPRange Parse(string s)
        {
            // "(10, 200)" gives from=10 and to=200. "(10, 300)" matches the pattern, but
            // byte.Parse throws OverflowException. A null string makes Regex.Match throw
            // ArgumentNullException. Nothing checks that from is not greater than to.
            var match = Regex.Match(s, @"^\((?<from>\d+),\s*(?<to>\d+)\)$");
            if (match == null || !match.Success)
            {
                throw new ArgumentException("Invalid format");
            }
            var result = new ManagedDCIPRange();
            result.from = byte.Parse(match.Groups["from"].Value);
            result.to = byte.Parse(match.Groups["to"].Value);
            return result;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", from, to);
        }
    }
}
