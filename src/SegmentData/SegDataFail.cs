namespace Symelor.Kem.KemSegment.SegmentData
{
    /// <summary>
    /// Error states of segment data handling; CurrentFail holds the last state that was set, shared
    /// process-wide.
    /// </summary>
    class SegDataFail
    {
        private string failComment;
        private string failName;

        /// <summary>
        /// Der aktuell gesetzte Segmentdaten-Fail.
        /// </summary>
        private static SegDataFail _CurrentFail;


        /// <summary>
        /// Private so that only the static instances below exist; code can compare against them.
        /// </summary>
        private SegDataFail() { }
        private SegDataFail(string name, string comment)
        {
            failName = name;
            failComment = comment;
        }


        /// <summary>
        /// Reads NoFail when nothing is set or after null is assigned, so the getter never returns
        /// null.
        /// </summary>
        internal static SegDataFail CurrentFail
        {
            get
            {
                // A null backing field is reported as NoFail, so setting null is the same as
                // clearing the error.
                if (_CurrentFail == null)
                {
                    return SegDataFail.SegmentData_NoFail;
                }
                return _CurrentFail;
            }

            set
            {
                _CurrentFail = value;
            }
        }

        /// <summary>
        /// Only the comment is exposed; the name is stored but has no accessor, and most instances
        /// pass an empty name.
        /// </summary>
        public string Comment { get { return this.failComment; } }


        // Liste der Instanzierungen...

        /// <summary>
        /// - NO_SEGMENT_FAIL
        /// wird gesetzt, wenn kein error bei der segmentdaten verwaltung auftritt
        /// </summary>
        public static SegDataFail SegmentData_NoFail = new SegDataFail("No_SegDataFail", "No Segment Data Fail.");

        /// <summary>
        /// - SEG_NULL_OR_SMILAR
        /// wird gesetzt, wenn das übergebene objekt null/nicht initialisiert ist
        /// </summary>
        public static SegDataFail SegmentData_OksFct_DataNullOrSimilar = new SegDataFail("", "Oks Function Segment: no valid data (null or similar).");

        /// <summary>
        /// - FK_SEG_NOT_VALID
        /// wird benutzt, wenn die in den Application Info enthaltenen Daten (Länge, Owner u.s.w.) 
        /// nicht dem Standard entsprechen bzw. um Null sind.
        /// </summary>
        public static SegDataFail SegmentData_OksFct_SegmentUnknownStructure = new SegDataFail("", "Oks Function Segment: Unknow Structure. Application Info has unknown value.");

        /// <summary>
        /// SEG_GARBAGE_DATA_WARN
        /// wird gesetzt, wenn die in der ApplicationInfo vorhandene info gegenüber der tatsächlich
        /// gelesenen ApplicationData unpassend ist.
        /// (0x0FF0-0xFFF0 betreffen dann dieses problem nicht, da diese Kennung in der ApplicationInfo
        /// errorsave ist.)
        /// </summary>
        public static SegDataFail SegmentData_OksFct_ReadDataAndInfoMismatch = new SegDataFail("", "Oks Function Segment: Application Info mismatch to read function data array length.");

        /// <summary>
        /// Tritt bei write auf, wenn die zu schreibene FCT-Signatur des byte zu einer anderen als der erwarteten Function passt.
        /// </summary>
        public static SegDataFail SegmentData_OksFct_FctInfoAndFctDataMismatch = new SegDataFail("", "Oks Function Segment: Function Info mismatch to read function data array length.");

        /// <summary>
        /// - FK_ERR_HASH
        /// bei write/set wird gesetzt wenn der Hash des aktuellen Systems nicht dem geschriebenen System
        /// entspricht.
        /// bei klasse.read() wird dies gesetzt wenn die hhcode nicht zu den gelesenen daten passen
        /// </summary>
        public static SegDataFail SegmentData_OksFct_HashWrong = new SegDataFail("", "Oks Function Segment: Read Hash do not fit to the current system.");

        /// <summary>
        /// - FK_SEG_HASH_MISSING
        /// Vom Lesen auf die Funktion soll nur krz vorher im System geschrieben worden sein...
        /// ...ist das Hashfeld leer soll der Lesevorgang mit diesem Fehler quittieren.
        /// </summary>
        public static SegDataFail SegmentData_OksFct_HashMissing = new SegDataFail("", "Oks Function Segment: Hash empty, => read data not usable.");

        /// <summary>
        /// - FK_ERR_RAINBOW
        /// nach einem Read gesetzt, wenn die gelesenen Daten nicht intepretiert werden 
        /// konnten. Die gelesenen Daten ähneln nicht den Anforderungen der MUTATION_INSERT
        /// </summary>
        public static SegDataFail SegmentData_OksFct_NotInterpretableData = new SegDataFail("", "Oks Function Segment: Read data array not interpretabel.");

        /// <summary>
        /// - FK_ERR_CRC
        /// Gesetzt, wenn die mutation_insert funktion kein gültiges crc hat, darf nicht
        /// gelesen werden
        /// </summary>
        public static SegDataFail SegmentData_OksFct_CrcFail = new SegDataFail("", "Oks Function Segment: Read data array has crc fail => time in array not usable.");


        /// <summary>
        /// Function segment: data read has a function header that maps to no known function type.
        /// </summary>
        public static SegDataFail SegmentData_OksFct_UnknownFunction = new SegDataFail("", "Oks Function Segment: Read data array has unknown function header.");


        /// <summary>
        /// Wird bei Write aufgerufen wenn:
        /// begin + datenlaenge + 2 byte  > (Ende der reservierten Datenbytes)
        /// sonst kann der Fehler auch bei Jobrun teilweise oder im ganzen auftreten...
        /// begin + datenlaenge + 2 byte  >= (Ende des Segments)
        /// </summary>
        public static SegDataFail SegmentData_OksFct_SegmentUndercharged = new SegDataFail("", "Oks Function Segment: Write data array has more data then segment has space.");

        /// <summary>
        /// Dieser Fail wird gesetzt, wenn irgendein anderer Fehler auftritt, der noch
        /// nicht berücksichtigt wurde, jedoch KEINE Datensicherheit gewährleistet ist.
        /// </summary>
        public static SegDataFail SegmentData_OksFct_UnknownFail = new SegDataFail("", "Oks Function Segment: Read data array had any unspecified problem.");




        /***************************************************************************************************/
        /*
         * OKS Traceback Segement
         */
        /// <summary>
        /// - SEG_NULL_OR_SMILAR
        /// wird gesetzt, wenn das übergebene objekt null/nicht initialisiert ist
        /// </summary>
        public static SegDataFail SegmentData_OksTrb_DataNullOrSimilar = new SegDataFail("", "Oks Traceback Segment: no valid data (null or similar).");



        /// <summary>
        /// - FK_SEG_NOT_VALID
        /// wird benutzt, wenn die in den Application Info enthaltenen Daten (Länge, Owner u.s.w.) 
        /// nicht dem Standard entsprechen bzw. um Null sind.
        /// </summary>
        public static SegDataFail SegmentData_OksTrb_SegmentUnknownStructure = new SegDataFail("", "Oks Traceback Segment: Unknow Structure. Application Info has unknown value.");

        /// <summary>
        /// SEG_GARBAGE_DATA_WARN
        /// wird gesetzt, wenn die in der ApplicationInfo vorhandene info gegenüber der tatsächlich
        /// gelesenen ApplicationData unpassend ist.
        /// (0x0FF0-0xFFF0 betreffen dann dieses problem nicht, da diese Kennung in der ApplicationInfo
        /// errorsave ist.)
        /// </summary>
        public static SegDataFail SegmentData_OksTrb_ReadDataAndInfoMismatch = new SegDataFail("", "Oks Traceback Segment: Application Info mismatch to read data array length.");

        /// <summary>
        /// Tritt bei Read auf, wenn Application Info Pointer Feld Länge
        /// mit den ausgelesenen Daten nicht übereinstimmt.
        /// </summary>
        public static SegDataFail SegmentData_OksTrb_TrbPointerAndInfoMismatch = new SegDataFail("", "Oks Traceback Segment: Application Info mismatch to read pointer data array length.");

        /// <summary>
        /// Tritt bei Read auf, wenn Application Info Event-Feld Länge
        /// mit den ausgelesenen Daten nicht übereinstimmt, oder Event-Feld Länge im Pointer-Bereich fehlerhaft.
        /// </summary>
        public static SegDataFail SegmentData_OksTrb_EventAndInfoMismatch = new SegDataFail("", "Oks Traceback Segment: Application Info mismatch to read event data array length.");


        /// <summary>
        /// Wird bei Write aufgerufen wenn:
        /// begin + datenlaenge + 2 byte  > (Ende der reservierten Datenbytes)
        /// sonst kann der Fehler auch bei Jobrun teilweise oder im ganzen auftreten...
        /// begin + datenlaenge + 2 byte  >= (Ende des Segments)
        /// </summary>
        public static SegDataFail SegmentData_OksTrb_SegmentUndercharged = new SegDataFail("", "Oks Traceback Segment: Write data array has more data then segment has space.");


        /***************************************************************************************************/
        /*
         * Toggle Segement
         */
        

        /// <summary>
        /// - SEG_NULL_OR_SMILAR
        /// wird gesetzt, wenn das übergebene objekt null/nicht initialisiert ist
        /// </summary>
        public static SegDataFail SegmentData_Tgl_DataNullOrSimilar = new SegDataFail("", "Toggle Segment: no valid data (null or similar).");



        /// <summary>
        /// - FK_SEG_NOT_VALID
        /// wird benutzt, wenn die in den Application Info enthaltenen Daten (Länge, Owner u.s.w.) 
        /// nicht dem Standard entsprechen bzw. um Null sind.
        /// </summary>
        public static SegDataFail SegmentData_Tgl_SegmentUnknownStructure = new SegDataFail("", "Toggle Segment: Unknow Structure. Application Info has unknown value.");

        /// <summary>
        /// SEG_GARBAGE_DATA_WARN
        /// wird gesetzt, wenn die in der ApplicationInfo vorhandene info gegenüber der tatsächlich
        /// gelesenen ApplicationData unpassend ist.
        /// (0x0FF0-0xFFF0 betreffen dann dieses problem nicht, da diese Kennung in der ApplicationInfo
        /// errorsave ist.)
        /// </summary>
        public static SegDataFail SegmentData_Tgl_ReadDataAndInfoMismatch = new SegDataFail("", "Toggle Segment: Application Info mismatch to read data array length.");




        /// <summary>
        /// Tritt bei Read auf, wenn Application Info Lockerdaten-Feld Länge
        /// mit den ausgelesenen Daten nicht übereinstimmt, oder Lockedaten-Feld Länge im Pointer-Bereich fehlerhaft.
        /// </summary>
        public static SegDataFail SegmentData_Tgl_LockerNbAndInfoMismatch = new SegDataFail("", "Toggle Segment: Application Info mismatch to read locker data array length.");

        /// <summary>
        /// Tritt bei Read auf, wenn Application Info Wartungsdaten-Feld Länge
        /// mit den ausgelesenen Daten nicht übereinstimmt, oder Wartungsdaten-Feld Länge im Pointer-Bereich fehlerhaft.
        /// </summary>
        public static SegDataFail SegmentData_Tgl_MaintenanceAndInfoMismatch = new SegDataFail("", "Toggle Segment: Application Info mismatch to read maintenace data array length.");

        /// <summary>
        /// Tritt bei Read auf, wenn Application Info Hilfsdaten-Feld Länge
        /// mit den ausgelesenen Daten nicht übereinstimmt, oder Hilfsdaten-Feld Länge im Pointer-Bereich fehlerhaft.
        /// </summary>
        public static SegDataFail SegmentData_Tgl_AuxiliaryFctAndInfoMismatch = new SegDataFail("", "Toggle Segment: Application Info mismatch to read auxiliary function data array length.");

        /// <summary>
        /// Wird bei Write aufgerufen wenn:
        /// begin + datenlaenge + 2 byte  > (Ende der reservierten Datenbytes)
        /// sonst kann der Fehler auch bei Jobrun teilweise oder im ganzen auftreten...
        /// begin + datenlaenge + 2 byte  >= (Ende des Segments)
        /// </summary>
        public static SegDataFail SegmentData_Tgl_SegmentUndercharged = new SegDataFail("", "Toggle Segment: Write data array has more data then segment has space.");
    }
}
