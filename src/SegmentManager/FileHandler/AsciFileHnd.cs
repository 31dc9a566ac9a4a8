/*
 * Turns an OKS function frame into text command lines for its required medium. The lines are: CTXP
 * to select the medium, WRD zeroing four bytes at the hash address, WRD lines carrying the
 * application data in chunks, and a final WRD writing the hash data. Addresses are four hex
 * digits, and data is two uppercase hex digits per byte.
 */
using System;
using System.Collections.Generic;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment;
using Symelor.Kem.KemSegment.SegmentManager;

namespace Symelor.Kem.KemSegment.SegmentManager.FileHandler
{
	internal class AsciFileHnd
	{
		private int maxDataSignPerCommand;
		private OksFctFrame oksFctFrame;

		public AsciFileHnd()
		{
			// Default chunk size, in data bytes per WRD line.
			maxDataSignPerCommand = 112; // for OQP
		}

		internal int MaxSignsPerCommand
		{
			get { return maxDataSignPerCommand; }
			set
			{
				// Only even values above 16 are accepted, and 12 is taken off for the fixed part
				// of a line. Example: setting 128 stores 116, which the getter then returns; 15 or
				// 127 are ignored.
				if(value > 16 && (value & 0x00000001) == 0)
				// value above 16 and a multiple of 2
				{maxDataSignPerCommand =  value - 12;} // max minus fix signs
			}
		}

		internal List<string> GetAsciFile(OksFctFrame oksFunctionFrame)
		{
			List<string> retListe = new List<string>();

			oksFctFrame = oksFunctionFrame;
			// Without a valid required medium, the fail code is set and the list comes back empty.
			if(!oksFctFrame.RequiredMediumUid.IsValid())
			{
				SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_ProgrammingFail_RequiredMediumNotDefined;
				return retListe; // empty
			}
			oksFctFrame.CurrentMedium = oksFctFrame.RequiredMediumUid;

			// 1. Line: Select Medium
			string tmp = oksFctFrame.RequiredMediumUid.PrimeId;
			string cmdLine1 = "CTXP " + tmp;
			retListe.Add(cmdLine1);

			// 2. Line: Write Data to Activate the new level
			int start_adr = oksFctFrame.HashAddress;
			// zero Data to Hash Address
			Byte[] hashad = new byte[4];
			tmp = UShortToNumerString((UInt16)start_adr);
			string tmpByAr = ArrayToHexString(hashad);
			string cmdLineWeHs = "WRD " + tmp + " " + tmpByAr;
			retListe.Add(cmdLineWeHs);

			// 3. Line: Secure System Protection
			int secCodeLength = oksFctFrame.GetFixLengthOfSecuritySystemProtection();

			// 4. Line(s): Write Data onto Medium
			int start_da = oksFctFrame.AppDataStartAddress;
			// The first secCodeLength bytes of the data are not written; writing starts that many
			// bytes into the app data area.
			start_da += secCodeLength;
			Byte[] data = oksFctFrame.AppDataToWrite;

			Byte[] datas = new byte[data.Length-secCodeLength];
			for(int i=0; i<(data.Length-secCodeLength); i++)
			{datas[i] = data[i+secCodeLength];}
			data = datas;
			// Data beginnend Adresse: start_da
			// Im ersten Schritt werden alle dazu verwendeten Telegramme lediglich generiert.
			if(data.Length > maxDataSignPerCommand)
			{
				// Example with 112 per line and 250 bytes: 250/112 gives two full lines of 112, at
				// start and at start+112, and the remaining 26 bytes go to the final line at
				// start+224.
				int maxCmds = data.Length / maxDataSignPerCommand;
				for(int c=0; c<maxCmds; c++)
				{
					Byte[] datasTx = new byte[maxDataSignPerCommand];
					for(int a=0; a<maxDataSignPerCommand; a++)
					{datasTx[a] = data[a];}
					tmp = UShortToNumerString((UInt16)start_da);
					tmpByAr = ArrayToHexString(datasTx);
					string cmdLineDa1 = "WRD " + tmp + " " + tmpByAr;
					retListe.Add(cmdLineDa1);
					datasTx = new byte[data.Length-maxDataSignPerCommand];
					datasTx = ArrayToArray(data, maxDataSignPerCommand, datasTx.Length);
					start_da = start_da + maxDataSignPerCommand;
					data = datasTx;
				}
			}
			// Die letzten Daten zum Schreiben
			tmp = UShortToNumerString((UInt16)start_da);
			tmpByAr = ArrayToHexString(data);
			string cmdLineDa2 = "WRD " + tmp + " " + tmpByAr;
			retListe.Add(cmdLineDa2);

			// 5. Line: Write Data to Activate the new level
			// und Data to Hash Address
			int hashastart = oksFctFrame.HashAddress;
			Byte[] homask = oksFctFrame.HashData;
			tmp = UShortToNumerString((UInt16)hashastart);
			tmpByAr = ArrayToHexString(homask);
			string cmdLineWHs = "WRD " + tmp + " " + tmpByAr;
			retListe.Add(cmdLineWHs);

			return retListe;
		}

		private string ArrayToHexString(byte[] array)
		{
			if(array == null) { return (""); }

			string aString = "";
			foreach(byte b in array)
			{
				if(b < 0x10) {aString = aString + "0";}
				aString = aString + b.ToString("X");
			}
			return aString;
		}
		/// <summary>
		/// Big-endian: 300 (0x012C) becomes "012C".
		/// </summary>
		private string UShortToNumerString(UInt16 value)
		{
			Byte[] resultBytes = new byte[2];
			resultBytes[1] = Convert.ToByte(value & 0x00FF);
			resultBytes[0] = Convert.ToByte((value >> 8) & 0x00FF);
			return ArrayToHexString(resultBytes);
		}
		/// <summary>
		/// Copies size bytes from index onward, padding with zeros past the end of the source.
		/// </summary>
		private Byte[] ArrayToArray(Byte[] sourceArray, int index, int size)
		{
			Byte[] retB = new Byte[size];
			for(int i=0; i<size; ++i)
			{
				if(index+i < sourceArray.Length)
				{ retB[i] = sourceArray[index+i]; }
				else
				{ retB[i] = 0; }
			}
			return retB;
		}
	}
}
