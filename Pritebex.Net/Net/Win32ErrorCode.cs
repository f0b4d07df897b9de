namespace Pritebex.Net
{
    /// <summary>
    /// Win32 error codes returned by the WLAN API functions.
    /// </summary>
    internal enum Win32ErrorCode : uint
    {
        ERROR_SUCCESS = 0
    }
}
