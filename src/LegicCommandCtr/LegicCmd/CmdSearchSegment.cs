using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd
{
	/// <summary>
	/// A reader SEARCH_SEGMENT command: length, command byte, search string length, the search
	/// string (SSC and search condition) and the checksum.
	/// </summary>
	public class CmdSearchSegment : LegicCommand
	{
		protected const int IND_SEARCH_LNG = 2;
		protected const int IND_SEARCH_STR = 3;

		protected byte[] searchStr = new byte[0];

		internal CmdSearchSegment() : base()
		{
			cmdType = CMD_TYPE.SEARCH_SEGMENT;
			cmdBytes = new byte[] { 3, cmdType.TypeValue, 0, 0 };
		}

		protected override void GetCmdAsAr()
		{
			int i = cmdBytes[0] + searchStr.Length;
			dataAr = new byte[i + 1];
			dataAr[0] = (byte)i;
			dataAr[1] = cmdBytes[1];
			dataAr[IND_SEARCH_LNG] = (byte)searchStr.Length;
			dataAr = ArrayHnd.InsertCopyFromCount(dataAr, IND_SEARCH_STR, searchStr, 0, searchStr.Length);
		}

		internal void SetSearchString(byte[] searchString)
		{
			searchStr = searchString;
		}
	}
}
