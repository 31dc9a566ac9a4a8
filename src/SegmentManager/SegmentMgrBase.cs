namespace Symelor.Kem.KemSegment.SegmentManager
{
    using Symelor.Kem.KemSegment.SegmentManager.SegmentHandler;
    using Symelor.Kem.KemSegment.SegmentData;
    using Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd;
    using Symelor.Kem.KemSegment.SegmentData.ToggleSegment.Toggle;

    using Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp;
    using Symelor.Kem.KemSegment.LegicCommandCtr.Type;
    using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;

    using Symelor.Kem.KemSegment.CommunicationPort;
    using Symelor.Kem.KemSegment;

    /// <summary>
    /// Provides a mechanism for sending Legic commands to the reader device and return the response.
    /// </summary>
    public abstract class SegmentMgrBase
    {
        /// <summary>
        /// Storage of a segment in one object for handling and adaption.
        /// </summary>
        protected SegmentBaseFrame segmentBaseFrame;

        /// <summary>
        /// Storage of many segments in one object for handling and adaption.
        /// </summary>
        protected SegmentBaseFrame[] segmentBaseFrameAr;

        /// <summary>
        /// Decision which element of the array shall be handled at the next command.
        /// </summary>
        protected int oksArrayToHandle;

        /// <summary>
        /// The index of the next element of the array that shall be handled.
        /// </summary>
        protected int oksArrayIndex;

        /// <summary>
        /// LEGIC command for sending to the device.
        /// </summary>
        internal LegicCommand command;

        /// <summary>
        /// Maximum command length for every command of this driver.
        /// </summary>
        protected byte maxCommandLength;

        /// <summary>
        /// Set by CancelCommunication; the running job stops before its next command.
        /// </summary>
        protected volatile bool cancelCommunication;

        #region SEGMENT_MGR_STATUS
        /// <summary>
        /// Method: Sets a time out value if the communication between PC and LEGIC device isn't or not more possible.
        /// </summary>
        public abstract void CommunicationBreakBecauseOfTimeout();

        /// <summary>
        /// Method: Sets the number of retries after failed communication in case of error.
        /// </summary>
        /// <param name="retries">Number of retries until the communication is definitely interrupted.</param>
        public abstract void SetRetriesAfterCommunicationFails(int retries);
        #endregion SEGMENT_MGR_STATUS

        #region CONFIGURATION
        /// <summary>
        /// Checks if a segment frame is defined.
        /// </summary>
        /// <returns>True if segment frame is defined, else false</returns>
        protected bool IsFrameDefined()
        {
            // This also sets the current failure to none on success, so it overwrites an earlier
            // failure.
            if (this.segmentBaseFrame == null)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_ProgrammingFail_BaseFrameNotDefined;
                return false;
            }
            SegMgrFail.CurrentFail = SegMgrFail.No_SegMgrFail;
            return true;
        }

        /// <summary>
        /// Checks if a search string for the segment search is defined.
        /// </summary>
        /// <returns>True if search string is defined, else false</returns>
        protected bool IsSearchStringDefined()
        {
            // check search string
            if (this.segmentBaseFrame.SearchString == null || this.segmentBaseFrame.SearchString.Length == 0)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_ProgrammingFail_SearchStringNotDefined;
                return false;
            }
            // A success here clears any earlier failure, so callers must read a failure before the
            // next check.
            SegMgrFail.CurrentFail = SegMgrFail.No_SegMgrFail;
            return true;
        }

        /// <summary>
        /// Stop the communication. The actual command will be interrutp. The actual answer will not be used further. For getting a new answer to an sent command the command must be started again.
        /// </summary>
        public void CancelCommunication()
        {
            this.cancelCommunication = true;
        }
        #endregion CONFIGURATION
    }
}
