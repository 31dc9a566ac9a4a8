namespace Symelor.Kem.KemSegment.SegmentManager
{
    /// <summary>
    /// Unlike CmdHandlerFail, 0 here means the job was not handled and 1 means success.
    /// </summary>
    public enum MediumCommunicationFailure
    {
        JobNotHandled = 0,
        NoFailure = 1,
        NoMediumAvailable = 2,
        MediumCommunicationLost = 3,
        RequiredMediumNotAvailable = 4,
        NoLegicMediumAvailable = 5,
        SegmentNotFound = 6,
        SegmentUndersized = 7,          // Legic result message that bufferlength is shorter than stored length
        /// <summary>
        /// Stops the job because some failures leave the states inconsistent.
        /// </summary>
        CommunicationBreakByStatusResponse = 8,    // If a responses returns statuscode with error, main mss stops job because some failures leads to messing up the states
        CommunicationResponseWithStatusFail = 9,
        SegmentFunctionMissingHash = 17,
        SegmentFunctionWrongAvc = 18,
        SegmentFunctionDataCorrupt = 19,
        SegmentFunctionTimeCrcCorrupt = 20,
        SegmentFunctionUndefinedFunction = 21,
        SegmentTracebackMissingPointer = 33,
        SegmentTracebackMissingEvents = 34,
        CommunicationBreakBecauseOfCancel = 49,
        CommunicationBreakBecauseOfTimeout = 50,
        // Bussinesslogical failures
        NoValidMedium = 4101,
        NoUsableSegment = 4106,
        NoInterpretableData = 4113,
        SegmentUndercharged = 4117,
        CommunicationAborted = 4122,
        /// <summary>
        /// Shares 65535 with CmdHandlerFail.UndefinedFailure.
        /// </summary>
        UndefinedFailure = 65535
    }
}
