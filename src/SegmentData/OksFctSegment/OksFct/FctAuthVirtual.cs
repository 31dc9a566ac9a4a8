namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
    /// <summary>
    /// Virtual authorisation function: start and stop stamps, CRC-8 over the two stamps, then the
    /// reference list, in the same layout as the visitor authorisation.
    /// </summary>
    internal class FctAuthVirtual : FctAuthVisitor
    {
        internal FctAuthVirtual()
            : base()
        {
            functType = OksFctType.AUTH_VIRTUAL;
        }
    }
}
