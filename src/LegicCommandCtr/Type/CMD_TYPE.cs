/*
 * Defines a fixed set of command kinds as static instances, each pairing a one-byte command value
 * with a display name. The private constructor means no other instances can be made from outside
 * the class. Lookups by value or by name, and the list of names, all walk the array from
 * GetAllTypes, which holds only eight of the declared instances. The other instances can still be
 * used directly as fields, but GetDefType never returns them and GetAllTypeName never lists them.
 */
namespace Symelor.Kem.KemSegment.LegicCommandCtr.Type
{
    /// <summary>
    /// aufzählung der vorhandenen CMD-Types
    /// </summary>
    public class CMD_TYPE
    {

        /// <summary>
        /// Byte value of the command; IsTypeOf and GetDefType(byte) match on this value only, never
        /// on the name.
        /// </summary>
        private byte tpValue; 
        /// <summary>
        /// Display name exactly as passed to the constructor, trailing spaces included;
        /// GetDefType(string) matches it character for character.
        /// </summary>
        private string tpName;

        private CMD_TYPE(byte tValue, string tName)
        {
            this.tpValue = tValue;
            this.tpName = tName;             
        }

        internal byte TypeValue { get { return this.tpValue; } }
        internal string TypeName { get { return this.tpName; } }
        /// <summary>
        /// Two instances count as the same kind when their bytes match, even if they are different
        /// objects.
        /// </summary>
        internal bool IsTypeOf(CMD_TYPE tp) {return this.tpValue == tp.tpValue; }

        /// <summary>
        /// Builds a new array on each call. Its order fixes the order of GetAllTypeName's result
        /// and the search order of both GetDefType overloads.
        /// </summary>
        private static CMD_TYPE[] GetAllTypes()
        {
            CMD_TYPE[] arr = new CMD_TYPE[]
                               {
                                   IDLE,
                                   SEARCH_TXP,
                                   SELECT_TXP,
                                   SEARCH_SEGMENT,
                                   READ,
                                   WRITE,
                                   GET_STATUS,
                                   GET_TXP_INFO
                               };
            return arr;
        }

      


        /// <summary>
        /// Returns the names in GetAllTypes order, padding kept, so index 0 is IDLE's name and
        /// index 7 is GET_TXP_INFO's.
        /// </summary>
        internal static string[] GetAllTypeName()
        {
            CMD_TYPE[] arr = GetAllTypes();
            int arrLength = arr.Length;
            string[] retArr = new string[arrLength];
            for (int i = 0; i < arrLength; i++)
            {
                retArr[i] = arr[i].tpName;
            }
            return retArr;
        }

        /// <summary>
        /// Linear search over the eight listed kinds that returns the first match or null. For
        /// example, 0xc0 gives READ, while 0x80 gives null because SM_START is not in the list.
        /// </summary>
        internal static CMD_TYPE GetDefType(byte typeValue)
        {
            CMD_TYPE[] arr = GetAllTypes();
            foreach (CMD_TYPE oksTp in arr)
            {
                if (oksTp.tpValue == typeValue)
                {
                    return oksTp;
                }
            }
            return null;
        }


        /// <summary>
        /// Uses exact string equality, so the caller must pass the padded form: "READ" alone
        /// returns null, and only the full padded string stored for READ matches it.
        /// </summary>
        internal static CMD_TYPE GetDefType(string typeName)
        {
            CMD_TYPE[] arr = GetAllTypes();
            foreach (CMD_TYPE oksTp in arr)
            {
                if (oksTp.tpName == typeName)
                {
                    return oksTp;
                }
            }
            return null;
        }


        // Liste der Instanzierungen...
        public static CMD_TYPE SM_START = new CMD_TYPE(0x80, "SM_START");
        /// <summary>
        /// From here on, most names carry trailing spaces; SM_START above is stored without any, so
        /// name lookups must use each instance's own stored string.
        /// </summary>
        public static CMD_TYPE SM_START_TS = new CMD_TYPE(0x83, "SM_START_TS             ");
        public static CMD_TYPE SM_START_CASH = new CMD_TYPE(0x81, "SM_START_CASH           ");

        public static CMD_TYPE READ_MIM = new CMD_TYPE(0x20, "READ_MIM                ");
        public static CMD_TYPE READ_MIM_CRC = new CMD_TYPE(0x22, "READ_MIM_CRC            ");
        public static CMD_TYPE WRITE_MIM = new CMD_TYPE(0x40, "WRITE_MIM               ");
        public static CMD_TYPE WRITE_MIM_CRC = new CMD_TYPE(0x42, "WRITE_MIM_CRC           ");
        public static CMD_TYPE MAKE_MIM_CRC = new CMD_TYPE(0x44, "MAKE_MIM_CRC            ");


        public static CMD_TYPE MAKE_TEMP_SEGMENT = new CMD_TYPE(0x93, "MAKE_TEMP_SEGMENT       ");
        public static CMD_TYPE DELETE_TEMP_SEGMENT = new CMD_TYPE(0x95, "DELETE_TEMP_SEGMENT     ");
        
        public static CMD_TYPE READ_SM_ID = new CMD_TYPE(0x62, "READ_SM_ID              ");
        public static CMD_TYPE WRITE_SM_ID = new CMD_TYPE(0x64, "WRITE_SM_ID             ");

        public static CMD_TYPE GEN_SET_READ = new CMD_TYPE(0x52, "GEN_SET_READ            ");

        public static CMD_TYPE WRITE_MIM_VALUE_DEFAULTS = new CMD_TYPE(0x5E, "WRITE_MIM_VALUE_DEFAULTS");
        public static CMD_TYPE READ_MIM_VALUE_DEFAULTS = new CMD_TYPE(0x5F, "READ_MIM_VALUE_DEFAULTS ");

        public static CMD_TYPE WRITE_CASH_DEFAULTS = new CMD_TYPE(0x69, "WRITE_CASH_DEFAULTS     ");
        public static CMD_TYPE READ_CASH_DEFAULTS = new CMD_TYPE(0x68, "READ_CASH_DEFAULTS      ");

        public static CMD_TYPE WRITE_CASH_SETUP = new CMD_TYPE(0x71, "WRITE_CASH_SETUP        ");
        public static CMD_TYPE READ_CASH_SETUP = new CMD_TYPE(0x70, "READ_CASH_SETUP         ");

        public static CMD_TYPE SET_BUS_PARAMETER = new CMD_TYPE(0x05, "SET_BUS_PARAMETER       ");
        public static CMD_TYPE READ_BUS_PARAMETER = new CMD_TYPE(0x06, "READ_BUS_PARAMETER      ");


        /// <summary>
        /// IDLE, GET_STATUS, READ, WRITE, GET_TXP_INFO and the three search/select kinds at the end
        /// are the eight that GetAllTypes lists.
        /// </summary>
        public static CMD_TYPE IDLE = new CMD_TYPE(0x14, "IDLE                    ");

        public static CMD_TYPE GET_STATUS = new CMD_TYPE(0x30, "GET_STATUS              ");
        public static CMD_TYPE POWER_REDUKTION = new CMD_TYPE(0x12, "POWER_REDUKTION         ");

        public static CMD_TYPE INIT_VALUE = new CMD_TYPE(0x5D, "INIT_VALUE              ");
        public static CMD_TYPE OPEN_VALUE = new CMD_TYPE(0x59, "OPEN_VALUE              ");
        public static CMD_TYPE WRITE_VALUE = new CMD_TYPE(0x5A, "WRITE_VALUE             ");
        public static CMD_TYPE ADD_VALUE = new CMD_TYPE(0x5B, "ADD_VALUE               ");
        public static CMD_TYPE SUB_VALUE = new CMD_TYPE(0x5C, "SUB_VALUE               ");
        public static CMD_TYPE READ_VALUE = new CMD_TYPE(0x28, "READ_VALUE              ");

        public static CMD_TYPE GET_PORT = new CMD_TYPE(0x72, "GET_PORT                ");
        public static CMD_TYPE SET_PORT = new CMD_TYPE(0x74, "SET_PORT                ");

        public static CMD_TYPE AUTO_READ = new CMD_TYPE(0x79, "AUTO_READ               ");

        public static CMD_TYPE MAKE_CRC = new CMD_TYPE(0xc2, "MAKE_CRC                ");
        public static CMD_TYPE WRITE = new CMD_TYPE(0xc1, "WRITE                   ");
        public static CMD_TYPE READ = new CMD_TYPE(0xc0, "READ                    ");
        public static CMD_TYPE GET_TXP_INFO = new CMD_TYPE(0x9a, "GET_TXP_INFO            ");

        public static CMD_TYPE SEARCH_SEGMENT = new CMD_TYPE(0xb2, "SEARCH_SEGMENT          ");
        public static CMD_TYPE SELECT_TXP = new CMD_TYPE(0xb1, "SELECT_TXP              ");
        public static CMD_TYPE SEARCH_TXP = new CMD_TYPE(0xb0, "SEARCH_TXP              ");
    }
}
