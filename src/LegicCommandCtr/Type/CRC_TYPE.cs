/*
 * Fixed set of three CRC modes, each a single static instance carrying a byte value, a name and a
 * description, used much like an enum. Listing names and looking up by value both go through
 * GetAllTypes, which returns them in value order 0, 1, 2.
 */
using System;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.Type
{
	class CRC_TYPE
	{
		internal static CRC_TYPE CRC_00_BIT = new CRC_TYPE(0, "CRC_00_BIT", "Keine  CRC Kontrolle");
		internal static CRC_TYPE CRC_08_BIT = new CRC_TYPE(1, "CRC_08_BIT", " 8 Bit CRC Kontrolle");
		internal static CRC_TYPE CRC_16_BIT = new CRC_TYPE(2, "CRC_16_BIT", "16 Bit CRC Kontrolle");

		private byte tpValue;
		private string tpName;
		private string tpComt;

		private CRC_TYPE(byte tValue, string tName, string tComt)
		{
			tpValue = tValue;
			tpName = tName;
			tpComt = tComt;
		}

		internal byte TypeValue
		{
			get
			{
				return this.tpValue;
			}
		}

		internal string TypeName
		{
			get
			{
				return this.tpName;
			}
		}

		internal string TypeComment
		{
			get
			{
				return this.tpComt;
			}
		}

		/// <summary>
		/// Matches on the byte value alone, not on object identity.
		/// </summary>
		internal bool IsTypeOf(CRC_TYPE tp)
		{
			if (this.tpValue == tp.tpValue)
				return true;
			else
				return false;
		}


		static private CRC_TYPE[] GetAllTypes()
		{
			// A fresh array is built on each call, so callers cannot alter the shared list.
			CRC_TYPE[] tp = { CRC_00_BIT, CRC_08_BIT, CRC_16_BIT };
			return tp;
		}


		internal static string[] GetDefinedTypeName()
		{
			CRC_TYPE[] alltp = GetAllTypes();
			int numbOfType = alltp.Length;
			string[] tpNames = new string[numbOfType];

			for (int i = 0; i < numbOfType; i++)
			{
				tpNames[i] = alltp[i].tpName;
			}
			return tpNames;
		}

		/// <summary>
		/// Returns null for a value with no mode, e.g. 3.
		/// </summary>
		internal static CRC_TYPE GetDefType(byte typeValue)
		{
			CRC_TYPE[] tps = GetAllTypes();
			foreach (CRC_TYPE tp in tps)
			{
				if (tp.tpValue == typeValue)
				{
					return tp;
				}
			}
			return null;
		}
	}
}
