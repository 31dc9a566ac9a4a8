/*
 * Decodes a status byte together with the code of the command that caused it into a short name and
 * a mostly German comment. Both are fixed once in the constructor and only read afterwards. The
 * status range chooses the decoding table, and only error statuses look at the causing command.
 * NoError is a plain test of the raw status byte and does not consult the decoded name.
 */
using System;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.Type
{
    /// <summary>
    /// (SPEC#132) 
    /// </summary>
    public class STATUS_TYPE
    {
        /// <summary>
        /// Raw status byte as received; its range decides which decoding block in the constructor
        /// applies.
        /// </summary>
        private Byte tpStatVal;
        /// <summary>
        /// Code of the command this status answers; it is stored for every status but only read
        /// when the status is 0x01..0x1F.
        /// </summary>
        private Byte tpCausVal;

        /// <summary>
        /// Set to an empty string by most per-command error branches; names in the status and
        /// system tables carry trailing spaces up to 23 characters.
        /// </summary>
        private String tpName;
        /// <summary>
        /// Several texts contain '\n' breaks and end with '-&gt;' plus a state name such as 'Idle'
        /// or 'Txp selected'.
        /// </summary>
        private String tpComment;

        /// <summary>
        /// Shouldn't exist. Every real status value is an abstract instance. Every test case for an
        /// abstract status must consists a real instance.
        /// </summary>
        private STATUS_TYPE()
        {
        }

        /// <summary>
        /// The constructor constract a status indicator with an addition status description.
        /// </summary>
        /// <param name="stat">The byte which is given by the Legic©-transponder</param>
        /// <param name="caus">The byte which is given by the Legic©-transponder</param>
        internal STATUS_TYPE(Byte stat, Byte caus)
        {
            // Only stat 0x00 is Ok; stat 0x01..0x1F is decoded per causing command, 0x20..0x7F, 0xE0
            // and 0xF0..0xFF by stat alone, and the rest of 0x80..0xEF leaves name and comment null.
            tpStatVal = stat;
            tpCausVal = caus;

            //=== OK ===//
            if (tpStatVal == 0x00)
            {
                // Status 0x00 is accepted regardless of the causing command.
                tpName = "Ok";
                tpComment = "kein Fehler";
            }

            //=== ERROR CODE ===//
            if (tpStatVal >= 0x01 && tpStatVal <= 0x1F)
            {
                // The same error number means different things per command, so the causing command
                // code selects the table, e.g. status 0x01 with 0xC0 (READ) means a CRC failure
                // but with 0xC1 (WRITE) an invalid address range.
                switch (tpCausVal)
                {
                    //=== Special SEARCH_TXP ===//
                    case 0xB0:
                        switch (tpStatVal)
                        {
                            case 1:
                                // This status is named 'Ok' even though its comment reports a
                                // collision or RF error, so TypeName alone does not tell success.
                                tpName = "Ok";
                                tpComment = "Kollision, mehr als 1 Txp im RF-Feld (bei ausgeschalteter Antikollision)\n"
                                    + "oder RF-Fehler\n"
                                    + "->'Idle'";
                                break;
                            // Status 0x02..0x1F for SEARCH_TXP has no entry and gets an empty name
                            // with a generic text.
                            default:
                                tpName = "";
                                tpComment = "Unknown SEARCH_TXP error. ";
                                break;
                        }
                        break;

                    //=== Special SELECT_TXP ===//
                    case 0xB1:
                        switch (tpStatVal)
                        {
                            // All three SELECT_TXP errors end with the reader back in 'Idle', per
                            // their comment texts.
                            case 1:
                                tpName = "";
                                tpComment = "Txp ohne LEGIC Datenstruktur\n"
                                    + "->'Idle'";
                                break;

                            case 2:
                                tpName = "";
                                tpComment = "Txp nicht gefunden\n"
                                    + "->'Idle'";
                                break;

                            case 3:
                                tpName = "";
                                tpComment = "-Unbkannter RF-Datandard\n"
                                    + "-falsche UID Länge\n"
                                    + "-Txp wird nicht unterstützt\n"
                                    + "->'Idle'";
                                break;

                            default:
                                tpName = "";
                                tpComment = "Unknown SELECT_TXP error. ";
                                break;
                        }
                        break;

                    //=== Special SEARCH_SEGMENT ===//
                    case 0xB2:
                        switch (tpStatVal)
                        {
                            case 1:
                                // As with SEARCH_TXP, status 1 is named 'Ok'; the text lists
                                // missing read rights or non-matching data.
                                tpName = "Ok";
                                tpComment = "-keine Leseberechtigung\n"
                                    + "-keine passenden Taufdaten\n"
                                    + "-keine passenden Masterdaten\n"
                                    + "->'Segment selected'";
                                break;
                            default:
                                tpName = "";
                                tpComment = "Unknown SEARCH_SEGMENT error. ";
                                break;
                        }
                        break;

                    //=== Special GET_TXP_INFO ===//
                    case 0x9A:
                        switch (tpStatVal)
                        {
                            // GET_TXP_INFO has no specific codes, so every status 0x01..0x1F ends
                            // here.
                            default:
                                tpName = "";
                                tpComment = "Unknown GET_TXP_INFO error. ";
                                break;
                        }
                        break;

                    //=== Special READ ===//
                    case 0xC0:
                        switch (tpStatVal)
                        {
                            case 0x01:
                                tpName = "";
                                tpComment = "CRC Prüfung fehlgeschlagen.";
                                break;

                            case 0x02:
                                tpName = "";
                                tpComment = "Ungültiger Adressbereich für Daten oder CRC.";
                                break;

                            default:
                                tpName = "";
                                tpComment = "Unknown READ error. ";
                                break;
                        }
                        break;

                    //=== Special GET_STATUS ===//
                    // nothing special

                    //=== Special WRITE ===//
                    case 0xC1:
                        switch (tpStatVal)
                        {
                            // WRITE status 0x01 carries the same text as READ status 0x02.
                            case 0x01:
                                tpName = "";
                                tpComment = "Ungültiger Adressbereich für Daten oder CRC.";
                                break;

                            default:
                                tpName = "";
                                tpComment = "Unknown WRITE error. ";
                                break;
                        }
                        break;

                    //=== Special unimplemnet command ===//
                    default:
                        // Reached for causing commands without a table, e.g. GET_STATUS or any
                        // unknown code, for every status 0x01..0x1F.
                        tpName = "";
                        tpComment = "Command spec. fail but the command is unkonwn.\n"
                            + "Name and type of fail are unknown too.";
                        break;
                }
            }

            //=== STATUS CODE ===//
            if ((tpStatVal >= 0x20 && tpStatVal <= 0x7F) || tpStatVal == 0xE0)
            {
                // From here on only the status byte matters; 0xE0 lies outside 0x20..0x7F but
                // shares this switch.
                switch (tpStatVal)
                {
                    // Command not implemented
                    case 0x20:
                        // Names in this switch are padded with trailing spaces to 23 characters,
                        // so comparisons against them must include the padding.
                        tpName = "INVALAD_COMMAND        ";
                        tpComment = "Ungültiger Kommandocode oder Kommando wird nicht unterstützt.";
                        break;
                    // Command with wrong length
                    case 0x21:
                        tpName = "INVALID_COMMAND_LENGHT ";
                        tpComment = "Kommandolänge entspricht nicht #Byte oder ein variables Feld geht über die Kommandolänge hinaus.";
                        break;
                    // Syntax error
                    case 0x22:
                        tpName = "INVALID_SYNTAX         ";
                        tpComment = "Kommando Parameter entsprechen nicht der Spezifikation. ...";
                        break;
                    // Position error
                    case 0x23:
                        tpName = "WRONG_COMMAND          ";
                        tpComment = "Kommando ist im akutellen Kontext nicht erlaubt.";
                        break;
                    // Multiplex mode off
                    case 0x24:
                        tpName = "MUX_DISABLED           ";
                        tpComment = "Kommandoausführung nicht möglich. Multiplexbetrieb, ...";
                        break;
                    // Multiplex mode waiting
                    case 0x30:
                        tpName = "BUSY_WAITING_TXP       ";
                        tpComment = "Kommando nicht erlaubt. Es wird auf ein TXP im RF-Feld gewartet.";
                        break;
                    // Multiplex mode launching
                    case 0x31:
                        tpName = "BUSY_LAUNCHING         ";
                        tpComment = "Kommando nicht erlaubt. Es ist ein Taufvorgang aktiv.";
                        break;
                    // Communication lost
                    case 0x40:
                        tpName = "COMMUNIKATION_LOST     ";
                        tpComment = "Txp nicht mehr im RF-Feld.\n->'Idle'";
                        break;
                    // Unknown segment type
                    case 0x50:
                        tpName = "UNKNOW_MEDIUM_S_TYPE   ";
                        tpComment = "Unbekannter Segementtyp.\n->'Txp selected'";
                        break;
                    // Illegal link of segemnts
                    case 0x51:
                        tpName = "CORRUPT_MEDIUM         ";
                        tpComment = "Segment verlinkung defekt.\n->'Idle'";
                        break;
                    // Segment 0 defect
                    case 0x52:
                        tpName = "CORRUPT_SEG            ";
                        tpComment = "Suche nach Segmentnummer und Segment defekt (Segmenttyp=0, Suchstring=0).\n->'Txp selected'";
                        break;
                    // Access denided
                    case 0x60:
                        tpName = "ACCESS_DENIED          ";
                        tpComment = "Lese und Schreibschutz gesetzt.";
                        break;
                    // Authorization missing
                    case 0x61:
                        tpName = "AUTHORIZSATION_MISSING ";
                        // Codes 0x61, 0x71 and 0xE0 carry a name but an empty comment.
                        tpComment = "";
                        break;
                    // Wrong segment type
                    case 0x68:
                        tpName = "WRONG_MEDIUM_S_TYPE    ";
                        tpComment = "Gelöschtes Segment oder falscher Segmenttyp.";
                        break;
                    // Segment not found
                    case 0x70:
                        tpName = "SEG_NOT_FOUND          ";
                        tpComment = "Segement nicht gefunden.\n->'Txp selected'";
                        break;
                    case 0x71:
                        tpName = "SEG_SPACE_NOT_AVAILABLE";
                        tpComment = "";
                        break;
                    // no security
                    case 0xE0:
                        tpName = "INTERFACE_SCURITY_ERROR";
                        tpComment = "";
                        break;

                    // Catches unlisted values in 0x20..0x7F such as 0x25 or 0x7F; 0xE0 never
                    // reaches it because it has its own case.
                    default:
                        tpName = "Unknown";
                        tpComment = "Unknown common error";
                        break;
                }
            }

            //=== SYSTEM CODE ===//
            if (tpStatVal >= 0xF0 && tpStatVal <= 0xFF)
            {
                // System codes come from the reader itself rather than from a particular command.
                switch (tpStatVal)
                {
                    // The message after a reset action
                    case 0xF0:
                        tpName = "SYS_ANSWER_FROM_RESET  ";
                        tpComment = "Message after reset";
                        break;
                    // a communication fail
                    case 0xF1:
                        tpName = "SYS_RECEIVE_ERROR      ";
                        tpComment = "Communication, Framing error";
                        break;
                    // Legic-advant is set
                    case 0xF2:
                        tpName = "SYS_LOCKED             ";
                        tpComment = "LEGIC Advant password protected";
                        break;
                    case 0xF3:
                        tpName = "SYS_GENERAL_ERROR      ";
                        tpComment = "";
                        break;

                    // 0xF4..0xFF have no entries and share this generic text.
                    default:
                        tpName = "Unknown";
                        tpComment = "Unknown system error";
                        break;
                }
            }
        }

        public Byte StatusValue
        {
            get { return tpStatVal; }
        }

        /// <summary>
        /// Exposed unchanged even when the status did not depend on it.
        /// </summary>
        public Byte CausingCmdValue
        {
            get { return tpCausVal; }
        }


        /// <summary>
        /// Null or empty for many statuses, so check it before display.
        /// </summary>
        public String TypeName
        {
            get { return tpName; }
        }

        public String TypeComment
        {
            get { return tpComment; }
        }

        /// <summary>
        /// True only for status 0x00; SEARCH_TXP's status 0x01, although named 'Ok', returns false.
        /// </summary>
        public Boolean NoError()
        {
            if (tpStatVal == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
