/*
 * Builds the requests for a contactless-card reader and records what the replies return, in
 * Command/Response pairs: each Command method checks its arguments and fills the given command
 * object, and each Response method returns the reply status, keeping results only when the status
 * shows no error. State is shared between calls. ResponseSearchTxp stores the transponders that
 * CommandSelectTxp and TxpMembersAsNormUidLegicTyp later use, and CommandRead stores the byte
 * count that ResponseRead uses to size its buffer. CommandIdle has to run first, because it sets
 * the data-length limit that CommandRead and CommandWrite check, and that limit stays zero until
 * then.
 */
#region Using

using System;
using System.Collections.Generic;
using Symelor.Kem.KemSegment.LegicCommandCtr;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp;
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd;

#endregion

namespace Symelor.Kem.KemSegment.LegicCommandCtr
{
    public class CommandHnd
    {
        #region Constants

        private const Byte maxDataBytesByLegic = 200;

        #endregion

        /// <summary>
        /// Keeps only members that report IsLegic, in their original order, and returns null rather
        /// than an empty list when there are no members or none of them is Legic.
        /// </summary>
        public List<NormUid> TxpMembersAsNormUidLegicTyp
        {
            get
            {
                List<NormUid> normUidList = new List<NormUid>();
                if (txpMembers != null)
                {
                    for (Int32 i = 0; i < txpMembers.Length; i++)
                    {
                        if (txpMembers[i].IsLegic())
                        {
                            normUidList.Add(new NormUid(txpMembers[i].GetNormUid()));
                        }
                    }
                    if (normUidList.Count == 0)
                    {
                        normUidList = null;
                    }
                }
                else
                {
                    normUidList = null;
                }
                return normUidList;
            }
        }

        public Int32 TxpMemberNumbers()
        {
            if (txpMembers == null)
            {
                return 0;
            }
            return txpMembers.Length;
        }

        /// <summary>
        /// The length of the intern segment which is stored on the legic card.
        /// </summary>
        public Int32 SegmentLengthFromSsc
        {
            get
            {
                return segmentLengthFromSsc;
            }
        }

        public Byte[] ReadDataArray
        {
            get
            {
                return readDataArray;
            }
        }

        /// <summary>
        /// Clears the transponder list and the segment length, and sets the size cap to 200 bytes.
        /// Until this runs, maxDataBytes is zero, so any read or write of one byte or more is
        /// rejected.
        /// </summary>
        private void SetMembers()
        {
            txpMembers = null;
            segmentLengthFromSsc = 0;

            maxDataBytes = maxDataBytesByLegic;
        }

        public void CommandIdle(CmdIdle command)
        {
            SetMembers();
        }

        public STATUS_TYPE ResponseIdle(RspIdle response)
        {
            return response.Status;
        }

        public void CommandSearchTxp(CmdSearchTxp command)
        {
            return;
        }

        public STATUS_TYPE ResponseSearchTxp(RspSearchTxp response)
        {
            if (response.Status.NoError())
            {
                if (response.TxpCountMember != 0)
                {
                    // Rebuilds the array on every successful search, so members from an earlier
                    // search are dropped. A count of zero stores null instead of an empty array.
                    txpMembers = new TxpMember[response.TxpCountMember];
                    for (Int32 i = 0; i < response.TxpCountMember; i++)
                    {
                        txpMembers[i] = response.GetTxpMember(i);
                    }
                }
                else
                {
                    txpMembers = null;
                }
            }
            return response.Status;
        }

        public void CommandSelectTxp(CmdSelectTxp command, NormUid requiredMedium)
        {
            // With no stored transponders the command object is left untouched.
            if (txpMembers != null)
            {
                if (requiredMedium != null)
                {
                    // If no stored member matches requiredMedium, this default-constructed member
                    // is what gets selected.
                    TxpMember requiredTxpMember = new TxpMember();
                    for (Int32 i = 0; i < txpMembers.Length; i++)
                    {
                        if (requiredMedium.Is(new NormUid(txpMembers[i].GetNormUid())))
                        {
                            requiredTxpMember = txpMembers[i];
                            break;
                        }
                    }
                    command.SetTxpSelection(requiredTxpMember);
                }
                else
                {
                    // Without a required medium, the first transponder the search reported is
                    // selected.
                    command.SetTxpSelection(txpMembers[0]);
                }
            }
            else
            {
            }
        }

        public STATUS_TYPE ResponseSelectTxp(RspSelectTxp response)
        {
            return response.Status;
        }

        public void CommandSearchSegment(CmdSearchSegment command, Byte[] searchString)
        {
            if (searchString == null)
            {
                throw new ArgumentNullException("searchString");
            }
            // The search string must hold 1 to 7 bytes, so 7 passes and 8 throws.
            if (searchString.GetLength(0) == 0 || searchString.GetLength(0) > 7)
            {
                throw new ArgumentOutOfRangeException("searchString");
            }
            // The command gets its own copy, so later changes to the caller's array do not reach
            // it.
            Byte[] searchStringCopy = new Byte[searchString.Length];
            searchString.CopyTo(searchStringCopy, 0);
            command.SetSearchString(searchStringCopy);
        }

        public STATUS_TYPE ResponseSearchSegment(RspSearchSegment response)
        {
            return response.Status;
        }

        public void CommandGetTxpInfo(CmdGetTxpInfo command, INFO_TYPE infoType)
        {

            // A missing info type falls back to S_INFO.
            if (infoType == null)
            {
                infoType = INFO_TYPE.S_INFO;
            }
            command.SetInfoType = infoType;
        }

        public STATUS_TYPE ResponseGetTxpInfo(RspGetTxpInfo response)
        {
            if (response.Status.NoError())
            {
                // The segment length is kept only on success, so a failed reply leaves the earlier
                // value in place.
                segmentLengthFromSsc = response.GetSegmentLengthFromSscOn();
            }
            return response.Status;
        }

        /// <summary>
        /// Read numbOfBytes Bytes at startAddress
        /// </summary>
        public void CommandRead(CmdRead command, Int32 startAddress, Int32 numbOfBytes)
        {
            if (startAddress < 0)
            {
                throw new ArgumentOutOfRangeException("startAddress");
            }
            // StartAdress is set before the count is checked, so a rejected count still leaves the
            // new address in the command.
            command.StartAdress = startAddress;
            // With the 200-byte cap, 200 passes and 201 throws, which keeps the cast to Byte below
            // 256.
            if (numbOfBytes > maxDataBytes || numbOfBytes < 0)
            {
                throw new ArgumentOutOfRangeException("numbOfBytes");
            }
            byteToRead = (Byte)numbOfBytes;
            command.ReadByteCount = byteToRead;
            // Clears any earlier result, so ReadDataArray is null until a successful ResponseRead.
            readDataArray = null;
        }

        public STATUS_TYPE ResponseRead(RspRead response)
        {
            if (response.Status.NoError())
            {
                // The buffer is sized from the count CommandRead requested, not from the length of
                // the returned data, and the data is copied in starting at index 0.
                readDataArray = new Byte[byteToRead];
                response.GetData().CopyTo(readDataArray, 0);
            }
            return response.Status;
        }

        public void CommandWrite(CmdWrite command, Int32 startAddress, Byte[] writeAr)
        {
            if (startAddress < 0)
            {
                throw new ArgumentOutOfRangeException("startAddress");
            }
            command.StartAdress = startAddress;

            if (writeAr == null)
            {
                throw new ArgumentNullException("writeAr");
            }
            // Uses the same 200-byte cap as CommandRead, once CommandIdle has set it.
            if (writeAr.Length > maxDataBytes || writeAr.Length < 0)
            {
                throw new ArgumentOutOfRangeException("writeAr");
            }
            // Passes a copy for the same reason as the search string.
            Byte[] writeArCopy = new Byte[writeAr.Length];
            writeAr.CopyTo(writeArCopy, 0);
            command.SetWriteString(writeArCopy);
        }

        public STATUS_TYPE ResponseWrite(RspWrite response)
        {
            return response.Status;
        }

        public void CommandGetStatus(CmdGetStatus command)
        {
            return;
        }

        public STATUS_TYPE ResponseGetStatus(RspGetStatus response)
        {
            return response.Status;
        }

        /// <summary>
        /// Filled by ResponseSearchTxp and cleared by SetMembers. It is null when there are no
        /// members, never an empty array.
        /// </summary>
        private TxpMember[] txpMembers;

        private Byte[] readDataArray;

        /// <summary>
        /// Carries the requested byte count from CommandRead to ResponseRead, so each read response
        /// has to follow its own command.
        /// </summary>
        private Byte byteToRead;

        /// <summary>
        /// The length of the intern segment which is stored on the legic card.
        /// </summary>
        private Int32 segmentLengthFromSsc;

        /// <summary>
        /// Zero until SetMembers runs, and 200 after that.
        /// </summary>
        private Int32 maxDataBytes;
    }
}
