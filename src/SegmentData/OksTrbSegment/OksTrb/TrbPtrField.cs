namespace Symelor.Kem.KemSegment.SegmentData.OksTrbSegment.OksTrb
{
	/// <summary>
	/// The traceback's pointer field: one bit per event slot (slot i is bit i % 8 of byte i / 8),
	/// four slots per nibble. A slot's bit toggles each time the slot is written, so on the first
	/// pass a run of ones from slot 0 counts the used slots, and after a wrap the first bit that
	/// differs from bit 0 is the slot written next.
	/// </summary>
	internal class TrbPtrField
	{
		private byte nbOfPtrNibble;
		private byte[] ptrField = new byte[0];

		internal byte NbOfPtrNibble
		{
			get { return nbOfPtrNibble; }
			set { nbOfPtrNibble = value; }
		}

		internal int GetNbOfPtrByte
		{
			get { return (nbOfPtrNibble + 1) / 2; }
		}

		internal int GetNbOfEvents
		{
			get { return nbOfPtrNibble * 4; }
		}

		internal void SetPtrField(byte[] field)
		{
			ptrField = field;
		}

		internal byte[] GetPtrField()
		{
			return ptrField;
		}

		/// <summary>
		/// Marks the slots 0 to count - 1 as written once.
		/// </summary>
		internal void SetNbOfUsedEvents(int count)
		{
			ptrField = new byte[GetNbOfPtrByte];
			for (int i = 0; i < count; i++)
			{
				ptrField[i / 8] |= (byte)(1 << (i % 8));
			}
		}

		private bool IsBitSet(int index)
		{
			return (ptrField[index / 8] & (1 << (index % 8))) != 0;
		}

		/// <summary>
		/// The slot written next: the first slot whose bit differs from slot 0's, else slot 0.
		/// </summary>
		internal int OffsetOfActualPointerPosition
		{
			get
			{
				for (int i = 1; i < GetNbOfEvents; i++)
				{
					if (IsBitSet(i) != IsBitSet(0))
					{
						return i;
					}
				}
				return 0;
			}
		}

		internal int GetNbOfUsedEvents
		{
			get
			{
				if (GetNbOfEvents == 0)
				{
					return 0;
				}
				int position = OffsetOfActualPointerPosition;
				if (IsBitSet(0))
				{
					// first pass: the run of ones, or all slots once every bit is set
					return position == 0 ? GetNbOfEvents : position;
				}
				// zeros ahead of ones: the log has wrapped; all zero: nothing written
				return position == 0 ? 0 : GetNbOfEvents;
			}
		}

		/// <summary>
		/// 1 when the slot holds an event, else 0.
		/// </summary>
		internal int IsEventUsed(int index)
		{
			return index < GetNbOfUsedEvents ? 1 : 0;
		}
	}
}
