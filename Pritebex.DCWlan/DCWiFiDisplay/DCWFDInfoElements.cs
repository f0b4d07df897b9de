/*
 * Splits a Wi-Fi Display information-element buffer into ten typed sub-elements, one fixed slot
 * each, and exposes every slot through a typed property. The default constructor fills all ten
 * slots with empty objects. The byte-array constructor fills only the slots whose sub-elements it
 * finds and parses, leaving the rest null. Parsing walks a chain of records, each a one-byte id, a
 * two-byte length with the high byte first, and that many body bytes, and hands each body to the
 * matching sub-element constructor. DCP2PDeviceImpl builds a fresh instance from its stored bytes
 * on each read of its DCWFDInfo property.
 */
using System;

namespace Pritebex.DCWiFiDisplay {
	public class DCWFDInfoElements
	{
		/// <summary>
		/// Slot order is fixed: 0 device info, 1 associated BSSID, 2 audio formats, 3 video
		/// formats, 4 3D video formats, 5 content protection, 6 coupled sink info, 7 extended
		/// capability, 8 local IP address, 9 session info. The properties below read the same
		/// indices.
		/// </summary>
		protected DCWFDInfoSubElement [] _subElems;

		internal DCWFDInfoElements()
		{
			this._subElems = new DCWFDInfoSubElement[10];
			this._subElems[0] = new DCWFDDeviceInfo();
			this._subElems[1] = new DCWFDAssociatedBSSID();
			this._subElems[2] = new DCWFDAudioFormats();
			this._subElems[3] = new DCWFDVideoFormats();
			this._subElems[4] = new DCWFD3DVideoFormats();
			this._subElems[5] = new DCWFDContentProtection();
			this._subElems[6] = new DCWFDCoupledSinkInfo();
			this._subElems[7] = new DCWFDExtendedCapability();
			this._subElems[8] = new DCWFDLocalIPAddress();
			this._subElems[9] = new DCWFDSessionInfo();
		}
        
		internal DCWFDInfoElements(Byte [] displayIEs)
		{
			int iter, length;
			DCWFDSubElementID displayInfoType;
            this._subElems = new DCWFDInfoSubElement[10];
            
			// Fewer than three bytes cannot hold one record header, so every slot stays null.
			if((null == displayIEs) || (displayIEs.Length < 2 || displayIEs.Length < 3))
            {
				return;
            }

			iter = 0;
			
			displayInfoType = (DCWFDSubElementID)displayIEs[iter]; iter++;
			// The length is high byte first. An id byte followed by 0x00 0x06 gives length 6, so
			// the body spans indices 3-8 and the next header starts at 9.
			length = displayIEs[iter]; iter++;
            length = length<<8;
			length = length | displayIEs[iter]; iter++;
			// A record is parsed only when its whole body fits. A declared length that runs past
			// the end stops the walk, keeping the slots already parsed.
			while(iter+length <= displayIEs.Length)
			{
                // Ids with no case are skipped but still stepped over. A repeated id overwrites
                // its slot with the later copy; if that copy throws, the earlier one stays.
                switch (displayInfoType)
				{
					case DCWFDSubElementID.DCWFDDeviceInfo:
                        // An exception from a sub-element constructor is swallowed and leaves the
                        // slot as it was: null, unless an earlier record with the same id filled
                        // it.
                        try
                        {
                            this._subElems[0] = new DCWFDDeviceInfo(displayIEs, iter, length);
                        }
                        catch (Exception)
                        { }
						break;
						
					case DCWFDSubElementID.DCWFDAssociatedBSSID:
                        try
                        {
                            this._subElems[1] = new DCWFDAssociatedBSSID(displayIEs, iter,length);
                        }
                        catch (Exception)
                        { }
                        break;
					
					case DCWFDSubElementID.DCWFDAudioFormats:
                        try
                        {
                            this._subElems[2] = new DCWFDAudioFormats(displayIEs,iter,length);
                        }
                        catch (Exception)
                        { }
                        break;
											
					case DCWFDSubElementID.DCWFDVideoFormats:
                        try
                        {
                            this._subElems[3] = new DCWFDVideoFormats(displayIEs, iter, length);
                        }
                        catch (Exception)
                        { }
                        break;
					
					case DCWFDSubElementID.DCWFD3DVideoFormats:
                        try
                        {
                            this._subElems[4] = new DCWFD3DVideoFormats(displayIEs,iter,length);
                        }
                        catch (Exception)
                        { }
                        break;
					
					case DCWFDSubElementID.DCWFDContentProtection:
                        try
                        { 
						this._subElems[5] = new DCWFDContentProtection(displayIEs, iter, length);
                        }
                        catch (Exception)
                        { }
                        break;
					
					case DCWFDSubElementID.DCWFDCoupledSinkInfo:
                        try
                        {
                            this._subElems[6] = new DCWFDCoupledSinkInfo(displayIEs, iter, length);
                        }
                        catch (Exception)
                        { }
                        break;
					
					case DCWFDSubElementID.DCWFDExtendedCapability:
                        try
                        {
                            this._subElems[7] = new DCWFDExtendedCapability(displayIEs, iter, length);
                        }
                        catch (Exception)
                        { }
                        break;
                        
				    case DCWFDSubElementID.DCWFDLocalIPAddress:
                        try
                        {
                            this._subElems[8] = new DCWFDLocalIPAddress(displayIEs, iter, length);
                        }
                        catch (Exception)
                        { }
                        break;
					
					case DCWFDSubElementID.DCWFDSessionInfo:
                        try
                        {
                            this._subElems[9] = new DCWFDSessionInfo(displayIEs, iter, length);
                        }
                        catch (Exception)
                        { }
                        break;
                }

                // The next header is read only when all three of its bytes fit after this body.
                // With the body ending at index 8, a 12-byte buffer passes (3 + 6 + 3 = 12), while
                // an 11-byte buffer ends the walk.
                if ((iter + length + 3) <= displayIEs.Length)
                {
                    iter += length;
					displayInfoType = (DCWFDSubElementID)displayIEs[iter]; iter++;
					length = displayIEs[iter]; iter++;
                    length = length << 8;
					length = length | displayIEs[iter]; iter++;
				}
				else
				{
					break;
				}
			}
					
		}

		/// <summary>
		/// Each property casts its fixed slot. It returns null when the object was built from bytes
		/// and that sub-element was absent, did not fit, or threw while parsing.
		/// </summary>
		public DCWFDDeviceInfo DCWFDDeviceInfoSub 
		{
			get 
			{
				DCWFDDeviceInfo ret = (DCWFDDeviceInfo)(this._subElems[0]);
				return ret;
			}
		}
        
		public DCWFDAssociatedBSSID DCWFDAssociatedBSSIDSub 
		{
			get 
			{
				DCWFDAssociatedBSSID ret = (DCWFDAssociatedBSSID)(this._subElems[1]);
				return ret;
			} 
		}
        
		public DCWFDAudioFormats DCWFDAudioFormatsSub 
		{
			get 
			{
				DCWFDAudioFormats ret = (DCWFDAudioFormats)(this._subElems[2]);
				return ret;
			} 
		}
        
		public DCWFDVideoFormats DCWFDVideoFormatsSub 
		{
			get 
			{
				DCWFDVideoFormats ret = (DCWFDVideoFormats)(this._subElems[3]);
				return ret;
			} 
		}

		public DCWFD3DVideoFormats DCWFD3DVideoFormatsSub 
		{
			get 
			{
				DCWFD3DVideoFormats ret = (DCWFD3DVideoFormats)(this._subElems[4]);
				return ret;
			} 
		}

		public DCWFDContentProtection DCWFDContentProtectionSub 
		{
			get 
			{
				DCWFDContentProtection ret = (DCWFDContentProtection)(this._subElems[5]);
				return ret;
			} 
		}
		
		public DCWFDCoupledSinkInfo DCWFDCoupledSinkInfoSub 
		{
			get 
			{
				DCWFDCoupledSinkInfo ret = (DCWFDCoupledSinkInfo)(this._subElems[6]);
				return ret;
			} 
		}
		
		public DCWFDExtendedCapability DCWFDExtendedCapabilitySub 
		{
			get 
			{
				DCWFDExtendedCapability ret = (DCWFDExtendedCapability)(this._subElems[7]);
				return ret;
			} 
		}
		
		public DCWFDLocalIPAddress DCWFDLocalIPAddressSub 
		{
			get 
			{
				DCWFDLocalIPAddress ret = (DCWFDLocalIPAddress)(this._subElems[8]);
				return ret;
			} 
		}

		public DCWFDSessionInfo DCWFDSessionInfoSub 
		{
			get 
			{
				DCWFDSessionInfo ret = (DCWFDSessionInfo)(this._subElems[9]);
				return ret;
			} 
		}		

	}
}
