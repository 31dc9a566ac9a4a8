using System;
using Symelor.Kem.KemSegment.SegmentData.OksTrbSegment.OksTrb;

namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
    /// <summary>
    /// Base of the function records of the function segment. A record is a 4 byte header
    /// (function group, function, function data length low and high), the function data and a
    /// footer that holds the function version.
    /// </summary>
    internal abstract class OksFunction
    {
        internal const int Index_FunctionGroup = 0;
        internal const int Index_Function = 1;
        internal const int Index_LengthLow = 2;
        internal const int Index_LengthHigh = 3;
        internal const int HeaderLength = 4;
        internal const int FooterLength = 1;
        internal const int FrameCount = HeaderLength + FooterLength;

        protected OksFctType functType;
        protected byte functionVersion;
        protected byte[] functionData;
        protected FunctionFail fctDataFail;

        /// <summary>
        /// Puts the function members into functionData.
        /// </summary>
        protected abstract void GetFunctionData();

        /// <summary>
        /// Reads the function members from functionData.
        /// </summary>
        protected abstract void SetFunctionData();

        protected abstract int GetFctDataLength();

        internal int GetFunctionLength()
        {
            return GetFctDataLength() + FrameCount;
        }

        internal byte[] GetFctBytes()
        {
            GetFunctionData();
            byte[] fctBytes = new byte[GetFunctionLength()];
            fctBytes[Index_FunctionGroup] = functType.GroupValue;
            fctBytes[Index_Function] = functType.FuncValue;
            fctBytes[Index_LengthLow] = (byte)(functionData.Length & 0xFF);
            fctBytes[Index_LengthHigh] = (byte)((functionData.Length >> 8) & 0xFF);
            functionData.CopyTo(fctBytes, HeaderLength);
            fctBytes[HeaderLength + functionData.Length] = functionVersion;
            return fctBytes;
        }

        /// <summary>
        /// Takes a whole record as the read frame cuts it out of the segment.
        /// </summary>
        internal FunctionFail SetFctBytes(byte[] fctBytes)
        {
            fctDataFail = FunctionFail.NO_FAIL;
            functionData = new byte[fctBytes.Length - FrameCount];
            Array.Copy(fctBytes, HeaderLength, functionData, 0, functionData.Length);
            functionVersion = fctBytes[HeaderLength + functionData.Length];
            SetFunctionData();
            return fctDataFail;
        }

        /// <summary>
        /// True, and INDEX_AND_LENGTH_FAIL set, when length bytes from startIndex lie outside the
        /// function data.
        /// </summary>
        protected bool IsStartIndAndLengthFail(int startIndex, int length)
        {
            if (startIndex < 0 || length < 0 || startIndex + length > functionData.Length)
            {
                fctDataFail = FunctionFail.INDEX_AND_LENGTH_FAIL;
                return true;
            }
            return false;
        }

        /// <summary>
        /// CRC-8 with the polynomial x^8 + x^2 + x + 1, start value 0.
        /// </summary>
        protected byte GetCrc8(byte[] data)
        {
            byte crc = 0;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (byte)((crc & 0x80) != 0 ? (crc << 1) ^ 0x07 : crc << 1);
                }
            }
            return crc;
        }

        protected byte[] DateTimeToByteTimeStamp(DateTime dateTime)
        {
            return OksTraceback.DateTimeToByteTimeStamp(dateTime);
        }

        protected DateTime ByteTimeStampToDateTime(byte[] timeStamp)
        {
            return OksTraceback.ByteTimeStampToDateTime(timeStamp);
        }
    }
}
