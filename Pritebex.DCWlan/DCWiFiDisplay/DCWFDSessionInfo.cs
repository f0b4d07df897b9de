/*
 * Parses and serializes the session-information sub-element, a run of device descriptors each
 * preceded by a one-byte length. InitObjectFromByteArray rebuilds descriptorSet from bytes, and
 * AddDeviceInfoDescriptor appends one when building outgoing data. FieldSize and ToByteArray both
 * walk the same list, so their lengths follow the same framing. A null list, as set by Reset,
 * gives FieldSize 0 and adds nothing in ToByteArray.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Pritebex.DCWiFiDisplay {
	public class DCWFDSessionInfo: DCWFDInfoSubElement {

		public List<DCWFDDeviceInfoDescriptor> descriptorSet;  
            
		[return: MarshalAs(UnmanagedType.U1)]
		protected override bool InitObjectFromByteArray(byte [] displayIEs, int start,int len)
		{
			int descriptorLength;

			if(false == base.InitObjectFromByteArray(displayIEs,start,len))
				return false;

			if(null == this.descriptorSet)
			{
                this.descriptorSet = new List<DCWFDDeviceInfoDescriptor>();
			}
			this.descriptorSet.Clear ();

			int end = start + len;
			// A len of zero fails here, after the list has already been cleared.
			if(null == displayIEs || end < start+1)
				return false;

			descriptorLength = displayIEs[start++];		// Inorder to include every Desciptors (of each device) sub-elemnt Length for future's changes

			DCWFDDeviceInfoDescriptor descriptor = null;
			// A descriptor is parsed only while its full length fits in this sub-element; the next
			// length byte is read only if one byte is left after it.
			while((start+descriptorLength) <= end)
			{
				// With len 48 holding the bytes 23, 23 descriptor bytes, 23 and 23 more, two
				// descriptors are read: 1 + 23 + 1 + 23 = 48. A descriptor shorter than 23 bytes
				// is still added, with the fields its own parser left unset.
				descriptor = new DCWFDDeviceInfoDescriptor(displayIEs, start,descriptorLength);
				this.descriptorSet.Add(descriptor);

				if((start+descriptorLength+1)<= end)
				{
					start += descriptorLength;
					descriptorLength = displayIEs[start++];
				}
				else
					break;
			}

			return true;
            
		}
        
		protected override void Reset ()
		{
			this.descriptorSet = null;
		}
        
		internal DCWFDSessionInfo (Byte [] source, int start,int len):base(0)
		{
			InitObjectFromByteArray(source,start,len);
        }

        internal DCWFDSessionInfo()
            : base(0)
        {
            Reset();
        }

        internal override byte SubElementId()
        {
            const byte id = 0x09;
            return id;
        }
        
		internal override byte [] ToByteArray()
		{
			int iter;
			byte [] ret = null, tmp;
			tmp = null;

            ret = base.ToByteArray();
			iter = 0;

			if(null == descriptorSet)
				return ret;

			foreach(DCWFDDeviceInfoDescriptor d in this.descriptorSet)
			{
                tmp = d.ToByteArray();
                // Each descriptor is written as its length byte followed by its bytes, the same
                // framing InitObjectFromByteArray reads.
                ret[iter++] = (byte)tmp.Length;
				tmp.CopyTo(ret,iter);
				iter += tmp.Length;
			}
            
			return ret;			
        }
        
		internal override byte FieldSize()
		{
			byte length;
			length = 0;
			if(null == descriptorSet)
				return length;
			foreach(DCWFDDeviceInfoDescriptor d in this.descriptorSet)
			{
				// Each descriptor counts its size plus one length byte, and the byte sum wraps
				// past 255. If each descriptor reports 23, eleven of them give 264, which is
				// stored as 8.
				length += (byte)(d.FieldSize() + 1);
			}
			return length;
        }

		internal void AddDeviceInfoDescriptor(DCWFDDeviceInfoDescriptor descriptor)
		{
			if(null == this.descriptorSet)
			{
                this.descriptorSet = new List<DCWFDDeviceInfoDescriptor>();
			}
            
			this.descriptorSet.Add(descriptor);
		}
    }
}
