/*
 * Wraps a write command's raw response bytes and derives its status from the byte at index 2
 * together with the command type value.
 */
namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp
{
    public class RspWrite : LegicResponse
    {
        internal RspWrite(byte[] streamResp, Type.CMD_TYPE cmdType)
        {
            this.stream = streamResp;
            this.rspType = cmdType;
        }

        //recognize command status
        internal override Type.STATUS_TYPE GetStatus { get { return new Type.STATUS_TYPE(stream[2], this.rspType.TypeValue); } }
    }
}
