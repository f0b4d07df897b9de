/*
 * Base for Wi-Fi Display subelements: each subclass supplies an id, a body size and a byte layout.
 * This class adds the range check before parsing, the zero-filled output buffer and a text form.
 * ToIEString calls SubElementId, FieldSize and ToByteArray in turn, so an override of FieldSize
 * decides both the printed length and the buffer length.
 */
using System;

namespace Pritebex.DCWiFiDisplay
{
    public abstract class DCWFDInfoSubElement
    {
        protected byte _fieldSize;

        // constructor
        internal DCWFDInfoSubElement(int fieldSize)
        {
            _fieldSize = (byte)fieldSize;
        }

        internal string ToIEString()
        {
            String strRet = null;
            int i;
            byte[] data = null;

            byte subElementId = SubElementId();
            strRet = subElementId.ToString();
            byte Length = FieldSize();
            // Text form is the id in decimal, a space, the length as four hex digits, then each
            // body byte as two hex digits with no separator; e.g. id 1 with six zero bytes gives
            // "1 0006000000000000".
            strRet += " " + Length.ToString("X4");
            data = ToByteArray();
            for (i = 0; i < data.Length; i++)
            {
                byte temp = data[i];
                strRet += temp.ToString("X2");
            }

            return strRet;
        }

        /// <summary>
        /// serilize, return the serilized byte array.
        /// </summary>
        internal virtual byte[] ToByteArray()
        {
            byte[] data = null;
            data = new byte[FieldSize()];
            return data;
        }

        internal virtual byte FieldSize()
        {
            return _fieldSize;
        }
        internal abstract byte SubElementId ();

        /// <summary>
        /// re-init from byte array.
        /// </summary>
        protected virtual bool InitObjectFromByteArray(byte[] source, int start, int len)
        {
            // Fails and resets the object when source is null, when start is past its end, or when
            // start plus len runs past its end; len 0 with a valid start passes.
            if ((source == null) || (source.Length <= start))
            {
                Reset();
                return false;
            }
            if (source.Length < (start + len))
            {
                Reset();
                return false;
            }
            return true;
        }

        protected abstract void Reset();

        #region "utility functions"
        /// <summary>
        /// Index 0 is the most significant byte and 3 the least; e.g. 0x12345678 with index 1 gives
        /// 0x34. Any other index gives 0.
        /// </summary>
        public static byte GetByteOf(UInt32 v, int ind)
        {
            byte bret;
            if (ind == 3)
                bret = (byte)(v % 0x100);
            else if (ind == 2)
            {
                v = (v >> 8);
                bret = (byte)(v % 0x100);
            }
            else if (ind == 1)
            {
                v = (v >> 16);
                bret = (byte)(v % 0x100);
            }
            else if (ind == 0)
            {
                v = (v >> 24);
                bret = (byte)(v % 0x100);
            }
            else
                bret = 0x00;
            return bret;
        }

        /// <summary>
        /// Index 0 gives the high byte and 1 the low byte, e.g. 0x01C2 gives 0x01 and 0xC2; any
        /// other index gives 0.
        /// </summary>
        public static byte GetByteOf(UInt16 v, int ind)
        {
            byte bret;

            if (ind == 0)
                bret = (byte)(v / 0x100);
            else if (ind == 1)
                bret = (byte)((v) % 0x100);
            else
                bret = 0x00;
            return bret;
        }

        #endregion

    }


}
