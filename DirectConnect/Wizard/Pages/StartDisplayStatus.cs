/*
 * Defines six named status values, from SessionStarted to Failed, for starting a display.
 */
namespace DirectConnect.Wizard.Pages
{
    public enum StartDisplayStatus
    {
        SessionStarted,
        SessionFailed,
        PlayFailed,
        Playing,
        Timeout,
        Failed
    }
}
