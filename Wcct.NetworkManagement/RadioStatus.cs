/*
 * Payload for SET_RADIO_STATUS: an adapter Guid and an on/off radio flag, held as plain properties
 * with no change notification.
 */
using System;

namespace Wcct.NetworkManagement
{
    public partial class Adapter
    {
        public class RadioStatus
        {
            private Guid _guid;
            private bool _bRadio;
            public bool bOnRadioStaus
            {
                get { return _bRadio; }
                set { _bRadio = value; }
            }
            public Guid guid
            {
                get { return _guid; }
                set { _guid = value; }
            }
        }
    }
}
