/*
 * Typed set of segment kinds with seven static instances. Each holds a byte value plus a
 * fixed-width name and comment, and instances are compared and looked up by value.
 */
using System;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.Type
{
	//==================================================================
	// class S_TYPE
	//==================================================================
	public class S_TYPE
	{
		// ----- private: ----------------------------
		private byte	tpValue;
		private string	tpName;
		private string	tpComt;
		
		private S_TYPE(byte tValue, string tName, string tComt)
		{
			tpValue	= tValue;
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
		/// Matches on the byte value only, so two instances with equal values compare as equal.
		/// </summary>
		internal bool IsTypeOf(S_TYPE tp)
		{
			if(tpValue == tp.tpValue)
			{
				return true;
			}
			return false;
		}
		
		
		// ----- internal: ------------------------------
		internal static S_TYPE TYP_UNDEF	= new S_TYPE(0x00, "TYP_UNDEF", "beliebieger Typ    ");
		/// <summary>
		/// Names are padded to nine characters and comments to nineteen, so listings line up.
		/// </summary>
		internal static S_TYPE GAM			= new S_TYPE(0x01, "GAM      ", "GAM                ");
		internal static S_TYPE SAM			= new S_TYPE(0x02, "SAM      ", "SAM                ");
		internal static S_TYPE IAM			= new S_TYPE(0x03, "IAM      ", "IAM                ");
		internal static S_TYPE XAM_1		= new S_TYPE(0x04, "XAM_1    ", "XAM_1              ");
		
		/// <summary>
		/// Values 0x00 to 0x04 are followed by two more at 0x40 and 0x60.
		/// </summary>
		internal static S_TYPE DATA_SEGM	= new S_TYPE(0x40, "DATA_SEGM", "Daten Segment      ");
		internal static S_TYPE TEMP_SEGM	= new S_TYPE(0x60, "TEMP_SEGM", "Temporäres Segment ");

				
		/// <summary>
		/// Builds a fresh array on each call; this index order is also the order of the names from
		/// GetAllTypeName.
		/// </summary>
		private static S_TYPE[] GetAllTypes()
		{
			S_TYPE[] stpAr	= new S_TYPE[7];
			stpAr[0]		= TYP_UNDEF;
			stpAr[1]		= GAM;
			stpAr[2]		= SAM;
			stpAr[3]		= IAM;
			stpAr[4]		= XAM_1;
			stpAr[5]		= DATA_SEGM;
			stpAr[6]		= TEMP_SEGM;
			return stpAr;
		}
		
		internal static string[] GetAllTypeName()
		{
			S_TYPE[] stpAr	= GetAllTypes();
			int j			= stpAr.Length;
			string[] nAr	= new string[j];
						
			for(int i=0; i<j; i++)
			{
				nAr[i] = stpAr[i].tpName;
			}
			
			return nAr;
		}
		
		/// <summary>
		/// Searches all seven entries in turn and returns null when none matches, for example 0x05.
		/// </summary>
		internal static S_TYPE GetDefType(byte typeValue)
		{
			S_TYPE[] ctpAr	= GetAllTypes();
			
			foreach(S_TYPE ctp in ctpAr)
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
