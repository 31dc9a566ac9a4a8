/*
 * Typed set of info kinds. The private constructor limits instances to the three static fields,
 * each holding a byte value, a display name and a comment. Comparison and lookup go by the byte
 * value, not by reference.
 */
using System;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.Type
{
	//==================================================================
	// class INFO_TYPE
	//==================================================================
	public class INFO_TYPE
	{
		// ----- private: ----------------------------
		private byte tpValue;
		private string tpName;
		private string tpComt;
		
		private INFO_TYPE(byte tValue, string tName, string tComt)
		{
			tpValue = tValue;
			tpName	= tName;
			tpComt	= tComt;
		}

		internal byte TypeValue
		{
			get{return tpValue;}
		}
		
		internal string TypeName
		{
			get{return tpName;}
		}

		internal string TypeComment
		{
			get{return tpComt;}
		}
		
		/// <summary>
		/// Equal byte values count as the same type even for different instances; a null argument
		/// throws.
		/// </summary>
		internal bool IsTypeOf(INFO_TYPE tp)
		{
			if(tpValue == tp.tpValue)
			{
				return true;
			}
			return false;
		}
		
		
/// ----- internal: ------------------------------
		public static INFO_TYPE TXP_INFO	= new INFO_TYPE(0x01, "TXP_INFO",	"Transponder Information");
		/// <summary>
		/// Names are padded with spaces to eight characters.
		/// </summary>
		public static INFO_TYPE FS_INFO		= new INFO_TYPE(0x02, "FS_INFO ",	"Dateisystem Information");
		public static INFO_TYPE S_INFO		= new INFO_TYPE(0x03, "S_INFO  ",	"Segment Information");
		
		
		
		/// <summary>
		/// Builds a new array on each call; GetAllTypeName lists names in this order.
		/// </summary>
		private static INFO_TYPE[] GetAllTypes()
		{
			INFO_TYPE[] ctpAr	= new INFO_TYPE[3];
			ctpAr[0]		= TXP_INFO;
			ctpAr[1]		= FS_INFO;
			ctpAr[2]		= S_INFO;
			return ctpAr;
		}
		
		internal static string[] GetAllTypeName()
		{
			INFO_TYPE[] ctpAr	= GetAllTypes();
			int j				= ctpAr.Length;
			string[] nAr		= new string[j];
						
			for(int i=0; i<j; i++)
			{
				nAr[i] = ctpAr[i].tpName;
			}
			
			return nAr;
		}
		
		/// <summary>
		/// Returns the matching static instance, or null for an unknown value.
		/// </summary>
		internal static INFO_TYPE GetDefType(byte typeValue)
		{
			INFO_TYPE[] ctpAr	= GetAllTypes();
			
			foreach(INFO_TYPE ctp in ctpAr)
			{
				if(ctp.tpValue == typeValue)
				{
					return ctp;
				}
			}
			return null;
		}		
	}
}
