/*
 * Keeps the application memory version and structure bytes and derives addresses within the
 * application data. The security block sits at offset 0 and the function data starts right after
 * it.
 */
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct;

namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment
{
	//==================================================================
	// class OksFctAppInfo
	//==================================================================
	internal class OksFctAppInfo
	{
		// ----- private: ----------------------------
		private byte appVersion;
		private byte appStruct;
		private int	 lengthAppData_ExternalSetting;

		// ----- protected: ----------------------------

		// ----- internal: ----------------------------
		
		public OksFctAppInfo()
		{
		}
		
		internal void SetAppInfo(byte appMemVersion, byte appMemStruct)
		{
			appVersion		= appMemVersion;
			appStruct		= appMemStruct;
			// Clears any external length, so SetAppInfoAdditional_LengthAppData has to be set
			// after this call.
			lengthAppData_ExternalSetting = 0;
		}
		
		internal int SetAppInfoAdditional_LengthAppData
		{
			set{lengthAppData_ExternalSetting = value;}
		}
		
		internal int AppData_AddressAppData
		{
			get{return 0;}
		}

		internal int AppData_AddressSecSysProt
		{
			get{return AppData_AddressAppData;}
		}

		internal int AppData_AddressFctData
		{
			// With the eight-byte security block at offset 0, function data starts at 8.
			get{return AppData_AddressSecSysProt+ AppData_LengthSecSysProt;}
		}
		
		internal int AppData_LengthAppData
		{
			get
			{
				// Gives the externally set length, or 0 when none was set.
				if(lengthAppData_ExternalSetting != 0)
				{
					return lengthAppData_ExternalSetting;
				}
				else
				{
					return 0;
				}
			}
		}

		internal int AppData_LengthSecSysProt
		{
			get{return OksFctSegment.OksFct.FctSecSysProt.Length;}
		}

		internal byte AppMemVersion
		{
			get{return appVersion;}
		}

		internal byte AppMemStruct
		{
			get{return appStruct;}
		}

	}
}
