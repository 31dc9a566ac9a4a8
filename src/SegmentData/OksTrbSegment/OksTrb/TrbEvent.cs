/*
 * One eight-byte traceback event: a four-byte actuator serial number followed by a four-byte
 * timestamp. The last timestamp byte also carries a battery flag in bit 3 and the event type in
 * the high nibble. GetEventData packs the fields, SetEventData unpacks them, and Set and Get move
 * them in and out.
 */
using System;
using System.Diagnostics;
using Symelor.Kem.KemSegment.SegmentData;

namespace Symelor.Kem.KemSegment.SegmentData.OksTrbSegment.OksTrb
{
	//==================================================================
	// class TrbEvent
	//==================================================================
	internal class TrbEvent : OksTraceback
	{
		// ----- private: ----------------------------

		// ----- protected: ----------------------------
		const int EVENT_LENGTH		= 4;
		const int ACTNR_LENGTH		= 4;

		protected DateTime	eventDateTime;
		protected SerialNumber	serieNb;
		protected int 		batteryOk;
		protected int		evType;
		
		internal TrbEvent()
		: base()
		{
			// members
			serieNb			= new SerialNumber();
			eventDateTime	= new DateTime();
			Debug.Assert(batteryOk == 0);
			Debug.Assert(evType == 0);
		}

		// ----- internal: ----------------------------
		
		protected override void GetEventData()
		{
			int i			= 0;
			eventData		= new byte[GetEventDataLength()];
			
			// The serial number fills bytes 0 to 3 and the timestamp bytes 4 to 7.
			serieNb.GetByteAr().CopyTo(eventData, i);
			i				= i + ACTNR_LENGTH;
			
			byte[] dt		= DateTimeToByteTimeStamp(eventDateTime);
			dt.CopyTo(eventData, i);
			i				= i + 4;
			
			// Flags are ORed into the last timestamp byte, so any bits the timestamp already set
			// there remain.
			byte bt			= eventData[i-1];
			if(batteryOk != 0)
			{
				bt			|= 0x08;
			}

			// Only the low four bits of evType survive. Type 3 with battery ok adds 0x38 to the
			// byte, and type 0x12 keeps only 2.
			bt				|= (byte)((byte)evType<<4);
			eventData[i-1]	= bt;
		}
		
		internal void Set(DateTime eventDT, SerialNumber actuatorSerieNb, int batteryStatusOk, int eventType)
		{
			eventDateTime	= eventDT;
			// Stores the result of Copy(), so later changes to the caller's object are not seen
			// here.
			serieNb			= actuatorSerieNb.Copy();
			batteryOk		= batteryStatusOk;
			evType			= eventType;
		}
		
		protected override void SetEventData()
		{
			int i			= 0;
			serieNb			= new SerialNumber(eventData[i], eventData[i+1], eventData[i+2], eventData[i+3]);
			i				= i + ACTNR_LENGTH;
			
			byte[] dt		= new byte[4];
			for(int j=0; j<4; j++)
			{
				dt[j]		= eventData[i+j];
			}
			eventDateTime	= ByteTimeStampToDateTime(dt);
			i				= i + 4;

			byte bt			= eventData[i-1];
			batteryOk		= 0;
			// Any nonzero battery status written earlier comes back as 1.
			if((bt&0x08) == 0x08)
			{
				batteryOk	= 1;
			}
			// Recovers the type from bits 4 to 7.
			evType			= (bt&0xF0)>>4;
		}

		internal void Get(ref DateTime eventDT, ref SerialNumber actuatorSerieNb, ref int batteryStatusOk, ref int eventType)
		{
			eventDT			= eventDateTime;
			actuatorSerieNb	= serieNb;
			batteryStatusOk	= batteryOk;
			eventType		= evType;
		}

		/// <summary>
		/// Equals ACTNR_LENGTH plus four timestamp bytes; LengthEvent gives the same size without
		/// an instance.
		/// </summary>
		protected override int GetEventDataLength()
		{
			return 8;
		}
	
		internal static int LengthEvent
		{
			get{return 8;}
		}
	}
}
