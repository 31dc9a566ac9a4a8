/*
 * Lists the failure codes a command handler reports, grouped by numeric range: 0 means no failure,
 * 1 to 12 are general communication and medium failures, 17 to 31 are function-segment failures,
 * 33 and 34 are traceback-segment failures, and 65535 covers anything undefined.
 */
namespace Symelor.Kem.KemSegment.SegmentManager.CommandHandler
{
    public enum CmdHandlerFail
    {
        NoFailure = 0,
        // General
        GeneralNoMediumAvalaible = 1,
        GeneralRequiredMediumNotAvailable = 2,
        GeneralNoLegicMediumAvailable = 3,
        GeneralSegmentNotAvalaible = 4,
        GeneralCommunicationBreakByStatusResponse = 5,
        GeneralCommunicationLostMedium = 6,
        GeneralSegmentUndersized = 7,
        GeneralDataCorrupt = 8,
        GeneralLegicCommandStatusFail = 9,
        GeneralCommunicationBreakCancel = 10,
        GeneralCommunicationBreakTimeout = 11,
        GeneralSegmentWriteProtected = 12,
        // OKSFCTSegment
        SegmentFunctionMissingHash = 17,
        SegmentFunctionWrongAVC = 18,
        SegmentFunctionWrongSPC = 19,
        SegmentFunctionCrcCorrupt = 20,
        SegmentFunctionUndefinedFct = 31,
        // TBSegment
        SegmentTracebackMissingPointer = 33,
        SegmentTracebackMissingEvents = 34,
        // Undefined
        UndefinedFailure = 65535
    }
}
