/*
 * Parses application bytes read from a medium into one function object per function type, then
 * serves their contents through typed getters. SetApplicationData walks the data as consecutive
 * records, each with a header holding function group, function and a 16-bit length. For every
 * record it looks up the type, copies the record, decrypts it through the owning frame keyed by
 * the medium UID, and stores it in a slot indexed by the type's OrderVal. Failures are never
 * thrown; they are written to SegDataFail.CurrentFail and parsing stops at that record.
 * ResetReadFrame empties all slots before a new parse.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct;

namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment
{
    /// <summary>
    /// Is a design-order to be oksSet/function-specify. A frame reads a bytes-array
    /// from the legic-reader or from the legic-medium and look for index in the frame
    /// that are containing an instruction to oksSet/function-control.
    /// </summary>
    class OksFctReadFrame
    {
        /// <summary>
        /// Owning frame; it supplies the expected data length, the crypt object, hash length,
        /// medium UID, job, and the hash and AVC checks used while parsing.
        /// </summary>
        private OksFctFrame fctFrame;
        /// <summary>
        /// This frame's own functions; ResetReadFrame replaces them.
        /// </summary>
        private OksFct.OksFunction[] oksFctAr;
        /// <summary>
        /// Scratch reference overwritten by every getter; it only holds the function looked up
        /// last.
        /// </summary>
        private OksFct.OksFunction tempOksFct;
        /// <summary>
        /// Marks which types were fully stored, indexed by OrderVal; IsOksFctUsed and
        /// GetNumberOfUsedBytes(type) read this array rather than oksFctAr.
        /// </summary>
        private OksFctType[] havingFunction;

        internal OksFctReadFrame(OksFctFrame bFrame)
        {
            // The frame is assigned first, and the arrays are sized before any getter or parse can
            // run.
            this.fctFrame = bFrame;
            this.ResetReadFrame();
        }

        internal void ResetReadFrame()
        {
            // Both arrays get one slot per known type, so every OrderVal must lie in 0..count-1.
            int length = OksFctType.GetCountType();
            oksFctAr = new OksFct.OksFunction[length];
            havingFunction = new OksFctType[length];
        }

        internal void SetApplicationData(byte[] dataAr)
        {

            if (dataAr == null)
            {
                // Null input only records the failure; slots filled by an earlier parse stay as
                // they were.
                SegDataFail.CurrentFail = SegDataFail.SegmentData_Tgl_DataNullOrSimilar;
            }
            else
            {
                // The length is checked against the announced application data length only when
                // the app memory offset is nonzero; a mismatch aborts before any parsing.
                if (this.fctFrame.OffsetToAppMemory != 0)
                {
                    if (dataAr.Length != this.fctFrame.appInfo.AppData_LengthAppData)
                    {
                        SegDataFail.CurrentFail = SegDataFail.SegmentData_OksFct_FctInfoAndFctDataMismatch;
                        return;
                    }
                }

                // application requires no data
                if (dataAr.Length == 0)
                {
                    // Empty data is valid and leaves every slot empty.
                    return;
                }

                int funcIndex = 0;
                int lengthOks = 0;

                // The bound keeps at least 9 bytes from i to the end, so data of 8 bytes or fewer
                // is never parsed.
                for (int i = funcIndex; i < dataAr.Length - 8; i++)
                {

                    // look for an id
                    OksFctType oksFctType = OksFctType.GetDefType(dataAr[i + OksFct.OksFunction.Index_FunctionGroup], dataAr[i + OksFct.OksFunction.Index_Function]);

                    // no oks-type
                    if (oksFctType == null)
                    {
                        // A header of four zero bytes ends parsing without a failure, which lets
                        // zero padding follow the last record.
                        if (dataAr[i + OksFct.OksFunction.Index_FunctionGroup] == 0 &&
                        dataAr[i + OksFct.OksFunction.Index_Function] == 0 &&
                        dataAr[i + OksFct.OksFunction.Index_LengthLow] == 0 &&
                        dataAr[i + OksFct.OksFunction.Index_LengthHigh] == 0)
                        {
                            // all zero is a synonym for with no function will be specified
                            return;
                        }

                        // An unknown header is reported as an unknown function when a valid hash
                        // is present, otherwise as an unspecified failure.
                        if (this.fctFrame.IsHashValid())
                        {
                            SegDataFail.CurrentFail = SegDataFail.SegmentData_OksFct_UnknownFunction;
                            return;
                        }
                        else
                        {
                            SegDataFail.CurrentFail = SegDataFail.SegmentData_OksFct_UnknownFail;
                            return;
                        }
                    }

                    int index = oksFctType.OrderVal;
                    // The slot is filled before the length check, so if that check fails the slot
                    // holds a function whose bytes were never set, while havingFunction stays
                    // empty for it.
                    oksFctAr[index] = OksFctFactory.NewOksFunction(oksFctType);
                    // Record length is the little-endian length field plus FrameCount, e.g. low
                    // 0x10 and high 0x01 give 0x110 = 272 bytes, plus FrameCount.
                    lengthOks = (dataAr[i + OksFct.OksFunction.Index_LengthLow] + (dataAr[i + OksFct.OksFunction.Index_LengthHigh] << 8)) + OksFct.OksFunction.FrameCount;
                    // A record running past the end of the data aborts with a mismatch failure.
                    if ((i + lengthOks) > dataAr.Length)
                    {
                        SegDataFail.CurrentFail = SegDataFail.SegmentData_OksFct_FctInfoAndFctDataMismatch;
                        return;
                    }
                    // Decryption works on this copy, so dataAr stays as it was read.
                    byte[] oksFctBytes = new byte[lengthOks];
                    for (int j = 0; j < lengthOks; j++)
                    {
                        oksFctBytes[j] = dataAr[i + j];
                    }

                    if (oksFctType.IsTypeOf(OksFctType.SECURITY_SYS_PROT))
                    {
                        #region DECRYPTION FOR SecSystProt
                        // Here the decryption start offset also skips HashLength bytes after the
                        // header; all other records start right after the header.
                        this.fctFrame.crypt.DoCrypt(ref oksFctBytes, OksFct.OksFunction.HeaderLength + this.fctFrame.HashLength, lengthOks - OksFct.OksFunction.FooterLength, this.fctFrame.CurrentMedium.GetUidAsArray());
                        oksFctAr[index].SetFctBytes(oksFctBytes);
                        havingFunction[index] = oksFctType;

                        // System Protection-Hash check
                        if (this.fctFrame.IsHashValid() && (this.fctFrame.Job != OksFctJob.OksFctSeg_WriteSecSysProt))
                        {
                            // System Protection AVC check
                            if (!this.fctFrame.IsAvcCorrect())
                            {
                                // The AVC check only runs when a hash is valid and the job is not
                                // writing system protection, and a failed check is reported as a
                                // wrong hash.
                                SegDataFail.CurrentFail = SegDataFail.SegmentData_OksFct_HashWrong;
                                return;
                            }
                        }
                        #endregion DECRYPTION FOR SecSystProt
                    }
                    else
                    {
                        #region DECRYPTION FOR NOT SecSystProt
                        // check if System Protection was read
                        if (!this.fctFrame.IsHashValid())
                        {
                            // Every record other than system protection is refused while the
                            // owning frame reports no valid hash.
                            SegDataFail.CurrentFail = SegDataFail.SegmentData_OksFct_HashMissing;
                            return;
                        }

                        this.fctFrame.crypt.DoCrypt(ref oksFctBytes, OksFct.OksFunction.HeaderLength, lengthOks - OksFct.OksFunction.FooterLength, this.fctFrame.CurrentMedium.GetUidAsArray());
                        FunctionFail failFct = oksFctAr[index].SetFctBytes(oksFctBytes);
                        havingFunction[index] = oksFctType;

                        // Only the two fail kinds checked below stop parsing; any other
                        // non-NO_FAIL result lets the loop continue.
                        if (failFct != FunctionFail.NO_FAIL)
                        {
                            if (failFct == FunctionFail.INDEX_AND_LENGTH_FAIL)
                            {
                                SegDataFail.CurrentFail = SegDataFail.SegmentData_OksFct_NotInterpretableData;
                                return;
                            }

                            if (failFct == FunctionFail.CRC_FAIL)
                            {
                                SegDataFail.CurrentFail = SegDataFail.SegmentData_OksFct_CrcFail;
                                return;
                            }
                        }
                        #endregion DECRYPTION FOR NOT SecSystProt
                    }


                    // Moves to the next record; the loop's own i++ adds the final 1, e.g. i = 0
                    // with a 24-byte record continues at i = 24.
                    i += lengthOks - 1;
                }
            }
        }

        #region System Protection
        internal void GetSecSysProtSpc(ref byte[] spcAr)
        {
            // The slot is fixed by OrderVal; if system protection was not read, spcAr is left
            // untouched.
            tempOksFct = oksFctAr[OksFctType.SECURITY_SYS_PROT.OrderVal];
            if (tempOksFct != null)
            {
                (tempOksFct as FctSecSysProt).GetSpc(ref spcAr);
            }
        }

        internal void GetSecSysProtHash(ref byte[] hashAr)
        {
            tempOksFct = oksFctAr[OksFctType.SECURITY_SYS_PROT.OrderVal];
            if (tempOksFct != null)
            {
                (tempOksFct as FctSecSysProt).GetHash(ref hashAr);
            }
            else
            {
                // Without system protection the caller gets a new 4-byte array instead of keeping
                // its own.
                hashAr = new byte[4];
            }
        }

        internal bool IsSecSysProtHashValid()
        {
            tempOksFct = oksFctAr[OksFctType.SECURITY_SYS_PROT.OrderVal];
            if (tempOksFct != null)
            {
                return (tempOksFct as FctSecSysProt).IsHashValid();
            }
            // Without a system protection record there is no valid hash.
            return false;
        }
        #endregion System Protection

        #region SECURITY_TWIN_TIME
        internal void GetSecTwinTime(ref DateTime start, ref DateTime stop)
        {
            tempOksFct = oksFctAr[OksFctType.SECURITY_TWIN_TIME.OrderVal];
            if (tempOksFct != null)
            {
                (tempOksFct as FctSecTwinTime).Get(ref start, ref stop);
            }
        }
        #endregion SECURITY_TWIN_TIME

        #region SECURITY_MAINTENANCE
        /// <summary>
        /// Both overloads read the same maintenance slot, one as two flags and one as a raw byte.
        /// </summary>
        internal void GetSecMaintenance(ref bool opener, ref bool closer)
        {
            tempOksFct = oksFctAr[OksFctType.SECURITY_MAINTENANCE.OrderVal];
            if (tempOksFct != null)
            {
            	(tempOksFct as FctSecToggleMaint).Get(ref opener, ref closer);
            }
        }

        internal void GetSecMaintenance(ref byte maintenanceByte)
        {
            tempOksFct = oksFctAr[OksFctType.SECURITY_MAINTENANCE.OrderVal];
            if (tempOksFct != null)
            {
            	(tempOksFct as FctSecToggleMaint).Get(ref maintenanceByte);
            }
        }
        #endregion SECURITY_MAINTENANCE

        #region MUTATION_REPLACE
        internal void GetMutReplace(ref DateTime validDate, ref LegicPrimeUid replaceUid)
        {
            tempOksFct = oksFctAr[OksFctType.MUTATION_REPLACE.OrderVal];
            if (tempOksFct != null)
            {
                (tempOksFct as FctMutReplace).Get(ref validDate, ref replaceUid);
            }
        }
        #endregion MUTATION_REPLACE

        #region MUTATION_DELETE
        internal void GetMutDelete(ref DateTime validDate, ref LegicPrimeUid[] mediumDelList)
        {
            tempOksFct = oksFctAr[OksFctType.MUTATION_DELETE.OrderVal];
            if (tempOksFct != null)
            {
                (tempOksFct as FctMutDelete).Get(ref validDate, ref mediumDelList);
            }
        }
        #endregion MUTATION_DELETE

        #region MUTATION_INSERT
        internal void GetMutInsert(ref DateTime validDate, ref LegicPrimeUid mediumReferenz, ref LegicPrimeUid[] mediumInsList)
        {
            tempOksFct = oksFctAr[OksFctType.MUTATION_INSERT.OrderVal];
            if (tempOksFct != null)
            {
                (tempOksFct as OksFct.FctMutInsert).Get(ref validDate, ref mediumReferenz, ref mediumInsList);
            }
        }
        #endregion MUTATION_INSERT

        #region MUTATION_BLACK
        internal void GetMutBlackActL(ref DateTime validDate, ref BlackListMedium[] mediumBlackList, ref LegicPrimeUid[] actuatorList)
        {
            // This overload reads the MUTATION_BLACK_VISITOR slot, while GetMutBlackMRef reads
            // MUTATION_BLACK_VIRTUAL.
            tempOksFct = oksFctAr[OksFctType.MUTATION_BLACK_VISITOR.OrderVal];
            if (tempOksFct != null)
            {
                (tempOksFct as OksFct.FctMutBlackVisitor).Get(ref validDate, ref mediumBlackList, ref actuatorList);
            }
        }

        internal void GetMutBlackMRef(ref DateTime validDate, ref BlackListMedium[] mediumBlackList, ref LegicPrimeUid[] referenzList)
        {
            tempOksFct = oksFctAr[OksFctType.MUTATION_BLACK_VIRTUAL.OrderVal];
            if (tempOksFct != null)
            {
                (tempOksFct as OksFct.FctMutBlackVirtual).Get(ref validDate, ref mediumBlackList, ref referenzList);
            }
        }
        #endregion MUTATION_BLACK

        #region AUTHENTIFICATION -> AUTH_..
        internal void GetAuthVirtual(ref DateTime start, ref DateTime stop, ref LegicPrimeUid[] referenzList)
        {
            tempOksFct = oksFctAr[OksFctType.AUTH_VIRTUAL.OrderVal];
            if (tempOksFct != null)
            {
                (tempOksFct as FctAuthVirtual).Get(ref start, ref stop, ref referenzList);
            }
        }

        internal void GetAuthVisitor(ref DateTime start, ref DateTime stop, ref LegicPrimeUid[] actuatorList)
        {
            tempOksFct = oksFctAr[OksFctType.AUTH_VISITOR.OrderVal];
            if (tempOksFct != null)
            {
                (tempOksFct as FctAuthVisitor).Get(ref start, ref stop, ref actuatorList);
            }
        }
        #endregion AUTHENTIFICATION -> AUTH_..

        #region PARAMETER
        internal void GetParTwinDure(ref TimeSpan dureIn5Min)
        {
            tempOksFct = oksFctAr[OksFctType.PARAM_TWIN_DURE.OrderVal];
            if (tempOksFct != null)
            {
                (tempOksFct as FctParTwinDure).Get(ref dureIn5Min);
            }
        }

        internal void GetParPinDef(ref byte[] bytePin)
        {
            tempOksFct = oksFctAr[OksFctType.PARAM_PIN_DEF.OrderVal];
            if (tempOksFct != null)
            {
                (tempOksFct as FctParPinDef).Get(ref bytePin);
            }
        }
        #endregion PARAMETER


        internal bool IsOksFctUsed(OksFctType oksFctType)
        {
            try
            {
                // A null type or an OrderVal outside the array throws; the exception is written to
                // debug output and the method returns false.
                if (this.havingFunction[oksFctType.OrderVal] != null)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }

            return false;
        }

        internal int GetNumberOfUsedBytes(OksFctType oksFctType)
        {
            // Unlike IsOksFctUsed, a null type or an out-of-range index is not caught here.
            if (this.havingFunction[oksFctType.OrderVal] != null)
            {
                return oksFctAr[oksFctType.OrderVal].GetFunctionLength();
            }
            else
            {
                return 0;
            }
        }

        internal int GetNumberOfUsedBytes()
        {
            int dataLength = 0;

            // Sums over oksFctAr rather than havingFunction, so a slot filled before a failed
            // length check is counted too.
            for (int i = 0; i < oksFctAr.Length; i++)
            {
                if (oksFctAr[i] != null)
                {
                    dataLength += oksFctAr[i].GetFunctionLength();
                }
            }

            return dataLength;
        }
    }
}
