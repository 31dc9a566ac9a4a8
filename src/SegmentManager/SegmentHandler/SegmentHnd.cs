/*
 * Runs a chain of reader commands against one medium, one command per exchange. GetNextCommand
 * takes the entry of cmdTypeSequence at cmdCounter, builds that command and hands it to the
 * matching Prepare method. SetResponse then passes the reply to the matching Handle method and
 * moves cmdCounter on. The two calls must alternate, because SetResponse checks the reply against
 * the currentCommand that GetNextCommand stored. Handlers report problems through the shared
 * SegMgrFail.CurrentFail and SetLocalBehavior, and the resulting localFailBehavior decides whether
 * the next step resends, restarts, jumps toward the end of the chain or goes on. cmdTypeSequence
 * is only ever reset here to a single null entry, so the real chain is set by derived handlers;
 * the protected read helpers split a large read into chunks and put them back together in one
 * buffer.
 */
namespace Symelor.Kem.KemSegment.SegmentManager.SegmentHandler
{
    using System.Collections.Generic;
    using Symelor.Kem.KemSegment.LegicCommandCtr;
    using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;
    using Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd;
    using Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp;
    using Symelor.Kem.KemSegment.LegicCommandCtr.Type;
    using Symelor.Kem.KemSegment.SegmentData;

    /// <summary>
    /// The sequence position, retry budget and read cursor are instance fields, so one instance
    /// drives one chain at a time.
    /// </summary>
    internal abstract class SegmentHnd
    {
        /// <summary>
        /// Fixed overhead of a read response; MaxBytesPerCommand subtracts it to get the data room
        /// per read, e.g. 100 - 6 = 94 bytes.
        /// </summary>
        protected const int rspReadFixLength = 6;
        /// <summary>
        /// Fixed overhead of a write command; MaxBytesPerCommand subtracts it to get the data room
        /// per write, e.g. 100 - 10 = 90 bytes.
        /// </summary>
        protected const int cmdWriteFixLength = 10;
        /// <summary>
        /// Smallest total command size MaxBytesPerCommand accepts; a smaller value is ignored and
        /// the previous limits stay in force.
        /// </summary>
        protected const int cmdMinFixLength = 32;

        /// <summary>
        /// The defaults are the same values the MaxBytesPerCommand setter uses for anything above
        /// 210: 210 bytes per command and 200 data bytes each way.
        /// </summary>
        protected int maxBytesPerCommand = 210;
        protected int maxDataBytesPerRead = 200;
        protected int maxDataBytesPerWrite = 200;

        // Behandlung des letzten bearbeiteten Mediums
        private NormUid tempFirstUidFromList;

        // der Kommandopuffer (zur Zeit ist davon auszugehen, dass jede der Klassen
        // nur ein einziges Kommando absetzt; deshalb ist es nicht im Handler organisiert)
        protected LegicCommand currentCommand;

        // Handler für die Umsetzung in Legic-Kommandos
        protected CommandHnd cmdHnd;
        /// <summary>
        /// Retry budget used by both the ResendCommand and RestartSequence paths. It counts down
        /// only in SetResponse and is set only by the constructor (3) and RetriesAfterCommandFails,
        /// so a successful chain does not refill it.
        /// </summary>
        private int cmdRetries;

        // der Kommandopuffer für die Eigenschaft des Fehlerverhaltens
        protected LocalFailBehavior localFailBehavior;

        // mehrere Objektklassen benötigen "mehrere" Kommandos, die in der Hnd-Ebene abzuarbeiten sind
        protected CMD_TYPE[] cmdTypeSequence;
        /// <summary>
        /// Index into cmdTypeSequence of the command GetNextCommand builds next; SetResponse moves
        /// it forward, back to 0, or to the last or second-to-last entry.
        /// </summary>
        protected int cmdCounter;

        /// <summary>
        /// SetResponse advances cmdCounter only while this is true. Several Prepare methods here
        /// set it to true; a handler that clears it makes the same sequence entry get prepared
        /// again on the next GetNextCommand.
        /// </summary>
        protected bool cmdComplete;

        /// <summary>
        /// Reply from the last SetResponse call; CompareCmdRsp checks its type against
        /// currentCommand.
        /// </summary>
        protected LegicResponse currentResponse;

        /// <summary>
        /// Shared frame: the handler reads the search string from it and writes the current medium
        /// and the segment length into it.
        /// </summary>
        protected SegmentBaseFrame segBaseFrame;

        #region Properties Zum Lesen und Schreiben für die abgeleiteten Klassen

        /// <summary>
        /// Result buffer for a whole chunked read. CreateFirstReadCommand allocates it with the
        /// total length, and each AnalyzeReadResponse copies one chunk into it.
        /// </summary>
        private byte[] readDataAr;
        private int numberOfBytesToRead;
        /// <summary>
        /// Address of the first chunk; AnalyzeReadResponse subtracts it from the current chunk
        /// address to find the buffer offset.
        /// </summary>
        private int readStartAddress;

        protected byte[] writeDataAr;
        protected int numberOfBytesToWrite;

        #endregion
        
        /// <summary>
        /// Read cursor: the bytes still outstanding, and the address and length of the chunk
        /// requested last.
        /// </summary>
        private int tempReadRestOfBytesToRead;
        private int tempReadStartAddress;
        private int tempReadByteToRead;

        /// <summary>
        /// Reaction to a failure. SetLocalBehavior chooses it, and GetNextCommand and SetResponse
        /// act on it and set it back to NoFail.
        /// </summary>
        protected enum LocalFailBehavior
        {
            NoFail,
            /// <summary>
            /// GetNextCommand replaces the prepared command with IDLE and points cmdCounter at the
            /// last entry; SetResponse instead points it at the second-to-last entry.
            /// </summary>
            CancelCommunication,
            /// <summary>
            /// SetLocalBehavior picks this only for the lost-medium failure; SetResponse restarts
            /// from entry 0, or turns it into ResendCommand when the failed command was a WRITE.
            /// </summary>
            RestartSequence,
            /// <summary>
            /// GetNextCommand hands out the stored currentCommand again without preparing a new
            /// one.
            /// </summary>
            ResendCommand
        };

        #region Constructor
        /// <summary>
        /// Starts with cmdComplete true, a one-entry chain holding null, and a budget of 3 retries.
        /// </summary>
        protected SegmentHnd(SegmentBaseFrame segmentBaseFrame)
        {
            segBaseFrame = segmentBaseFrame;

            cmdHnd = new CommandHnd();
            cmdComplete = true;

            // eine List mit dem Kommandovorrat
            cmdTypeSequence = new CMD_TYPE[1];
            cmdTypeSequence[0] = null;
            cmdRetries = 3;
        }
        #endregion

        #region Properties Methoden zum Setzen oder Holen von Werten

        /// <summary>
        /// Set-only; a negative value is ignored and the current budget stays.
        /// </summary>
        internal int RetriesAfterCommandFails
        {
            set
            {
                if (value >= 0)
                {
                    cmdRetries = value;
                }
            }
        }

        internal int MaxBytesPerCommand
        {
            get
            {
                return maxBytesPerCommand;
            }
            
            // Example: 100 gives 94 read and 90 write data bytes; 250 becomes 210, 200 and 200; 20
            // is below 32 and changes nothing.
            set
            {
                if (value < cmdMinFixLength)
                {
                    return;
                }
                else
                {
                    if (value > 210)
                    {
                        maxBytesPerCommand = 210;
                        maxDataBytesPerRead = 200;
                        maxDataBytesPerWrite = 200;
                    }
                    else
                    {
                        maxBytesPerCommand = value;
                        maxDataBytesPerRead = maxBytesPerCommand - rspReadFixLength;
                        maxDataBytesPerWrite = maxBytesPerCommand - cmdWriteFixLength;
                    }
                }
                
            }
        }

        /// <summary>
        /// Only the reference is stored, so changes the caller makes to the array later are seen
        /// through writeDataAr.
        /// </summary>
        internal void SetWriteData(byte[] writeData)
        {
            writeDataAr = writeData;
        }

        /// <summary>
        /// Returns the buffer that AnalyzeReadResponse fills; it is null until
        /// CreateFirstReadCommand has run.
        /// </summary>
        internal byte[] GetReadData()
        {
            return readDataAr;
        }


        //Eine nächste, noch abzusetzende Transaction-Nachricht gebildet.
        internal void GetNextCommand(out LegicCommand nextCommand)
        {
            // Gibt es einen definierten Fehlerabbruch?
            if (localFailBehavior != LocalFailBehavior.ResendCommand)
            {
                // Für den Fall, dass die Kommandofolge nicht offensichtlich falsch programmiert ist,
                // erfolgt ein Testkommando, ansonsten ein Noop
                LegicCommand cmd;

                // cmdCounter must be a valid index into the current chain at this point.
                CMD_TYPE nextCmd = cmdTypeSequence[cmdCounter];
                cmd = LegicCmdFactory.NewCommand(nextCmd);

                // Preparing can record a failure itself, e.g. SelectTxp without a stored medium,
                // and the check below picks it up straight away.
                PrepareCommand(cmd);
                                
                // The prepared command is dropped and an IDLE command goes out instead. cmdCounter
                // points at the last entry, so the NoFail reply to the IDLE resets the chain.
                if (localFailBehavior == LocalFailBehavior.CancelCommunication)
                {
                    // Über die folgenden Umwege funktioniert diese (neue) Kommunikation
                    cmdCounter = cmdTypeSequence.Length - 1;
                    cmd = LegicCmdFactory.NewCommand(CMD_TYPE.IDLE);
                    this.PrepareIdleCommand(cmd as CmdIdle);

                    localFailBehavior = LocalFailBehavior.NoFail;
                }
                
                // Stored so that a later ResendCommand hands out this very object, and so that
                // SetResponse can compare the reply with it.
                currentCommand = cmd;
            }
            else
            {
                // das wird der letzte Durchlauf gewesen sein
                localFailBehavior = LocalFailBehavior.NoFail;
            }

            // On ResendCommand nothing new is prepared: the previous currentCommand is returned,
            // and the behaviour falls back to NoFail, so each request resends only once.
            nextCommand = currentCommand;
        }


        /// <summary>
        /// Calls the Prepare method for the command's type. A null command is ignored, and a
        /// command of a type not listed here is left unprepared.
        /// </summary>
        private void PrepareCommand(LegicCommand command)
        {
            if (command == null)
            {
                return;
            }

            if (command.IsTypeOf(CMD_TYPE.IDLE))
            {
                this.PrepareIdleCommand(command as CmdIdle);
            }

            if (command.IsTypeOf(CMD_TYPE.SEARCH_TXP))
            {
                this.PrepareSearchTxpCommand(command as CmdSearchTxp);
            }

            if (command.IsTypeOf(CMD_TYPE.SELECT_TXP))
            {
                this.PrepareSelectTxpCommand(command as CmdSelectTxp);
            }

            if (command.IsTypeOf(CMD_TYPE.SEARCH_SEGMENT))
            {
                this.PrepareSearchSegmentCommand(command as CmdSearchSegment);
            }

            // hier geht es richtig los ...
            if (command.IsTypeOf(CMD_TYPE.GET_TXP_INFO))
            {
                this.PrepareGetTxpInfoCommand(command as CmdGetTxpInfo);
            }

            if (command.IsTypeOf(CMD_TYPE.READ))
            {
                this.PrepareReadCommand(command as CmdRead);
            }

            if (command.IsTypeOf(CMD_TYPE.WRITE))
            {
                this.PrepareWriteCommand(command as CmdWrite);
            }

            if (command.IsTypeOf(CMD_TYPE.GET_STATUS))
            {
                this.PrepareGetStatusCommand(command as CmdGetStatus);
            }
        }


        /// <summary>
        /// Call after GetNextCommand. The reply is checked against currentCommand and handled, then
        /// localFailBehavior decides where cmdCounter goes. If the reply or currentCommand is null,
        /// handling is skipped but the counter logic still runs.
        /// </summary>
        internal void SetResponse(LegicResponse response)
        {
            // vor der Kommandoausführung
            currentResponse = response;
            if (currentResponse != null && currentCommand != null)
            {

                // wenn das gesendete Kommandoobjekt nicht gleich dem gelieferten Antwortobjekt ist,
                // ist das Verhalten abseits der Norm und eine weitere Bearbeitung des Kommandos
                // bringt wohl nichts.
                if (!CompareCmdRsp())
                {
                    // trotzdem Auswertung, evtl. Register anzupassen, etc.
                    this.HandleResponse(currentResponse);
                }

                // A type mismatch has already set RestartSequence or CancelCommunication through
                // SetLocalBehavior, so this call runs only when the types matched. The handler may
                // itself change localFailBehavior, and the block below reads the new value.
                if (localFailBehavior == LocalFailBehavior.NoFail)
                {
                    this.HandleResponse(currentResponse);
                }
            }


            // nach der Kommandoausführung
            if (localFailBehavior == LocalFailBehavior.NoFail)
            {
                // Example with the chain [SEARCH_TXP, SELECT_TXP, READ]: after READ cmdCounter is
                // 2, and 3 is not < 3, so the chain becomes a single null entry and cmdCounter
                // goes back to 0.
                if (cmdComplete)
                {
                    // die pseudo-Kommandokette um eins erhöhen oder wieder auf den Anfang?

                    if (cmdCounter + 1 < cmdTypeSequence.Length)
                    {
                        cmdCounter++;
                    }
                    else
                    {
                        // von vorn
                        cmdTypeSequence = new CMD_TYPE[1];
                        cmdTypeSequence[0] = null;
                        cmdCounter = 0;
                    }
                }
            }
            else if (localFailBehavior == LocalFailBehavior.ResendCommand)
            {
                // While retries remain, the failure is cleared and cmdCounter stays, so the same
                // entry is used again; with none left, cmdCounter moves to the last entry.
                if (cmdRetries > 0)
                {
                    
                    cmdRetries--;
                    SegMgrFail.CurrentFail = SegMgrFail.No_SegMgrFail;
                }
                else
                {
                    // Das wahrscheinlich letzte Kommando
                    cmdCounter = cmdTypeSequence.Length - 1;
                }
            }

            else if (localFailBehavior == LocalFailBehavior.RestartSequence)
            {
                // Example with 3 retries and a lost medium on READ: retries drop to 2, cmdCounter
                // goes to 0 and the chain starts over. On WRITE the behaviour becomes
                // ResendCommand, so GetNextCommand returns the same write object.
                if (cmdRetries > 0)
                {
                    cmdRetries--;

                    // bei Write gab's ein Problem, also richtig neustarten
                    if (currentCommand.GetCmdType() == CMD_TYPE.WRITE)
                    {
                        // Das Kommando erhalten, weil das ein Write war
                        localFailBehavior = LocalFailBehavior.ResendCommand;
                    }
                    else
                    {
                        // bei Read ist es tatsächlich enfach, auf cmdCounter 0
                        cmdCounter = 0;
                        localFailBehavior = LocalFailBehavior.NoFail;
                    }
                    SegMgrFail.CurrentFail = SegMgrFail.No_SegMgrFail;
                }
                else
                {
                    // Das wahrscheinlich letzte Kommando
                    cmdCounter = cmdTypeSequence.Length - 2;
                    // With no retries left, cmdCounter moves to the second-to-last entry and
                    // normal stepping resumes from there.
                    localFailBehavior = LocalFailBehavior.NoFail;
                }
            }

            else if (localFailBehavior == LocalFailBehavior.CancelCommunication)
            {
                // Das wahrscheinlich letzte Kommando
                cmdCounter = cmdTypeSequence.Length - 2;
                // The next GetNextCommand builds the second-to-last entry, and its NoFail reply
                // steps cmdCounter on to the last one.
                localFailBehavior = LocalFailBehavior.NoFail;
            }

            else
            {
                // von vorn
                cmdTypeSequence = new CMD_TYPE[1];
                cmdTypeSequence[0] = null;
                cmdCounter = 0;
            }
        }

        /// <summary>
        /// Prüft die letzten Kommando- und die empfangenen Rw-Daten auf das richtige Paar
        /// </summary>
        private bool CompareCmdRsp()
        {
            // Compares the type of the sent command with the type of the reply. On a mismatch it
            // records the StatusRsp failure and picks a behaviour before returning false.
            if (currentCommand.IsTypeOf(currentResponse.GetRspType()))
            {
                return true;
            }
            else
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_LogicFail_Command_StatusRsp;
                this.SetLocalBehavior();
                return false;
            }
        }

        /// <summary>
        /// Unterscheidet das aktuelle Kommando und ruft die entspr. Auswertung auf
        /// </summary>
        private void HandleResponse(LegicResponse response)
        {
            // Each reply type goes to its own handler; a type not listed records the UnknownRsp
            // failure and picks a behaviour.
            if (response.IsTypeOf(CMD_TYPE.IDLE))
            {
                this.HandleIdleResponse(response as RspIdle);
            }
            else if (response.IsTypeOf(CMD_TYPE.SEARCH_TXP))
            {
                this.HandleSearchTxpResponse(response as RspSearchTxp);
            }
            else if (response.IsTypeOf(CMD_TYPE.SELECT_TXP))
            {
                this.HandleSelectTxpResponse(response as RspSelectTxp);
            }
            else if (response.IsTypeOf(CMD_TYPE.SEARCH_SEGMENT))
            {
                this.HandleSearchSegmentResponse(response as RspSearchSegment);
            }
            else if (response.IsTypeOf(CMD_TYPE.GET_TXP_INFO))
            {
                this.HandleGetTxpInfoResponse(response as RspGetTxpInfo);
            }
            else if (response.IsTypeOf(CMD_TYPE.READ))
            {
                this.HandleReadResponse(response as RspRead);
            }
            else if (response.IsTypeOf(CMD_TYPE.WRITE))
            {
                this.HandleWriteResponse(response as RspWrite);
            }
            else if (response.IsTypeOf(CMD_TYPE.GET_STATUS))
            {
                this.HandleGetStatusResponse(response as RspGetStatus);
            }
            else
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_LogicFail_Command_UnknownRsp;
                this.SetLocalBehavior();
            }
        }
        #endregion


        #region VIRTUAL Serviceanfragen und Rückmeldungen (normale & Fehlerbehandlung)

        /// <summary>
        /// GetNextCommand also uses this for the IDLE command that replaces a cancelled step.
        /// </summary>
        protected void PrepareIdleCommand(CmdIdle command)
        {
            cmdHnd.CommandIdle(command);
            cmdComplete = true;
        }

        /// <summary>
        /// Stub, deaktiviert
        /// </summary>
        protected bool HandleIdleResponse(RspIdle rsp)
        {
            STATUS_TYPE status = cmdHnd.ResponseIdle(rsp);
            if (status.NoError())
            {
            }

            return true;
        }



        protected void PrepareSearchTxpCommand(CmdSearchTxp command)
        {
            cmdHnd.CommandSearchTxp(command);
            cmdComplete = true;
        }

        protected void HandleSearchTxpResponse(RspSearchTxp rsp)
        {
            STATUS_TYPE status = cmdHnd.ResponseSearchTxp(rsp);
            if (status.NoError())
            {
                // die Anzahl der erhaltenen TxPs prüfen
                if (cmdHnd.TxpMemberNumbers() == 0)
                {
                    SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_LogicFail_Medium_NoMedium;
                    this.SetLocalBehavior();
                }
                else
                {
                    // die Liste der empfangenen Medien holen (wird eigtl immer nur ein Medium sein)
                    List<NormUid> foundMedia = cmdHnd.TxpMembersAsNormUidLegicTyp;

                    // Behandlung des letzten bearbeiteten Mediums
                    tempFirstUidFromList = null;

                    if (foundMedia != null)
                    {
                        // Only the first medium in the list is used. It is kept for
                        // PrepareSelectTxpCommand and also stored in the base frame as a
                        // LegicPrimeUid.
                        tempFirstUidFromList = foundMedia[0];
                        
                        // Für die anderen Operation muß die CurrUid gesetzt werden.
                        segBaseFrame.CurrentMedium = new LegicPrimeUid(tempFirstUidFromList.GetNormUid());
                    }
                }
            }
            else
            {
                // bestehende Logikfehlernachricht veranlassen
                SegMgrFail.CurrentFail = SegMgrFail.NewSegMgrFail(status);
                this.SetLocalBehavior();
            }
        }

        /// <summary>
        /// Needs a successful SearchTxp before it. Without a stored UID it records NoLegic, which
        /// makes GetNextCommand send IDLE instead. Unlike most Prepare methods, it leaves
        /// cmdComplete as it is.
        /// </summary>
        protected virtual void PrepareSelectTxpCommand(CmdSelectTxp command)
        {
            if (tempFirstUidFromList != null)
            {
                cmdHnd.CommandSelectTxp(command, tempFirstUidFromList);
            }
            else
            {
                // bestehende Logikfehlernachricht veranlassen
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_LogicFail_Medium_NoLegic;
                this.SetLocalBehavior();
            }
        }

        protected void HandleSelectTxpResponse(RspSelectTxp rsp)
        {
            STATUS_TYPE status = cmdHnd.ResponseSelectTxp(rsp);
            if (status.NoError())
            {
            }
            else
            {
                // bestehende Logikfehlernachricht veranlassen
                SegMgrFail.CurrentFail = SegMgrFail.NewSegMgrFail(status);
                this.SetLocalBehavior();
            }
        }

        protected void PrepareSearchSegmentCommand(CmdSearchSegment command)
        {
            // Der im SegBaseFrame mitgelieferte String und die Länge werden für das Kommando übernommen.
            cmdHnd.CommandSearchSegment(command, segBaseFrame.SearchString);
            cmdComplete = true;
        }

        protected void HandleSearchSegmentResponse(RspSearchSegment rsp)
        {
            STATUS_TYPE status = cmdHnd.ResponseSearchSegment(rsp);
            if (status.NoError())
            {
            }
            else
            {
                // bestehende Logikfehlernachricht veranlassen
                SegMgrFail.CurrentFail = SegMgrFail.NewSegMgrFail(status);
                this.SetLocalBehavior();
            }
        }


        /// <summary>
        /// Asks for S_INFO; HandleGetTxpInfoResponse then copies the segment length from the reply
        /// into the base frame.
        /// </summary>
        protected virtual void PrepareGetTxpInfoCommand(CmdGetTxpInfo command)
        {
            cmdHnd.CommandGetTxpInfo(command, INFO_TYPE.S_INFO);
            cmdComplete = true;
        }

        protected void HandleGetTxpInfoResponse(RspGetTxpInfo rsp)
        {
            STATUS_TYPE status = cmdHnd.ResponseGetTxpInfo(rsp);
            if (status.NoError())
            {
                // die ermittelte Segmentlänge wird ins BaseFrame geschrieben
                segBaseFrame.SegmentLengthFromSscOn = cmdHnd.SegmentLengthFromSsc;
            }
            else
            {
                // bestehende Logikfehlernachricht veranlassen
                SegMgrFail.CurrentFail = SegMgrFail.NewSegMgrFail(status);
                this.SetLocalBehavior();
            }
        }


        protected virtual void PrepareReadCommand(CmdRead command)
        {
            // eine Art Blindkommando, damit bei legalen Leseanfragen definiert etwas zurückkommt.
            cmdHnd.CommandRead(command, 0, 0);
            cmdComplete = true;
        }

        /// <summary>
        /// The base version only checks the status and keeps none of the read data.
        /// </summary>
        protected virtual void HandleReadResponse(RspRead rsp)
        {
            STATUS_TYPE status = cmdHnd.ResponseRead(rsp);
            if (status.NoError())
            {
            }
            else
            {
                // bestehende Logikfehlernachricht veranlassen
                SegMgrFail.CurrentFail = SegMgrFail.NewSegMgrFail(status);
                this.SetLocalBehavior();
            }
        }



        /// <summary>
        /// The default write sends an empty array to address 0.
        /// </summary>
        protected virtual void PrepareWriteCommand(CmdWrite command)
        {
            // Kommandozusammenstellung; zunächst ohne Segmentdaten
            byte[] emptyDatAr = new byte[0];
            cmdHnd.CommandWrite(command, 0, emptyDatAr);
            cmdComplete = true;
        }

        protected void HandleWriteResponse(RspWrite rsp)
        {
            STATUS_TYPE status = cmdHnd.ResponseWrite(rsp);
            if (status.NoError())
            {
            }
            else
            {
                // bestehende Logikfehlernachricht veranlassen
                SegMgrFail.CurrentFail = SegMgrFail.NewSegMgrFail(status);
                this.SetLocalBehavior();
            }
        }

        protected void PrepareGetStatusCommand(CmdGetStatus command)
        {

        }

        protected void HandleGetStatusResponse(RspGetStatus rsp)
        {
            STATUS_TYPE status = cmdHnd.ResponseGetStatus(rsp);
            if (status.NoError())
            {
            }
            else
            {
                // bestehende Logikfehlernachricht veranlassen
                SegMgrFail.CurrentFail = SegMgrFail.NewSegMgrFail(status);
                this.SetLocalBehavior();
            }
        }
        #endregion

        #region Segment_Manager Funktionen für Lesen und Schreiben von Daten : Limitierung durch Protokolldefinition


        // Prüft, ob die angefragte Datenmenge mit einem Kommando darstellbar ist
        protected bool IsLastReadCommand(int bytesToRead)
        {
            // The test is strictly less: with the default limit of 200, 199 bytes fit in one read
            // but 200 bytes do not.
            if (bytesToRead < this.maxDataBytesPerRead)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        // Prüft, ob die angefragte Datenmenge mit einem Kommando darstellbar ist
        protected bool IsLastReadCommand()
        {
            // Same test, applied to the bytes still outstanding in the running chunked read.
            if (tempReadRestOfBytesToRead < this.maxDataBytesPerRead)
            {
                return true;
            }
            else
            {
                return false;
            }

        }


        /// <summary>
        /// Starts a chunked read: allocates the result buffer for the whole length and requests the
        /// first chunk. Example with a limit of 200 and 450 bytes from address 16: the first chunk
        /// is 200 bytes at 16, and 450 bytes are recorded as outstanding.
        /// </summary>
        protected void CreateFirstReadCommand(CmdRead command, int totalNumberOfBytesToRead, int startAddressToReadFrom)
        {
            numberOfBytesToRead = totalNumberOfBytesToRead;
            readDataAr = new byte[numberOfBytesToRead];
            readStartAddress = startAddressToReadFrom;

            // Anzahlzähler, Leseadresse, Counter usw.
            tempReadStartAddress = startAddressToReadFrom;
            

            // Prüfng der Abschlussfälle
            if (IsLastReadCommand(numberOfBytesToRead))
            {
                // Fits in one read; the outstanding count is left as it was.
                tempReadByteToRead = numberOfBytesToRead;
            }
            else
            {
                tempReadByteToRead = this.maxDataBytesPerRead;
                // The outstanding count still includes the chunk requested now;
                // CreateFollowingReadCommand subtracts that chunk first.
                tempReadRestOfBytesToRead = numberOfBytesToRead;
            }

            cmdHnd.CommandRead(command, tempReadStartAddress, tempReadByteToRead);
        }

        /// <summary>
        /// Continuing 450 bytes from 16: the second call moves to 216 with 250 outstanding and asks
        /// for 200; the third moves to 416 with 50 outstanding and asks for 50.
        /// </summary>
        protected void CreateFollowingReadCommand(CmdRead command)
        {
            tempReadStartAddress += tempReadByteToRead;
            tempReadRestOfBytesToRead -= tempReadByteToRead;

            // Prüfng der Abschlussfälle
            if (IsLastReadCommand())
            {
                tempReadByteToRead = tempReadRestOfBytesToRead;
            }
            else
            {
                tempReadByteToRead = this.maxDataBytesPerRead;
            }

            cmdHnd.CommandRead(command, tempReadStartAddress, tempReadByteToRead);
        }

        protected void AnalyzeReadResponse(RspRead rsp)
        {

            // The offset is the distance of the current chunk from the first address, e.g. 216 -
            // 16 = 200. The data comes from cmdHnd.ReadDataArray, not from rsp, and CopyTo throws
            // if it does not fit in the rest of the buffer.
            cmdHnd.ReadDataArray.CopyTo(readDataAr, (tempReadStartAddress - readStartAddress));


        }


        protected byte[] ReadDataAr
        {
            get { return readDataAr; }
        } 
        #endregion

        #region Hilfsfunktionen


        /// <summary>
        /// Maps the data layer's current failure one to one onto the matching manager failure; any
        /// data failure not listed becomes Unmapped_DataFail.
        /// </summary>
        protected void MapToSegMgrFail()
        {
            if (SegDataFail.CurrentFail == SegDataFail.SegmentData_NoFail)
            {
                SegMgrFail.CurrentFail = SegMgrFail.No_SegMgrFail;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksFct_DataNullOrSimilar)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksFct_DataNullOrSimilar;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksFct_SegmentUnknownStructure)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksFct_SegmentUnknownStructure;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksFct_ReadDataAndInfoMismatch)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksFct_ReadDataAndInfoMismatch;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksFct_FctInfoAndFctDataMismatch)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksFct_FctInfoAndFctDataMismatch;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksFct_HashWrong)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksFct_HashWrong;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksFct_HashMissing)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksFct_HashMissing;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksFct_NotInterpretableData)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksFct_NotInterpretableData;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksFct_CrcFail)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksFct_CrcFail;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksFct_UnknownFunction)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksFct_UnknownFunction;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksFct_SegmentUndercharged)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksFct_SegmentUnderchargedToWriteData;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksFct_UnknownFail)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksFct_UnknownFail;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksTrb_DataNullOrSimilar)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksTrb_DataNullOrSimilar;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksTrb_SegmentUnknownStructure)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksTrb_SegmentUnknownStructure;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksTrb_ReadDataAndInfoMismatch)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksTrb_ReadDataAndInfoMismatch;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksTrb_TrbPointerAndInfoMismatch)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksTrb_TrbPointerAndInfoMismatch;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksTrb_EventAndInfoMismatch)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksTrb_EventAndInfoMismatch;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_OksTrb_SegmentUndercharged)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_OksTrb_SegmentUnderchargedToWriteData;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_Tgl_DataNullOrSimilar)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_Tgl_DataNullOrSimilar;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_Tgl_SegmentUnknownStructure)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_Tgl_SegmentUnknownStructure;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_Tgl_ReadDataAndInfoMismatch)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_Tgl_ReadDataAndInfoMismatch;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_Tgl_LockerNbAndInfoMismatch)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_Tgl_LockerNbAndInfoMismatch;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_Tgl_MaintenanceAndInfoMismatch)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_Tgl_MaintenanceAndInfoMismatch;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_Tgl_AuxiliaryFctAndInfoMismatch)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_Tgl_AuxiliaryFctAndInfoMismatch;
            }
            else if (SegDataFail.CurrentFail == SegDataFail.SegmentData_Tgl_SegmentUndercharged)
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_Tgl_SegmentUnderchargedToWriteData;
            }
            else
            {
                SegMgrFail.CurrentFail = SegMgrFail.SegmentManager_DataFail_Unmapped_DataFail;
            }

            // die Komentare aus der Data-Zuordnung weitergeben
            if (SegDataFail.CurrentFail != SegDataFail.SegmentData_NoFail)
            {
                // The data-layer comment is carried over only when there is a data fail. With no
                // fail, the manager fail keeps its own comment and the sequence goes on.
                SegMgrFail.CurrentFail.RedefineComment = SegDataFail.CurrentFail.Comment;
                this.SetLocalBehavior();
            }
        }


        /// <summary>
        /// Only the lost-medium failure gets the retry path (RestartSequence); every other failure
        /// leads to CancelCommunication.
        /// </summary>
        protected void SetLocalBehavior()
        {
            // Ganz häufig gibt's Probleme mit der Antennenverbindung; da kann es Sinn machen, das Kommando zu powern
            if (SegMgrFail.CurrentFail == SegMgrFail.SegmentManager_CommandFail_Commen_TxpLostFail)
            {
                localFailBehavior = LocalFailBehavior.RestartSequence;
            }
            else
            {
                localFailBehavior = LocalFailBehavior.CancelCommunication;
            }

        }
        #endregion

    }


}
