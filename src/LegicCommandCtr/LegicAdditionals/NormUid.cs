/*
 * Holds a four-byte identifier in one array and converts it between single bytes, byte arrays and
 * an eight-character hex string in reversed byte order. Every constructor and setter writes into
 * the array allocated with the instance. Invalid constructor input falls back to Default, which
 * leaves all four bytes zero. IsValid treats exactly that all-zero value as not valid, so a
 * NormUid built from null or a wrong-length array reports false. GetNormUid and Copy hand out new
 * storage, so callers cannot change this instance through them.
 */
using System;
namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals
{
    public class NormUid
    {
        #region members/variables
        /// <summary>
        /// Allocated once per instance with LENGTH elements; every method indexes 0 to 3 directly,
        /// so LENGTH and these indices must change together.
        /// </summary>
        protected byte[] normUid = new byte[LENGTH];
        #endregion members/variables
        #region attributes
        const int LENGTH = 4;
        internal const int GetLength = LENGTH;
        #endregion attributes
        #region constructors
        protected void Default()
        {
            normUid[0] = 0;
            normUid[1] = 0;
            normUid[2] = 0;
            normUid[3] = 0;
        }
        public NormUid()
        {
            Default();
        }
        public NormUid(NormUid uid)
        {
            if (uid != null)
            {
                normUid[0] = uid.normUid[0];
                normUid[1] = uid.normUid[1];
                normUid[2] = uid.normUid[2];
                normUid[3] = uid.normUid[3];
            }
            else
            {
                Default();
            }
        }
        public NormUid(byte[] uid)
        {
            // Only an array of exactly four bytes is copied; null or any other length gives the
            // all-zero UID.
            if (uid != null && uid.Length == LENGTH)
            {
                normUid[0] = uid[0];
                normUid[1] = uid[1];
                normUid[2] = uid[2];
                normUid[3] = uid[3];
            }
            else
            {
                Default();
            }
        }
        public NormUid(byte ad0, byte ad1, byte ad2, byte ad3)
        {
            normUid[0] = ad0;
            normUid[1] = ad1;
            normUid[2] = ad2;
            normUid[3] = ad3;
        }
        /// <summary>
        /// constructur - create UID from string 'uid'
        /// </summary>
        /// <param name="uid">UID string</param>
        public NormUid(string uid)
        {
            if (uid != null)
            {
                // Goes through the NormId setter, so the string is parsed as hex pairs in reversed
                // byte order.
                NormId = uid;
            }
            else
            {
                Default();
            }
        }
        #endregion constructors
        #region accessibility methods
        public string NormId
        {
            get
            {
                // Each byte becomes two characters, starting from index 3 and taking the high
                // nibble first: bytes {0x12, 0x34, 0x56, 0xAB} yield "AB563412".
                char[] cNorm = new char[8];
                byte cur;
                for (int i = 0; i < 8; i++)
                {
                    cur = normUid[3 - (i / 2)];
                    if ((i & 1) == 0)
                    {
                        cur &= 0xF0;
                        cur >>= 4;
                    }
                    else
                    {
                        cur &= 0x0F;
                    }
                    // Adding 48 maps 0-9 to '0'-'9' and adding 55 maps 10-15 to 'A'-'F', so the
                    // output is upper-case hex.
                    if (cur < 10)
                    {
                        cNorm[i] = (char)(cur + 48); //'0' - '9'
                    }
                    else
                    {
                        cNorm[i] = (char)(cur + 55); //'A' - 'F'
                    }
                }
                return new string(cNorm);
            }
            set
            {
                // Each two-character pair is parsed as a hex byte and stored from index 3
                // downward, so "AB563412" restores {0x12, 0x34, 0x56, 0xAB}. A four-character
                // string sets only bytes 3 and 2. A non-hex pair makes Convert.ToByte throw
                // FormatException.
                for (int i = 0, j = 0; i < value.Length; i += 2, j++)
                {
                    string twoChars = value.Substring(i, 2);
                    normUid[4 - (1 + j)] = System.Convert.ToByte(twoChars, 16);
                }
            }
        }
        public void SetNormUid(NormUid uid)
        {
            this.normUid[0] = uid.normUid[0];
            this.normUid[1] = uid.normUid[1];
            this.normUid[2] = uid.normUid[2];
            this.normUid[3] = uid.normUid[3];
        }
        /// <summary>
        /// Reads indices 0 to 3 without checks, so the array needs at least four elements, unlike
        /// the byte[] constructor, which falls back to zero.
        /// </summary>
        public void SetNormUid(byte[] uid)
        {
            this.normUid[0] = uid[0];
            this.normUid[1] = uid[1];
            this.normUid[2] = uid[2];
            this.normUid[3] = uid[3];
        }
        public void SetNormUid(byte ad0, byte ad1, byte ad2, byte ad3)
        {
            this.normUid[0] = ad0;
            this.normUid[1] = ad1;
            this.normUid[2] = ad2;
            this.normUid[3] = ad3;
        }
        public static NormUid NewNormUid(byte ad0, byte ad1, byte ad2, byte ad3)
        {
            return new NormUid(ad0, ad1, ad2, ad3);
        }

        public static int GetNumberOfUidBytes()
        {
            return LENGTH;
        }
        /// <summary>
        /// Returns a fresh array, so changes made by the caller do not reach normUid.
        /// </summary>
        public byte[] GetNormUid()
        {
            byte[] uidAr = new byte[LENGTH];
            uidAr[0] = this.normUid[0];
            uidAr[1] = this.normUid[1];
            uidAr[2] = this.normUid[2];
            uidAr[3] = this.normUid[3];
            return uidAr;
        }
        public bool Is(NormUid uid)
        {
            if ((this.normUid[0] == uid.normUid[0]) &&
                (this.normUid[1] == uid.normUid[1]) &&
                (this.normUid[2] == uid.normUid[2]) &&
                (this.normUid[3] == uid.normUid[3]))
            {
                return true;
            }
            return false;
        }
        public bool Is(byte[] uidAr)
        {
            // A null or wrong-length array never matches, rather than throwing.
            if (uidAr != null && uidAr.Length == LENGTH)
            {
                if ((this.normUid[0] == uidAr[0]) &&
                    (this.normUid[1] == uidAr[1]) &&
                    (this.normUid[2] == uidAr[2]) &&
                    (this.normUid[3] == uidAr[3]))
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsValid()
        {
            // The all-zero value produced by Default counts as no UID.
            if (this.normUid[0] == 0 && this.normUid[1] == 0 && this.normUid[2] == 0 && this.normUid[3] == 0)
            {
                return false;
            }
            return true;
        }
        public NormUid Copy()
        {
            return new NormUid(this);
        }


        #region normXx getter and setter
        public byte NormAd0 { get { return normUid[0]; } set { normUid[0] = value; } }
        public byte NormAd1 { get { return normUid[1]; } set { normUid[1] = value; } }
        public byte NormAd2 { get { return normUid[2]; } set { normUid[2] = value; } }
        public byte NormAd3 { get { return normUid[3]; } set { normUid[3] = value; } }
        #endregion normXx getter and setter

        #endregion accessibility methods
    }
}
