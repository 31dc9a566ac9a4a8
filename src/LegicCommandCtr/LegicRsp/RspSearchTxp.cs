/*
 * Parses a transponder-search reply into one TxpMember per transponder found. Byte 2 flags a
 * collision, byte 3 gives the count, and variable-length records follow from index 4.
 */
using System;
using Symelor.Kem.KemSegment.LegicCommandCtr;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp
{
	//==================================================================
	// class RspSearchTxp
	//==================================================================
	public class RspSearchTxp : LegicResponse
	{
		// ----- private: ----------------------------
		private bool CollError;
		private 	TxpMember[] txpAr;

		// ----- internal: ----------------------------

		internal RspSearchTxp(byte[] streamResp, Symelor.Kem.KemSegment.LegicCommandCtr.Type.CMD_TYPE cmdType)
		{
			stream 			= streamResp;
			rspType			= cmdType;
			
			if(streamResp[2] == 0x00)
			{
				CollError	= false;
			}
			else
			{
				CollError	= true;
			}

			byte memCount	= stream[3];
			txpAr			= new TxpMember[memCount];

			int sInd		= 4;
			int countBytes;
			short i			= 0;
			while(i<memCount)
			{
				// Each record is two bytes plus the length held in its second byte. A length of 3
				// makes a 5-byte record, so the next record starts 5 bytes later.
				countBytes	= stream[sInd+1] + 2;
				
				// CopyFromCount clips a record that runs past the end of the stream.
				byte[] ar	= ArrayHnd.CopyFromCount(stream, sInd, countBytes);
				txpAr[i]	= new TxpMember(ar);
				
				sInd		+= countBytes;
				i++;
			}
		}

		internal bool CollisionsError
		{
			get{return CollError;}
		}

		internal int TxpCountMember
		{
			get{return txpAr.Length;}
		}
		
		/// <summary>
		/// An index outside 0 to TxpCountMember-1 throws IndexOutOfRangeException.
		/// </summary>
		internal TxpMember GetTxpMember(int index)
		{
			return txpAr[index];
		}
		
		internal override Symelor.Kem.KemSegment.LegicCommandCtr.Type.STATUS_TYPE GetStatus
		{
			get	{return new Symelor.Kem.KemSegment.LegicCommandCtr.Type.STATUS_TYPE(stream[2], rspType.TypeValue);}
		}
	}
}
