/*
 * Maps each access name to a fixed integer value.
 */
namespace Pritebex.Net
{
    public enum WlanGrantedAccess
    {
        Read = 131073,
        Execute = 131105,
        Write  = 458787,
    }
}
