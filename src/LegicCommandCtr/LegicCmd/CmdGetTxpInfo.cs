/*
 * Builds the reader command that asks for transponder info. It uses a fixed four-byte template
 * whose info-type byte GetCmdAsAr fills from infoType when it forms dataAr. SetInfoType must run
 * before GetCmdAsAr, or the default 1 is sent.
 */
using System;

using Symelor.Kem.KemSegment.LegicCommandCtr.Type;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd
{
    public class CmdGetTxpInfo : LegicCommand
    {
        protected byte infoType = 1;

        // Index
        protected const int IND_INFO_TYPE = 2;  // INFO_TYPE

        internal CmdGetTxpInfo()
            : base()
        {
            cmdType = CMD_TYPE.GET_TXP_INFO;
            // The leading 3 is the count of bytes after it, and index 2 holds a default info type
            // that GetCmdAsAr always overwrites.
            cmdBytes = new byte[] { 3,
                                    cmdType.TypeValue,
                                    1,
                                    0};
        }

        /// <summary>
        /// Formt die Daten für Übertragung auf den RFID-Reader.
        /// Aus dem Array-Objekt wird ein Byte-Array.
        /// </summary>
        protected override void GetCmdAsAr()
        {
            dataAr = ArrayHnd.CopyFrom(cmdBytes, 0);
            dataAr[IND_INFO_TYPE] = infoType;
        }

        internal INFO_TYPE SetInfoType
        {
            set
            {
                this.infoType = value.TypeValue;
            }
        }
    }
}
