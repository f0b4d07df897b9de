/*
 * Sequential-layout pairing of a peer count with an array of peer states.
 */
using System;
using System.Runtime.InteropServices;

namespace Pritebex.Net
{
    [StructLayout(LayoutKind.Sequential)]
    struct WlanHostedNetworkStates
    {
        public UInt32 dwCountPeerStates;
        public WlanHostedNetworkPeerState[] pPeerStates;
    }
}
