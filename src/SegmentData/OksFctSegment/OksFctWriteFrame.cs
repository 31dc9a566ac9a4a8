/*
 * Collects OKS function records for one write, one slot per OksFctType order value, and turns them
 * into one encrypted byte block. Each Set method builds a record through OksFctFactory, stores it
 * in oksFctAr and marks the same slot in havingFunction. ResetWriteFrame always re-creates the
 * security system protection record, so its SPC and hash setters can fill it later. GetAppData
 * walks the slots in order, encrypts each record with the current medium's UID through the frame's
 * crypt object and joins the results. Deletion marks are kept apart in deleteFctAr and are only
 * read back through IsOksFctToDelete.
 */
using System;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct;
using System.IO;

namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment
{
	internal class OksFctWriteFrame
	{
		/// <summary>
		/// Write OksFunction
		/// </summary>
		private OksFct.OksFunction[] oksFctAr;

		/// <summary>
		/// Scratch record shared by all setters and overwritten on every call; it holds no state
		/// between calls.
		/// </summary>
		private OksFct.OksFunction tempOksFct;
		
		/// <summary>
		/// Scratch type shared by all setters and overwritten on every call, like tempOksFct.
		/// </summary>
		private OksFctType tempFctType;

		// Diese Klasse verweist auf <OCode>.<OKS>.<Frame>
		private OksFctFrame fctFrame;
		
		/// <summary>
		/// Parallel to oksFctAr: every setter that stores a record also stores its type here, so a
		/// non-null entry means the slot is filled.
		/// </summary>
		private OksFctType[] havingFunction;

		/// <summary>
		/// Marks types for deletion by OrderVal, independent of oksFctAr; GetAppData does not read
		/// it.
		/// </summary>
		private OksFctType[] deleteFctAr;

		internal OksFctWriteFrame(OksFctFrame bFrame)
		{
			this.fctFrame = bFrame;
			this.ResetWriteFrame();
			InitSecSysProt();
		}

		internal void ResetWriteFrame()
		{
			// Every array is sized to the number of function types, so each type's OrderVal is a
			// valid index.
			int count = OksFctType.GetCountType();
			oksFctAr = new OksFct.OksFunction[count];
			havingFunction = new OksFctType[count];
			deleteFctAr = new OksFctType[count];
			// Clears every other slot, but the security system protection record is always
			// re-created, so SetSecSysProtSpc and SetSecSysProtHash find an instance.
			InitSecSysProt();
		}

		internal void SetSecSysProtSpc(byte[]	spcAr)
		{
			tempFctType = OksFctType.SECURITY_SYS_PROT;
			// Uses the record left by InitSecSysProt rather than creating a new one, so values set
			// earlier on it are kept.
			tempOksFct  = oksFctAr[tempFctType.OrderVal];

			              ((OksFct.FctSecSysProt)tempOksFct).SetSpc(spcAr);
		}

		internal void InitSecSysProt()
		{
			tempFctType = OksFctType.SECURITY_SYS_PROT;
			tempOksFct  = OksFct.OksFctFactory.NewOksFunction(tempFctType);

			oksFctAr[tempFctType.OrderVal] = tempOksFct;
			havingFunction[tempFctType.OrderVal] = tempFctType;
		}

		internal void SetSecSysProtHash(byte[]	hashAr)
		{
			tempFctType = OksFctType.SECURITY_SYS_PROT;
			// Updates the same existing record as SetSecSysProtSpc, so SPC and hash can be set in
			// either order.
			tempOksFct  = oksFctAr[tempFctType.OrderVal];

			((OksFct.FctSecSysProt)tempOksFct).SetHash(hashAr);
		}

		internal void SetSecTwinTime(DateTime start, DateTime stop)
		{
			tempFctType = OksFctType.SECURITY_TWIN_TIME;
			// A new record replaces any earlier one of this type, so only the last call's values
			// are written.
			tempOksFct  = OksFct.OksFctFactory.NewOksFunction(tempFctType);

								((OksFct.FctSecTwinTime)tempOksFct).Set(start, stop);

			oksFctAr[tempFctType.OrderVal] = tempOksFct;
			havingFunction[tempFctType.OrderVal] = tempFctType;
		}

		internal void SetSecMaintenance(bool opener, bool closer)
		{
			tempFctType = OksFctType.SECURITY_MAINTENANCE;
			tempOksFct  = OksFct.OksFctFactory.NewOksFunction(tempFctType);

								((OksFct.FctSecToggleMaint)tempOksFct).Set(opener, closer);

			oksFctAr[tempFctType.OrderVal] = tempOksFct;
			havingFunction[tempFctType.OrderVal] = tempFctType;
		}

		/// <summary>
		/// Same slot as the bool overload; whichever overload runs last wins.
		/// </summary>
		internal void SetSecMaintenance(byte maintenanceByte)
		{
			tempFctType = OksFctType.SECURITY_MAINTENANCE;
			tempOksFct  = OksFct.OksFctFactory.NewOksFunction(tempFctType);

								((OksFct.FctSecToggleMaint)tempOksFct).Set(maintenanceByte);

			oksFctAr[tempFctType.OrderVal] = tempOksFct;
			havingFunction[tempFctType.OrderVal] = tempFctType;
		}

		internal void SetMutReplace(DateTime validDate, LegicPrimeUid replaceUid)
		{
			tempFctType = OksFctType.MUTATION_REPLACE;
			tempOksFct  = OksFct.OksFctFactory.NewOksFunction(tempFctType);

								((OksFct.FctMutReplace)tempOksFct).Set(validDate, replaceUid);

			oksFctAr[tempFctType.OrderVal] = tempOksFct;
			havingFunction[tempFctType.OrderVal] = tempFctType;
		}

		internal void SetMutDelete(DateTime validDate, LegicPrimeUid[] mediumDelList)
		{
			tempFctType = OksFctType.MUTATION_DELETE;
			tempOksFct  = OksFct.OksFctFactory.NewOksFunction(tempFctType);

								((OksFct.FctMutDelete)tempOksFct).Set(validDate, mediumDelList);

			oksFctAr[tempFctType.OrderVal] = tempOksFct;
			this.havingFunction[tempFctType.OrderVal] = tempFctType;
		}

		internal void SetMutInsert(DateTime validDate, LegicPrimeUid mediumReferenz, LegicPrimeUid[] mediumInsList)
		{
			tempFctType = OksFctType.MUTATION_INSERT;
			tempOksFct  = OksFct.OksFctFactory.NewOksFunction(tempFctType);

								((OksFct.FctMutInsert)tempOksFct).Set(validDate, mediumReferenz, mediumInsList);

			oksFctAr[tempFctType.OrderVal] = tempOksFct;
			havingFunction[tempFctType.OrderVal] = tempFctType;
		}

		internal void SetMutBlackActL(DateTime validDate,	BlackListMedium[] mediumBlackList, 
																											LegicPrimeUid[]	 actuatorList)
		{
			tempFctType = OksFctType.MUTATION_BLACK_VISITOR;
			tempOksFct  = OksFct.OksFctFactory.NewOksFunction(tempFctType);

								((OksFct.FctMutBlackVisitor)tempOksFct).Set(validDate, mediumBlackList, actuatorList);

			oksFctAr[tempFctType.OrderVal] = tempOksFct;
			havingFunction[tempFctType.OrderVal] = tempFctType;
		}

		internal void SetMutBlackMRef(DateTime validDate,	BlackListMedium[] mediumBlackList, 
																											LegicPrimeUid[]	 mediumReferenz)
		{
			tempFctType = OksFctType.MUTATION_BLACK_VIRTUAL;
			tempOksFct  = OksFct.OksFctFactory.NewOksFunction(tempFctType);

								((OksFct.FctMutBlackVirtual)tempOksFct).Set(validDate, mediumBlackList, mediumReferenz);

			oksFctAr[tempFctType.OrderVal] = tempOksFct;
			havingFunction[tempFctType.OrderVal] = tempFctType;
		}

		internal void SetAuthVirtual(DateTime start, DateTime stop, LegicPrimeUid[] referenzList)
		{
			tempFctType = OksFctType.AUTH_VIRTUAL;
			tempOksFct  = OksFct.OksFctFactory.NewOksFunction(tempFctType);

								((OksFct.FctAuthVirtual)tempOksFct).Set(start, stop, referenzList);

			oksFctAr[tempFctType.OrderVal] = tempOksFct;
			havingFunction[tempFctType.OrderVal] = tempFctType;
		}

		internal void SetAuthVirtual(DateTime start, DateTime stop)
		{
			tempFctType = OksFctType.AUTH_VIRTUAL;
			// Only changes the times of a record set earlier by the three-argument overload; if
			// none exists the call does nothing.
			if (oksFctAr[tempFctType.OrderVal] != null)
			{
				tempOksFct = oksFctAr[tempFctType.OrderVal];
				                      ((OksFct.FctAuthVirtual)tempOksFct).Set(start, stop);
			}
		}

		internal void SetAuthVisitor(DateTime start, DateTime stop, LegicPrimeUid[] actuatorList)
		{
			tempFctType = OksFctType.AUTH_VISITOR;
			tempOksFct  = OksFct.OksFctFactory.NewOksFunction(tempFctType);

								((OksFct.FctAuthVisitor)tempOksFct).Set(start, stop, actuatorList);

			oksFctAr[tempFctType.OrderVal] = tempOksFct;
			havingFunction[tempFctType.OrderVal] = tempFctType;
		}

		internal void SetAuthVisitor(DateTime start, DateTime stop)
		{
			tempFctType = OksFctType.AUTH_VISITOR;
			// Only changes the times of a record set earlier with an actuator list; otherwise
			// nothing happens.
			if (oksFctAr[tempFctType.OrderVal] != null)
			{
				tempOksFct = oksFctAr[tempFctType.OrderVal];
				                      ((OksFct.FctAuthVisitor)tempOksFct).Set(start, stop);
			}
		}

		internal void SetParTwinDure(TimeSpan dureIn5Min)
		{
			tempFctType = OksFctType.PARAM_TWIN_DURE;
			tempOksFct  = OksFct.OksFctFactory.NewOksFunction(tempFctType);

								((OksFct.FctParTwinDure)tempOksFct).Set(dureIn5Min);

			oksFctAr[tempFctType.OrderVal] = tempOksFct;
			havingFunction[tempFctType.OrderVal] = tempFctType;
		}

		internal void SetParPinDef(byte[] bytePin)
		{
			tempFctType = OksFctType.PARAM_PIN_DEF;
			tempOksFct  = OksFct.OksFctFactory.NewOksFunction(tempFctType);

								((OksFct.FctParPinDef)tempOksFct).Set(bytePin);

			oksFctAr[tempFctType.OrderVal] = tempOksFct;
			havingFunction[tempFctType.OrderVal] = tempFctType;
		}

		internal int GetNumberOfUsedBytes()
		{
			int numBytes = 0;

			// Sums the lengths of all filled slots; this is the size of the buffer GetAppData
			// allocates.
			for (int i=0; i<oksFctAr.Length; i++)
			{
				if (oksFctAr[i] != null)
				{
					numBytes += oksFctAr[i].GetFunctionLength();
				}
			}

			return numBytes;
		}

		internal int GetNumberOfUsedBytes(OksFctType oksFctType)
		{
			// Returns 0 for a type that was never set; havingFunction and oksFctAr are filled
			// together, so a marked slot holds a record.
			if (havingFunction[oksFctType.OrderVal] != null)
			{
				return oksFctAr[oksFctType.OrderVal].GetFunctionLength();
			}
			return 0;
		}

		/// <summary>
		/// 1.Verschlüsseln von <c>(0x01 0x01) OksSecSysProtV01</c>
		/// 2.Verschlüsseln restl. Funktionen
		/// </summary>
		/// <returns>Byte Array</returns>

		internal byte[] GetAppData()
		{
			// Only application memory version 0x01 is serialized; any other version yields an
			// empty array.
			if (fctFrame.appInfo.AppMemVersion == 0x01)
			{
				byte[] byteAr = new byte[this.GetNumberOfUsedBytes()];
				NewSegmentWrite();		// 2005-02-17

				// The medium's UID is the key input for every record's encryption.
				byte[] uid      = fctFrame.CurrentMedium.GetUidAsArray();

				// call functions
				int index=0;
				int numBytes=0;

				for (int i=0; i<oksFctAr.Length; i++)
				{
					if (oksFctAr[i] != null)
					{
						// Records are placed back to back in slot order, e.g. lengths 10 and 6
						// give offsets 0 and 10 in a 16-byte buffer.
						numBytes = oksFctAr[i].GetFunctionLength();

                        byte[] arrTemp = oksFctAr[i].GetFctBytes();

						// Appends the record's byte count to the text file before encryption.
						FunctionToFile(arrTemp);

						// Bei der ersten Funktion bleibt der Hash unverschlüsselt, verschlüsselt wird immer mit der UID
						if (i == 0)
						{
							// For slot 0 the range starts after the header and the hash, so the
							// hash stays plain; the footer is left out of the range in both
							// branches.
							fctFrame.crypt.DoCrypt(ref arrTemp, (OksFct.OksFunction.HeaderLength + fctFrame.HashLength), ((numBytes - OksFct.OksFunction.FooterLength)), uid);
						}
						else
						{
							// Other slots are encrypted from just after their header.
							fctFrame.crypt.DoCrypt(ref arrTemp, OksFct.OksFunction.HeaderLength, ((numBytes - OksFct.OksFunction.FooterLength)), uid);
						}

						arrTemp.CopyTo(byteAr, index);
						// Advances by the record's declared length, which is also what sized
						// byteAr.
						index += (numBytes);
					}
				}				
				return byteAr;
			}
			return new byte[0];

		}

		/// <summary>
		/// Liefert ein leeres Byte Array.
		/// </summary>
		internal byte[] GetApplicationData(byte appMemVersion, byte appMemStruct)
		{
			return new byte[0];
		}

		/// <summary>
		/// Is oksFct building in the new OcodeOks?
		/// </summary>
		internal bool IsOksFctUsed(OksFctType oksFct)
		{
			// True only if a setter or InitSecSysProt filled this slot since the last reset.
			if (havingFunction[oksFct.OrderVal] != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Setzt eine Funktion mit leerem Inhalt, damit nach dem Speichern
		/// die OKS-Funktion nicht mehr existiert.
		/// </summary>
		internal void SetOksFctToDelete(OksFctType deleteFct)
		{
			// Only records the mark; any record already in oksFctAr for this type stays in place.
			deleteFctAr[deleteFct.OrderVal] = deleteFct;
		}

		/// <summary>
		/// Is oksFct to be deleted?
		/// </summary>
		internal bool IsOksFctToDelete(OksFctType oksFct)
		{
			if (deleteFctAr[oksFct.OrderVal] != null)
			{
				return true;
			}
			return false;
		}

		private void FunctionToFile(byte[] stream)
		{
			// Opens the text file in append mode in the working directory, creating it if absent.
			StreamWriter streamWriter = new StreamWriter("OksFct Write decrypted.txt", true);   
		  
			streamWriter.Write(string.Format("{0} bytes", stream.Length));
			streamWriter.WriteLine("");
			streamWriter.Close();		
		} 
		
			
		private void NewSegmentWrite()
		{
			// Appends a blank line, a heading and the local time, starting a new block before the
			// per-record lengths.
			StreamWriter streamWriter = new StreamWriter("OksFct Write decrypted.txt", true);   
			streamWriter.WriteLine("");
		  
			// Die Basis-Parameter
			DateTime date = DateTime.Now;
			string dateString = date.ToString();
			
			streamWriter.WriteLine("Oks Functions before encrypting:");
			streamWriter.WriteLine("Write at: " + dateString);
			streamWriter.Close();		
		}
			
		
	}

	
}
