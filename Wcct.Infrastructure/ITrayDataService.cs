namespace Wcct.Infrastructure
{
    /// <summary>
    /// The tray's data: activities going on and indications of the current state.
    /// </summary>
    public interface ITrayDataService
    {
        void AddActivity(object activity);
        void RemoveActivity(object activity);

        void AddIndication(Indication indication);
        void RemoveIndication(Indication indication);
    }
}
