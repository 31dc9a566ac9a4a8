/*
 * Wraps the reply to an idle command and reads one flag from it.
 */
using System;
using Symelor.Kem.KemSegment.LegicCommandCtr;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp
{
	//==================================================================
	// class RspIdle
	//==================================================================
	public class RspIdle : LegicResponse
	{
		// ----- internal: ----------------------------
		
		internal RspIdle(byte[] streamResp, Symelor.Kem.KemSegment.LegicCommandCtr.Type.CMD_TYPE cmdType)
		{
			stream 		= streamResp;
			rspType		= cmdType;
		}
		
		internal bool IsPowerRedOn()
		{
			// Any nonzero value in byte 2 counts as on.
			if(stream[2] == 0x00)
			{
				return false;
			}
			return true;
		}
		
		internal override Symelor.Kem.KemSegment.LegicCommandCtr.Type.STATUS_TYPE GetStatus
		{
			// Always reports status 0 with type 0, whatever the reply holds.
			get	{return new Symelor.Kem.KemSegment.LegicCommandCtr.Type.STATUS_TYPE(0x00, 0x00);}
		}
	}
}
