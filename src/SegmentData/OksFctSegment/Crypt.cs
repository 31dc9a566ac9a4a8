/*
 * Process-wide XOR scrambler. GetInstance creates one shared object with a four-byte key,
 * Parameter replaces the key, and DoCrypt XORs arrays in place with the key repeated. Because XOR
 * undoes itself, the same call both encrypts and decrypts.
 */
using System;
namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment
{
	internal class Crypt
	{
		// ----- private: ------------------------
		const int CRYPT_CODE_LENGTH		= 4;

		private static	Crypt crypt;
		private byte[]	cryptCode;
		
		private Crypt()
		{
		}
		
		// ----- internal: ------------------------
		internal static Crypt GetInstance()
		{
			if(crypt == null)
			{
				crypt				= new Crypt();
				crypt.cryptCode		= new byte[CRYPT_CODE_LENGTH];
			}
			return crypt;
		}

		internal byte[] Parameter
		{
			set		{SetParameter(value);}
			get		{return GetParameter();}
		}
		
		private byte[] GetParameter()
		{
			return cryptCode;
		}
		
		private void SetParameter(byte[] val)
		{
		    // The key takes the length of the new value, so keys of other sizes are kept as given.
		    if (val.Length != cryptCode.Length)
		        cryptCode = new byte[val.Length];
			val.CopyTo(cryptCode, 0);
		}
		
		internal void DoCrypt(ref byte[] array)
		{
			if(cryptCode == null)
			{
				return;
			}
			
				int aLength	= array.Length;
				int cLength	= cryptCode.Length;

			// The key index wraps around: with a 4-byte key, array bytes 4 and 5 use key bytes 0
			// and 1.
			for(int i = 0, j = 0; i < aLength; i++, j++)
			{
				if(j == cLength)
				{
					j		= 0;
				}
				
				array[i]	= (byte)(array[i] ^ cryptCode[j]);
			}
		}
		
		internal void DoCrypt(ref byte[] array, int startIndex, int stopIndex)
		{
			if(cryptCode == null)
			{
				return;
			}
			
			int cLength = cryptCode.Length;

			// The key position restarts at startIndex and stopIndex is exclusive. A range
			// therefore gets the same key stream a separate array of those bytes would get.
			for(int i = startIndex, j = 0; i < stopIndex; i++, j++)
			{
				if(j == cLength)
				{
					j		= 0;
				}
				
				array[i]	= (byte)(array[i] ^ cryptCode[j]);
			}
		}
		
		internal void DoCrypt(ref byte[] array, byte[] codeTwo)
		{
			// Applies the stored key first and then codeTwo, both cycling from the start of the
			// array. Since XOR order doesn't matter, the same call reverses it.
			DoCrypt(ref array);
		
			for(int i = 0, j = 0; i < array.Length; i++, j++)
			{
				if(j == codeTwo.Length)
				{
					j		= 0;
				}
				
				array[i]	= (byte)(array[i] ^ codeTwo[j]);
			}
		}
		
		internal void DoCrypt(ref byte[] array, int startIndex, int stopIndex, byte[] codeTwo)
		{
			DoCrypt(ref array, startIndex, stopIndex);
		
			int cLength = codeTwo.Length;

			for(int i = startIndex, j = 0; i < stopIndex; i++, j++)
			{
				if(j == cLength)
				{
					j		= 0;
				}
				
				array[i]	= (byte)(array[i] ^ codeTwo[j]);
			}
		}
	}
}
