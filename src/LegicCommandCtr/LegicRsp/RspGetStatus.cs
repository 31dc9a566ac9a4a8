/*
 * Wraps a status response: stream byte 2 is the status value and byte 4 the code of the command
 * that caused it, and both feed STATUS_TYPE.
 */
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp
{
	public class RspGetStatus : LegicResponse
	{
		internal RspGetStatus(byte[] streamResp, CMD_TYPE cmdType):base()
		{
			stream = streamResp;
			rspType = cmdType;
		}

		internal override STATUS_TYPE GetStatus
		{
			get { return new STATUS_TYPE(stream[2], stream[4]); }
		}

		internal byte GetStatValue()
		{return stream[2];}
		internal byte GetCausingCmdValue()
		{return stream[4];}
	}
}
