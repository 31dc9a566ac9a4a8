/*
 * Drives an OKS function job against a transponder as a sequence of select, read and write
 * commands, keeping each job's progress between calls of the Prepare and Handle overrides. The
 * constructor picks a read-only or read-write command sequence based on the frame's job. Reads run
 * as a small state machine: first the application info block, then, for jobs that need it, the
 * application data block; either block may be split over several commands, and each finished block
 * is handed back to the frame. Writes send the frame's payload in chunks of at most
 * maxDataBytesPerWrite and, for most jobs, end with a write of the frame's hash data. The
 * inherited cmdComplete flag marks a finished step and makes the next Prepare call start the
 * following step from scratch.
 */
using System;
using System.Collections.Generic;
using Symelor.Kem.KemSegment.LegicCommandCtr;
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;
using Symelor.Kem.KemSegment.SegmentData;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment;
using Symelor.Kem.KemSegment.SegmentManager.CommandHandler;

namespace Symelor.Kem.KemSegment.SegmentManager.SegmentHandler
{
    internal class OksFctSegmentHnd : SegmentHnd
    {
        #region Members

        // external data protocol instance to handle call and response data
        private OksFctFrame oksFctFrame;

        /// <summary>
        /// Tracks read progress. onReadInfo and onReadData mean more commands are needed for the
        /// block; infoRead and dataRead mean the block's last command has been issued.
        /// </summary>
        private enum ReadState { startRead = 0, onReadInfo, infoRead, onReadData, dataRead }

        // temporary data
        private int tempWriteRestOfBytesToWrite;		        // number of rest of data bytes to write
        /// <summary>
        /// Advanced by each chunk's length, so every write lands just after the previous one.
        /// </summary>
        private int tempWriteStartAddress;				        // address within temp write command
        private int tempWriteByteToWrite;				        // number of bytes to write
        private byte[] tempWriteDataAr = null;				    // data array within temp write command
        /// <summary>
        /// Offset into writeDataAr of the next chunk; it moves in step with the address.
        /// </summary>
        private int tempWriteDataArIndex;				        // index within data array

        /// <summary>
        /// Set once the last payload chunk is prepared, so the following write call sends the hash
        /// instead of more data.
        /// </summary>
        private bool isWriteDataFinished;				        // flag to specify if full data frame is written

        private ReadState readState;
        /// <summary>
        /// True for jobs that only need the info block, so the read step completes once that block
        /// is read.
        /// </summary>
        private bool readOnlyInfo;

        #endregion Members

        #region CT


        /// <summary>
        /// Initializes a new instance of the <see cref="OksFctSegmentHnd"/> class.
        /// </summary>
        /// <param name="oksFunctionFrame">The oks function frame.</param>
        internal OksFctSegmentHnd (OksFctFrame oksFunctionFrame) : base (oksFunctionFrame)
        {
            this.oksFctFrame = oksFunctionFrame;

            // Read-only jobs need no write commands, so they get the read sequence; every other
            // job gets the read-write sequence.
            if (oksFctFrame.Job == OksFctJob.OksFctSeg_ReadAppMem
                || oksFctFrame.Job == OksFctJob.OksFctSeg_ReadAppInfo
                || oksFctFrame.Job == OksFctJob.OksFctSeg_ReadSecSysProt)
            {
                this.cmdTypeSequence = CommandSequence.GetReadSequence ();
            }
            else
            {
                this.cmdTypeSequence = CommandSequence.GetReadWriteSequence ();
            }
        }
        #endregion CT

        #region Select Txp

        /// <summary>
        /// Command Select 1/3 Gentr
        /// </summary>
        protected override void PrepareSelectTxpCommand (CmdSelectTxp command)
        {
            // When the frame names a required medium, only that medium may be selected; otherwise
            // the base class selection applies.
            if (oksFctFrame.IsMediumRequired)  // use of desired medium
            {
                NormUid normUidForSelect = null;

                // search the current member for desired medium
                List<NormUid> txpMembers = this.cmdHnd.TxpMembersAsNormUidLegicTyp;
                // A null member list yields the NoLegic failure, and a list without the required
                // UID yields the NotRequired failure. In either case SetLocalBehavior runs and no
                // select command is prepared.
                if (txpMembers != null)
                {
                    int txpCountMember = txpMembers.Count;

                    for (int index = 0; index < txpCountMember; index++)
                    {
                        if (txpMembers [index].Is (oksFctFrame.RequiredMediumUid.GetUidAsArray()))
                        {
                            // Built from the required UID rather than from the list entry, since
                            // both match per Is; the break stops at the first match.
                            normUidForSelect = new NormUid (oksFctFrame.RequiredMediumUid.GetUidAsArray());
                            break;
                        }
                    }

                    // found the desired medium
                    if (normUidForSelect != null)
                    {
                        this.cmdHnd.CommandSelectTxp (command, normUidForSelect);

                        // save the new current medium
                        this.oksFctFrame.CurrentMedium = new LegicPrimeUid (normUidForSelect.GetNormUid ());
                        this.cmdComplete = true; // new uid only on first select
                    }
                    else
                    {
                        SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_LogicFail_Medium_NotRequired;
                        SetLocalBehavior ();
                    }
                }
                else
                {
                    SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_LogicFail_Medium_NoLegic;
                    SetLocalBehavior ();
                }
            }
            else
            {
                // used selected medium
                base.PrepareSelectTxpCommand (command);
            }
        }
        #endregion Select Txp

        #region Read

        /// <summary>
        /// command Read 1/6
        /// </summary>
        protected override void PrepareReadCommand (CmdRead command)
        {
            // If the previous step left cmdComplete set, this call starts a fresh read, so the
            // state machine and readOnlyInfo are reset.
            if (this.cmdComplete)
            {
                this.cmdComplete = false;
                this.readOnlyInfo = true;
                this.readState = ReadState.startRead;
            }

            int readLength;

            switch (this.readState)
            {
                case ReadState.startRead:
                    {
                        // Every listed job reads the info block first; any other job issues a
                        // zero-length read and completes at once.
                        if (oksFctFrame.Job == OksFctJob.OksFctSeg_ReadAppInfo
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_ResetAppData
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_WriteAppData
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_ReadSecSysProt
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_WriteSecSysProt
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_AddNewFctTo
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_ReadAppMem
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_RemoveFct
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_SaveTwinTimeAndPin
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_SaveUserDefFields)
                        {
                            readLength = oksFctFrame.AppInfoLength;
                            readOnlyInfo = true;

                            // These jobs also need the application data block, so the step must
                            // not complete after the info read. ReadAppInfo, ResetAppData and
                            // WriteAppData stop after the info block.
                            if (oksFctFrame.Job == OksFctJob.OksFctSeg_ReadSecSysProt
                                || oksFctFrame.Job == OksFctJob.OksFctSeg_WriteSecSysProt
                                || oksFctFrame.Job == OksFctJob.OksFctSeg_AddNewFctTo
                                || oksFctFrame.Job == OksFctJob.OksFctSeg_ReadAppMem
                                || oksFctFrame.Job == OksFctJob.OksFctSeg_RemoveFct
                                || oksFctFrame.Job == OksFctJob.OksFctSeg_SaveTwinTimeAndPin
                                || oksFctFrame.Job == OksFctJob.OksFctSeg_SaveUserDefFields)
                            {
                                readOnlyInfo = false;
                            }

                            // If the whole info length fits in this command, the state goes
                            // straight to infoRead; otherwise onReadInfo asks for follow-up
                            // commands.
                            if (IsLastReadCommand (readLength))
                            {
                                if (readOnlyInfo)
                                {
                                    this.cmdComplete = true;
                                }

                                // For info-only jobs cmdComplete is now set, so the next call
                                // resets to startRead. As a result, only jobs that also read data
                                // reach the infoRead case.
                                readState = ReadState.infoRead;
                            }
                            else
                            {
                                readState = ReadState.onReadInfo;
                            }
                        }
                        else
                        {
                            readLength = 0;
                            this.cmdComplete = true;
                        }


                        // Both branches issue the first read from the info start address, with
                        // length 0 for unlisted jobs.
                        CreateFirstReadCommand (command, readLength, oksFctFrame.AppInfoStartAddress);
                    }
                    break;

                case ReadState.onReadInfo:
                    {
                        // Checked before the command is created, so the state already shows
                        // infoRead when the response to the last info command arrives.
                        if (IsLastReadCommand ())
                        {
                            if (readOnlyInfo)
                            {
                                this.cmdComplete = true;
                            }

                            readState = ReadState.infoRead;
                        }

                        CreateFollowingReadCommand (command);
                    }
                    break;

                case ReadState.infoRead:
                    {
                        readLength = 0;

                        // The data length depends on the job: a fixed length for security system
                        // protection, the frame's data length for function-list jobs, and 0
                        // otherwise.
                        if (oksFctFrame.Job == OksFctJob.OksFctSeg_ReadSecSysProt
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_WriteSecSysProt)
                        {
                            readLength = oksFctFrame.GetFixLengthOfSecuritySystemProtection ();
                        }

                        if (oksFctFrame.Job == OksFctJob.OksFctSeg_AddNewFctTo
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_ReadAppMem
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_RemoveFct
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_SaveTwinTimeAndPin
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_SaveUserDefFields)
                        {
                            readLength = oksFctFrame.ApplicationDataLength;
                        }

                        if (IsLastReadCommand (readLength))
                        {
                            this.cmdComplete = true;
                            readState = ReadState.dataRead;
                        }
                        else
                        {
                            readState = ReadState.onReadData;
                        }

                        // Data reading begins at its own start address, not directly after the
                        // info block.
                        CreateFirstReadCommand (command, readLength, oksFctFrame.AppDataStartAddress);
                    }
                    break;

                case ReadState.onReadData:
                    {
                        if (IsLastReadCommand ())
                        {
                            this.cmdComplete = true;
                            this.readState = ReadState.dataRead;
                        }

                        CreateFollowingReadCommand (command);
                    }
                    break;
            }
        }

        /// <summary>
        /// command Read 2/6
        /// </summary>
        protected override void HandleReadResponse (RspRead rsp)
        {
            STATUS_TYPE status = this.cmdHnd.ResponseRead (rsp);

            if (status.NoError ())
            {
                AnalyzeReadResponse (rsp);

                // Prepare advances the state before sending, so infoRead here means the response
                // just read closes the info block, and the collected ReadDataAr is handed to the
                // frame.
                if (this.readState == ReadState.infoRead)
                {
                    this.oksFctFrame.DataFromRead_AppInfo (this.ReadDataAr);

                    // The frame reports parse problems through SegDataFail. Mapping that to a
                    // manager failure and returning stops the data step.
                    if (SegDataFail.CurrentFail != SegDataFail.SegmentData_NoFail)
                    {
                        MapToSegMgrFail ();
                        return;
                    }
                }

                if (this.readState == ReadState.dataRead)
                {
                    this.oksFctFrame.DataFromRead_AppData (this.ReadDataAr);

                    if (SegDataFail.CurrentFail != SegDataFail.SegmentData_NoFail)
                    {
                        MapToSegMgrFail ();
                    }
                }
            }
            else
            {
                // A reader status error becomes a manager failure and local behaviour is set;
                // nothing is passed to the frame.
                SegMgrFail.CurrentFail = SegMgrFail.NewSegMgrFail (status);
                SetLocalBehavior ();
            }
        }

        #endregion Read

        #region Write

        /// <summary>
        /// command Write 1/6
        /// </summary>
        protected override void PrepareWriteCommand (CmdWrite command)
        {
            // On the first call of a write step, the payload is taken from the frame and the first
            // chunk is prepared; later calls advance through the payload.
            if (this.cmdComplete)
            {
                this.cmdComplete = false;
                this.isWriteDataFinished = false;

                if (oksFctFrame.Job == OksFctJob.OksFctSeg_AddNewFctTo
                    || oksFctFrame.Job == OksFctJob.OksFctSeg_RemoveFct
                    || oksFctFrame.Job == OksFctJob.OksFctSeg_SaveTwinTimeAndPin
                    || oksFctFrame.Job == OksFctJob.OksFctSeg_SaveUserDefFields
                    || oksFctFrame.Job == OksFctJob.OksFctSeg_WriteAppData
                    || oksFctFrame.Job == OksFctJob.OksFctSeg_ResetAppData
                    || oksFctFrame.Job == OksFctJob.OksFctSeg_WriteSecSysProt)
                {
                    // SegDataFail is checked after the length is read, so a failure reported by
                    // the frame stops the step before any data is copied.
                    this.numberOfBytesToWrite = oksFctFrame.AppMem_LengthToWrite;

                    if (SegDataFail.CurrentFail == SegDataFail.SegmentData_NoFail)
                    {
                        this.writeDataAr = new byte [this.numberOfBytesToWrite];
                        oksFctFrame.AppMem_DataToWrite.CopyTo (this.writeDataAr, 0);
                        this.tempWriteStartAddress = oksFctFrame.AppMem_AddressToWrite;
                    }
                    else
                    {
                        // On failure, no write command is created for this call.
                        MapToSegMgrFail ();
                        return;
                    }
                }
                else
                {
                    // Unlisted jobs write an empty payload at address 0, so only the hash write
                    // follows.
                    this.writeDataAr = new byte [0];
                    this.numberOfBytesToWrite = 0;
                    this.tempWriteStartAddress = 0;
                }

                // A payload of up to maxDataBytesPerWrite goes out in one command.
                if (this.numberOfBytesToWrite <= this.maxDataBytesPerWrite)
                {
                    this.tempWriteByteToWrite = this.numberOfBytesToWrite;
                    this.tempWriteDataAr = new byte [this.tempWriteByteToWrite];
                    int index; for (index = 0; index < this.tempWriteByteToWrite; index++)
                    {
                        this.tempWriteDataAr [index] = this.writeDataAr [index];
                    }


                    // These two jobs end with the data; every other job still needs a hash write
                    // on the next call.
                    if (oksFctFrame.Job == OksFctJob.OksFctSeg_WriteSecSysProt
                        || oksFctFrame.Job == OksFctJob.OksFctSeg_ResetAppData)
                    {
                        this.cmdComplete = true;
                    }

                    this.isWriteDataFinished = true;
                }
                else
                {
                    // A larger payload starts with a full chunk. The rest count holds the whole
                    // length until the next call subtracts the chunk just sent.
                    this.tempWriteByteToWrite = this.maxDataBytesPerWrite;
                    this.tempWriteDataAr = new byte [this.tempWriteByteToWrite];
                    int index; for (index = 0; index < this.tempWriteByteToWrite; index++)
                    {
                        this.tempWriteDataAr [index] = this.writeDataAr [index];
                    }

                    this.tempWriteRestOfBytesToWrite = this.numberOfBytesToWrite;

                    this.tempWriteDataArIndex = 0;
                }
            }
            else
            {
                // Steps past the chunk sent last time. For example, with 50 bytes at address A and
                // a 20-byte limit, the writes are 20 bytes at A, then (rest 30) 20 bytes at A+20,
                // then (rest 10) the final 10 bytes at A+40.
                this.tempWriteStartAddress += this.tempWriteByteToWrite;
                this.tempWriteRestOfBytesToWrite = this.tempWriteRestOfBytesToWrite - this.tempWriteByteToWrite;
                this.tempWriteDataArIndex += this.tempWriteByteToWrite;

                if (!this.isWriteDataFinished)
                {
                    // More than one chunk's worth remains, so another full-size chunk is sent.
                    if (this.tempWriteRestOfBytesToWrite > this.maxDataBytesPerWrite)
                    {
                        this.tempWriteByteToWrite = this.maxDataBytesPerWrite;
                        this.tempWriteDataAr = new byte [this.tempWriteByteToWrite];
                        int index; for (index = 0; index < this.tempWriteByteToWrite; index++)
                        {
                            this.tempWriteDataAr [index] = this.writeDataAr [this.tempWriteDataArIndex + index];
                        }
                    }
                    else
                    {
                        // The remainder fits in one command, so this is the last payload chunk.
                        this.tempWriteByteToWrite = this.tempWriteRestOfBytesToWrite;
                        this.tempWriteDataAr = new byte [this.tempWriteByteToWrite];
                        int index; for (index = 0; index < this.tempWriteByteToWrite; index++)
                        {
                            this.tempWriteDataAr [index] = this.writeDataAr [this.tempWriteDataArIndex + index];
                        }

                        if (oksFctFrame.Job == OksFctJob.OksFctSeg_WriteSecSysProt
                            || oksFctFrame.Job == OksFctJob.OksFctSeg_ResetAppData)
                        {
                            this.cmdComplete = true;
                        }

                        this.isWriteDataFinished = true;
                    }
                }
                else
                {
                    // After the payload, the hash data goes to its own address and ends the step;
                    // this replaces the address advance made above.
                    this.tempWriteDataAr = oksFctFrame.HashData;
                    this.tempWriteStartAddress = oksFctFrame.HashAddress;
                    this.cmdComplete = true;
                }
            }

            // Each call sends exactly one write: the current chunk at the current address.
            this.cmdHnd.CommandWrite (command, this.tempWriteStartAddress, this.tempWriteDataAr);
        }

        #endregion Write
    }
}
