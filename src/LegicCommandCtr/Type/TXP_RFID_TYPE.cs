/*
 * Defines a closed set of three transponder RF types, each a code byte (0x10, 0x20, 0x30) with a
 * padded name and a comment. The private constructor means no other values can be made outside the
 * class, and the lookups walk this fixed list.
 */
namespace Symelor.Kem.KemSegment.LegicCommandCtr.Type
{
	internal class TXP_RFID_TYPE
	{
		internal static TXP_RFID_TYPE LEGIC_RF_STD = new TXP_RFID_TYPE(0x10, "LEGIC_RF_STD", "Legic RF-Standard");
		internal static TXP_RFID_TYPE ISO_15693    = new TXP_RFID_TYPE(0x20, "ISO_15693   ", "ISO 15693        ");
		internal static TXP_RFID_TYPE ISO_14443    = new TXP_RFID_TYPE(0x30, "ISO_14443   ", "ISO 14443        ");

		private byte tpValue;
		private string tpName;
		private string tpComt;

		TXP_RFID_TYPE(byte tValue, string tName, string tComt)
		{
			tpValue = tValue;
			tpName = tName;
			tpComt = tComt;
		}

		internal byte TypeValue { get { return tpValue; } }
		internal string TypeName { get { return tpName; } }
		internal string TypeComment { get { return tpComt; } }

		/// <summary>
		/// Compares only the code byte, so two instances with the same value count as the same
		/// type.
		/// </summary>
		internal bool IsTypeOf(TXP_RFID_TYPE tp)
		{
			if(tpValue == tp.tpValue)
			    { return true; }
			else
			    { return false; }
		}

		private static TXP_RFID_TYPE[] GetAllTypes()
		{
			TXP_RFID_TYPE[] allTps = {LEGIC_RF_STD, ISO_15693, ISO_14443};

			return allTps;
		}
		internal static string[] GetAllTypeName()
		{
			TXP_RFID_TYPE[] tps = GetAllTypes();
			int tpLn = tps.Length;

			string[] tpNa = new string[tpLn];
			for(int a=0; a<tpLn; a++)
			    {	tpNa[a] = tps[a].tpName; }
			
			return tpNa;
		}
		/// <summary>
		/// Returns null when no known type has the given code byte, so callers must check the
		/// result.
		/// </summary>
		internal static TXP_RFID_TYPE GetDefType(byte typeValue)
		{
			TXP_RFID_TYPE[] tps = GetAllTypes();
			foreach(TXP_RFID_TYPE t in tps)
			    { if(t.tpValue == typeValue)
			       {return t;}}
			return null;
		}
	}
}
