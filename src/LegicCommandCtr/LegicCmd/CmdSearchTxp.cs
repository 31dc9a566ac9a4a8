using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd
{
	public class CmdSearchTxp : LegicCommand
	{
		internal CmdSearchTxp() : base()
		{
			cmdType = CMD_TYPE.SEARCH_TXP;
			// Byte 0 counts the command byte and the checksum after it.
			cmdBytes = new byte[] { 2, cmdType.TypeValue, 0 };
		}

		protected override void GetCmdAsAr()
		{
			dataAr = ArrayHnd.CopyFrom(cmdBytes, 0);
		}
	}
}
