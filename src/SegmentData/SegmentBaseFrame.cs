namespace Symelor.Kem.KemSegment.SegmentData
{
	/// <summary>
	/// Base layout of a segment frame: the search string (SSC plus condition), then the application
	/// info at the app memory offset, then the application data right after the app info.
	/// </summary>
	public abstract class SegmentBaseFrame
	{
		#region private members
		private byte[] searchString;
		private LegicPrimeUid requiredMediumId;
		private bool mediumRequired;
		private LegicPrimeUid currentMediumId;
		private int segLengthFromSscOn;
		private int appMemoryLength;
		private int appDataLength;
		private int appInfoLength;
		private int offsetLength;
		private int appInfoStartAddress;
		private int appDataStartAddress;
		#endregion

		#region abstract members


		internal abstract byte[] AppDataToWrite { get; }

		internal abstract void DataFromRead_AppInfo(byte[] dataAr);
		internal abstract void DataFromRead_AppData(byte[] dataAr);

		internal abstract byte[] AppMem_DataToWrite { get; }
		internal abstract int AppMem_AddressToWrite { get; }
		internal abstract int AppMem_LengthToWrite { get; }

		internal abstract void ResetReadFrame();
		internal abstract void ResetWriteFrame();

		#endregion

		#region constructor

		/// <summary>
		/// A fresh frame starts its app info right after the search string, at offset 0.
		/// </summary>
		protected SegmentBaseFrame(byte defaultSsc, byte[] defaultSearchCondition, int defaultAppInfoLength)
		{
			currentMediumId = new LegicPrimeUid();
			requiredMediumId = new LegicPrimeUid();
			System.Diagnostics.Debug.Assert(!mediumRequired);

			SetNewSearchString(defaultSsc, defaultSearchCondition);
			System.Diagnostics.Debug.Assert(offsetLength == 0);

			appInfoStartAddress = SearchString.Length + offsetLength;

			appInfoLength = defaultAppInfoLength;
			appDataStartAddress = appInfoStartAddress + appInfoLength;

			// Each new frame clears the current failure code.
			SegDataFail.CurrentFail = SegDataFail.SegmentData_NoFail;
		}

		#endregion

		#region public interface MethodenMember

		// Offset and Address
		public void SetOffsetAppMemory(int offset)
		{
			OffsetToAppMemory = offset;
		}


		public int OffsetToAppMemory
		{
			get { return offsetLength;}
			// Setting the offset moves both start addresses behind the search string. Example: a
			// search string of 3 bytes, offset 10 and app info length 2 put app info at 13 and app
			// data at 15.
			private set
			{
				offsetLength = value;
				appInfoStartAddress = SearchString.Length + offsetLength;
				appDataStartAddress = appInfoStartAddress + appInfoLength;
			}
		}


		// RequiredMediumUid
		// mediumRequired
		public bool IsMediumRequired { get { return mediumRequired; } }
		public void SetRequiredMediumUid(LegicPrimeUid legicPrimeUid)
		{
			RequiredMediumUid = legicPrimeUid;
		}
		public LegicPrimeUid RequiredMediumUid
		{
			get { return requiredMediumId; }
			private set
			{
				// A null value is ignored, so once a medium is required it stays required.
				if(value != null)
				{
					mediumRequired = true;
					requiredMediumId = value;
				}
			}
		}

		// CurrentReadMedium
		public LegicPrimeUid CurrentMedium
		{
			get { return currentMediumId; }
			// The setter never replaces the held object; it calls CopyFrom on it.
			set { currentMediumId.CopyFrom(value); }
		}

		// SegmentLengthFromSscOn (not Address)
		public int SegmentLengthFromSscOn
		{
			get { return segLengthFromSscOn; }
			set { segLengthFromSscOn = value; }
		}

		// ApplicationMemoryLength (from AppInfoStartAddress)
		public int ApplicationMemoryLength
		{
			get { return appMemoryLength; }
			// The data length is derived from the memory length. Example: memory 20 with app info
			// 2 gives data length 18.
			protected set
			{
				appMemoryLength = value;
				appDataLength = appMemoryLength - appInfoLength;
			}
		}

		// ApplicationData
		public int ApplicationDataLength { get { return appDataLength; } }

		internal int AppInfoLength { get { return appInfoLength; } }

		internal int AppInfoStartAddress { get { return appInfoStartAddress; } }
		internal int AppDataStartAddress { get { return appDataStartAddress; } }

		#endregion

		// The interface of the Frame
		#region public interface Methoden

		// SearchString
		public void SetNewSsc(byte ssc)
		{
			// searchString stays null if no non-empty condition has been given, and this line then
			// throws.
			searchString[0] = ssc;
		}
		public void SetNewSearchString(byte ssc, byte[] condition)
		{
			// A null or empty condition leaves the search string and both addresses unchanged.
			if(condition != null && condition.Length != 0)
			{
				byte[] srgString = new byte[condition.Length + 1];
				srgString[0] = ssc;
				for(int i = 1; i < srgString.Length; i++)
				{
					srgString[i] = condition[i-1];
				}
				searchString = srgString;
				// The app info follows the search string, so both addresses move with its length.
				OffsetToAppMemory = offsetLength;
			}
		}
		public byte[] SearchString { get { return searchString; } }

		#endregion
	}
}
