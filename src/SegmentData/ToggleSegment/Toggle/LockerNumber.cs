/*
 * Holds a four-byte number stored least significant byte first, with conversions to and from
 * UInt32, decimal text and byte arrays. All four bytes 0xFF mark an unset number; the
 * parameterless constructor and every rejected input produce it, and IsValid tests for it. Copy
 * constructors and CopyFrom copy byte by byte into the instance's own array.
 */
using System;

namespace Symelor.Kem.KemSegment.SegmentData.ToggleSegment.Toggle
{
    /// <summary>
    /// Is a LegicAdvant number in a toggle-frame. It is used to adddress the toggle-actuator
    /// that should open/close. It exists because of historical reasons in LegicPrime 1.0 a
    /// different number ordering. It is not used anymore.
    /// </summary>
    class LockerNumber
    {
        const Int32 LENGTH_NUMBER = 4;


        /// <summary>
        /// Sets the unset marker 0xFFFFFFFF, which IsValid reports as invalid.
        /// </summary>
        private void Default()
        {
            number[0] = Byte.MaxValue;
            number[1] = Byte.MaxValue;
            number[2] = Byte.MaxValue;
            number[3] = Byte.MaxValue;
        }

        /// <summary>
        /// The field initializer runs before any constructor body, so the array always exists with
        /// 4 bytes.
        /// </summary>
        protected Byte[] number = new Byte[LengthNumber];

        internal LockerNumber()
        {
            Default();
        }

        internal LockerNumber(UInt32 numb)
        {
            NumberInt32 = numb;
        }

        internal LockerNumber(LockerNumber numb)
        {
            if (numb != null)
            {
                number[0] = numb.number[0];
                number[1] = numb.number[1];
                number[2] = numb.number[2];
                number[3] = numb.number[3];
            }
            else
            {
                Default();
            }
        }

        protected void Set(LockerNumber numb)
        {
            if (numb != null)
            {
                number[0] = numb.number[0];
                number[1] = numb.number[1];
                number[2] = numb.number[2];
                number[3] = numb.number[3];
            }
            else
            {
                Default();
            }
        }

        protected void Get(ref LockerNumber numb)
        {
            // Copies this number into numb; a null numb throws.
            numb.Set(this);
        }

        internal LockerNumber(Byte[] numbAr)
        {
            // Null input or any length other than 4 gives the unset value instead of throwing.
            if (numbAr != null && numbAr.Length == LENGTH_NUMBER)
            {
                number[0] = numbAr[0];
                number[1] = numbAr[1];
                number[2] = numbAr[2];
                number[3] = numbAr[3];
            }
            else
            {
                Default();
            }
        }

        internal LockerNumber(Byte ad0, Byte ad1, Byte ad2, Byte ad3)
        {
            number[0] = ad0;
            number[1] = ad1;
            number[2] = ad2;
            number[3] = ad3;
        }

        internal String NumberStr
        {
            get
            {
                return NumberInt32.ToString();
            }
            set
            {
                // UInt32.Parse throws on non-numeric, negative or too large text; e.g. "258"
                // stores bytes 02 01 00 00.
                NumberInt32 = UInt32.Parse(value);
            }
        }

        internal UInt32 NumberInt32
        {
            get
            {
                // Bytes 01 02 00 00 give 1 + 0x100 * 2 = 513; for number[3] above 0x7F the int
                // product wraps, and the UInt32 cast restores the full value under default
                // unchecked arithmetic.
                return (UInt32)((number[0] + 0x100 * number[1] + 0x10000 * number[2] + 0x1000000 * number[3]));
            }
            set
            {
                // E.g. 0x12345678 is stored as 78 56 34 12.
                number[0] = (Byte)((value & 0x000000FF));
                number[1] = (Byte)((value & 0x0000FF00) >> 8);
                number[2] = (Byte)((value & 0x00FF0000) >> 16);
                number[3] = (Byte)((value & 0xFF000000) >> 24);
            }
        }

        internal virtual Byte[] GetByteAr()
        {
            // Returns a fresh array, so callers cannot alter this number through it.
            Byte[] ar = { number[0], number[1], number[2], number[3] };
            return ar;
        }

        internal Boolean Is(LockerNumber numb)
        {
            // Compares all four bytes; a null argument throws.
            if (number[0] == numb.number[0] && number[1] == numb.number[1] && number[2] == numb.number[2] && number[3] == numb.number[3])
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        internal Boolean IsValid
        {
            get
            {
                // Any byte other than 0xFF makes the number valid, so 0xFFFFFFFF can never count
                // as a real number.
                if (number[0] != Byte.MaxValue || number[1] != Byte.MaxValue || number[2] != Byte.MaxValue || number[3] != Byte.MaxValue)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        internal void CopyFrom(LockerNumber numb)
        {
            if (numb != null)
            {
                // Goes through the virtual GetByteAr, so a subclass returning other than 4 bytes
                // makes this reset to the unset value.
                CopyFrom(numb.GetByteAr());
            }
            else
            {
                Default();
            }
        }

        internal void CopyFrom(Byte[] numbAr)
        {
            if (numbAr != null && numbAr.Length == LENGTH_NUMBER)
            {
                number[0] = numbAr[0];
                number[1] = numbAr[1];
                number[2] = numbAr[2];
                number[3] = numbAr[3];
            }
            else
            {
                Default();
            }
        }

        internal static Int32 LengthNumber
        {
            get
            {
                return LENGTH_NUMBER;
            }
        }

        internal virtual Int32 NumberOfBytes
        {
            get
            {
                return LengthNumber;
            }
        }

        internal LockerNumber Copy()
        {
            // Always returns a base LockerNumber, even when called on a subclass instance.
            return new LockerNumber(this);
        }
    }
}
