/*
 * Defines three category values, Info, Warn and Error, numbered from zero.
 */
using System;
using System.Collections.Concurrent;

namespace Pritebex.Toolkit.Logging
{
    public enum Category : Int32
    {
        Info,
        Warn,
        Error
    }
}
