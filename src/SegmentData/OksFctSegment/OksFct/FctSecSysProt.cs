/*
 * Function record with an eight-byte data block: a four-byte hash, a three-byte value named spc
 * and one reserved zero byte, in that order. Setters fit their input to these fixed sizes,
 * GetFunctionData writes the block and SetFunctionData reads it back. Static helpers give byte
 * offsets into the whole function so callers can address the hash and spc there.
 */
using System;
using Symelor.Kem.KemSegment.SegmentData;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment;

namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
	//==================================================================
	// class FctSecSysProt
	//==================================================================
	internal class FctSecSysProt : OksFunction
	{
		// ----- private: ----------------------------
		const int	HASH_LENGTH			= 4;
		const int	SPC_LENGTH			= 3;
		const int ADDITIONAL			= 1; // reserved
		const int	FUNCTIONDATA_LENGTH	= HASH_LENGTH + SPC_LENGTH + ADDITIONAL;

		// ----- protected: ----------------------------
		protected byte[] hash;
		protected byte[] spc;

		internal FctSecSysProt()
		{
			functType				= OksFctType.SECURITY_SYS_PROT;
			functionVersion			= 1;
			hash					= new byte[HASH_LENGTH];
			spc						= new byte[SPC_LENGTH];
		}
		
		// ----- internal: ----------------------------
		protected override void GetFunctionData()
		{
			byte[] reservedBytes = new byte[ADDITIONAL];

			functionData		= new byte[GetFctDataLength()];
			int i				= 0;
			
			hash.CopyTo(functionData, i);
			i += HASH_LENGTH;
			spc.CopyTo(functionData, i);
			i += SPC_LENGTH;

			reservedBytes.CopyTo(functionData, i);
			i += ADDITIONAL;
		}
		
		/// <summary>
		/// Null resets spc to zeros. A shorter array overwrites only the first bytes and keeps the
		/// rest, and a longer one is cut to its first three bytes.
		/// </summary>
		internal void SetSpc(byte[] spcAr)
		{
			if(spcAr == null)
			{
				spc = new Byte[SPC_LENGTH];
				return;
			}

			if(spcAr.Length <= SPC_LENGTH)
				spcAr.CopyTo(spc, 0);

			if(spcAr.Length > SPC_LENGTH)
			{
				for(int i=0; i<SPC_LENGTH; i++)
				{
					spc[i]	= spcAr[i];
				}
			}
		}
		
		/// <summary>
		/// Like SetSpc, except that null leaves the hash untouched; a shorter array still keeps the
		/// remaining old bytes.
		/// </summary>
		internal void SetHash(byte[] hashAr)
		{
			if(hashAr == null)
				return;

			if(hashAr.Length <= HASH_LENGTH)
				hashAr.CopyTo(hash, 0);

			if(hashAr.Length > HASH_LENGTH)
			{
				for(int i=0;i<HASH_LENGTH;i++)
				{
					hash[i]	= hashAr[i];
				}
			}
		}

		/// <summary>
		/// Offsets count from the start of the function, so the header length comes first; spc lies
		/// four bytes further on.
		/// </summary>
		internal static int GetFunctionOffsetToHash()
		{
			return OksFunction.HeaderLength;
		}
		
		internal static int GetHashLength()
		{
			return HASH_LENGTH;
		}
		
		internal static int GetFunctionOffsetToSpc()
		{
			return OksFunction.HeaderLength + HASH_LENGTH;
		}

		internal static int GetSpcLength()
		{
			return SPC_LENGTH;
		}
				
		/// <summary>
		/// Reads the hash and then spc. If the spc range fails the check, the new hash is already
		/// stored and spc keeps its old value.
		/// </summary>
		protected override void SetFunctionData()
		{
			int i = 0;
			// Hash
			if(IsStartIndAndLengthFail(i, HASH_LENGTH))
				return;

			byte[] mhash	= new byte[HASH_LENGTH];
			for(int j=0; j<HASH_LENGTH; j++)
			{
				mhash[j]	= functionData[i+j];
			}
			hash			= mhash;
			i += HASH_LENGTH;
			
				// SPC
				if(IsStartIndAndLengthFail(i, SPC_LENGTH))
					return;

				byte[] mspc		= new byte[SPC_LENGTH];
				for(int j=0; j<SPC_LENGTH; j++)
				{
					mspc[j]		= functionData[i+j];
				}
				spc				= mspc;
				i += SPC_LENGTH;
		}
		
		/// <summary>
		/// Both getters return a new copy, so changing the result does not alter the stored bytes.
		/// </summary>
		internal void GetSpc(ref byte[] spcAr)
		{
			spcAr				= new byte[spc.Length];
			spc.CopyTo(spcAr, 0);
		}
		
		internal void GetHash(ref byte[] hashAr)
		{
			hashAr				= new byte[hash.Length];
			hash.CopyTo(hashAr,0);
		}
		
		/// <summary>
		/// Reports invalid only when all four hash bytes are zero; any nonzero byte makes it valid.
		/// </summary>
		internal bool IsHashValid()
		{
			bool hashValid = true;
			
			if  (hash[0] == 0x00 &&
				 hash[1] == 0x00 &&
				 hash[2] == 0x00 &&
				 hash[3] == 0x00)
				hashValid = false;

			return hashValid;
		}
		
		protected override int GetFctDataLength()
		{
			return FUNCTIONDATA_LENGTH;
		}

		/// <summary>
		/// Static size of the data block; OksFctAppInfo uses it to place the function data.
		/// </summary>
		internal static int Length
		{
			get{return FUNCTIONDATA_LENGTH;}
		}
	}
}
