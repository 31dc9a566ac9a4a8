using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;

namespace Symelor.Kem.KemSegment.LegicCommandCtr
{
	/// <summary>
	/// A transponder found by SEARCH_TXP: RF type, UID length, then the UID.
	/// </summary>
	public class TxpMember
	{
		protected const int IND_TXP_RFID_TYPE = 0;
		protected const int IND_UID_LNG = 1;
		protected const int IND_UID = 2;

		protected byte[] dataAr;

		/// <summary>
		/// The default is the selection CmdSelectTxp starts with: LEGIC standard, four zero bytes.
		/// </summary>
		internal TxpMember()
		{
			dataAr = new byte[] { TXP_RFID_TYPE.LEGIC_RF_STD.TypeValue, 4, 0, 0, 0, 0 };
		}

		internal TxpMember(byte[] txpAr)
		{
			dataAr = ArrayHnd.CopyFrom(txpAr, 0);
		}

		internal bool IsLegic()
		{
			return dataAr[IND_TXP_RFID_TYPE] == TXP_RFID_TYPE.LEGIC_RF_STD.TypeValue;
		}

		internal byte[] GetNormUid()
		{
			return ArrayHnd.CopyFromCount(dataAr, IND_UID, dataAr[IND_UID_LNG]);
		}

		internal byte[] GetDataAr()
		{
			return ArrayHnd.CopyFrom(dataAr, 0);
		}
	}
}
