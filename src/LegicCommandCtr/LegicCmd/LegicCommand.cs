/*
 * Base for reader commands: a subclass sets cmdType and cmdBytes, its GetCmdAsAr fills dataAr, and
 * GetCommandAsByteArray then finishes that array according to one CRC flag shared by all commands.
 */
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd
{
	public abstract class LegicCommand
	{
		/// <summary>
		/// Static, so SetCrc switches the mode for every command object at once.
		/// </summary>
		private static bool CRC;
		protected const int NUMB_OF_BYTE = 0;
		protected const int COMMAND_TYPE = 1;
		protected byte[] cmdBytes;

		protected byte[] dataAr;

		protected CMD_TYPE cmdType;

		protected abstract void GetCmdAsAr();

		protected LegicCommand()
		{
		}
		internal static void SetCrc(bool useCrc)
		{
			CRC = useCrc;
		}


		public bool IsTypeOf(CMD_TYPE comdType)
		{
			if (this.cmdType.TypeValue == comdType.TypeValue)
				return true;
			else
				return false;
		}

		public CMD_TYPE GetCmdType()
		{
			return cmdType;
		}

		public byte[] GetCommandAsByteArray()
		{
			// Must run first, since AddXrc works on the dataAr this call fills.
			GetCmdAsAr();
			return AddXrc();
		}
		private byte[] AddXrc()
		{
			if (!CRC)
			{
				int lastByte = dataAr.Length;

				int lastMinusOne = lastByte - 1;

				byte tmpXRc = 0x00;
				// XORs every byte but the last and stores the result in the last slot; for the
				// get-status bytes {3, t, 0, 0} that slot becomes 3 ^ t.
				for (int i = 0; i < lastMinusOne; i++)
				{
					tmpXRc = (byte)(dataAr[i] ^ tmpXRc);
				}
				dataAr[lastMinusOne] = tmpXRc;
				return dataAr;
			}
			else
			{
				byte[] withCrc = new byte[dataAr.Length + 1];
				return withCrc;
			}

		}
	}
}
