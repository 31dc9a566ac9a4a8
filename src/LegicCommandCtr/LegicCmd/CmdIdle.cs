/*
 * Builds the four-byte idle command: byte 1 holds the command type code and byte 2 the
 * power-reduction flag, which defaults to 1.
 */
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp;
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd
{
	public class CmdIdle : LegicCommand
	{
		protected const int IND_POWER_RED = 2;

		protected byte powRed = 0x01;

		internal CmdIdle() : base()
		{
			cmdType = CMD_TYPE.IDLE;
			cmdBytes = new byte[]{0x03, 0x00, 0x01, 0x16};
			cmdBytes[1] = cmdType.TypeValue;
		}

		protected override void GetCmdAsAr()
		{
			dataAr = ArrayHnd.CopyFrom(cmdBytes, 0);
			// Written last, so the value SetPowerReduktion stored (1 for true, 0 for false)
			// replaces byte 2 of the built array.
			dataAr[IND_POWER_RED] = powRed;
		}

		internal bool SetPowerReduktion
		{
			set
			{ if(value == true)
			   {powRed = 0x01;}
			  else
			  {powRed = 0x00;}
			}
		}
	
	}
}
