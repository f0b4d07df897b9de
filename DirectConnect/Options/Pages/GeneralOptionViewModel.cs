/*
 * View model for the General options page. Each property reads and writes a key in the options
 * cache, using a section name and a default for a missing key. A setter writes and raises a change
 * notification only when the new value differs from what the cache returns. A cache reset raises
 * one notification with no property name. Unload detaches the reset handler. The two channel
 * arrays are fixed lists that the view offers as choices.
 */
using System;
using System.Security;
using System.Net;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Logging;
using DirectConnect;


namespace DirectConnect.Options.Pages
{
    [OptionRegistration("General", typeof(GeneralOptionView), OrderIndex = 0)]
    public class GeneralOptionViewModel : ObservableObject, IUnloadable
    {
        readonly IOptionsCache _optionsCache;
        /// <summary>
        /// Returned by reference from SocialChannels, so changing an element changes the list for
        /// every binding.
        /// </summary>
        int[] _socialChannels = new int[] { 0, 1, 6, 11 };
        /// <summary>
        /// Returned by reference from SupportChannels. Nothing here checks the channel setters'
        /// values against this list.
        /// </summary>
        int[] _supportChannels = new int[]
        {
            0, 1, 2, 3, 4,
            5, 6, 7, 8, 9,
            10, 11, 149, 150, 151,
            152 
        };

        /// <summary>
        /// Subscribing to OptionsReseted makes the cache hold a reference to this instance until
        /// Unload is called.
        /// </summary>
        public GeneralOptionViewModel(IOptionsCache optionsCache)
        {
            if (optionsCache == null)
            {
                throw new ArgumentNullException("optionsCache");
            }
            _optionsCache = optionsCache;
            _optionsCache.OptionsReseted += OptionsCache_OptionsReseted;
        }

        private void OptionsCache_OptionsReseted(object sender, EventArgs e)
        {
            // One notification with no property name is raised instead of one call per property.
            RaisePropertyChanged();
        }

        /// <summary>
        /// Must be called when the page unloads; without it the cache keeps this view model
        /// reachable and keeps calling its handler.
        /// </summary>
        public void Unload()
        {
            _optionsCache.OptionsReseted -= OptionsCache_OptionsReseted;
        }



        /// <summary>
        /// A missing key reads as 0. Setting 0 while the key is missing writes nothing, because the
        /// default compares equal.
        /// </summary>
        public int GoIntent
        {
            get
            {
                return _optionsCache.GetOption("p2p", "go_intent", 0);
            }
            set
            {
                var old = _optionsCache.GetOption("p2p", "go_intent", 0);
                if (old != value)
                {
                    _optionsCache.SetOption("p2p", "go_intent", value);
                    RaisePropertyChanged("GoIntent");
                }
            }
        }

        public int[] SocialChannels
        {
            get
            {
                return _socialChannels;
            }
        }

        /// <summary>
        /// Any int is stored. The value is not limited to SocialChannels.
        /// </summary>
        public int ListenChannel
        {
            get
            {
                return _optionsCache.GetOption("p2p", "listen_channel", 0);
            }
            set
            {
                var old = _optionsCache.GetOption("p2p", "listen_channel", 0);
                if (old != value)
                {
                    _optionsCache.SetOption("p2p", "listen_channel", value);
                    RaisePropertyChanged("ListenChannel");
                }
            }
        }

        public int[] SupportChannels
        {
            get
            {
                return _supportChannels;
            }
        }

        /// <summary>
        /// Any int is stored. The value is not limited to SupportChannels.
        /// </summary>
        public int OperationChannel
        {
            get
            {
                return _optionsCache.GetOption("p2p", "op_channel", 0);
            }
            set
            {
                var old = _optionsCache.GetOption("p2p", "op_channel", 0);
                if (old != value)
                {
                    _optionsCache.SetOption("p2p", "op_channel", value);
                    RaisePropertyChanged("OperationChannel");
                }
            }
        }

        /// <summary>
        /// A missing key reads as true, so setting true at that point writes nothing.
        /// </summary>
        public bool DhcpEnable
        {
            get
            {
                return _optionsCache.GetOption("dhcp", "enabled", true);
            }
            set
            {
                var old = _optionsCache.GetOption("dhcp", "enabled", true);
                if (old != value)
                {
                    _optionsCache.SetOption("dhcp", "enabled", value);
                    RaisePropertyChanged("DhcpEnable");
                }
            }
        }


        public bool DhcpAutomaticSubnet
        {
            get
            {
                return _optionsCache.GetOption("dhcp", "autoIPAddress", true);
            }
            set
            {
                var old = _optionsCache.GetOption("dhcp", "autoIPAddress", true);
                if (old != value)
                {
                    _optionsCache.SetOption("dhcp", "autoIPAddress", value);
                    RaisePropertyChanged("DhcpAutomaticSubnet");
                }
            }
        }

        /// <summary>
        /// A missing key reads as IPAddress.None, 255.255.255.255. Equals is used because it
        /// compares the address values; IPAddress does not overload ==.
        /// </summary>
        public IPAddress DhcpSubnet
        {
            get
            {
                return _optionsCache.GetOption("dhcp", "subnet", IPAddress.None);
            }
            set
            {
                var old = _optionsCache.GetOption("dhcp", "subnet", IPAddress.None);
                if (old.Equals(value) == false)
                {
                    _optionsCache.SetOption("dhcp", "subnet", value);
                    RaisePropertyChanged("DhcpSubnet");
                }
            }
        }

        /// <summary>
        /// Same pattern as DhcpSubnet: IPAddress.None as the default and a value comparison with
        /// Equals.
        /// </summary>
        public IPAddress DhcpGateway
        {
            get
            {
                return _optionsCache.GetOption("dhcp", "gateway", IPAddress.None);
            }
            set
            {
                var old = _optionsCache.GetOption("dhcp", "gateway", IPAddress.None);
                if (old.Equals(value) == false)
                {
                    _optionsCache.SetOption("dhcp", "gateway", value);
                    RaisePropertyChanged("DhcpGateway");
                }
            }
        }

        /// <summary>
        /// Same pattern as DhcpSubnet, stored under the "mask" key.
        /// </summary>
        public IPAddress DhcpMask
        {
            get
            {
                return _optionsCache.GetOption("dhcp", "mask", IPAddress.None);
            }
            set
            {
                var old = _optionsCache.GetOption("dhcp", "mask", IPAddress.None);
                if (old.Equals(value) == false)
                {
                    _optionsCache.SetOption("dhcp", "mask", value);
                    RaisePropertyChanged("DhcpMask");
                }
            }
        }
    }
}
