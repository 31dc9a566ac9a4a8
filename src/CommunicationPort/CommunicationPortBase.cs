namespace Symelor.Kem.KemSegment.CommunicationPort
{
    /// <summary>
    /// The segment manager's link to the reader device: it sends one command frame and hands back
    /// the reader's response frame.
    /// </summary>
    public abstract class CommunicationPortBase
    {
        /// <summary>
        /// Sends a command frame (the bytes of LegicCommand.GetCommandAsByteArray) to the reader.
        /// </summary>
        /// <param name="command">The command frame</param>
        /// <returns>The reader's response frame, or null when the reader does not answer</returns>
        public abstract byte[] SendCommand(byte[] command);
    }
}
