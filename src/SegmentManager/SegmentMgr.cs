/*
 * Runs one segment job against a reader. HandleJob clears the per-job flags. RunJob then picks a
 * handler by the frame's type and loops: take the next command, send it through the port, hand the
 * response back. The loop stops when the handler yields no command, or early on cancel or timeout.
 * The handler's outcome, left in SegMgrFail.CurrentFail, is then mapped to a
 * MediumCommunicationFailure. FailInformation is refreshed at the end of every job, whichever way
 * it ended.
 */
namespace Symelor.Kem.KemSegment.SegmentManager
{
    using System.Collections.Generic;
    using Symelor.Kem.KemSegment.CommunicationPort;
    using Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd;
    using Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp;
    using Symelor.Kem.KemSegment.SegmentData;
    using Symelor.Kem.KemSegment.SegmentData.OksFctSegment;
    using Symelor.Kem.KemSegment.SegmentData.OksTrbSegment;
    using Symelor.Kem.KemSegment.SegmentData.ToggleSegment;
    using Symelor.Kem.KemSegment.SegmentManager.FileHandler;
    using Symelor.Kem.KemSegment.SegmentManager.SegmentHandler;

    /// <summary>
    /// Runs the job a segment frame is set to: the frame's handler hands out the commands, the
    /// communication port carries them to the reader and brings back its responses.
    /// </summary>
    public class SegmentMgr : SegmentMgrBase
    {
        private CommunicationPortBase communicationPort;

        /// <summary>
        /// Negative until SetRetriesAfterCommunicationFails is called, so the handler keeps its own
        /// default.
        /// </summary>
        private int retriesAfterCommunicationFails = -1;

        /// <summary>
        /// Volatile, because CommunicationBreakBecauseOfTimeout may be called from another thread
        /// while the loop in RunJob is polling this flag.
        /// </summary>
        private volatile bool breakBecauseOfTimeout;

        private string[] failInformation = new string[0];

        public SegmentMgr(CommunicationPortBase port)
        {
            this.communicationPort = port;
        }

        /// <summary>
        /// The fail name and comment (and the reader status, if one caused it) of the last job.
        /// </summary>
        public string[] FailInformation
        {
            get { return this.failInformation; }
        }

        /// <summary>
        /// Only sets the flag. The loop checks it only after SendCommand returns, so a send already
        /// under way is not interrupted.
        /// </summary>
        public override void CommunicationBreakBecauseOfTimeout()
        {
            this.breakBecauseOfTimeout = true;
        }

        public override void SetRetriesAfterCommunicationFails(int retries)
        {
            this.retriesAfterCommunicationFails = retries;
        }

        /// <summary>
        /// Runs the job the frame is set to against the reader.
        /// </summary>
        /// <param name="frame">An OksFctFrame, OksTrbFrame or ToggleFrame with its job set</param>
        /// <returns>NoFailure, or what stopped the job</returns>
        public MediumCommunicationFailure HandleJob(SegmentBaseFrame frame)
        {
            // The flags are cleared at the start of each job, so a cancel or timeout left over
            // from an earlier job, or raised before this call, does not stop this one.
            this.segmentBaseFrame = frame;
            this.cancelCommunication = false;
            this.breakBecauseOfTimeout = false;
            SegDataFail.CurrentFail = SegDataFail.SegmentData_NoFail;
            MediumCommunicationFailure failure = this.RunJob();
            // This is read from SegMgrFail.CurrentFail even when RunJob returned on cancel or
            // timeout.
            this.failInformation = SegMgrFail.CurrentFail.FailInformationString();
            return failure;
        }

        /// <summary>
        /// The reader command lines (CTXP, WRD) that write the frame's functions onto its required
        /// medium.
        /// </summary>
        public List<string> GetAsciFile(OksFctFrame oksFctFrame)
        {
            return new AsciFileHnd().GetAsciFile(oksFctFrame);
        }

        private MediumCommunicationFailure RunJob()
        {
            // Nothing is sent when the frame or its search string is undefined.
            if (!this.IsFrameDefined() || !this.IsSearchStringDefined())
            {
                return MediumCommunicationFailure.UndefinedFailure;
            }

            SegmentHnd segmentHnd;
            // Any frame that is neither OksFctFrame nor OksTrbFrame is cast to ToggleFrame. Any
            // other type fails that cast with InvalidCastException.
            if (this.segmentBaseFrame is OksFctFrame)
            {
                segmentHnd = new OksFctSegmentHnd((OksFctFrame)this.segmentBaseFrame);
            }
            else if (this.segmentBaseFrame is OksTrbFrame)
            {
                segmentHnd = new OksTrbSegmentHnd((OksTrbFrame)this.segmentBaseFrame);
            }
            else
            {
                segmentHnd = new ToggleSegmentHnd((ToggleFrame)this.segmentBaseFrame);
            }
            // Passes -1 until a retry count is set, leaving the handler its own default.
            segmentHnd.RetriesAfterCommandFails = this.retriesAfterCommunicationFails;

            // If the handler gives no first command, the loop is skipped, and the result comes
            // straight from SegMgrFail.CurrentFail.
            segmentHnd.GetNextCommand(out this.command);
            while (this.command != null)
            {
                // Cancel is checked before each send, never during one.
                if (this.cancelCommunication)
                {
                    return MediumCommunicationFailure.CommunicationBreakBecauseOfCancel;
                }
                byte[] response = this.communicationPort.SendCommand(this.command.GetCommandAsByteArray());
                // A missing answer is routed through the same timeout flag, so it ends the job
                // like an external timeout.
                if (response == null)
                {
                    this.CommunicationBreakBecauseOfTimeout();
                }
                if (this.breakBecauseOfTimeout)
                {
                    return MediumCommunicationFailure.CommunicationBreakBecauseOfTimeout;
                }
                // The handler decides from each response what the next command is, or that there
                // is none.
                segmentHnd.SetResponse(LegicRspFactory.NewRespons(response));
                segmentHnd.GetNextCommand(out this.command);
            }
            return ToMediumCommunicationFailure(SegMgrFail.CurrentFail);
        }

        /// <summary>
        /// The exact matches are tried before the reader-status test, so a listed fail keeps its
        /// own result even when a status caused it. For example, the NoLegic fail gives
        /// NoLegicMediumAvailable, and the undercharged fail of any of the three segment kinds
        /// gives SegmentUndercharged.
        /// </summary>
        private static MediumCommunicationFailure ToMediumCommunicationFailure(SegMgrFail fail)
        {
            if (fail == SegMgrFail.No_SegMgrFail)
                return MediumCommunicationFailure.NoFailure;
            if (fail == SegMgrFail.SegmentManager_LogicFail_Medium_NoMedium)
                return MediumCommunicationFailure.NoMediumAvailable;
            if (fail == SegMgrFail.SegmentManager_LogicFail_Medium_NotRequired)
                return MediumCommunicationFailure.RequiredMediumNotAvailable;
            if (fail == SegMgrFail.SegmentManager_LogicFail_Medium_NoLegic)
                return MediumCommunicationFailure.NoLegicMediumAvailable;
            if (fail == SegMgrFail.SegmentManager_CommandFail_Commen_TxpLostFail)
                return MediumCommunicationFailure.MediumCommunicationLost;
            if (fail == SegMgrFail.SegmentManager_CommandFail_Commen_SegmentFail_NotFound)
                return MediumCommunicationFailure.SegmentNotFound;
            if (fail == SegMgrFail.SegmentManager_LogicFail_Command_StatusRsp)
                return MediumCommunicationFailure.CommunicationBreakByStatusResponse;
            if (fail == SegMgrFail.SegmentManager_DataFail_OksFct_HashMissing)
                return MediumCommunicationFailure.SegmentFunctionMissingHash;
            if (fail == SegMgrFail.SegmentManager_DataFail_OksFct_HashWrong)
                return MediumCommunicationFailure.SegmentFunctionWrongAvc;
            if (fail == SegMgrFail.SegmentManager_DataFail_OksFct_NotInterpretableData)
                return MediumCommunicationFailure.SegmentFunctionDataCorrupt;
            if (fail == SegMgrFail.SegmentManager_DataFail_OksFct_CrcFail)
                return MediumCommunicationFailure.SegmentFunctionTimeCrcCorrupt;
            if (fail == SegMgrFail.SegmentManager_DataFail_OksFct_UnknownFunction)
                return MediumCommunicationFailure.SegmentFunctionUndefinedFunction;
            if (fail == SegMgrFail.SegmentManager_DataFail_OksTrb_TrbPointerAndInfoMismatch)
                return MediumCommunicationFailure.SegmentTracebackMissingPointer;
            if (fail == SegMgrFail.SegmentManager_DataFail_OksTrb_EventAndInfoMismatch)
                return MediumCommunicationFailure.SegmentTracebackMissingEvents;
            if (fail == SegMgrFail.SegmentManager_DataFail_OksFct_SegmentUnderchargedToWriteData
                || fail == SegMgrFail.SegmentManager_DataFail_OksTrb_SegmentUnderchargedToWriteData
                || fail == SegMgrFail.SegmentManager_DataFail_Tgl_SegmentUnderchargedToWriteData)
                return MediumCommunicationFailure.SegmentUndercharged;
            // any other fail that a reader status caused
            if (fail.CommandStatusValue != 0)
                return MediumCommunicationFailure.CommunicationResponseWithStatusFail;
            // This is reached only by a fail that is neither listed nor caused by a reader status.
            return MediumCommunicationFailure.UndefinedFailure;
        }
    }
}
