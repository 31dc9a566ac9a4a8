namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp
{
    using System;

    using Symelor.Kem.KemSegment.LegicCommandCtr.Type;


    /// <summary>
    /// Response for a read command from the reader device.
    /// </summary>
    public class RspRead : LegicResponse
    {
        /// <summary>
        /// Only one constructor for a read response.
        /// </summary>
        /// <param name="streamResp">Stream data of the response</param>
        /// <param name="cmdType">Type of command as enumeration</param>
        internal RspRead(byte[] streamResp, CMD_TYPE cmdType)
        {
            this.stream = streamResp;
            this.rspType = cmdType;
        }

        /// <summary>
        /// Gets the date that was read from the medium.
        /// </summary>
        /// <returns>An array with the bytes that were read from the medium</returns>
        internal byte[] GetData()
        {
            // Reply layout: byte 2 is the status, byte 3 the data length and the data starts at
            // byte 4. A length byte beyond the stream makes the copy throw.
            byte[] arrReadData = new byte[this.stream[3]];

            for (int i = 0; i < arrReadData.Length; i++)
            {
                arrReadData[i] = this.stream[i + 4];
            }

            return arrReadData;
        }

        /// <summary>
        /// Gets the status out of the LEGIC Response.
        /// </summary>
        internal override STATUS_TYPE GetStatus
        {
            get
            {
                // The status is interpreted together with the command type of the reply.
                return new STATUS_TYPE(this.stream[2], this.rspType.TypeValue);
            }
        }
    }
}
