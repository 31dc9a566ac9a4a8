using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;
namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd
{
    /// <summary>
    /// A reader READ command: length, command byte, CRC type, CRC flag, CRC address, start address
    /// and read count.
    /// </summary>
    public class CmdRead : LegicCommand
    {
        #region members/variables
        protected byte crcType;
        protected int crcAddr;
        protected int startAddr;
        protected byte readByte;
        #endregion members/variables
        #region constants/attributes
        protected const int IND_CRC_TYPE = 2;
        protected const int IND_CRC_FLAG = 3;
        protected const int IND_CRCA_HIG = 4;
        protected const int IND_CRCA_LOW = 5;
        protected const int IND_ADDR_HIG = 6;
        protected const int IND_ADDR_LOW = 7;
        protected const int IND_READ_BYTE = 8;
        #endregion constants/attributes

        #region constructor
        /// <summary>
        /// constructor of a CmdRead class which is a subclass of LegicCommand.cs. here all necessary values are set for a read command.
        /// </summary>
        internal CmdRead()
        {
            cmdType = Type.CMD_TYPE.READ;

            // The first byte, 9, is the count of bytes that follow up to the read count: the
            // command byte plus eight data bytes.
            cmdBytes = new byte[10] { 9,        //crc block byte length, 1 command byte, 8 data bytes
                                      cmdType.TypeValue,
                                      0x00,     //crc type
                                      0x00,     //crc FLAG
                                      0x00,     //crc HIGH (crc start address)
                                      0x00,     //crc LOW
                                      0x00,     //address HIG
                                      0x00,     //address LOW
                                      0x00,     //This is the length byte of all the bytes to be read
                                      0x00 };
        }
        #endregion constructor

        #region methods
        /// <summary>
        /// This method takes the member variables of the read command and writes it to the command transfer byte array.
        /// </summary>
        protected override void GetCmdAsAr()
        {
            this.dataAr = LegicAdditionals.ArrayHnd.CopyFrom(this.cmdBytes, 0);
            // IND_CRC_TYPE = 2
            this.dataAr[IND_CRC_TYPE] = this.crcType;                                 //crc type

            // IND_CRCA_HIG = 4,   IND_CRCA_LOW = 5
            this.dataAr[IND_CRCA_HIG] = (byte)((0xFF00 & this.crcAddr) / 0x100);      //crc HIGH (crc start address)
            this.dataAr[IND_CRCA_LOW] = (byte)((0x00FF) & this.crcAddr);              //crc LOW
            // IND_ADDR_HIG = 6,   IND_ADDR_LOW = 7
            this.dataAr[IND_ADDR_HIG] = (byte)((0xFF00 & this.startAddr) / 0x100);    //address HIG
            this.dataAr[IND_ADDR_LOW] = (byte)((0x00FF) & this.startAddr);            //address LOW
            // The CRC flag byte at index 3 is never set here and keeps its value from cmdBytes.
            this.dataAr[IND_READ_BYTE] = this.readByte;                               //This is the length byte of all the bytes to be read  
        }
        #endregion methods
        #region setter & getter

        internal Type.CRC_TYPE CrcType { set { crcType = value.TypeValue; } }
        internal int CrcAdress { set { crcAddr = value; } }
        internal int StartAdress { set { startAddr = value; } }
        /// <summary>
        /// set the count of bytes ot wait for the response
        /// </summary>
        internal byte ReadByteCount { set { if (value <= 200)readByte = value; } }
        #endregion setter & getter

    }
}
