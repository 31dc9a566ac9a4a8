/*
 * Defines the known segment function kinds as static instances keyed by a group byte and a
 * function byte, each with an order index, a name and a comment. Every lookup goes through the
 * array from GetAllTypes, which lists all twelve declared kinds. A kind left out of that array
 * would not be found by any lookup.
 */
namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment
{
    public class OksFctType
    {
        private byte tpGroupVal;
        private byte tpFunctVal;
        private byte tpOrderVal;
        private string tpName;
        private string tpComment;

        /// <summary>
        /// Private, so instances can be made only inside this class, through the fields below.
        /// </summary>
        private OksFctType(byte group,byte fct, byte order, string name, string com)
        {
            tpGroupVal = group;
            tpFunctVal = fct;
            tpOrderVal = order;
            tpName = name; tpComment = com;            
        }


        public byte GroupValue { get { return tpGroupVal; } }
        public byte FuncValue { get { return tpFunctVal; } }
        /// <summary>
        /// Running index 0 to 11 in field order, which is not the position in GetAllTypes: there
        /// MUTATION_BLACK_VISITOR (order 7) comes before MUTATION_BLACK_VIRTUAL (order 6).
        /// </summary>
        public byte OrderVal { get { return tpOrderVal; } }
        public string TypeName { get { return tpName; } }
        public string TypeComment { get { return tpComment; } }

        public bool IsTypeOf(OksFctType tp)
        {
            // Identity rests on the group and function pair alone; order, name and comment are
            // ignored.
            return this.tpGroupVal == tp.tpGroupVal && this.tpFunctVal == tp.tpFunctVal;
        }

        private static OksFctType[] GetAllTypes()
        {
            OksFctType[] arr = new OksFctType[]
                               {
                                   SECURITY_SYS_PROT,
                                   SECURITY_TWIN_TIME,
                                   SECURITY_MAINTENANCE,
                                   MUTATION_REPLACE,
                                   MUTATION_DELETE,
                                   MUTATION_INSERT,
                                   MUTATION_BLACK_VISITOR,
                                   MUTATION_BLACK_VIRTUAL,
                                   AUTH_VIRTUAL,
                                   AUTH_VISITOR,
                                   PARAM_TWIN_DURE,
                                   PARAM_PIN_DEF                                   
                               };
            return arr;
        }

        /// <summary>
        /// Builds the array each time and returns its length, which is 12.
        /// </summary>
        public static int GetCountType() { return GetAllTypes().Length; }

        /// <summary>
        /// Names come in GetAllTypes order, so index 6 is MUTATION_BLACK_VISITOR and index 7 is
        /// MUTATION_BLACK_VIRTUAL.
        /// </summary>
        public static string[] GetAllTypeName()
        {
            OksFctType[] arr = GetAllTypes();
            int arrLength = arr.Length;
            string[] retArr = new string[arrLength];
            for (int i = 0; i < arrLength; i++)
            {
                retArr[i] = arr[i].tpName;
            }
            return retArr;
        }

        /// <summary>
        /// Exact match against the unpadded names; anything else gives null.
        /// </summary>
        public static OksFctType GetDefType(string typeName)
        {
            OksFctType[] arr = GetAllTypes();
            foreach (OksFctType oksTp in arr)
            {
                if (oksTp.tpName == typeName)
                {
                    return oksTp;
                }
            }
            return null;
        }

        public static OksFctType GetDefType(byte GroupValue, byte FunctionValue)
        {
            // A zero group or function returns null without searching; no declared kind uses zero
            // in either byte. For example, (2, 3) gives MUTATION_INSERT and (2, 9) gives null.
            if (GroupValue!=0x00 && FunctionValue!=0x00)
            {
                OksFctType[] arr = GetAllTypes();
                foreach(OksFctType oksTp in arr)
                {
                    if(GroupValue == oksTp.tpGroupVal && FunctionValue == oksTp.tpFunctVal)
                    {
                        return oksTp;
                    }
                }
            }
            return null;
        }
    
        // Liste der Instanzierungen...
        public static OksFctType SECURITY_SYS_PROT = new OksFctType(1, 1, 0, "SECURITY_SYS_PROT", "");
        public static OksFctType SECURITY_TWIN_TIME = new OksFctType(1, 2, 1, "SECURITY_TWIN_TIME", "");
        public static OksFctType SECURITY_MAINTENANCE = new OksFctType(1, 3, 2, "SECURITY_MAINTENANCE", "");
        public static OksFctType MUTATION_REPLACE = new OksFctType(2, 1, 3, "MUTATION_REPLACE", "");
        public static OksFctType MUTATION_DELETE = new OksFctType(2, 2, 4, "MUTATION_DELETE", "");
        public static OksFctType MUTATION_INSERT = new OksFctType(2, 3, 5, "MUTATION_INSERT", "");
        public static OksFctType MUTATION_BLACK_VIRTUAL = new OksFctType(2, 4, 6, "MUTATION_BLACK_VIRTUAL", "");
        public static OksFctType MUTATION_BLACK_VISITOR = new OksFctType(2, 5, 7, "MUTATION_BLACK_VISITOR", "");
        public static OksFctType AUTH_VIRTUAL = new OksFctType(3, 1, 8, "AUTH_VIRTUAL", "");
        public static OksFctType AUTH_VISITOR = new OksFctType(3, 2, 9, "AUTH_VISITOR", "");
        public static OksFctType PARAM_TWIN_DURE = new OksFctType(4, 1, 10, "PARAM_TWIN_DURE", "");
        public static OksFctType PARAM_PIN_DEF = new OksFctType(4, 2, 11, "PARAM_PIN_DEF", "");
    }
}
