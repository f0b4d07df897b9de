/*
 * Declares the handler signature that receives a sender and StartDisplayCompletedEventArgs.
 */
namespace DirectConnect.Wizard.Pages
{
    public delegate void StartDisplayCompletedEventHandler(object sender, StartDisplayCompletedEventArgs e);
}
