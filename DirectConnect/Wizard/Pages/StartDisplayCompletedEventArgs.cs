using System;

namespace DirectConnect.Wizard.Pages
{
    /// <summary>
    /// Carries the outcome of a display session start attempt.
    /// </summary>
    public class StartDisplayCompletedEventArgs : EventArgs
    {
        public StartDisplayCompletedEventArgs(StartDisplayStatus status)
        {
            this.Status = status;
        }

        public StartDisplayStatus Status { get; private set; }
    }
}
