/*
 * Wraps a select response; its status pairs stream byte 2 with the response's own command type
 * code rather than a stream byte.
 */
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp
{
	public class RspSelectTxp : LegicResponse
	{
		internal RspSelectTxp(byte[] streamResp, CMD_TYPE cmdType) : base()
		{
			stream = streamResp;
			rspType = cmdType;
		}

		internal override STATUS_TYPE GetStatus
		{
			get { return new STATUS_TYPE(stream[2], rspType.TypeValue); }
		}

	}
}
