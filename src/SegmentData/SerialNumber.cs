/*
 * Holds a four-byte number stored least significant byte first, and converts it between a uint, a
 * decimal string, an eight-digit uppercase hex string and a byte array. Every constructor and copy
 * path either fills all four bytes or falls back to Default, which sets each byte to 255. IsValid
 * treats that all-255 pattern as the only invalid value. The hex getter emits the most significant
 * byte first, so the digits read in normal number order even though the array is stored low byte
 * first.
 */
using System;

namespace Symelor.Kem.KemSegment.SegmentData
{
    public class SerialNumber
    {
        #region Private Data

        /// <summary>
        /// The byte-array checks use this length, so an array of any other length is rejected
        /// rather than partly copied.
        /// </summary>
        private const int LENGTH_NUMBER = 4;

        /// <summary>
        /// Writes 255 into every byte. IsValid reports this pattern as not valid, and NumberInt32
        /// then reads 4294967295.
        /// </summary>
        private void Default()
        {
            number[0] = 255;
            number[1] = 255;
            number[2] = 255;
            number[3] = 255;
        }
        #region protected Members
        /// <summary>
        /// The field initializer runs before any constructor body, so Default and the setters
        /// always write into an existing four-byte array.
        /// </summary>
        protected byte[] number = new byte[LengthNumber];
        #endregion protected elements

        #endregion End of Private Data

        #region CT

        /// <summary>
        /// standard create a SerialNumber with default (255)
        /// </summary>
        public SerialNumber()
        {
            this.Default();
        }

        /// <summary>
        /// Einen SerialNumber auf 4 Byte erzeugen
        /// </summary>
        public SerialNumber(uint numb)
        {
            // Goes through the NumberInt32 setter, so 0x12345678 is stored as 78, 56, 34, 12.
            this.NumberInt32 = numb;
        }

        /// <summary>
        /// Einen SerialNumber auf 4 Byte erzeugen
        /// </summary>
        public SerialNumber(SerialNumber numb)
        {
            if (numb != null)
            {
                this.number[0] = numb.number[0];
                this.number[1] = numb.number[1];
                this.number[2] = numb.number[2];
                this.number[3] = numb.number[3];
            }
            else
            {
                this.Default();
            }
        }

        /// <summary>
        /// Einen SerialNumber auf 4 Byte erzeugen
        /// </summary>
        public SerialNumber(byte[] numbAr)
        {
            // A null array, or one whose length is not four, leaves the number invalid (all 255)
            // instead of throwing.
            if (numbAr != null && numbAr.Length == LENGTH_NUMBER)
            {
                this.number[0] = numbAr[0];
                this.number[1] = numbAr[1];
                this.number[2] = numbAr[2];
                this.number[3] = numbAr[3];
            }
            else
            {
                this.Default();
            }
        }

        /// <summary>
        /// Einen SerialNumber auf 4 Byte erzeugen
        /// </summary>
        public SerialNumber(byte ad0, byte ad1, byte ad2, byte ad3)
        {
            this.number[0] = ad0;
            this.number[1] = ad1;
            this.number[2] = ad2;
            this.number[3] = ad3;
        }

        /// <summary>
        /// Einen SerialNumber auf 4 Byte erzeugen
        /// </summary>
        internal SerialNumber(string serNumb)
        {
            if (serNumb != null)
            {
                // NumberStr parses the text as a decimal uint, so text that is not a decimal
                // number in the uint range makes uint.Parse throw.
                this.NumberStr = serNumb;
            }
            else
            {
                this.Default();
            }
        }
        #endregion CT

        #region Set
        /// <summary>
        /// Mutating Command
        /// </summary>
        public void Set(SerialNumber numb)
        {
            if (numb != null)
            {
                this.number[0] = numb.number[0];
                this.number[1] = numb.number[1];
                this.number[2] = numb.number[2];
                this.number[3] = numb.number[3];
            }
            else
            {
                this.Default();
            }
        }
        #endregion Set

        #region Get

        public void Get(ref SerialNumber numb)
        {
            // Copies into the caller's existing instance rather than replacing it, so numb must
            // already be non-null.
            numb.Set(this);
        }
        #endregion Get

        #region Properties

        public string NumberStr
        {
            get
            {
                // Gives the decimal form of the little-endian value; for example, bytes 01, 01,
                // 00, 00 give "257".
                return this.NumberInt32.ToString();
            }

            set
            {
                this.NumberInt32 = uint.Parse(value);
            }
        }

        public string NumberStrHex
        {
            get
            {
                char[] hexDigits = new char[8];

                byte cuVal;
                for (int cuCnt = 0; cuCnt < 8; cuCnt++)
                {
                    // Each byte yields two digits, starting at number[3], so digit pairs run from
                    // the most to the least significant byte.
                    cuVal = this.number[3 - (cuCnt / 2)];
                    // Even positions take the high nibble and odd positions the low nibble, so
                    // byte 0xA7 gives "A" then "7".
                    if ((cuCnt & 1) == 0)
                    {
                        cuVal &= 0xF0;
                        cuVal >>= 4;
                    }
                    else
                    {
                        cuVal &= 0x0F;
                    }

                    if (cuVal < 10)
                    {
                        hexDigits[cuCnt] = (char)(cuVal + '0');
                    }
                    else
                    {
                        // Adding 0x37 to 10..15 gives 0x41..0x46, the ASCII letters A to F, so the
                        // output is uppercase.
                        hexDigits[cuCnt] = (char)(cuVal + 0x37);
                    }
                }

                return new String(hexDigits);
            }

            set
            {
                // Reads the text two characters at a time as hex bytes, filling from number[3]
                // downward to mirror the getter. For example, "12345678" yields number[3]=0x12 and
                // number[0]=0x78.
                for (int i = 0, j = 0; i < value.Length; i += 2, j++)
                {
                    string sHexadecimal = value.Substring(i, 2);
                    this.number[4 - (1 + j)] = System.Convert.ToByte(sHexadecimal, 16);
                }
            }
        }

        public uint NumberInt32
        {
            get
            {
                // Byte 0 is least significant, so bytes 78, 56, 34, 12 (hex) give 0x12345678.
                return this.number[0] + (256u * this.number[1]) + (65536u * this.number[2]) + (16777216u * this.number[3]);
            }

            set
            {
                // Masks each byte out of the value and shifts it down by division. The casts lose
                // nothing because each result is already below 256.
                this.number[0] = (byte)(value & 0x000000FF);
                this.number[1] = (byte)((value & 0x0000FF00) / 256);
                this.number[2] = (byte)((value & 0x00FF0000) / 65536);
                this.number[3] = (byte)((value & 0xFF000000) / 16777216);
            }
        }

        public virtual byte[] GetByteAr()
        {
            // Returns a fresh copy, so changing the returned array does not touch this number.
            byte[] retNumb = new byte[LENGTH_NUMBER];

            retNumb[0] = this.number[0];
            retNumb[1] = this.number[1];
            retNumb[2] = this.number[2];
            retNumb[3] = this.number[3];

            return retNumb;
        }

        public bool Is(SerialNumber numb)
        {
            // Compares the four bytes directly, so two invalid numbers (all 255) compare equal.
            if ((this.number[0] == numb.number[0]) &&
                (this.number[1] == numb.number[1]) &&
                (this.number[2] == numb.number[2]) &&
                (this.number[3] == numb.number[3]))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsValid
        {
            get
            {
                // Returns true as soon as any byte differs from 255. Only the Default pattern is
                // invalid, so a value of 0 counts as valid.
                if ((this.number[0] != 255) | (this.number[1] != 255) | (this.number[2] != 255) | (this.number[3] != 255))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public void CopyFrom(SerialNumber numb)
        {
            if (numb != null)
            {
                // Goes through the byte-array overload, which re-checks the length of the copy
                // returned by GetByteAr.
                this.CopyFrom(numb.GetByteAr());
            }
            else
            {
                this.Default();
            }
        }

        public void CopyFrom(byte[] numbAr)
        {
            if (numbAr != null && numbAr.Length == LENGTH_NUMBER)
            {
                this.number[0] = numbAr[0];
                this.number[1] = numbAr[1];
                this.number[2] = numbAr[2];
                this.number[3] = numbAr[3];
            }
            else
            {
                this.Default();
            }
        }

        /// <summary>
        /// Specify the number of bytes the entire serial number is read.
        /// </summary>
        public static int LengthNumber
        {
            get { return LENGTH_NUMBER; }
        }

        #endregion Properties

        #region Virtual
        /// <summary>
        /// Virtual, so a derived type can report a different size; here it equals LengthNumber,
        /// which is four.
        /// </summary>
        public virtual int NumberOfBytes { get { return LengthNumber; } }
        #endregion Virtual

        #region Copy
        /// <summary>
        /// Copy the actual SerialNumber
        /// </summary>
        public SerialNumber Copy()
        {
            // Uses the copy constructor, so the new instance owns its own byte array.
            return new SerialNumber(this);
        }
        #endregion Copy
    }
}
