/*
 * Turns a raw reply frame from the reader into a typed response object. It reads the command code
 * from the frame's second byte, compares it against the CMD_TYPE values, and passes the whole
 * stream to the matching response class. Command codes with no matching class yield null, so
 * callers must check the result.
 */
using System;
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp
{
    public abstract class LegicRspFactory
    {
        public static LegicResponse NewRespons(Byte[] stream)
        {
            // The command code sits at index 1, so a null stream or one shorter than two bytes
            // throws before any matching happens.
            Byte cmdValue = stream[1];

            if (cmdValue == CMD_TYPE.IDLE.TypeValue)
            {
                return new RspIdle(stream, CMD_TYPE.IDLE);
            }

            if (cmdValue == CMD_TYPE.SEARCH_TXP.TypeValue)
            {
                return new RspSearchTxp(stream, CMD_TYPE.SEARCH_TXP);
            }

            if (cmdValue == CMD_TYPE.SELECT_TXP.TypeValue)
            {
                return new RspSelectTxp(stream, CMD_TYPE.SELECT_TXP);
            }

            if (cmdValue == CMD_TYPE.SEARCH_SEGMENT.TypeValue)
            {
                return new RspSearchSegment(stream, CMD_TYPE.SEARCH_SEGMENT);
            }

            if (cmdValue == CMD_TYPE.READ.TypeValue)
            {
                return new RspRead(stream, CMD_TYPE.READ);
            }

            if (cmdValue == CMD_TYPE.WRITE.TypeValue)
            {
                return new RspWrite(stream, CMD_TYPE.WRITE);
            }

            if (cmdValue == CMD_TYPE.GET_STATUS.TypeValue)
            {
                return new RspGetStatus(stream, CMD_TYPE.GET_STATUS);

            }

            if (cmdValue == CMD_TYPE.GET_TXP_INFO.TypeValue)
            {
                return new RspGetTxpInfo(stream, CMD_TYPE.GET_TXP_INFO);

            }

            // Reached for any command code not matched above, including valid commands that have
            // no response class here.
            return null;
        }
    }
}
