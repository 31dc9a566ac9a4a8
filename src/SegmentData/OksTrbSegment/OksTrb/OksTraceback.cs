using System;

namespace Symelor.Kem.KemSegment.SegmentData.OksTrbSegment.OksTrb
{
	/// <summary>
	/// Base of the traceback events; also holds the 4 byte time stamp used by the function records.
	/// </summary>
	internal abstract class OksTraceback
	{
		/// <summary>
		/// The stamp counts minutes from this date in its low 27 bits, so bits 3 to 7 of its last
		/// byte stay free for the event's own flags.
		/// </summary>
		private static readonly DateTime stampBase = new DateTime(2000, 1, 1);
		private const int STAMP_MASK = 0x07FFFFFF;

		protected byte[] eventData;

		protected abstract void GetEventData();
		protected abstract void SetEventData();
		protected abstract int GetEventDataLength();

		internal int GetEventLength()
		{
			return GetEventDataLength();
		}

		internal byte[] GetEventBytes()
		{
			GetEventData();
			return eventData;
		}

		internal void SetEventBytes(byte[] eventBytes)
		{
			eventData = eventBytes;
			SetEventData();
		}

		/// <summary>
		/// Little endian minutes since 2000-01-01; earlier dates give the base date.
		/// </summary>
		internal static byte[] DateTimeToByteTimeStamp(DateTime dateTime)
		{
			int minutes = (int)Math.Max(0, Math.Min(STAMP_MASK, (dateTime - stampBase).TotalMinutes));
			return new byte[] { (byte)minutes, (byte)(minutes >> 8), (byte)(minutes >> 16), (byte)(minutes >> 24) };
		}

		internal static DateTime ByteTimeStampToDateTime(byte[] timeStamp)
		{
			int minutes = (timeStamp[0] | (timeStamp[1] << 8) | (timeStamp[2] << 16) | (timeStamp[3] << 24)) & STAMP_MASK;
			return stampBase.AddMinutes(minutes);
		}
	}
}
