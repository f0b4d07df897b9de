using System.Collections.ObjectModel;
using DCWpaSupplicantLib;
using Pritebex.DCWlan;

namespace DirectConnect
{
    /// <summary>
    /// The peer-to-peer state machine: a stack of states, each with its own context object, and the
    /// events that move it.
    /// </summary>
    public interface IDCContext
    {
        DCState State { get; }

        /// <summary>
        /// Clears the stack and enters the state with its context.
        /// </summary>
        void GoTo(DCState state, object context = null);

        /// <summary>
        /// Leaves the states above the named one.
        /// </summary>
        void GoBack(DCState state);

        /// <summary>
        /// The context of the current state, or null when it is not a T.
        /// </summary>
        T GetStateContext<T>() where T : class;

        /// <summary>
        /// Enters the event at once, when it is registered for the current state.
        /// </summary>
        void FireEvent<E>(object payload = null) where E : DCEventBase, new();

        /// <summary>
        /// Posts the event to the wizard, whatever the state.
        /// </summary>
        void FireWizardEvent<E>(object payload) where E : DCEventBase, new();

        WlanVInterface WlanVInterface { get; }

        DCWpaSupplicant Supplicant { get; }

        ReadOnlyObservableCollection<DCP2PDevice> Peers { get; }

        void StartScanning();

        void StopScanning();

        void QuickConnect(DCP2PDevice device);

        /// <summary>
        /// Connects by a new random PIN and returns it; the peer has to enter it.
        /// </summary>
        string ConnectUsingRandomPin(DCP2PDevice device);
    }
}
