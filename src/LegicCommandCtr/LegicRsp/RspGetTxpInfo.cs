/*
 * Parses a transponder-info reply: byte 2 is the status, byte 3 the info length, and the info
 * bytes follow from index 4. From them it takes a total segment length and a segment type, which
 * the getters hand out.
 */
using System;
using Symelor.Kem.KemSegment.LegicCommandCtr;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp
{
	//==================================================================
	// class RspGetTxpInfo
	//==================================================================
	public class RspGetTxpInfo : LegicResponse
	{
		// ----- private: ----------------------------
		private byte[]	txpInfoString;
		private int		txpSegmentLengthTot;
		private byte	txpSegmentType;
		
		// ----- internal: ----------------------------
		
		internal RspGetTxpInfo(byte[] streamResp, Symelor.Kem.KemSegment.LegicCommandCtr.Type.CMD_TYPE cmdType)
		{
			stream 			= streamResp;
			rspType			= cmdType;
			
			int id			= stream[3];
			// The array is allocated with the announced length even on error, so callers then get
			// a zero-filled array and a segment length of 0.
			txpInfoString	= new byte[id];
			
			if((stream[2] == 0x00)&&(id > 0))
			{
				// Transpondertyp und Laenge des Datensegmentes extrahieren
				for(int i=0; i<id; i++)
				{
					txpInfoString[i] = stream[4+i];					
				}
				
				// The first two info bytes hold the length, high byte first: 0x01, 0x00 gives 256.
				txpSegmentLengthTot	= txpInfoString[1] + (txpInfoString[0] << 8);
				txpSegmentType		= txpInfoString[4];
			}
		}

		internal byte[]	GetTxpInfoString()
		{
			return txpInfoString;
		}
		
		internal int	GetTxpSegmentLength()
		{
			return txpSegmentLengthTot;
		}
		
		/// <summary>
		/// Subtracts the 5 bytes listed in the inline comment, so 256 becomes 251.
		/// </summary>
		internal int	GetSegmentLengthFromSscOn()
		{	// Laenge des Datensegments ermitteln
						// 1. Wert des Speicherabbildes + 2. Wert (ohne CRC-Poly, Adapter-Type und Segmentlänge)
			return txpSegmentLengthTot - (1 + 2 + 2); 			// == txpSegmentLengthTot - 5
		}
		
		
		internal override Symelor.Kem.KemSegment.LegicCommandCtr.Type.STATUS_TYPE GetStatus
		{
			// Built from the reply's status byte and this response's type value.
			get	{return new Symelor.Kem.KemSegment.LegicCommandCtr.Type.STATUS_TYPE(stream[2], rspType.TypeValue);}
		}
	}
}
