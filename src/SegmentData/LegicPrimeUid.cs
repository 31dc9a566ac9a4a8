/*
 * Stores a four-byte prime UID and moves it between single bytes, byte arrays and an
 * eight-character hex string written with the last byte first. The constructors and both CopyFrom
 * overloads share one rule: null, or an array whose length is not four, resets all bytes to zero
 * through Default. IsValid reports that all-zero value as invalid. NumberOfBytes is virtual, so a
 * derived entry such as BlackListMedium can report its larger serialized size while reusing the
 * same UID storage.
 */
namespace Symelor.Kem.KemSegment.SegmentData
{
    public class LegicPrimeUid
    {
        #region members/variables
        /// <summary>
        /// Sized through LengthUid, which returns LENGTH_UID; indices 0 to 3 are hard-coded
        /// throughout, so the length cannot change on its own.
        /// </summary>
        protected byte[] primeUid = new byte[LengthUid];
        #endregion members/variables

        #region attributes
        const int LENGTH_UID = 4;

        /// <summary>
        /// Returns the numbers 4. This is the constant length of a legic prime UID
        /// </summary>
        public static int LengthUid { get { return LENGTH_UID; } }
        /// <summary>
        /// Returns the numbers 4. This is the constant length of a legic prime UID
        /// </summary>
        public virtual int NumberOfBytes { get { return LengthUid; } }

        #endregion attributes

        #region constructor
        #region standard constructor
        /// <summary>
        /// Initialize uid with 0
        /// </summary>
        protected void Default()
        {
            primeUid[0] = 0;
            primeUid[1] = 0;
            primeUid[2] = 0;
            primeUid[3] = 0;
        }
        /// <summary>
        /// Default constructur - initialize uid with 0
        /// </summary>
        public LegicPrimeUid()
        {
            Default();
        }
        #endregion standard constructor

        #region constructor with copy
        /// <summary>
        /// constructur - copy attributes from 'uid'
        /// </summary>
        /// <param name="uid">LegicPrimeUid object</param>
        public LegicPrimeUid(LegicPrimeUid uid)
        {
            if (uid != null)
            {
                primeUid[0] = uid.primeUid[0];
                primeUid[1] = uid.primeUid[1];
                primeUid[2] = uid.primeUid[2];
                primeUid[3] = uid.primeUid[3];
            }
            else
            {
                Default();
            }
        }
        /// <summary>
        /// constructur - copy attributes from byte array 'uid'
        /// </summary>
        /// <param name="uidAr">byte array of length 4</param>
        public LegicPrimeUid(byte[] uidAr)
        {
            // Exactly four bytes are required; any other length, or null, gives the all-zero UID.
            if (uidAr != null && uidAr.Length == LENGTH_UID)
            {
                primeUid[0] = uidAr[0];
                primeUid[1] = uidAr[1];
                primeUid[2] = uidAr[2];
                primeUid[3] = uidAr[3];
            }
            else
            {
                Default();
            }
        }
        /// <summary>
        /// constructur - create UID from the four single bytes
        /// </summary>
        public LegicPrimeUid(byte ad0, byte ad1, byte ad2, byte ad3)
        {
            primeUid[0] = ad0;
            primeUid[1] = ad1;
            primeUid[2] = ad2;
            primeUid[3] = ad3;
        }
        #endregion constructor with copy

        #region constructor with string
        /// <summary>
        /// constructur - create UID from string 'uid'
        /// </summary>
        /// <param name="uid">eight hexadecimal characters string representing a legic prime id (0…9,A…F)</param>
        public LegicPrimeUid(string uid)
        {
            if (uid != null)
            {
                // Delegates to the PrimeId setter, which parses the string as hex pairs in
                // reversed byte order.
                PrimeId = uid;
            }
            else
            {
                Default();
            }
        }
        #endregion constructor with string
        #endregion constructor

        #region methods
        /// <summary>
        /// This method returns a copy of this primeUid
        /// </summary>
        /// <returns>a copy of this primeUid</returns>
        public LegicPrimeUid Copy()
        {
            // Uses the copy constructor, so the result has its own array.
            return new LegicPrimeUid(this);
        }
        #endregion methods

        public string PrimeId
        {
            get
            {
                // Walks the bytes from index 3 down, emitting the high nibble before the low one:
                // bytes {0x01, 0x02, 0x0C, 0xFF} become "FF0C0201".
                char[] cPrimeId = new char[8];
                byte cur;
                for (int i = 0; i < 8; i++)
                {
                    cur = primeUid[3 - (i / 2)];
                    if ((i & 1) == 0)
                    {
                        cur &= 0xF0;
                        cur >>= 4;
                    }
                    else
                    {
                        cur &= 0x0F;
                    }
                    // Values below ten get 48 added for '0' to '9', and values 10 to 15 get 55
                    // added, giving 'A' to 'F'.
                    if (cur < 10)
                    {
                        cPrimeId[i] = (char)(cur + 48); //'0' - '9'
                    }
                    else
                    {
                        cPrimeId[i] = (char)(cur + 55); //'A' - 'F'
                    }
                }
                return new string(cPrimeId);
            }
            set
            {
                // Each pair of characters is read as one hex byte and written to index 3, then 2,
                // 1 and 0, so "FF0C0201" rebuilds {0x01, 0x02, 0x0C, 0xFF}. Convert.ToByte also
                // accepts lower-case hex, and a non-hex pair throws FormatException.
                for (int i = 0, j = 0; i < value.Length; i += 2, j++)
                {
                    string twoChars = value.Substring(i, 2);
                    primeUid[4 - (1 + j)] = System.Convert.ToByte(twoChars, 16);
                }
            }
        }
        public byte[] GetUidAsArray()
        {
            // A new array is returned, so callers cannot alter this UID through it.
            byte[] uidAr = new byte[LENGTH_UID];
            uidAr[0] = primeUid[0];
            uidAr[1] = primeUid[1];
            uidAr[2] = primeUid[2];
            uidAr[3] = primeUid[3];
            return uidAr;
        }
        public bool Is(LegicPrimeUid uid)
        {
            if ((this.primeUid[0] == uid.primeUid[0]) &&
                (this.primeUid[1] == uid.primeUid[1]) &&
                (this.primeUid[2] == uid.primeUid[2]) &&
                (this.primeUid[3] == uid.primeUid[3]))
            {
                return true;
            }
            return false;
        }
        public bool IsValid()
        {
            // All four bytes zero, the Default value, is treated as no UID.
            if (this.primeUid[0] == 0 && this.primeUid[1] == 0 && this.primeUid[2] == 0 && this.primeUid[3] == 0)
            {
                return false;
            }
            return true;
        }
        public void CopyFrom(LegicPrimeUid uid)
        {
            if (uid != null)
            {
                // GetUidAsArray always yields four bytes, so this branch copies the UID rather
                // than resetting it; only null resets to zero.
                CopyFrom(uid.GetUidAsArray());
            }
            else
            {
                Default();
            }
        }
        public void CopyFrom(byte[] uidAr)
        {
            // Same rule as the byte-array constructor: null or a length other than four clears the
            // UID instead of copying part of it.
            if (uidAr != null && uidAr.Length == LENGTH_UID)
            {
                primeUid[0] = uidAr[0];
                primeUid[1] = uidAr[1];
                primeUid[2] = uidAr[2];
                primeUid[3] = uidAr[3];
            }
            else
            {
                Default();
            }
        }

    }
}
