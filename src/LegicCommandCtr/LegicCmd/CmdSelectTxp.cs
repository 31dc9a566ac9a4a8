/*
 * Builds the reader command that selects one transponder by RFID type and UID. The selection bytes
 * (type, UID length, UID) are held in txpSelection and set through either SetTxpSelection
 * overload. GetCmdAsAr splices them into the command at index 2, after the length byte and command
 * type. The template suits a selection of up to six bytes, and a longer one makes GetCmdAsAr size
 * a new array.
 */
using System;

using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd
{
    public class CmdSelectTxp : LegicCommand
    {
        protected byte[] txpSelection = new byte[] { 16, 4, 0, 0, 0, 0 };

        // Index
        protected const int IND_TXP_RFID_TYPE = 2; //TXP_RFID_TYPE
        protected const int IND_UID_LNG = 3;

        internal CmdSelectTxp()
            : base()
        {
            cmdType = CMD_TYPE.SELECT_TXP;
            cmdBytes = new byte[] { 8, // 0 Array length
                                    cmdType.TypeValue, //1 Command type
                                    16, //2 TXP_RFID_TYPE
                                    4, //3 UID_LNG   
                                    0, //4 UID**
                                    0, //5 UID**
                                    0, //6 UID**
                                    0, //7 UID**
                                    0}; //8 UID**
        }

        /// <summary>
        /// Formt die Daten für Übertragung auf den RFID-Reader.
        /// Aus dem Array-Objekt wird ein Byte-Array.
        /// </summary>
        protected override void GetCmdAsAr()
        {
            // cmdBytes[IND_UID_LNG] is the template's fixed 4, so this branch depends only on a
            // selection longer than six bytes. For example, a 7-byte UID gives a nine-byte
            // selection, legAr = 8 + 9 - 6 = 11, and dataAr gets 12 bytes.
            if (cmdBytes[IND_UID_LNG] + 2 < txpSelection.Length)
            {
                int legAr = cmdBytes[0] +
                    txpSelection.Length - (cmdBytes[IND_UID_LNG] + 2);
                dataAr = new byte[legAr +1] ;
                dataAr[0] = (byte)legAr;
                dataAr[1] = cmdBytes[1];

            }
            else
            {
               dataAr = ArrayHnd.CopyFrom(cmdBytes, 0);
            }
            dataAr = ArrayHnd.InsertCopyFromCount(
                dataAr, 
                IND_TXP_RFID_TYPE, 
                txpSelection,
                0,
                txpSelection.Length);
        }

        internal void SetTxpSelection(TxpMember txp)
        {
            txpSelection = txp.GetDataAr();
        }

        internal void SetTxpSelection(Type.TXP_RFID_TYPE txpRfId, byte[] uid)
        {
            // uid must not be null, and its length must stay below 256 to fit the byte cast. A
            // 4-byte UID with type 16 gives {16, 4, u0, u1, u2, u3}.
            byte uidLength = (byte)uid.Length;

            txpSelection = new byte[uidLength + 2];
            txpSelection[0] = txpRfId.TypeValue;
            txpSelection[1] = uidLength;
            txpSelection = ArrayHnd.InsertCopyFromCount(
                txpSelection,
                2,
                uid,
                0,
                uidLength);

        }
    }
}
