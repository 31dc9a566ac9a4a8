using Symelor.Kem.KemSegment.LegicCommandCtr;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp;
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;
using Symelor.Kem.KemSegment.Stubs;
using Xunit;

namespace Symelor.Kem.KemSegment.Tests
{
    public class CommandFrameTests
    {
        [Fact]
        public void SearchTxpFrameIsCountCommandAndXor()
        {
            byte[] frame = LegicCmdFactory.NewCommand(CMD_TYPE.SEARCH_TXP).GetCommandAsByteArray();
            // With no parameters, the count 2 covers just the command byte and the checksum.
            Assert.Equal(new byte[] { 2, 0xB0, 2 ^ 0xB0 }, frame);
        }

        [Fact]
        public void SearchSegmentFrameCarriesTheSearchString()
        {
            CmdSearchSegment command = (CmdSearchSegment)LegicCmdFactory.NewCommand(CMD_TYPE.SEARCH_SEGMENT);
            new CommandHnd().CommandSearchSegment(command, new byte[] { 6, 0x65, 0x01 });
            // The count 6 is the base 3 from cmdBytes plus the three search bytes. The search
            // length sits at index 2, ahead of the search string.
            Assert.Equal(new byte[] { 6, 0xB2, 3, 6, 0x65, 0x01, 6 ^ 0xB2 ^ 3 ^ 6 ^ 0x65 ^ 0x01 }, command.GetCommandAsByteArray());
        }

        [Fact]
        public void SelectTxpFrameCarriesTheTransponderFoundBySearch()
        {
            CommandHnd handler = new CommandHnd();
            // two cards found: an ISO card and a LEGIC card
            byte[] search = { 15, 0xB0, 0, 2, 0x30, 4, 9, 9, 9, 9, 0x10, 4, 1, 2, 3, 4, 0 };
            // Of the two transponders in the response, only one ends up in the LEGIC list.
            handler.ResponseSearchTxp((RspSearchTxp)LegicRspFactory.NewRespons(search));
            Assert.Single(handler.TxpMembersAsNormUidLegicTyp);

            CmdSelectTxp command = (CmdSelectTxp)LegicCmdFactory.NewCommand(CMD_TYPE.SELECT_TXP);
            handler.CommandSelectTxp(command, new NormUid(new byte[] { 1, 2, 3, 4 }));
            // The count 8 covers the command byte, RF type, UID length, four UID bytes and the
            // checksum.
            Assert.Equal(new byte[] { 8, 0xB1, 0x10, 4, 1, 2, 3, 4, 8 ^ 0xB1 ^ 0x10 ^ 4 ^ 1 ^ 2 ^ 3 ^ 4 }, command.GetCommandAsByteArray());
        }

        [Fact]
        public void GetStatusReportsTheLastCommandAndItsStatus()
        {
            // The reader has no cards, so nothing can be selected.
            LegicReaderStub reader = new LegicReaderStub();
            // GET_TXP_INFO before a card is selected
            reader.SendCommand(LegicCmdFactory.NewCommand(CMD_TYPE.GET_TXP_INFO).GetCommandAsByteArray());
            // The stub keeps the status of the last command other than GET_STATUS, so this reports
            // the GET_TXP_INFO call.
            byte[] response = reader.SendCommand(LegicCmdFactory.NewCommand(CMD_TYPE.GET_STATUS).GetCommandAsByteArray());
            STATUS_TYPE status = new CommandHnd().ResponseGetStatus((RspGetStatus)LegicRspFactory.NewRespons(response));
            // 0x23 is the stub's WRONG_COMMAND for a command sent with no card selected, and 0x9A
            // is GET_TXP_INFO.
            Assert.Equal((0x23, 0x9A), (status.StatusValue, status.CausingCmdValue));
        }
    }
}
