using System;
using System.Collections.Generic;
using Symelor.Kem.KemSegment.SegmentData.ToggleSegment;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd;
using Symelor.Kem.KemSegment.LegicCommandCtr;
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;
using Symelor.Kem.KemSegment.SegmentManager.CommandHandler;
using Symelor.Kem.KemSegment.SegmentData;
using LegicRsp = Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp;
using LegicAdditionals = Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;

namespace Symelor.Kem.KemSegment.SegmentManager.SegmentHandler
{
    /// <summary>
    /// Handler for the toggle segment: picks a command sequence from the frame's job, reads the app
    /// info and optionally the app data in chunks, then writes the job's data in chunks of at most
    /// maxDataBytesPerWrite.
    /// </summary>
    internal class ToggleSegmentHnd : SegmentHnd
    {
        /// <summary>
        /// Tracks progress across repeated PrepareReadCommand calls; each call builds one read
        /// command and advances the state.
        /// </summary>
        private enum ReadState
        {
            startRead = 0,
            onReadInfo,
            infoRead,
            onReadData,
            dataRead
        }

        /// <summary>
        /// Chunked write state carried between PrepareWriteCommand calls: current address, bytes in
        /// the current chunk, bytes still left and the index into writeDataAr.
        /// </summary>
        ToggleFrame toggleFrame = null;
        int tempWriteRestOfBytesToWrite = 0;
        int tempWriteStartAddress = 0;
        int tempWriteByteToWrite = 0;
        byte[] tempWriteDataAr = null;
        int tempWriteDataArIndex = 0;
        ReadState readState = ReadState.startRead;
        bool readOnlyInfo = false;

        /// <summary>
        /// The sequence chosen here fixes which Prepare methods are called at all: both read jobs
        /// get only reads, writing new app info gets only writes, every other job gets read then
        /// write.
        /// </summary>
        internal ToggleSegmentHnd(ToggleFrame tglFrame)
            : base(tglFrame)
        {
            toggleFrame = tglFrame;
            // for this ToggleSegment the CommandSequence must be restricted according to the ToggleJob from the Komponentframe
            // (n.b. That is not so for all segments/ in addition the CommandSequences can often be defined in the constructor e.g. like here)
            if ((toggleFrame.Job == ToggleJob.ToggleSeg_ReadAppMem)
                || (toggleFrame.Job == ToggleJob.ToggleSeg_ReadAppInfo))
            {
                // there are only read, so use reduced readseq
                cmdTypeSequence = CommandSequence.GetReadSequence();
            }
            else if (toggleFrame.Job == ToggleJob.ToggleSeg_WriteNewAppInfo)
            {
                cmdTypeSequence = CommandSequence.GetWriteSequence();
            }
            else
            {
                cmdTypeSequence = CommandSequence.GetReadWriteSequence();
            }
        }


        /// <summary>
        /// When a specific medium is required it must be among the transponder members reported by
        /// the reader; otherwise the base selection is used.
        /// </summary>
        protected override void PrepareSelectTxpCommand(CmdSelectTxp command)
        {
            if (toggleFrame.IsMediumRequired == true)
            {
                LegicAdditionals.NormUid normUidOfTxpMemberToSelect = null;
                List<LegicAdditionals.NormUid> txpMemberList = cmdHnd.TxpMembersAsNormUidLegicTyp;
                if (txpMemberList != null)
                {
                    // first find .../Create the normUid/Legicprime of the destinated medium
                    for (int index = 0; index < txpMemberList.Count; index++)
                    {
                        // Only a match is searched for; the selected UID is rebuilt from the
                        // required UID, not taken from the list entry.
                        if (txpMemberList[index].Is(toggleFrame.RequiredMediumUid.GetUidAsArray()))
                        {
                            // found it
                            normUidOfTxpMemberToSelect
                                = new LegicAdditionals.NormUid(toggleFrame.RequiredMediumUid.GetUidAsArray());
                            break;
                        }
                    }

                    if (normUidOfTxpMemberToSelect != null)
                    {
                        // required medium ist "memberofTxpList", so select it 
                        cmdHnd.CommandSelectTxp(command, normUidOfTxpMemberToSelect);

                        // take over current selected legicprimeUid as CurrentMedium into the segment data 
                        /* WARNING::: In this toggle segment there are NO SELFTEST/ no telegram to select physical UID included
                         * so the chosen medium becomes the "currentmedium"
                         */
                        // determine who have you chosen
                        toggleFrame.CurrentMedium = new LegicPrimeUid(normUidOfTxpMemberToSelect.GetNormUid());
                        // Marks the select step finished so the next Prepare call starts its own
                        // command fresh.
                        cmdComplete = true;
                    }
                    else
                    {
                        // requested medium is not "memberof txp"
                        SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_LogicFail_Medium_NotRequired;
                        // Medium present on the reader but not the required one: the segment stops
                        // with a logic failure.
                        SetLocalBehavior();
                    }
                }
                else
                {
                    // no response of selecttxp to get who is member
                    SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_LogicFail_Medium_NoLegic;
                    // A null member list means the select response gave no members, reported as no
                    // medium present.
                    SetLocalBehavior();
                }
            }
            else
            {
                base.PrepareSelectTxpCommand(command);
            }
        }

        /// <summary>
        /// Reads the info area first, then, unless only the info is wanted, the data area; each
        /// call emits one chunk.
        /// </summary>
        protected override void PrepareReadCommand(CmdRead command)
        {
            // note: only info is read / expected ...after that read app data / response app data is already after this segment
            // when the segment is left. 
            if (cmdComplete == true)
            {
                cmdComplete = false;
                readOnlyInfo = true;
                readState = ReadState.startRead;
            }

            int restOfByteLength;

            if (readState == ReadState.startRead)
            {
                // there are different behaviours wit the zwo infoasdress stuff
                if ((toggleFrame.Job == ToggleJob.ToggleSeg_ReadAppInfo)
                    || (toggleFrame.Job == ToggleJob.ToggleSeg_WriteAppData) || (toggleFrame.Job == ToggleJob.ToggleSeg_ResetAppData)
                    || (toggleFrame.Job == ToggleJob.ToggleSeg_WriteLockerNumb) || (toggleFrame.Job == ToggleJob.ToggleSeg_ResetLockerNumb)
                    || (toggleFrame.Job == ToggleJob.ToggleSeg_WriteMaintenanceInfo) || (toggleFrame.Job == ToggleJob.ToggleSeg_ResetMaintenanceInfo)
                    || (toggleFrame.Job == ToggleJob.ToggleSeg_WriteAuxiliaryFct) || (toggleFrame.Job == ToggleJob.ToggleSeg_ResetAuxiliaryFct)
                    || (toggleFrame.Job == ToggleJob.ToggleSeg_ReadAppMem)
                    || (toggleFrame.Job == ToggleJob.ToggleSeg_SetPotentialMaint) || (toggleFrame.Job == ToggleJob.ToggleSeg_SetOverwriteCount))
                {
                    // Every job listed here reads the app info area before anything else.
                    restOfByteLength = toggleFrame.AppInfoLength;
                    readOnlyInfo = true;
                    if (toggleFrame.Job == ToggleJob.ToggleSeg_ReadAppMem
                        || (toggleFrame.Job == ToggleJob.ToggleSeg_SetPotentialMaint) || (toggleFrame.Job == ToggleJob.ToggleSeg_SetOverwriteCount))
                    {
                        // These three jobs need the whole app memory, so the data area is read
                        // after the info.
                        readOnlyInfo = false;       // read the complete app mem here (its just to much implementaion for a fast reaction on input :-)
                    }
                    // Info fits in one command: go straight to infoRead so the next call starts
                    // the data area.
                    if (IsLastReadCommand(restOfByteLength) == true)
                    {
                        if (readOnlyInfo == true)
                        {
                            // only log in should be read and the log in are only the first 8 byte of the app info
                            cmdComplete = true;
                        }
                        readState = ReadState.infoRead;
                    }
                    else
                    {
                        readState = ReadState.onReadInfo;
                    }
                }
                else
                {
                    // no info read but data read
                    restOfByteLength = 0;
                    cmdComplete = true;
                }
                CreateFirstReadCommand(command, restOfByteLength, toggleFrame.AppInfoStartAddress);
                return;
            }
            else if (readState == ReadState.onReadInfo)
            {
                // Further info chunks until the last one; cmdComplete is only set if the data area
                // is skipped.
                if (IsLastReadCommand() == true)
                {
                    if (readOnlyInfo == true)
                    {
                        // only log in should be read and the log in are only the first 4 Word of the app info
                        cmdComplete = true;
                    }
                    readState = ReadState.infoRead;
                }
                CreateFollowingReadCommand(command);
            }
            else if (readState == ReadState.infoRead)
            {
                // Data area starts on the call after the info is finished; a length that fits one
                // command completes the step here.
                restOfByteLength = toggleFrame.ApplicationDataLength;

                if (IsLastReadCommand(restOfByteLength) == true)
                {
                    // no data to read ->  (see  EndAdd for appinfo same as app data)
                    cmdComplete = true;
                    readState = ReadState.dataRead;
                }
                else
                {
                    readState = ReadState.onReadData;
                }
                CreateFirstReadCommand(command, restOfByteLength, toggleFrame.AppDataStartAddress);
            }
            else if (readState == ReadState.onReadData)
            {
                if (IsLastReadCommand() == true)
                {
                    cmdComplete = true;
                    readState = ReadState.dataRead;
                }
                CreateFollowingReadCommand(command);
            }
            return;
        }

        /// <summary>
        /// The read buffer is handed to the frame only when a whole area is finished, judged by
        /// readState set in PrepareReadCommand.
        /// </summary>
        protected override void HandleReadResponse(LegicRsp.RspRead rsp)
        {
            STATUS_TYPE commandStatus = cmdHnd.ResponseRead(rsp);
            if (commandStatus.NoError() == true)
            {
                AnalyzeReadResponse(rsp);

                if (readState == ReadState.infoRead)
                {
                    // A parse fault in the info stops the segment before any data is read.
                    toggleFrame.DataFromRead_AppInfo(ReadDataAr);
                    if (SegDataFail.CurrentFail != SegDataFail.SegmentData_NoFail)
                    {
                        MapToSegMgrFail();
                        return;
                    }
                }
                else if (readState == ReadState.dataRead)
                {
                    // A data fault is mapped but the handler still returns normally.
                    toggleFrame.DataFromRead_AppData(ReadDataAr);
                    // this task had nothing todo there is no meaning behind "appdata not sufficient" 
                    // (only in write app data this can be a failure)
                    if (SegDataFail.CurrentFail != SegDataFail.SegmentData_NoFail)
                    {
                        MapToSegMgrFail();
                    }
                }
                return;
            }
            else
            {
                // error here: undefined Fail Cause
                SegMgrFail.CurrentFail = SegMgrFail.NewSegMgrFail(commandStatus);
                // Any status other than no error ends the segment with a failure built from that
                // status.
                SetLocalBehavior();
                return;
            }
        }

        /// <summary>
        /// Writes one chunk per call; the first call (after cmdComplete) loads the whole buffer,
        /// later calls move address and index by the previous chunk size.
        /// </summary>
        protected override void PrepareWriteCommand(CmdWrite command)
        {
            // the write job needs  read/write sequence: (when medium is required it also need selecttxp)
            // end of write job ends cmdSeg, here is an4 write command so there must be a read command after it to read the toggle result
            // see PrepareReadCommand

            if (cmdComplete == true)
            {
                cmdComplete = false;
                if ((toggleFrame.Job == ToggleJob.ToggleSeg_ReadAppMem) || (toggleFrame.Job == ToggleJob.ToggleSeg_ReadAppInfo)
                    || (toggleFrame.Job == ToggleJob.ToggleSeg_WriteAppData) || (toggleFrame.Job == ToggleJob.ToggleSeg_ResetAppData)
                    || (toggleFrame.Job == ToggleJob.ToggleSeg_WriteLockerNumb) || (toggleFrame.Job == ToggleJob.ToggleSeg_ResetLockerNumb)
                    || (toggleFrame.Job == ToggleJob.ToggleSeg_WriteMaintenanceInfo) || (toggleFrame.Job == ToggleJob.ToggleSeg_ResetMaintenanceInfo)
                    || (toggleFrame.Job == ToggleJob.ToggleSeg_WriteAuxiliaryFct) || (toggleFrame.Job == ToggleJob.ToggleSeg_ResetAuxiliaryFct)
                    || (toggleFrame.Job == ToggleJob.ToggleSeg_SetOverwriteCount) || (toggleFrame.Job == ToggleJob.ToggleSeg_SetPotentialMaint))
                {
                    // Jobs that change app memory write the frame's prepared buffer at its own
                    // address; the copy length is AppMem_LengthToWrite, so AppMem_DataToWrite must
                    // hold at least that many bytes.
                    numberOfBytesToWrite = toggleFrame.AppMem_LengthToWrite;
                    writeDataAr = new byte[numberOfBytesToWrite];
                    toggleFrame.AppMem_DataToWrite.CopyTo(writeDataAr, 0);
                    tempWriteStartAddress = toggleFrame.AppMem_AddressToWrite;
                }
                else if (toggleFrame.Job == ToggleJob.ToggleSeg_WriteNewAppInfo)
                {
                    numberOfBytesToWrite = toggleFrame.AppInfoLength;
                    writeDataAr = new byte[numberOfBytesToWrite];
                    toggleFrame.ApplicationInfoNew.CopyTo(writeDataAr, 0);
                    tempWriteStartAddress = toggleFrame.AppInfoStartAddress;
                }
                else
                {
                    // there are only read jobs with special implementaion
                    // no data to write
                    writeDataAr = new byte[0];
                    numberOfBytesToWrite = 0;
                    tempWriteStartAddress = 0;
                }

                // Up to the maximum fits in one command; more goes in chunks, e.g. with a maximum of
                // 16 and 40 bytes: 16, 16, 8.
                if (numberOfBytesToWrite <= maxDataBytesPerWrite)
                {
                    tempWriteByteToWrite = numberOfBytesToWrite;
                    tempWriteDataAr = new byte[tempWriteByteToWrite];
                    for (int index = 0; index < tempWriteByteToWrite; index++)
                    {
                        tempWriteDataAr[index] = writeDataAr[index];
                    }
                    cmdComplete = true;
                }
                else
                {
                    tempWriteByteToWrite = maxDataBytesPerWrite;
                    tempWriteDataAr = new byte[tempWriteByteToWrite];
                    for (int index = 0; index < tempWriteByteToWrite; index++)
                    {
                        tempWriteDataAr[index] = writeDataAr[index];
                    }
                    // The remaining count still includes this first chunk; the next call subtracts
                    // it before choosing the next size.
                    tempWriteRestOfBytesToWrite = numberOfBytesToWrite;
                    tempWriteDataArIndex = 0;
                }
            }
            else
            {
                // the following wirte can only follow a MAX_DATABYTES_PER_WRITE
                tempWriteStartAddress = tempWriteStartAddress + tempWriteByteToWrite;
                tempWriteRestOfBytesToWrite = tempWriteRestOfBytesToWrite - tempWriteByteToWrite;
                tempWriteDataArIndex = tempWriteDataArIndex + tempWriteByteToWrite;

                // More than one chunk left: send a full chunk and keep cmdComplete false.
                if (tempWriteRestOfBytesToWrite > maxDataBytesPerWrite)
                {
                    tempWriteByteToWrite = maxDataBytesPerWrite;
                    tempWriteDataAr = new byte[tempWriteByteToWrite];
                    for (int indx = 0; indx < tempWriteByteToWrite; indx++)
                    {
                        tempWriteDataAr[indx] = writeDataAr[tempWriteDataArIndex + indx];
                    }
                }
                else
                {
                    tempWriteByteToWrite = tempWriteRestOfBytesToWrite;
                    tempWriteDataAr = new byte[tempWriteByteToWrite];
                    for (int indx = 0; indx < tempWriteByteToWrite; indx++)
                    {
                        tempWriteDataAr[indx] = writeDataAr[tempWriteDataArIndex + indx];
                    }
                    cmdComplete = true;
                }
            }
            cmdHnd.CommandWrite(command, tempWriteStartAddress, tempWriteDataAr);
        }
    }
}
