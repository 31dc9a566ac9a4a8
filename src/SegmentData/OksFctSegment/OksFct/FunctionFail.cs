/*
 * Function failure codes: 0 none, 1 CRC, 2 missing hash, 16 index and length.
 */
namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
    internal enum FunctionFail : int
    {
        NO_FAIL = 0,
        CRC_FAIL,
        MISSING_HASH,
        INDEX_AND_LENGTH_FAIL = 16
    }
}
