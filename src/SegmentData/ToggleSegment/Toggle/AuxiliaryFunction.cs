/*
 * Wraps the single auxiliary-function byte: bit 7 is the potential-maintenance flag and bits 0 to
 * 2 hold a counter.
 */
using System;

namespace Symelor.Kem.KemSegment.SegmentData.ToggleSegment.Toggle
{
	// Zusatzfunktion:
	//           --------
	// byte 10:0x02 7 Potential Wartung
	// byte 10:0x01 0-2 Zählerwert
	internal class AuxiliaryFunction
	{
		private const int LENGTH_FCT = 1;

		// Zusatzfunktion
		private byte auxFct;

		internal AuxiliaryFunction()
		{
		}

		internal AuxiliaryFunction(byte auxFunction)
		{
			this.auxFct = auxFunction;
		}
		
		internal void GetAuxiliaryFunction(ref byte auxFunction)
		{
			auxFunction = this.auxFct;
		}

		internal void GetAuxiliaryFunction(ref int counter, ref bool potMaint)
		{
			counter	= this.CounterValue;
			potMaint = this.PotentialMaint;	
		}

		internal void SetAuxiliaryFunction(int counter, bool potMaint)
		{
			this.PotentialMaint = potMaint;	
			// Only values 0 to 7 fit the counter bits; the cast keeps the low eight bits.
			this.CounterValue = (byte)counter;
		}

		internal byte AuxiliaryFunctionByte
		{
			get { return auxFct; }
		}

		// Wartung erforderlich ?
		internal bool PotentialMaint
		{
			// Bit 7 decides the flag, e.g. 0x85 gives true.
			get { return ((0x80 & auxFct) != 0) ? true : false; }
			set { if (value)
					auxFct |= 0x80;
				else
					auxFct &= 0x7F;
			}
		}

		// Zählerwert
		internal Int16 CounterValue
		{
			get { return (short)((0x07 & auxFct) >> 0); }
			// Clears bits 0 to 2 and ORs in the value, keeping bit 7; e.g. 5 on 0x80 gives 0x85.
			set { auxFct &= 0xF8; auxFct |= (byte)(value << 0); }
		}

		internal byte[] GetByteAr()
		{
			// The serialized form is exactly LENGTH_FCT bytes, the raw auxFct byte.
			byte[] aux = new byte[LENGTH_FCT]; 
			aux[0] =  auxFct;
			return aux;
		}

		internal static int LengthAuxiliaryFunction
		{
			get { return LENGTH_FCT; }
		}

	}

}
