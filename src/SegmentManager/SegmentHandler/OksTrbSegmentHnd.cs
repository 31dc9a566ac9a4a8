namespace Symelor.Kem.KemSegment.SegmentManager.SegmentHandler
{
    using System;
    using System.Collections.Generic;
    using Symelor.Kem.KemSegment.LegicCommandCtr.Type;
    using Symelor.Kem.KemSegment.SegmentData.OksTrbSegment;
    using Symelor.Kem.KemSegment.SegmentData;
    using Symelor.Kem.KemSegment.SegmentManager.CommandHandler;
    using Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd;
    using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;
    using Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp;
    using Symelor.Kem.KemSegment.CommunicationPort;
    using Symelor.Kem.KemSegment;

    /// <summary>
    /// Class for handling the general OKS traceback. Requests the OKS traceback from a 
    /// LEGIC medium. Or resetting the OKS traceback. Or reading the information from 
    /// LEGIC medium. Or writing OKS traceback back to LEGIC.
    /// </summary>
    internal class OksTrbSegmentHnd : SegmentHnd
    {
        /// <summary>
        /// Read phases of one read job: the app info is read first, optionally in several chunks,
        /// then the app data. The phase decides which frame parser runs on each reply.
        /// </summary>
        private enum ReadState
        {
            startRead,
            onReadInfo,
            infoRead,
            onReadData,
            dataRead
        }

        private OksTrbFrame oksTrbFrame;

        // Temporary values for the calculation of the Write Data
        private int tempWriteRestOfBytesToWrite;
        private int tempWriteStartAddress;
        private int tempWriteByteToWrite;
        private byte[] tempWriteDataAr;
        private int tempWriteDataArIndex;

        // Read status
        private ReadState readState;
        private bool readOnlyInfo;

        // Constructor

        /// <summary>
        /// Only one constructor for this class. With the frame containing the type of operation.
        /// </summary>
        /// <param name="oksTracebackFrame">Frame with data</param>
        internal OksTrbSegmentHnd(OksTrbFrame oksTracebackFrame)
            : base(oksTracebackFrame)
        {
            // Kept as the typed frame because the base class only holds the general segment frame.
            this.oksTrbFrame = oksTracebackFrame;

            // Form the sequence of operations
            if (oksTracebackFrame.Job == OksTrbJob.OksTrbSeg_ReadAppInfo || oksTracebackFrame.Job == OksTrbJob.OksTrbSeg_ReadAppMem)
            {
                // Read-only jobs use the read sequence. Every other job uses the read-write
                // sequence, which also runs PrepareWriteCommand.
                this.cmdTypeSequence = CommandSequence.GetReadSequence();
            }
            else
            {
                this.cmdTypeSequence = CommandSequence.GetReadWriteSequence();
            }
        }

        #region SELECT_TXP_Handling
        /// <summary>
        /// Prepare the select TXP command with the given one.
        /// </summary>
        /// <param name="command">select TXP command that needs to be adjusted</param>
        protected override void PrepareSelectTxpCommand(CmdSelectTxp command)
        {
            if (this.oksTrbFrame.IsMediumRequired)
            {
                // select with UID
                NormUid uid = null;
                // Only the UIDs of media found in the field are searched. If no medium has the
                // required UID, the job fails instead of selecting another card.
                List<NormUid> uidAr = this.cmdHnd.TxpMembersAsNormUidLegicTyp;

                if (uidAr != null)
                {
                    for (int i = 0; i < uidAr.Count; i++)
                    {
                        if (uidAr[i].Is(this.oksTrbFrame.RequiredMediumUid.GetUidAsArray()))
                        {
                            // The UID is rebuilt from the required medium rather than taken from
                            // the list entry. The two hold the same bytes, since Is matched them.
                            uid = new NormUid(this.oksTrbFrame.RequiredMediumUid.GetUidAsArray());
                            break;
                        }
                    }
                    if (uid != null)
                    {
                        this.cmdHnd.CommandSelectTxp(command, uid);

                        this.oksTrbFrame.CurrentMedium = new LegicPrimeUid(uid.GetNormUid());

                        // Response: NoMedium
                        this.cmdComplete = true;
                    }
                    else
                    {
                        SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_LogicFail_Medium_NotRequired;
                        SetLocalBehavior();
                    }
                }
                else
                {
                    SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_LogicFail_Medium_NoLegic;
                    SetLocalBehavior();
                }
            }
            else
            {
                // any medium
                base.PrepareSelectTxpCommand(command);
            }
        }
        #endregion SELECT_TXP_Handling

        #region READ_COMMAND
        /// <summary>
        /// Prepare the read command with the given one.
        /// </summary>
        /// <param name="command">read command that needs to be adjusted</param>
        protected override void PrepareReadCommand(CmdRead command)
        {
            int legLength;

            // cmdComplete set at entry marks the start of a new read job, so the phase machine is
            // reset to startRead.
            if (this.cmdComplete)
            {
                // New read. Start the command.
                this.cmdComplete = false;
                this.readOnlyInfo = true;
                this.readState = ReadState.startRead;
            }

            if (this.readState == ReadState.startRead)
            {
                // Every job that writes needs the app info first. The pointer length it holds
                // sizes the pointer-field reset in PrepareWriteCommand.
                if (this.oksTrbFrame.Job == OksTrbJob.OksTrbSeg_ReadAppInfo ||
                    this.oksTrbFrame.Job == OksTrbJob.OksTrbSeg_ResetAppData ||
                    this.oksTrbFrame.Job == OksTrbJob.OksTrbSeg_ResetPointerField ||
                    this.oksTrbFrame.Job == OksTrbJob.OksTrbSeg_WritePointerField ||
                    this.oksTrbFrame.Job == OksTrbJob.OksTrbSeg_WriteAppData ||
                    this.oksTrbFrame.Job == OksTrbJob.OksTrbSeg_ReadAppMem)
                {
                    // App Info is read firstly
                    legLength = this.oksTrbFrame.AppInfoLength;
                    readOnlyInfo = true;
                    if (this.oksTrbFrame.Job == OksTrbJob.OksTrbSeg_ReadAppMem)
                    {
                        // HINT: App Mem shall be read
                        readOnlyInfo = false;
                    }
                    // If the info fits into one read, the phase jumps straight to infoRead.
                    // cmdComplete is set only when no app data is to follow.
                    if (this.IsLastReadCommand(legLength))
                    {
                        // Response: Read_ok only in one turn
                        if (this.readOnlyInfo)
                        {
                            this.cmdComplete = true;
                        }
                        this.readState = ReadState.infoRead;
                    }
                    else
                    {
                        // Response: Read_incomplet 
                        this.readState = ReadState.onReadInfo;
                    }
                }
                else
                {
                    // Data is read firstly
                    legLength = 0;
                    // Jobs not listed read nothing. A zero-length read is issued and the command
                    // ends at once.
                    this.cmdComplete = true;
                }
                this.CreateFirstReadCommand(command, legLength, this.oksTrbFrame.AppInfoStartAddress);
            }
            else if (this.readState == ReadState.onReadInfo)
            {
                // App Info is red but not complete
                if (this.IsLastReadCommand())
                {
                    // Response: Read_ok
                    if (this.readOnlyInfo)
                    {
                        this.cmdComplete = true;
                    }
                    this.readState = ReadState.infoRead;
                }

                // Response: Read_incomplet
                this.CreateFollowingReadCommand(command);
            }
            else if (this.readState == ReadState.infoRead)
            {
                // App Data is read at last
                legLength = this.oksTrbFrame.ApplicationDataLength;
                if (this.IsLastReadCommand(legLength))
                {
                    // Response: Read_ok in only on turn
                    this.cmdComplete = true;
                    this.readState = ReadState.dataRead;
                }
                else
                {
                    // Response: Read_incomplet
                    this.readState = ReadState.onReadData;
                }
                // The app data read starts at its own start address, separate from the info area.
                this.CreateFirstReadCommand(command, legLength, this.oksTrbFrame.AppDataStartAddress);
            }
            else if (this.readState == ReadState.onReadData)
            {
                // App Data is red but not complete
                if (this.IsLastReadCommand())
                {
                    // Response: Read_ok
                    this.cmdComplete = true;
                    this.readState = ReadState.dataRead;
                }

                // Response: Read_incomplet
                this.CreateFollowingReadCommand(command);
            }
        }

        /// <summary>
        /// Prepare the read response with the given one.
        /// </summary>
        /// <param name="rsp">read response that delivers data</param>
        protected override void HandleReadResponse(RspRead rsp)
        {
            STATUS_TYPE returnValue = this.cmdHnd.ResponseRead(rsp);

            if (returnValue.NoError())
            {
                this.AnalyzeReadResponse(rsp);

                // The info is parsed while the state is infoRead. When the info was read in one
                // turn, this happens on the same reply that completed it.
                if (this.readState == ReadState.infoRead)
                {
                    this.oksTrbFrame.DataFromRead_AppInfo(this.ReadDataAr);
                    if (SegDataFail.CurrentFail != SegDataFail.SegmentData_NoFail)
                    {
                        MapToSegMgrFail();
                        // A parse failure of the info stops here, so the app data is not parsed on
                        // top of a failed info.
                        return;
                    }
                }
                if (this.readState == ReadState.dataRead)
                {
                    this.oksTrbFrame.DataFromRead_AppData(this.ReadDataAr);
                    if (SegDataFail.CurrentFail != SegDataFail.SegmentData_NoFail)
                    {
                        MapToSegMgrFail();
                    }
                }
            }
            else
            {
                SegMgrFail.CurrentFail = SegMgrFail.NewSegMgrFail(returnValue);
                SetLocalBehavior();
            }
        }
        #endregion READ_COMMAND

        #region WRITE_COMMAND
        /// <summary>
        /// Prepare the write command with the given one.
        /// </summary>
        /// <param name="command">write command that needs to be adjusted</param>
        protected override void PrepareWriteCommand(CmdWrite command)
        {
            int i;

            // Calculate what data and how many bytes need to be written
            if (this.cmdComplete)
            {
                this.cmdComplete = false;

                // Calculate the Byte Values
                if (this.oksTrbFrame.Job == OksTrbJob.OksTrbSeg_ReadAppInfo || 
                    this.oksTrbFrame.Job == OksTrbJob.OksTrbSeg_ReadAppMem)
                {
                    // Read jobs write nothing. The zero-length write still goes through
                    // CommandWrite with address 0.
                    this.writeDataAr = new byte[0];
                    this.numberOfBytesToWrite = 0;
                    this.tempWriteStartAddress = 0;
                }
                else if (this.oksTrbFrame.Job == OksTrbJob.OksTrbSeg_ResetAppData)
                {
                    // The reset writes a zero-filled array over the whole app data area, since new
                    // byte arrays are all zero.
                    this.writeDataAr = new byte[this.oksTrbFrame.ApplicationDataLength];
                    this.numberOfBytesToWrite = this.oksTrbFrame.ApplicationDataLength;
                    this.tempWriteStartAddress = this.oksTrbFrame.AppDataStartAddress;
                }
                else if (this.oksTrbFrame.Job == OksTrbJob.OksTrbSeg_ResetPointerField)
                {
                    // The pointer length is halved, rounding up: a length of 5 gives 3 zero bytes.
                    // The pointer field lies at the start of the app data.
                    this.writeDataAr = new byte[(this.oksTrbFrame.GetAppInfo_PointerLength() + 1) / 2];
                    this.numberOfBytesToWrite = this.writeDataAr.Length;
                    this.tempWriteStartAddress = this.oksTrbFrame.AppDataStartAddress;
                }
                else if (this.oksTrbFrame.Job == OksTrbJob.OksTrbSeg_WritePointerField)
                {
                    // The pointer field marking the events set on the frame as used.
                    this.writeDataAr = this.oksTrbFrame.PointerFieldToWrite;
                    this.numberOfBytesToWrite = this.writeDataAr.Length;
                    this.tempWriteStartAddress = this.oksTrbFrame.AppDataStartAddress;
                }
                else if (this.oksTrbFrame.Job == OksTrbJob.OksTrbSeg_WriteAppData)
                {
                    // The events set on the frame go into the event slots after the pointer field.
                    this.writeDataAr = this.oksTrbFrame.AppDataToWrite;
                    this.numberOfBytesToWrite = this.writeDataAr.Length;
                    this.tempWriteStartAddress = this.oksTrbFrame.AppDataStartAddress + (this.oksTrbFrame.GetAppInfo_PointerLength() + 1) / 2;
                }
                else
                {
                    this.writeDataAr = new byte[0];
                    this.numberOfBytesToWrite = 0;
                    this.tempWriteStartAddress = 0;
                }

                // The command can be executed in the same turn because no additional calculation is necessary
                if (this.numberOfBytesToWrite <= this.maxDataBytesPerWrite)
                {
                    this.tempWriteByteToWrite = this.numberOfBytesToWrite;
                    this.tempWriteDataAr = new byte[this.tempWriteByteToWrite];
                    for (i = 0; i < this.tempWriteByteToWrite; i++)
                    {
                        this.tempWriteDataAr[i] = this.writeDataAr[i];
                    }
                    this.cmdComplete = true;
                }
                else
                {
                    this.tempWriteByteToWrite = this.maxDataBytesPerWrite;
                    this.tempWriteDataAr = new byte[this.tempWriteByteToWrite];
                    for (i = 0; i < this.tempWriteByteToWrite; i++)
                    {
                        this.tempWriteDataAr[i] = this.writeDataAr[i];
                    }
                    // The rest still includes the chunk sent now. The following call subtracts it
                    // before sizing the next chunk.
                    this.tempWriteRestOfBytesToWrite = this.numberOfBytesToWrite;
                    this.tempWriteDataArIndex = 0;
                }
            }
            else
            {
                // Followings...
                this.tempWriteStartAddress += this.tempWriteByteToWrite;
                this.tempWriteRestOfBytesToWrite -= this.tempWriteByteToWrite;
                this.tempWriteDataArIndex += this.tempWriteByteToWrite;

                // Check for last write command, the command can be executed in the same turn because no additional calculation is necessary
                if (this.tempWriteRestOfBytesToWrite > this.maxDataBytesPerWrite)
                {
                    this.tempWriteByteToWrite = this.maxDataBytesPerWrite;
                    this.tempWriteDataAr = new byte[this.tempWriteByteToWrite];
                    for (i = 0; i < this.tempWriteByteToWrite; i++)
                    {
                        this.tempWriteDataAr[i] = this.writeDataAr[this.tempWriteDataArIndex + i];
                    }
                }
                else
                {
                    this.tempWriteByteToWrite = this.tempWriteRestOfBytesToWrite;
                    this.tempWriteDataAr = new byte[this.tempWriteByteToWrite];
                    for (i = 0; i < this.tempWriteByteToWrite; i++)
                    {
                        this.tempWriteDataAr[i] = this.writeDataAr[this.tempWriteDataArIndex + i];
                    }
                    this.cmdComplete = true;
                }
            }
            this.cmdHnd.CommandWrite(command, this.tempWriteStartAddress, this.tempWriteDataAr);
        }
        #endregion WRITE_COMMAND
    }
}
