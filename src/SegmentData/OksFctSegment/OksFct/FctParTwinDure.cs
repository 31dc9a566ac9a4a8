/*
 * Holds a duration for a function record as a 16-bit count of five-minute steps. The four-byte
 * data block has two duration bytes, low byte first, then two reserved zero bytes. GetFunctionData
 * writes the count and SetFunctionData reads it back.
 */
using System;
using Symelor.Kem.KemSegment.SegmentData;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment;

namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
	//==================================================================
	// class FctParTwinDure
	//==================================================================
	internal class FctParTwinDure : OksFunction
	{
		// ----- private: ----------------------------
		const int	DURATION_LENGTH		= 2;
		const int ADDITIONAL			= 2;
		const int	FUNCTIONDATA_LENGTH	= DURATION_LENGTH + ADDITIONAL;

		// ----- protected: ----------------------------
		protected int dure;

		internal FctParTwinDure()
		{
			functType				= OksFctType.PARAM_TWIN_DURE;
			functionVersion			= 1;
		}
		
		// ----- internal: ----------------------------
		protected override void GetFunctionData()
		{
			byte[] twinDure		= new byte[DURATION_LENGTH];
			byte[] reservedBytes	= new byte[ADDITIONAL];
			
			functionData		= new byte[GetFctDataLength()];
			int i					= 0;
			// A count of 300 is written as 0x2C, 0x01.
			twinDure[0]				= (byte)(dure&0xFF);
			twinDure[1]				= (byte)((dure&0xFF00) >> 8);
			
			twinDure.CopyTo(functionData, i);
			i += DURATION_LENGTH;

			reservedBytes.CopyTo(functionData, i);
			i += ADDITIONAL;
		}
		
		internal void Set(TimeSpan minutes5Dure)
		{
			// Durations over 5461 hours store 0xFFFF; 5461 hours is 65532 steps, still inside 16
			// bits.
			if(minutes5Dure.TotalHours > 5461)
			{
				dure = 0xFFFF; // default
			}
			else
			{
				// Truncates toward zero: 92 minutes gives 18.
				dure = ((int)(minutes5Dure.TotalMinutes / 5.0));
			}
		}

		/// <summary>
		/// Stores the value as given, without conversion.
		/// </summary>
		internal void Set(int minutesDure)
		{
			dure				= minutesDure;
		}

		protected override void SetFunctionData()
		{
			int i = 0;
			byte[] twinDure;
			// Returns and leaves dure unchanged when the base-class check rejects the two-byte
			// range.
			if(IsStartIndAndLengthFail(i, DURATION_LENGTH))
				return;
			
			twinDure		= new byte[DURATION_LENGTH];
			for(int j=0; j<DURATION_LENGTH; j++)
			{
				twinDure[j]		= functionData[i+j];
			}
			dure			= (twinDure[0]+(twinDure[1]<<8));
			i += DURATION_LENGTH;
		}

		internal void Get(ref TimeSpan minutes5Dure)
		{
			// Converts steps back to time: 18 becomes 90 minutes.
			minutes5Dure	= new TimeSpan(0, dure*5, 0);
		}
		
		internal void Get(ref int minutesDure)
		{	// in Minuten
			// Hands back the stored count without scaling.
			minutesDure		= dure;
		}

		protected override int GetFctDataLength()
		{
			return FUNCTIONDATA_LENGTH;
		}
	}
}
