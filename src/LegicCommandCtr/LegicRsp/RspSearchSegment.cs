using Symelor.Kem.KemSegment.LegicCommandCtr.Type;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp
{
    /// <summary>
    /// Response for Command SearchSegment
    /// </summary>
    public class RspSearchSegment : LegicResponse
    {
        /// <summary>
        /// Keeps the raw response stream; the status is decoded only when asked for.
        /// </summary>
        internal RspSearchSegment(byte[] streamResp, CMD_TYPE cmdType)
            : base()
        {
            // set tha values
            this.stream = streamResp;
            this.rspType = cmdType;
            return;
        }

        // return  satus value (used everywhere)
        internal override STATUS_TYPE GetStatus
        {
            // The status byte sits at offset 2 of the stream, so the stream must hold at least 3
            // bytes.
            get { return new STATUS_TYPE(this.stream[2], this.rspType.TypeValue); }
        }
    }
}
