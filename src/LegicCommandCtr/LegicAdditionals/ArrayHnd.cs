/*
 * Static byte-array helpers that copy a range between arrays and clip the count to what fits in
 * both. The Insert methods write into the destination they are given and return that same array.
 * The Copy methods return a new array. Each method returns early on a null or too-short input
 * instead of throwing.
 */
namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals
{
	//==================================================================
	// class ArrayHnd
	//==================================================================
	internal abstract class ArrayHnd
	{
		// ----- private: ----------------------------

		// ----- internal: ----------------------------
		
		internal ArrayHnd()
		{
		}
		
		/// <summary>
		/// Copies up to number bytes from sourAr[startIndSour] into destAr[startIndDest], limited
		/// to the shorter remaining span. Example: dest length 10 at index 8, source length 5 at
		/// index 0, number 5: the test 5 &gt; 5 fails, so the count becomes min(5, 2) = 2.
		/// </summary>
		internal static byte[] InsertCopyFromCount(byte[] destAr, int startIndDest, byte[] sourAr, int startIndSour, int number)
		{
			if(destAr == null)
			{
				return null;
			}
			
			if(sourAr == null || sourAr.Length == 0)
			{
				return destAr;
			}

			// If either start index is at or past the end of its array, destAr comes back
			// unchanged.
			if((destAr.Length == 0)||(sourAr.Length <= startIndSour)||(destAr.Length <= startIndDest))
			{
				return destAr;
			}

			int countNumber;
			if((sourAr.Length > (startIndSour+number))&&(destAr.Length > (startIndDest+number)))
			{
				countNumber		= number;
			}
			else
			{
				if((sourAr.Length-startIndSour) < (destAr.Length-startIndDest))
				{
					countNumber	= sourAr.Length-startIndSour;
				}
				else
				{
					countNumber	= destAr.Length-startIndDest;
				}
			}

			for(short i=0; i<countNumber; i++)
			{
				destAr[startIndDest+i]	= sourAr[startIndSour+i];
			}
			
			return destAr;
		}

		/// <summary>
		/// Returns a new array of at most number bytes from startIndSour. A start past the end
		/// gives an empty array and a null source gives null. Example: length 6, start 4, number 5
		/// yields 2 bytes.
		/// </summary>
		internal static byte[] CopyFromCount(byte[] sourAr, int startIndSour, int number)
		{
			byte[]	returnAr = new byte[0];
			if(sourAr == null)
			{
				return null;
			}
			
			if(sourAr.Length <= startIndSour)
			{
				return returnAr;
			}

			int countNumber;
			if(sourAr.Length > (startIndSour+number))
			{
				countNumber		= number;
			}
			else
			{
				countNumber		= sourAr.Length-startIndSour;
			}

			returnAr			= new byte[countNumber];

			for(short i=0; i<countNumber; i++)
			{
				returnAr[i]	= sourAr[startIndSour+i];
			}
			
			return returnAr;
		}

		/// <summary>
		/// Works like CopyFromCount, with the count fixed to everything from startIndSour to the
		/// end.
		/// </summary>
		internal static byte[] CopyFrom(byte[] sourAr, int startIndSour)
		{
			byte[]	returnAr = new byte[0];
			if(sourAr == null)
			{
				return null;
			}
			
			if(sourAr.Length <= startIndSour)
			{
				return returnAr;
			}

			int countNumber;
			countNumber			= sourAr.Length-startIndSour;

			returnAr			= new byte[countNumber];

			for(short i=0; i<countNumber; i++)
			{
				returnAr[i]	= sourAr[startIndSour+i];
			}
			
			return returnAr;
		}

		/// <summary>
		/// Copies all of sourAr into destAr from startIndDest, cut off at the end of destAr.
		/// </summary>
		internal static byte[] InsertFromCopy(byte[] destAr, int startIndDest, byte[] sourAr)
		{
			if(destAr == null)
			{
				return null;
			}
			
			if(sourAr == null || sourAr.Length == 0)
			{
				return destAr;
			}

			if((destAr.Length == 0)||(destAr.Length <= startIndDest))
			{
				return destAr;
			}

			int countNumber;
			if((sourAr.Length + startIndDest) < destAr.Length)
			{
				countNumber		= sourAr.Length;
			}
			else
			{
				countNumber		= destAr.Length-startIndDest;
			}

			for(short i=0; i<countNumber; i++)
			{
				destAr[startIndDest+i]	= sourAr[i];
			}
			
			return destAr;
		}

	}
}
