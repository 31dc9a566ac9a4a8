/*
 * Builds the byte image of a write command. Setters collect the CRC type, CRC address, start
 * address and the data to write, and GetCmdAsAr lays them out after the length and command-type
 * bytes. When no data is set, the constructor's nine-byte template is used as it stands.
 */
using System;
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd
{
	//==================================================================
	// class CmdWrite
	//==================================================================
	public class CmdWrite : LegicCommand
	{
		// ----- private: ----------------------------

		// ----- protected: ----------------------------
		protected const int IND_CRC_TYPE	= 2;
		/// <summary>
		/// Byte positions in dataAr; each address is stored high byte first.
		/// </summary>
		protected const int IND_CRCA_HIG	= 3;
		protected const int IND_CRCA_LOW	= 4;
		protected const int IND_ADDR_HIG	= 5;
		protected const int IND_ADDR_LOW	= 6;
		protected const int IND_WRITE_LNG	= 7;
		protected const int IND_WRITE_STR	= 8;
		
		protected byte	crcType;
		protected int	crcAddr;
		protected int	startAddr;
		protected byte  writeStrLng;
		protected byte[] writeStr;

		// ----- internal: ----------------------------
		internal CmdWrite()
		{
			cmdType				= CMD_TYPE.WRITE;
			cmdBytes			= new byte[9] {	8,
												cmdType.TypeValue,
												0x00,	// crc type	     (*)
												0x00,	// crc addr high (*)
												0x00,	// crc addr low  (*)
												0x00,	// addr high     (*)
												0x00,	// addr low      (*)
												0x00,	// write length  (*)
												0x00};	// write string  (*)
		}
		
		
		/// <summary>
		/// Stellt das ausgangswert des dataAr als Byteimage des Write-Kommando bereit.
		/// </summary>		
		protected override void GetCmdAsAr()
		{
			// alle Kommandoteile inkl. evt. Data zusammenstellen
			if(writeStrLng != 0)
			{
				// Byte 0 counts the bytes that follow it: the template's 8 plus the data length.
				// So 3 data bytes give 11 and a 12-byte array.
				int i				= writeStrLng + cmdBytes[0];
				dataAr				= new byte[i+1];
				dataAr[0]			= (byte)i;
				dataAr[1]			= cmdBytes[1];
				dataAr[IND_CRC_TYPE]	= crcType;
				// Masking with 0xFF00 and dividing by 256 gives the high byte, so 0x1234 becomes
				// 0x12 here and 0x34 on the next line. Bits above 16 are dropped.
				dataAr[IND_CRCA_HIG]	= (byte)((65280&crcAddr)/256);
				dataAr[IND_CRCA_LOW]	= (byte)(255&crcAddr);
				dataAr[IND_ADDR_HIG]	= (byte)((65280&startAddr)/256);
				dataAr[IND_ADDR_LOW]	= (byte)(255&startAddr);
				// Byte 7 holds the data length; the data is then copied from index 8, clipped to
				// writeStrLng bytes.
				dataAr[IND_WRITE_LNG]	= writeStrLng;
				
				// write
				dataAr				= ArrayHnd.InsertCopyFromCount(dataAr, IND_WRITE_STR, writeStr, 0, writeStrLng);
			}
			else
			{
				// Without data the result is a fresh copy of the template, so later changes to
				// dataAr don't touch cmdBytes.
				dataAr				= ArrayHnd.CopyFrom(cmdBytes, 0);
			}
		}

		internal Symelor.Kem.KemSegment.LegicCommandCtr.Type.CRC_TYPE CrcType
		{
			set{crcType = value.TypeValue;}
		}

		internal int CrcAdress
		{
			set{crcAddr = value;}
		}

		internal int StartAdress
		{
			set{startAddr = value;}
		}
		
		/// <summary>
		/// Keeps a reference to writeS, not a copy. The length is cast to byte, so a 300-byte array
		/// would be recorded as 44. Null clears the data and selects the template path in
		/// GetCmdAsAr.
		/// </summary>
		internal void SetWriteString(byte[] writeS)
		{
			if(writeS != null)
			{
				writeStrLng		= (byte)writeS.Length;
				writeStr		= writeS;
			}
			else
			{
				writeStrLng		= 0;
				writeStr		= null;
			}
		}
	}
}
