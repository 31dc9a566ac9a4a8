/*
 * Builds the get-status request as four bytes: length 3, its type value, then two zeros, the last
 * of which the base class may overwrite with a check byte.
 */
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd
{
	public class CmdGetStatus : LegicCommand
	{
		internal CmdGetStatus()
		{
			cmdType = CMD_TYPE.GET_STATUS;
			this.cmdBytes = new byte[4] { 3, cmdType.TypeValue, 0, 0 };
		}

		protected override void GetCmdAsAr()
		{
			dataAr = LegicAdditionals.ArrayHnd.CopyFrom(cmdBytes, 0);
		}
	}
}
