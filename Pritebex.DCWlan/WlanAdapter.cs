/*
 * Wraps one wireless interface. It holds the interface identity copied from another instance and
 * owns four unmanaged buffers for native WLAN status data. It answers queries about the hosted
 * network, the adapter's MAC address and a saved host profile. The buffers are allocated in the
 * constructor and freed only through Dispose(true), which calls Destructor before the base
 * dispose. Hosted-network queries call GetHostedNetworkState first and read m_apConnection only
 * when it returns 0; static helpers map frequencies, rates and PHY types to bands and channels.
 */
using System;
using System.Net.NetworkInformation;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Runtime.Serialization; 
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Diagnostics;
using Pritebex.DCWlan;

internal partial class WlanAdapter : PritebexDevice
{
    public Guid m_intfGuid = new System.Guid();
    public string m_intfDesc;
    public _WLAN_INTERFACE_STATE m_state;
    /// <summary>
    /// The copy constructor copies this pointer value, so both instances hold the same native
    /// client handle.
    /// </summary>
    public unsafe void* m_hWlanClient;
    public PhysicalAddress m_mac;
    public Guid m_intfNativeHostedGuid = new System.Guid ();

    // variables for wlan errors
    private unsafe _WLAN_CONNECTION_ATTRIBUTES* m_connection;
    private uint m_dwWlanError;

    private unsafe _WLAN_RADIO_STATE* m_radios;
    private unsafe _DOT11_PHY_TYPE* m_radioTypes;

    //variable for wlan host netork
    private unsafe _WLAN_HOSTED_NETWORK_STATUS* m_apConnection;

    /// <summary>
    /// Station list that GetHostNetworkDeviceList hands out while the hosted network is active.
    /// </summary>
    private WlanSta [] m_devices;

    // Constructor
    public unsafe WlanAdapter(WlanAdapter from) : base()
    {
        // fDispose turns true only after every allocation succeeds; if any step throws, the
        // finally block disposes the base object before the exception leaves the constructor.
        bool fDispose = false;
        try
        {
            m_intfGuid = from.m_intfGuid;
            m_state = from.m_state;
            m_intfDesc = from.m_intfDesc;
            m_hWlanClient = from.m_hWlanClient;
            m_mac = from.m_mac;
            m_intfNativeHostedGuid = from.m_intfNativeHostedGuid;

            m_connection = (_WLAN_CONNECTION_ATTRIBUTES*)Marshal.AllocHGlobal(604).ToPointer();
            m_radios = (_WLAN_RADIO_STATE*)Marshal.AllocHGlobal(772).ToPointer();
            // The radio count starts at 0, so GetRadioNumber reports 0 until the buffer is filled.
            m_radios->dwNumberOfPhys = 0;
            m_radioTypes = (_DOT11_PHY_TYPE*)Marshal.AllocHGlobal(40).ToPointer();
            m_apConnection = (_WLAN_HOSTED_NETWORK_STATUS*)Marshal.AllocHGlobal(52).ToPointer();

            fDispose = true;
        }
        finally
        {
            if (!fDispose)
                base.Dispose(true);
        }
    }

    /// <summary>
    /// Frees the four buffers allocated in the constructor; it is called only from Dispose(true).
    /// </summary>
    private unsafe void Destructor()
    {
        Marshal.FreeHGlobal(new IntPtr((void*)m_connection));
        Marshal.FreeHGlobal(new IntPtr((void*)m_radios));
        Marshal.FreeHGlobal(new IntPtr((void*)m_radioTypes));
        Marshal.FreeHGlobal(new IntPtr((void*)m_apConnection));
    }

    public uint GetWlanErrorCode()
    {
        uint err = m_dwWlanError;
        return err;
    }

    public unsafe uint GetRadioNumber()
    {
        return m_radios->dwNumberOfPhys;
    }

    public virtual bool  IsSoftAPRunning()
    {
        bool bState = IsWlanHostedNetworkUp();
        return bState;
    }

    public virtual string GetAPssid()
    {
        string sSSid = GetHostedNetworkSSID();
        return sSSid;
    }

    public virtual WlanSta [] GetAPDeviceList()
    {
        WlanSta [] stArray = GetHostNetworkDeviceList();
        return stArray;
    }

    // Retrieve current persistent P2P information from the profile file.
    public DCHostProfile GetHostProfile()
    {
        string location = null;
        Stream s = null;
        DCHostProfile profile = null;
        NativeWifi.traceSrc.TraceInformation("WlanAdapter::GetHostProfile: ");
        try
        {
            s = null;
            profile = null;

            // The path is LocalApplicationData\Pritebex\DirectConnect\Profiles\ followed by "P2P"
            // and the interface GUID in default format, with no separator between them.
            location = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            location += @"\Pritebex\DirectConnect\Profiles\P2P";
            location += m_intfGuid.ToString();
            s = new FileStream(location, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            // Reads the whole file, over as many Read calls as it takes; only the bytes that were
            // read go to Unprotect.
            Byte [] dataStream = new Byte[s.Length];
            int bytes = 0, n;
            while ((bytes < dataStream.Length) && ((n = s.Read(dataStream, bytes, dataStream.Length - bytes)) > 0))
                bytes += n;
            Array.Resize(ref dataStream, bytes);

            Byte [] salt = m_intfGuid.ToByteArray();
            // The file holds DPAPI data for the current user with the interface GUID's 16 bytes as
            // extra entropy, so it decrypts only for that user and GUID; the plaintext is a
            // BinaryFormatter stream of a DCHostProfile.
            Byte [] unProtected =
                            ProtectedData.Unprotect(dataStream, salt, DataProtectionScope.CurrentUser);

            MemoryStream memStream = new MemoryStream(unProtected);
            IFormatter formatter = new BinaryFormatter();
            profile = (DCHostProfile)formatter.Deserialize(memStream);
        }
        catch (System.Exception ex)
        {
            // Any failure, such as a missing file, a failed decrypt or a wrong type, is traced and
            // the method returns null.
            NativeWifi.traceSrc.TraceEvent (TraceEventType.Error,0,ex.Message);
            profile = null;
        }
        finally
        {
            if (s != null)
                s.Close();
        }
        return (profile);
    }    

#region Functions

    private bool IsWlanHostedNetworkUp()
    {
        unsafe
        {
            bool bState;
            // The && reads the status buffer only after GetHostedNetworkState has returned 0.
            if ((GetHostedNetworkState() == 0) 
                    && (m_apConnection->HostedNetworkState == _WLAN_HOSTED_NETWORK_STATE.wlan_hosted_network_active))
                bState = true;
            else
                bState = false;

            return bState;
        }
    }

    private WlanSta [] GetHostNetworkDeviceList()
    {
        NativeWifi.traceSrc.TraceInformation("WlanAdapter::GetHostNetworkDeviceList: ");
        unsafe
        {
            WlanSta [] devices ;
            if ((GetHostedNetworkState() == 0) 
                    && (m_apConnection->HostedNetworkState == _WLAN_HOSTED_NETWORK_STATE.wlan_hosted_network_active))
                devices = m_devices;
            else
                devices = null;

            return devices;
        }
    }

    private void GetAdapterMAC()
    {
        NativeWifi.traceSrc.TraceInformation("WlanAdapter::GetAdapterMAC: ");
        // Reset first, so a failed search leaves PhysicalAddress.None.
        m_mac = PhysicalAddress.None;

        NetworkInterface[] intfAll = NetworkInterface.GetAllNetworkInterfaces();
        bool found = false;
        foreach (NetworkInterface intf in intfAll)
        {
            // Matches on the description or on the GUID in braced "B" format, e.g.
            // "{xxxxxxxx-...}", in either letter case. The first match wins.
            if ((intf.Description == m_intfDesc) || string.Equals(intf.Id, m_intfGuid.ToString("B"), StringComparison.OrdinalIgnoreCase))
            {
                m_mac = intf.GetPhysicalAddress();
                found = true;
                break;
            }
        }
        if(!found)
            NativeWifi.traceSrc.TraceEvent ( TraceEventType.Error,0, "Physical Adapter address not found!");

    }
    #region Get/Convert Info from Wlan

    /// <summary>
    /// Takes the highest of rates, then picks the band: when f / 1000 is above 5000 (integer
    /// division, so f of at least 5001000), N if that rate exceeds 54, else A; otherwise N above
    /// 54, G above 11, else B. E.g. f 2437000 with a top rate of 54 gives G; an empty rates array
    /// gives A or B.
    /// </summary>
    public static DCWirelessBand FromFrequencyToBand(UInt32 f, double [] rates)
    {
        DCWirelessBand band = DCWirelessBand.DC_DOT11_Unknown;
        double maxRate=0;
        foreach (double rate in rates)
        {
            if (maxRate < rate)
                maxRate = rate;
        }

        if ((f / 1000) > 5000)
        {
            if (maxRate > 54)
            {
                band = DCWirelessBand.DC_DOT11N;
            }
            else
            {
                band = DCWirelessBand.DC_DOT11A;
            }
        }
        else
        {
            if (maxRate > 54)
            {
                band = DCWirelessBand.DC_DOT11N;
            }
            else if (maxRate > 11)
            {
                band = DCWirelessBand.DC_DOT11G;
            }
            else
            {
                band = DCWirelessBand.DC_DOT11B;
            }
        }

        return (band);
    }


    /// <summary>
    /// Tests run in order: 0 gives 0; band A, or N above 5000, uses the 5 GHz formula; B, G, or N
    /// below 5000, uses the 2.4 GHz formula; any other band strictly between 4900 and 5000 uses the
    /// J formula. E.g. 5180 with A gives 36 and 2437 with G gives 6; N at exactly 5000 gives 0.
    /// </summary>
    public static uint ConvertGHztoCh (uint  freq, DCWirelessBand band)
    {
        uint ch;
        if (freq == 0 )
        {
            ch = 0;
        }
        else if (band == DCWirelessBand.DC_DOT11A 
                || (band == DCWirelessBand.DC_DOT11N && freq > 5000))
        {
            ch = WlanConvert5GHztoCh (freq);
        }
        else if (band == DCWirelessBand.DC_DOT11B 
                || band == DCWirelessBand.DC_DOT11G || 
                (band == DCWirelessBand.DC_DOT11N && freq < 5000 ))
        {
            ch = WlanConvert2GHztoCh (freq);
        }
        else if (freq > 4900 && freq < 5000 )  //Convert J Channel
        {
            ch = WlanConvert11jGHztoCh(freq);
        }

        else
        {
            ch = 0;
        }

        return (ch);
    }


    /// <summary>
    /// 2484 maps to 14; lower values to (freq - 2407) / 5, e.g. 2412 gives 1; 4900 to 4980 to 256 -
    /// (5000 - freq) / 5, e.g. 4920 gives 240; anything else to (freq - 2512) / 20 + 15.
    /// </summary>
    public static uint WlanConvert2GHztoCh(uint freq)
    {
        uint chan;

        if (freq == 2484)
        {
            chan = 14;
        }
        else if (freq < 2484)
        {
            chan = (freq - 2407) / 5;
        }
        else if (freq <= 4980 && freq >= 4900)
        {
            chan = 256 - ((5000 - freq) / 5);
        }
        else
        {
            chan = ((freq - 2512) / 20) + 15;
        }

        return (uint)chan;
    }

    public static uint WlanConvert5GHztoCh(uint freq)
    {
        uint chan;

        // E.g. 5180 gives 36 and 5745 gives 149.
        chan = (freq - 5000) / 5;
        return (uint)chan;
    }

    public static uint WlanConvert11jGHztoCh(uint freq)
    {
        uint chan;

        // E.g. 4920 gives 184.
        chan = (freq - 4000)/ 5;
        return (uint)chan;
    }


    /// <summary>
    /// dsss and hrdsss map to B, erp to G, ht to N and ofdm to A; any other PHY type gives Unknown.
    /// </summary>
    public static DCWirelessBand ConvertPhyTypeToBand(_DOT11_PHY_TYPE T)
    {
        DCWirelessBand eBand = DCWirelessBand.DC_DOT11_Unknown;

        if (T == _DOT11_PHY_TYPE.dot11_phy_type_dsss
                    || T == _DOT11_PHY_TYPE.dot11_phy_type_hrdsss)
        {
            eBand = DCWirelessBand.DC_DOT11B;
        }
        else if (T == _DOT11_PHY_TYPE.dot11_phy_type_erp)
        {
            eBand = DCWirelessBand.DC_DOT11G;
        }
        else if (T == _DOT11_PHY_TYPE.dot11_phy_type_ht)
        {
            eBand = DCWirelessBand.DC_DOT11N;
        }

        else if (T == _DOT11_PHY_TYPE.dot11_phy_type_ofdm)
        {
            eBand = DCWirelessBand.DC_DOT11A;
        }
        else
        {
            eBand = DCWirelessBand.DC_DOT11_Unknown;
        }

        return eBand;
    }
    #endregion

#endregion

    #region IDisposable Members

    protected override void  Dispose(bool bDisposing)
    {
        // With bDisposing true, the buffers are freed first and the finally block still runs the
        // base dispose if freeing throws. The false path skips Destructor, so the buffers are not
        // freed there.
        if (bDisposing)
        {
            try
            {
                Destructor();
            }
            finally
            {
                base.Dispose(bDisposing);
            }
        }
        else
        {
            base.Dispose(bDisposing);
        }
    }

    #endregion
}
