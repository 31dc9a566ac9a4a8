// Stand-in for a LEGIC reader with cards in its field: a device these machines lack. It keeps real
// card memory and answers the reader command frames that the library sends. It is not a model of
// the device's full command set or timing.
using System.Collections.Generic;
using System.Linq;
using Symelor.Kem.KemSegment.CommunicationPort;

namespace Symelor.Kem.KemSegment.Stubs
{
    /// <summary>
    /// A card of the stand-in reader: a 4 byte UID and its segments.
    /// </summary>
    public class StubCard
    {
        internal readonly List<KeyValuePair<byte[], byte[]>> segments = new List<KeyValuePair<byte[], byte[]>>();

        internal StubCard(byte[] uid)
        {
            Uid = uid;
            InField = true;
        }

        public byte[] Uid { get; private set; }

        /// <summary>False once the card is taken out of the field; true when it is put back.</summary>
        public bool InField { get; set; }

        /// <summary>
        /// Adds a segment: its stamp (SSC and search condition), then dataLength bytes of data. The
        /// data array returned starts at the address of the stamp's length.
        /// </summary>
        public byte[] AddSegment(byte[] stamp, int dataLength)
        {
            byte[] data = new byte[dataLength];
            segments.Add(new KeyValuePair<byte[], byte[]>(stamp, data));
            return data;
        }

        /// <summary>The data after the segment's stamp, or null when the card has no such segment.</summary>
        public byte[] Segment(byte[] stamp)
        {
            return segments.Where(s => s.Key.SequenceEqual(stamp)).Select(s => s.Value).FirstOrDefault();
        }
    }

    /// <summary>
    /// The stand-in reader. Frames are: count of the bytes after byte 0, command, parameters, XOR of
    /// all bytes before the last. Answers carry the status in byte 2.
    /// </summary>
    public class LegicReaderStub : CommunicationPortBase
    {
        private const byte IDLE = 0x14, SEARCH_TXP = 0xB0, SELECT_TXP = 0xB1, SEARCH_SEGMENT = 0xB2,
                           GET_TXP_INFO = 0x9A, READ = 0xC0, WRITE = 0xC1, GET_STATUS = 0x30;
        private const byte INVALID_COMMAND = 0x20, WRONG_COMMAND = 0x23, MEDIUM_LOST = 0x40,
                           SEG_NOT_FOUND = 0x70, RECEIVE_ERROR = 0xF1, DATA_SEGM = 0x40;

        private readonly List<StubCard> cards = new List<StubCard>();
        private StubCard selectedCard;
        private KeyValuePair<byte[], byte[]>? selectedSegment;
        private byte lastCommand, lastStatus;

        /// <summary>While true the reader does not answer.</summary>
        public bool Silent { get; set; }

        public StubCard AddCard(params byte[] uid)
        {
            StubCard card = new StubCard(uid);
            cards.Add(card);
            return card;
        }

        /// <summary>
        /// GET_STATUS answers the status of the last other command at byte 2 and that command at
        /// byte 4.
        /// </summary>
        public override byte[] SendCommand(byte[] command)
        {
            if (Silent)
            {
                return null;
            }
            byte[] answer = Answer(command);
            if (command[1] != GET_STATUS)
            {
                lastCommand = answer[1];
                lastStatus = answer[2];
            }
            return answer;
        }

        private byte[] Answer(byte[] command)
        {
            byte cmd = command[1];
            if (command[0] != command.Length - 1 || Xor(command, command.Length - 1) != command[command.Length - 1])
            {
                return Answer(cmd, RECEIVE_ERROR, 0);
            }
            switch (cmd)
            {
                case IDLE:
                    selectedCard = null;
                    selectedSegment = null;
                    return Answer(cmd, command[2]);
                case SEARCH_TXP:
                    List<byte> found = new List<byte> { (byte)cards.Count(c => c.InField) };
                    foreach (StubCard card in cards.Where(c => c.InField))
                    {
                        found.Add(0x10);
                        found.Add((byte)card.Uid.Length);
                        found.AddRange(card.Uid);
                    }
                    return Answer(cmd, 0, found.ToArray());
                case SELECT_TXP:
                    byte[] uid = command.Skip(4).Take(command[3]).ToArray();
                    selectedCard = cards.FirstOrDefault(c => c.InField && c.Uid.SequenceEqual(uid));
                    selectedSegment = null;
                    return selectedCard == null ? Answer(cmd, 2, 0) : Answer(cmd, 0);
                case GET_STATUS:
                    return Answer(cmd, lastStatus, 0, lastCommand);
            }
            if (selectedCard == null)
            {
                return Answer(cmd, WRONG_COMMAND, 0);
            }
            if (!selectedCard.InField)
            {
                return Answer(cmd, MEDIUM_LOST, 0);
            }
            if (cmd == SEARCH_SEGMENT)
            {
                byte[] searchString = command.Skip(3).Take(command[2]).ToArray();
                selectedSegment = selectedCard.segments.FirstOrDefault(s => s.Key.SequenceEqual(searchString));
                if (selectedSegment.Value.Key == null)
                {
                    selectedSegment = null;
                    return Answer(cmd, SEG_NOT_FOUND, 0);
                }
                return Answer(cmd, 0);
            }
            if (selectedSegment == null)
            {
                return Answer(cmd, WRONG_COMMAND, 0);
            }
            // Addresses count from the SSC: the stamp, then the data. The stamp is not written.
            byte[] stamp = selectedSegment.Value.Key;
            byte[] data = selectedSegment.Value.Value;
            switch (cmd)
            {
                case GET_TXP_INFO:
                    // S_INFO: total length (segment from the SSC on, plus 5), two bytes, segment type
                    int total = stamp.Length + data.Length + 5;
                    return Answer(cmd, 0, 5, (byte)(total >> 8), (byte)total, 0, 0, DATA_SEGM);
                case READ:
                    int readAddress = (command[6] << 8) + command[7];
                    int count = command[8];
                    if (readAddress + count > stamp.Length + data.Length)
                    {
                        return Answer(cmd, 2, 0);
                    }
                    return Answer(cmd, 0, new[] { (byte)count }.Concat(stamp.Concat(data).Skip(readAddress).Take(count)).ToArray());
                case WRITE:
                    int writeAddress = (command[5] << 8) + command[6] - stamp.Length;
                    int length = command[7];
                    if (length == 0)
                    {
                        return Answer(cmd, 0);
                    }
                    if (writeAddress < 0 || writeAddress + length > data.Length)
                    {
                        return Answer(cmd, 1, 0);
                    }
                    System.Array.Copy(command, 8, data, writeAddress, length);
                    return Answer(cmd, 0);
            }
            return Answer(cmd, INVALID_COMMAND, 0);
        }

        private static byte[] Answer(byte cmd, byte status, params byte[] payload)
        {
            byte[] answer = new byte[payload.Length + 4];
            answer[0] = (byte)(answer.Length - 1);
            answer[1] = cmd;
            answer[2] = status;
            payload.CopyTo(answer, 3);
            answer[answer.Length - 1] = Xor(answer, answer.Length - 1);
            return answer;
        }

        private static byte Xor(byte[] frame, int count)
        {
            byte xor = 0;
            for (int i = 0; i < count; i++)
            {
                xor ^= frame[i];
            }
            return xor;
        }
    }
}
