/*
 * Manages one OKS function segment by pairing a read frame, which parses the application data read
 * from the medium, with a write frame, which collects the functions to be written back, and turns
 * them into one address, length and byte request. Reading goes through DataFromRead_AppInfo, which
 * checks the two info bytes and sizes the application memory, and then DataFromRead_AppData.
 * Writing depends on the job set with SetJob: the first access to an AppMem_ property runs
 * PrepareWriteData, which copies read functions into the write frame as the job requires, then
 * builds and caches the bytes, address and length, plus a four-byte hash for the data-writing
 * jobs. The AVC from SetAvc, the medium UID and the SPC bytes feed IsAvcCorrect and IsSpcCorrect
 * against what was read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct;

namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment
{
    /// <summary>
    /// Both frames receive this instance in the constructor, so they and this class work on the
    /// same appInfo and crypt fields, which are internal for that reason.
    /// </summary>
    public class OksFctFrame : SegmentBaseFrame
    {
        #region Constructor
        /// <summary>
        /// Passes the fixed SSC, search condition and info length to the base frame and starts in
        /// the ReadAppInfo job; until SetAvc and SetSecSysProtSpc are called, the hash and SPC
        /// checks use the initial AVC and SPC values set here.
        /// </summary>
        public OksFctFrame()
            : base(defaultSSC, defaultSEARCH_CONDITION, appInfoLength)
        {
            this.readFrame = new OksFctReadFrame(this);
            this.writeFrame = new OksFctWriteFrame(this);
            this.job = OksFctJob.OksFctSeg_ReadAppInfo;
            this.appInfo = new OksFctAppInfo();
            // Obtained through Crypt.GetInstance rather than constructed here; SetAvc later writes
            // the AVC bytes into its Parameter.
            this.crypt = Crypt.GetInstance();
            this.avc = new LegicPrimeUid(0, 0, 0, 0);
            this.spc = new byte[3];
        }
        #endregion

        #region Private fields . adaptive segment part
        /// <summary>
        /// Parses bytes handed over by DataFromRead_AppData and answers every Get and
        /// IsReadOksFctUsed call below.
        /// </summary>
        private OksFctReadFrame readFrame;
        /// <summary>
        /// Collects functions from the Set methods and from the rescue methods, and supplies the
        /// assembled application data for writing.
        /// </summary>
        private OksFctWriteFrame writeFrame;
        #endregion

        #region Private fields . fixed segment part
        /// <summary>
        /// Selects both the rescue step and the branch taken in PrepareWriteData; any job not
        /// listed there leaves dataData null.
        /// </summary>
        private OksFctJob job;
        /// <summary>
        /// Filled by DataFromRead_AppInfo; its version, data length and data address drive the
        /// length checks and the write layout.
        /// </summary>
        internal OksFctAppInfo appInfo;
        internal Crypt crypt;
        /// <summary>
        /// Overwritten in place by SetAvc through CopyFrom and used as input to CalculateHash.
        /// </summary>
        private LegicPrimeUid avc;
        /// <summary>
        /// The three bytes last accepted by SetSecSysProtSpc, which IsSpcCorrect compares against
        /// the read SPC.
        /// </summary>
        private byte[] spc;
        /// <summary>
        /// Relative to AppDataStartAddress; AppMem_AddressToWrite adds the two.
        /// </summary>
        private int dataAddress;
        private int dataLength;
        /// <summary>
        /// Null until PrepareWriteData succeeds; the three AppMem_ getters use its null state to
        /// decide whether to prepare.
        /// </summary>
        private byte[] dataData;
        /// <summary>
        /// Set to an empty array at the start of every preparation and replaced by a four-byte hash
        /// only in the data-writing branch.
        /// </summary>
        private byte[] tempHashData;
        #endregion

        #region Private constants
        /// <summary>
        /// This constant, the search condition and appInfoLength are only passed to the base
        /// constructor.
        /// </summary>
        private const byte defaultSSC = 6;
        private const int appInfoLength = 2;
        private static readonly byte[] defaultSEARCH_CONDITION = new byte[] { 0x65, 0x01 };
        #endregion

        #region meintenances at segment base frame
        /// <summary>
        /// Must be called before the first AppMem_ access, because the prepared bytes are cached in
        /// dataData and not rebuilt for a new job.
        /// </summary>
        public void SetJob(OksFctJob fctJob)
        {
            this.job = fctJob;
        }
        /// <summary>
        /// Read-only to callers; the setter is private, so SetJob is the way to change the job from
        /// outside.
        /// </summary>
        internal OksFctJob Job
        {
            get { return this.job; }
            private set { this.job = value; }
        }

        /// <summary>
        /// Returns the write frame's whole application data untrimmed, unlike AppMem_DataToWrite,
        /// which is cut to the used bytes.
        /// </summary>
        internal override byte[] AppDataToWrite
        {
            get
            {
                return this.writeFrame.GetAppData();
            }
        }

        /// <summary>
        /// DataFromRead_AppInfo also calls this itself before it parses new info bytes.
        /// </summary>
        internal override void ResetReadFrame()
        {
            this.readFrame.ResetReadFrame();
        }

        internal override void ResetWriteFrame()
        {
            this.writeFrame.ResetWriteFrame();
        }

        #endregion

        #region member - get -  set  -  read . AppInfo
        /// <summary>
        /// Validates the two info bytes and derives ApplicationMemoryLength; failures set
        /// SegDataFail.CurrentFail and return normally, without throwing.
        /// </summary>
        internal override void DataFromRead_AppInfo(byte[] dataAr)
        {
            // Reset happens before validation, so functions parsed from an earlier read are gone
            // even when this call then fails.
            this.readFrame.ResetReadFrame();
            if (null != dataAr)
            {
                // Only the first two bytes are read; longer arrays are accepted and the extra
                // bytes are ignored.
                if (dataAr.Length >= this.AppInfoLength)
                {
                    this.appInfo.SetAppInfo(dataAr[0], dataAr[1]);
                    // Only application memory version 1 is handled; any other version records
                    // UnknownStructure and leaves the lengths unchanged.
                    if (1 == this.appInfo.AppMemVersion)
                    {
                        // With a nonzero offset the length comes from the info bytes: an
                        // AppData_LengthAppData of 20 gives 2 + 20 = 22.
                        if (0 != this.OffsetToAppMemory)
                        {
                            this.ApplicationMemoryLength = this.AppInfoLength + this.appInfo.AppData_LengthAppData;
                        }
                        else
                        {
                            // With a zero offset the length is derived from the segment itself: a
                            // segment length of 30 and a two-byte search string give 30 - 2 - 0 =
                            // 28.
                            this.ApplicationMemoryLength = this.SegmentLengthFromSscOn - this.SearchString.Length - this.OffsetToAppMemory;
                            // Writes the derived data length back into appInfo so
                            // AppData_LengthAppData, which PrepareWriteData reads, matches the
                            // segment.
                            this.appInfo.SetAppInfoAdditional_LengthAppData = this.ApplicationDataLength;
                        }
                    }
                    else
                    {
                        // Errors are reported through the static SegDataFail.CurrentFail, so
                        // callers must check it after this method returns.
                        SegDataFail.CurrentFail = SegDataFail.SegmentData_OksFct_SegmentUnknownStructure;
                    }
                }
                else
                {
                    SegDataFail.CurrentFail = SegDataFail.SegmentData_OksFct_ReadDataAndInfoMismatch;
                }
            }
            else
            {
                SegDataFail.CurrentFail = SegDataFail.SegmentData_OksFct_DataNullOrSimilar;
            }
        }
        #endregion

        #region member - get -  set  -  read . AppData
        /// <summary>
        /// Every Get method, the rescue methods and the hash checks read from what is handed over
        /// here.
        /// </summary>
        internal override void DataFromRead_AppData(byte[] dataAr)
        {
            this.readFrame.SetApplicationData(dataAr);
        }
        #endregion

        #region member - get -  set  -  write . AppData
        /// <summary>
        /// Prepares lazily on first access; the other two AppMem_ getters share the same cached
        /// result.
        /// </summary>
        internal override byte[] AppMem_DataToWrite
        {
            get
            {
                if (null == this.dataData)
                    PrepareWriteData();
                return this.dataData;
            }
        }

        /// <summary>
        /// Adds the segment's application data start to the relative address; a relative 8 with a
        /// start of 10 gives 18.
        /// </summary>
        internal override int AppMem_AddressToWrite
        {
            get
            {
                if (null == this.dataData)
                    PrepareWriteData();
                return (this.dataAddress + this.AppDataStartAddress);
            }
        }

        /// <summary>
        /// Can be 0 when PrepareWriteData reported SegmentUndercharged.
        /// </summary>
        internal override int AppMem_LengthToWrite
        {
            get
            {
                if (null == this.dataData)
                    PrepareWriteData();
                return this.dataLength;
            }
        }

        /// <summary>
        /// Builds dataData, dataAddress and dataLength for the current job; jobs not matched by any
        /// branch leave all three untouched.
        /// </summary>
        private void PrepareWriteData()
        {
            // Must come before the write frame's data is copied, because it moves functions from
            // the read frame into the write frame.
            this.RescueReadDataBeforeWrite();
            // Cleared first so HashData is non-empty only when the data-writing branch below
            // completes.
            this.tempHashData = new byte[0];
            if (OksFctJob.OksFctSeg_AddNewFctTo == this.Job
                || OksFctJob.OksFctSeg_RemoveFct == this.Job
                || OksFctJob.OksFctSeg_SaveTwinTimeAndPin == this.Job
                || OksFctJob.OksFctSeg_SaveUserDefFields == this.Job
                || OksFctJob.OksFctSeg_WriteAppData == this.Job)
            {
                this.dataLength = this.appInfo.AppData_LengthAppData;
                this.dataAddress = this.appInfo.AppData_AddressAppData;
                // The used bytes must fit the application data: with a length of 40, 20 used bytes
                // pass and 41 fail.
                if (this.writeFrame.GetNumberOfUsedBytes() <= this.dataLength)
                {
                    // The buffer has the full data length, so bytes past the write frame's data
                    // stay zero until the trim below.
                    this.dataData = new byte[this.dataLength];
                    this.writeFrame.GetAppData().CopyTo(this.dataData,0);
                    // Cuts the buffer to the used bytes plus four: 20 used bytes in a 40-byte
                    // buffer leave 24.
                    MinimizeWriteDataAr(this.writeFrame.GetNumberOfUsedBytes());
                    // The hash is computed from the medium UID and the AVC, not from the bytes
                    // being written.
                    this.PrepareHash();
                }
                else
                {
                    // dataData stays null here, so the next AppMem_ access runs PrepareWriteData
                    // again.
                    SegDataFail.CurrentFail = SegDataFail.SegmentData_OksFct_SegmentUndercharged;
                    this.dataLength = 0;
                }
            }
            else if (OksFctJob.OksFctSeg_ResetAppData == this.Job)
            {
                // Writes a zero-filled buffer over the whole application data; the write frame's
                // content is not used for this job.
                this.dataLength = this.appInfo.AppData_LengthAppData;
                this.dataAddress = appInfo.AppData_AddressAppData;
                this.dataData = new byte[dataLength];
            }
            else if (OksFctJob.OksFctSeg_WriteSecSysProt == this.Job)
            {
                // The write frame's full application data is copied first, and the bytes to write
                // are then picked from it.
                byte[] dataAr = new byte[this.appInfo.AppData_LengthAppData];
                this.writeFrame.GetAppData().CopyTo(dataAr,0);
                // If the read segment already holds the function, only the four bytes at offset 8
                // are rewritten, at the same offset in the segment.
                if (this.readFrame.IsOksFctUsed(OksFctType.SECURITY_SYS_PROT))
                {
                    this.dataLength = 4;
                    this.dataData = new byte[this.dataLength];
                    for (int i = 0; i < this.dataData.Length; i++)
                    {
                        this.dataData[i] = dataAr[i + 8];
                    }
                    this.dataAddress = this.appInfo.AppData_AddressAppData + 8;
                }
                else
                {
                    // Otherwise the whole fixed-length function is written from the start of the
                    // application data.
                    this.dataLength = this.GetFixLengthOfSecuritySystemProtection();
                    this.dataData = new byte[this.dataLength];
                    for (int i = 0; i < this.dataData.Length; i++)
                    {
                        this.dataData[i] = dataAr[i];
                    }
                    this.dataAddress = this.appInfo.AppData_AddressAppData;
                }
            }
        }
        private void PrepareHash()
        {
            // Stored for HashData, which is exposed together with HashAddress and HashLength.
            this.tempHashData = this.CalculateHash();
        }
        #endregion

        #region member - get -  set  -  write . seedData
        internal byte[] HashData
        {
            // Empty until a data-writing job has been prepared.
            get { return this.tempHashData; }
        }
        internal int HashAddress
        {
            // Absolute address of the hash: the application data start plus the hash offset
            // defined by FctSecSysProt.
            get
            {
                int offset = OksFct.FctSecSysProt.GetFunctionOffsetToHash();
                return this.AppDataStartAddress + offset;
            }
        }
        internal int HashLength
        {
            get { return OksFct.FctSecSysProt.GetHashLength(); }
        }
        internal bool IsSecSysProtFctAlreadyOnSegment()
        {
            // Tests the read frame only, so it reflects the medium as read, not the pending write.
            return this.readFrame.IsOksFctUsed(OksFctType.SECURITY_SYS_PROT);
        }
        #endregion

        /// <summary>
        /// Copies the values into the existing avc object, so later changes to the caller's uid are
        /// not seen here.
        /// </summary>
        public void SetAvc(LegicPrimeUid uid)
        {
            this.avc.CopyFrom(uid);
            // Keeps the shared Crypt parameter equal to the AVC that CalculateHash uses.
            this.crypt.Parameter = this.avc.GetUidAsArray();
        }

        /// <summary>
        /// This function receive the segment organisation from the wrapper.
        /// Important : This function will work just and only after reading the AppInfo
        /// </summary>
        /// <returns>number of the used segment oraganisartion type</returns>
        public int GetAppInfo_SegmentOrganisation()
        {
            // DataFromRead_AppInfo accepts only 1 here; before any info is read, this returns
            // whatever appInfo holds at construction.
            return this.appInfo.AppMemVersion;
        }

        /// <summary>
        /// This function receive the application memory data structure from the wrapper.
        /// Important : This function will work just and only after reading the AppInfo
        /// </summary>
        /// <returns>number of the used application memory data structure type</returns>
        public int GetAppInfo_ApplicationMemoryStructure()
        {
            // Taken from the same two info bytes as AppMemVersion.
            return this.appInfo.AppMemStruct;
        }

        /// <summary>
        /// Internal counterpart of the public read getters; IsSpcCorrect and the rescue methods use
        /// the same read-frame call.
        /// </summary>
        internal void GetSecSysProtSpc(ref byte[] spcValue)
        {
            this.readFrame.GetSecSysProtSpc(ref spcValue);
        }
        /// <summary>
        /// This getter and those following up to GetParPinDef pass their ref arguments straight to
        /// the read frame, so they return what the last DataFromRead_AppData supplied.
        /// </summary>
        public void GetSecTwinTime(ref System.DateTime start, ref System.DateTime stop)
        {
            this.readFrame.GetSecTwinTime(ref start, ref stop);
        }
        public void GetSecMaintenance(ref bool opener, ref bool closer)
        {
            this.readFrame.GetSecMaintenance(ref opener, ref closer);
        }
        public void GetSecMaintenance(ref byte maintenanceByte)
        {
            this.readFrame.GetSecMaintenance(ref maintenanceByte);
        }

        public void GetMutReplace(ref System.DateTime validDate, ref LegicPrimeUid replaceUid)
        {
            this.readFrame.GetMutReplace(ref validDate, ref replaceUid);
        }
        public void GetMutDelete(ref System.DateTime validDate, ref LegicPrimeUid[] mediumDelList)
        {
            this.readFrame.GetMutDelete(ref validDate, ref mediumDelList);
        }
        public void GetMutInsert(ref System.DateTime validDate, ref LegicPrimeUid mediumReferenz, ref LegicPrimeUid[] mediumInsList)
        {
            this.readFrame.GetMutInsert(ref validDate, ref mediumReferenz, ref mediumInsList);
        }
        /// <summary>
        /// Reads the blacklist variant that carries an actuator list; SetMutBlackVisitor writes the
        /// same variant.
        /// </summary>
        public void GetMutBlackActL(ref System.DateTime validDate, ref BlackListMedium[] mediumBlackList, ref LegicPrimeUid[] actuatorList)
        {
            this.readFrame.GetMutBlackActL(ref validDate, ref mediumBlackList, ref actuatorList);
        }
        /// <summary>
        /// Reads the blacklist variant that carries a reference list; SetMutBlackVirtual writes the
        /// same variant.
        /// </summary>
        public void GetMutBlackMRef(ref System.DateTime validDate, ref BlackListMedium[] mediumBlackList, ref LegicPrimeUid[] referenzList)
        {
            this.readFrame.GetMutBlackMRef(ref validDate, ref mediumBlackList, ref referenzList);
        }
        public void GetAuthVirtual(ref System.DateTime start, ref System.DateTime stop, ref LegicPrimeUid[] referenzList)
        {
            this.readFrame.GetAuthVirtual(ref start, ref stop, ref referenzList);
        }
        public void GetAuthVisitor(ref System.DateTime start, ref System.DateTime stop, ref LegicPrimeUid[] actuatorList)
        {
            this.readFrame.GetAuthVisitor(ref start, ref stop, ref actuatorList);
        }

        public void GetParTwinDure(ref System.TimeSpan dureIn5Min)
        {
            this.readFrame.GetParTwinDure(ref dureIn5Min);
        }
        public void GetParPinDef(ref byte[] bytePin)
        {
            this.readFrame.GetParPinDef(ref bytePin);
        }

        /// <summary>
        /// Answers for the data as read; the write frame keeps its own record of used functions.
        /// </summary>
        public bool IsReadOksFctUsed(OksFctType oksFctType)
        {
            return this.readFrame.IsOksFctUsed(oksFctType);
        }
        /// <summary>
        /// Counts bytes in the read frame; the overload below limits the count to one function
        /// type.
        /// </summary>
        public long GetNumberOfUsedBytesReadFrame()
        {
            return this.readFrame.GetNumberOfUsedBytes();
        }
        public long GetNumberOfUsedBytesReadFrame(OksFctType oksFctType)
        {
            return this.readFrame.GetNumberOfUsedBytes(oksFctType);
        }

        /// <summary>
        /// Keeps the SPC for IsSpcCorrect and forwards it to the write frame for the next write.
        /// </summary>
        public void SetSecSysProtSpc(byte[] spcValue)
        {
            // Debug.Assert only acts in debug builds and asks for exactly three bytes; release
            // builds take the checks below.
            Debug.Assert(null != spcValue && spcValue.Length == 3);
            if (null != spcValue)
            {
                // Arrays of three or more bytes replace the first three SPC bytes; a null or
                // shorter array leaves the kept SPC as it was.
                if(3 <= spcValue.Length)
                {
                    for (int i = 0; i < this.spc.Length; i++)
                    {
                        this.spc[i] = spcValue[i];
                    }
                }
            }
            // Forwarded in every case, null or short arrays included.
            this.writeFrame.SetSecSysProtSpc(spcValue);
        }
        /// <summary>
        /// This setter and those following up to SetParPinDef only fill the write frame; nothing
        /// reaches the medium until the AppMem_ properties are read.
        /// </summary>
        public void SetSecTwinTime(System.DateTime start, System.DateTime stop)
        {
            this.writeFrame.SetSecTwinTime(start, stop);
        }
        public void SetSecMaintenance(bool opener, bool closer)
        {
            this.writeFrame.SetSecMaintenance(opener, closer);
        }
        public void SetSecMaintenance(byte maintenanceByte)
        {
            this.writeFrame.SetSecMaintenance(maintenanceByte);
        }

        public void SetMutReplace(System.DateTime validDate, LegicPrimeUid replaceUid)
        {
            this.writeFrame.SetMutReplace(validDate, replaceUid);
        }
        public void SetMutDelete(System.DateTime validDate, LegicPrimeUid[] mediumDelList)
        {
            this.writeFrame.SetMutDelete(validDate, mediumDelList);
        }
        public void SetMutInsert(System.DateTime validDate, LegicPrimeUid mediumReferenz, LegicPrimeUid[] mediumInsList)
        {
            this.writeFrame.SetMutInsert(validDate, mediumReferenz, mediumInsList);
        }
        /// <summary>
        /// The visitor blacklist maps to the write frame's ActL variant, the same pairing
        /// AddNewFunction uses for MUTATION_BLACK_VISITOR.
        /// </summary>
        public void SetMutBlackVisitor(System.DateTime validDate, BlackListMedium[] mediumBlackList, LegicPrimeUid[] actuatorList)
        {
            this.writeFrame.SetMutBlackActL(validDate, mediumBlackList, actuatorList);
        }
        /// <summary>
        /// The virtual blacklist maps to the MRef variant, matching MUTATION_BLACK_VIRTUAL in the
        /// rescue methods.
        /// </summary>
        public void SetMutBlackVirtual(System.DateTime validDate, BlackListMedium[] mediumBlackList, LegicPrimeUid[] mediumReferenz)
        {
            this.writeFrame.SetMutBlackMRef(validDate, mediumBlackList, mediumReferenz);
        }
        public void SetAuthVirtual(System.DateTime start, System.DateTime stop, LegicPrimeUid[] referenzList)
        {
            this.writeFrame.SetAuthVirtual(start, stop, referenzList);
        }
        public void SetAuthVisitor(System.DateTime start, System.DateTime stop, LegicPrimeUid[] actuatorList)
        {
            this.writeFrame.SetAuthVisitor(start, stop, actuatorList);
        }

        public void SetParTwinDure(System.TimeSpan dureIn5Min)
        {
            this.writeFrame.SetParTwinDure(dureIn5Min);
        }
        public void SetParPinDef(byte[] bytePin)
        {
            this.writeFrame.SetParPinDef(bytePin);
        }

        /// <summary>
        /// Marks a function for the RemoveFct job; DeleteOksFunction copies over every read
        /// function that is not marked.
        /// </summary>
        public void SetOksFctToDelete(OksFctType oksFct)
        {
            this.writeFrame.SetOksFctToDelete(oksFct);
        }

        /// <summary>
        /// Counts the pending write data; PrepareWriteData compares this count against the
        /// application data length.
        /// </summary>
        public long GetNumberOfUsedBytesWriteFrame()
        {
            return this.writeFrame.GetNumberOfUsedBytes();
        }
        public long GetNumberOfUsedBytesWriteFrame(OksFctType oksFctType)
        {
            return this.writeFrame.GetNumberOfUsedBytes(oksFctType);
        }

        /// <summary>
        /// Recomputes the hash from the current medium UID and AVC and compares it with the hash
        /// stored in the read security function.
        /// </summary>
        internal bool IsAvcCorrect()
        {
            if (this.readFrame.IsOksFctUsed(OksFctType.SECURITY_SYS_PROT))
            {
                // Four bytes, matching the two two-byte parts returned by CalculateHash.
                byte[] hashReadAr = new byte[4];
                this.readFrame.GetSecSysProtHash(ref hashReadAr);
                byte[] tagAr = this.CalculateHash();
                bool isCorrect = true;
                // The loop compares all four bytes and does not stop at the first mismatch.
                for (int i = 0; i < hashReadAr.Length; i++)
                {
                    if (hashReadAr[i] != tagAr[i])
                        isCorrect = false;
                }
                return isCorrect;
            }
            else
                return false;
        }

        /// <summary>
        /// Checks the read frame's own validity test of the stored hash, without recomputing it
        /// from the AVC.
        /// </summary>
        internal bool IsHashValid()
        {
            if (this.readFrame.IsOksFctUsed(OksFctType.SECURITY_SYS_PROT))
            {
                return this.readFrame.IsSecSysProtHashValid();
            }
            else
                return false;
        }

        /// <summary>
        /// Compares the SPC read from the segment with the three bytes kept by SetSecSysProtSpc.
        /// </summary>
        internal bool IsSpcCorrect()
        {
            if (this.readFrame.IsOksFctUsed(OksFctType.SECURITY_SYS_PROT))
            {
                byte[] spcReadAr = new byte[3];
                this.readFrame.GetSecSysProtSpc(ref spcReadAr);
                bool isCorrect = true;
                for (int i = 0; i < spcReadAr.Length; i++)
                {
                    // If SetSecSysProtSpc was never called, the comparison uses the SPC bytes set
                    // in the constructor.
                    if (this.spc[i] != spcReadAr[i])
                        isCorrect = false;
                }
                return isCorrect;
            }
            else
                return false;
        }
        #region Rescue Read Data Before Write
        /// <summary>
        /// Only these four jobs move read functions into the write frame; the other jobs leave the
        /// write frame as the caller filled it.
        /// </summary>
        private void RescueReadDataBeforeWrite()
        {
            if (this.job==OksFctJob.OksFctSeg_AddNewFctTo)
                this.AddNewFunction();
            else if (this.job==OksFctJob.OksFctSeg_RemoveFct)
                this.DeleteOksFunction();
            else if (this.job==OksFctJob.OksFctSeg_SaveTwinTimeAndPin)
                this.SaveTwinTimeAndPin();
            else if (this.job==OksFctJob.OksFctSeg_SaveUserDefFields)
                this.SaveUserDefinedField();
        }
        /// <summary>
        /// Keeps every function already on the segment that the caller has not set again, so adding
        /// a function does not drop the others when the whole data is rewritten.
        /// </summary>
        private void AddNewFunction()
        {
            // The locals are placeholders passed by ref to the read frame and are reused across
            // the blocks below.
            System.DateTime start = new DateTime(0);
            System.DateTime stop = new DateTime(0);
            System.DateTime validDate = new DateTime(0);
            System.TimeSpan dure5Min = new TimeSpan(0);
            byte[] spcAr = new byte[0];
            byte maintenanceByte = 0;
            LegicPrimeUid uid = new LegicPrimeUid();
            LegicPrimeUid[] refList = new LegicPrimeUid[0];
            LegicPrimeUid[] actList = new LegicPrimeUid[0];
            LegicPrimeUid[] insList = new LegicPrimeUid[0];
            BlackListMedium[] blackML = new BlackListMedium[0];
            // System Protection
            if (!this.writeFrame.IsOksFctUsed(OksFctType.SECURITY_SYS_PROT)
                && this.readFrame.IsOksFctUsed(OksFctType.SECURITY_SYS_PROT))
            {
                // A function set in the write frame wins; the read value is copied only when the
                // write frame lacks that function.
                this.readFrame.GetSecSysProtSpc(ref spcAr);
                this.writeFrame.SetSecSysProtSpc(spcAr);
            }
            // Twin Time
            if (!this.writeFrame.IsOksFctUsed(OksFctType.SECURITY_TWIN_TIME)
                && this.readFrame.IsOksFctUsed(OksFctType.SECURITY_TWIN_TIME))
            {
                this.readFrame.GetSecTwinTime(ref start, ref stop);
                this.writeFrame.SetSecTwinTime(start, stop);
            }
            // Maintenance
            if (!this.writeFrame.IsOksFctUsed(OksFctType.SECURITY_MAINTENANCE)
                && this.readFrame.IsOksFctUsed(OksFctType.SECURITY_MAINTENANCE))
            {
                this.readFrame.GetSecMaintenance(ref maintenanceByte);
                this.writeFrame.SetSecMaintenance(maintenanceByte);
            }
            // MutationReplace
            if (!this.writeFrame.IsOksFctUsed(OksFctType.MUTATION_REPLACE)
                && this.readFrame.IsOksFctUsed(OksFctType.MUTATION_REPLACE))
            {
                this.readFrame.GetMutReplace(ref validDate, ref uid);
                this.writeFrame.SetMutReplace(validDate, uid);
            }
            // MutationDelete
            if (!this.writeFrame.IsOksFctUsed(OksFctType.MUTATION_DELETE)
                && this.readFrame.IsOksFctUsed(OksFctType.MUTATION_DELETE))
            {
                this.readFrame.GetMutDelete(ref validDate, ref refList);
                this.writeFrame.SetMutDelete(validDate, refList);
            }
            // MutationInsert
            if (!this.writeFrame.IsOksFctUsed(OksFctType.MUTATION_INSERT)
                && this.readFrame.IsOksFctUsed(OksFctType.MUTATION_INSERT))
            {
                this.readFrame.GetMutInsert(ref validDate, ref uid, ref insList);
                this.writeFrame.SetMutInsert(validDate, uid, insList);
            }
            // MutationBlacklistActuators
            if (!this.writeFrame.IsOksFctUsed(OksFctType.MUTATION_BLACK_VISITOR)
                && this.readFrame.IsOksFctUsed(OksFctType.MUTATION_BLACK_VISITOR))
            {
                this.readFrame.GetMutBlackActL(ref validDate, ref blackML, ref actList);
                this.writeFrame.SetMutBlackActL(validDate, blackML, actList);
            }
            // MutationBlacklistRefences
            if (!this.writeFrame.IsOksFctUsed(OksFctType.MUTATION_BLACK_VIRTUAL)
                && this.readFrame.IsOksFctUsed(OksFctType.MUTATION_BLACK_VIRTUAL))
            {
                this.readFrame.GetMutBlackMRef(ref validDate, ref blackML, ref refList);
                this.writeFrame.SetMutBlackMRef(validDate, blackML, refList);
            }
            // AuthorisationVirtual
            if (!this.writeFrame.IsOksFctUsed(OksFctType.AUTH_VIRTUAL)
                && this.readFrame.IsOksFctUsed(OksFctType.AUTH_VIRTUAL))
            {
                // insList is reused here as the reference list for the virtual authorisation.
                this.readFrame.GetAuthVirtual(ref start, ref stop, ref insList);
                this.writeFrame.SetAuthVirtual(start, stop, insList);
            }
            // AuthorisationVisitor
            if (!this.writeFrame.IsOksFctUsed(OksFctType.AUTH_VISITOR)
                && this.readFrame.IsOksFctUsed(OksFctType.AUTH_VISITOR))
            {
                this.readFrame.GetAuthVisitor(ref start, ref stop, ref actList);
                this.writeFrame.SetAuthVisitor(start, stop, actList);
            }
            // ParameterTwinTimeDure
            if (!this.writeFrame.IsOksFctUsed(OksFctType.PARAM_TWIN_DURE)
                && this.readFrame.IsOksFctUsed(OksFctType.PARAM_TWIN_DURE))
            {
                this.readFrame.GetParTwinDure(ref dure5Min);
                this.writeFrame.SetParTwinDure(dure5Min);
            }
            // ParameterPinDefintion
            if (!this.writeFrame.IsOksFctUsed(OksFctType.PARAM_PIN_DEF)
                && this.readFrame.IsOksFctUsed(OksFctType.PARAM_PIN_DEF))
            {
                // spcAr is reused to carry the PIN bytes.
                this.readFrame.GetParPinDef(ref spcAr);
                this.writeFrame.SetParPinDef(spcAr);
            }
        }
        /// <summary>
        /// Unlike AddNewFunction, this copies only functions present in both frames, so read values
        /// overwrite what the caller set for those functions.
        /// </summary>
        private void SaveUserDefinedField()
        {
            System.DateTime start = new DateTime(0);
            System.DateTime stop = new DateTime(0);

            System.DateTime validDate = new DateTime(0);
            byte[] spcAr = new byte[0];
            LegicPrimeUid[] actList = new LegicPrimeUid[0];
            LegicPrimeUid[] refList = new LegicPrimeUid[0];

            // System Protection
            if (this.writeFrame.IsOksFctUsed(OksFctType.SECURITY_SYS_PROT)
                && this.readFrame.IsOksFctUsed(OksFctType.SECURITY_SYS_PROT))
            {
                this.readFrame.GetSecSysProtSpc(ref spcAr);
                this.writeFrame.SetSecSysProtSpc(spcAr);
            }
            // Twin Time
            if (this.writeFrame.IsOksFctUsed(OksFctType.SECURITY_TWIN_TIME)
                && this.readFrame.IsOksFctUsed(OksFctType.SECURITY_TWIN_TIME))
            {
                this.readFrame.GetSecTwinTime(ref start, ref stop);
                this.writeFrame.SetSecTwinTime(start, stop);
            }
            // AuthorisationVirtual
            if (this.writeFrame.IsOksFctUsed(OksFctType.AUTH_VIRTUAL)
                && this.readFrame.IsOksFctUsed(OksFctType.AUTH_VIRTUAL))
            {
                this.readFrame.GetAuthVirtual(ref start, ref stop, ref refList);
                // Only start and stop are handed over here; the reference list just read is not
                // passed on.
                this.writeFrame.SetAuthVirtual(start, stop);
            }
            // AuthorisationVisitor
            if (this.writeFrame.IsOksFctUsed(OksFctType.AUTH_VISITOR)
                && this.readFrame.IsOksFctUsed(OksFctType.AUTH_VISITOR))
            {
                this.readFrame.GetAuthVisitor(ref start, ref stop, ref actList);
                // Likewise only the times are passed; the actuator list read into actList is not
                // used.
                this.writeFrame.SetAuthVisitor(start, stop);
            }
            // ParameterPinDefintion
            if (this.writeFrame.IsOksFctUsed(OksFctType.PARAM_PIN_DEF)
                && this.readFrame.IsOksFctUsed(OksFctType.PARAM_PIN_DEF))
            {
                this.readFrame.GetParPinDef(ref spcAr);
                this.writeFrame.SetParPinDef(spcAr);
            }
        }
        /// <summary>
        /// Copies every read function that is not marked through SetOksFctToDelete, so the
        /// rewritten data holds all remaining functions.
        /// </summary>
        private void DeleteOksFunction()
        {
            System.DateTime start = new DateTime(0);
            System.DateTime stop = new DateTime(0);
            System.DateTime validDate = new DateTime(0);
            System.TimeSpan dure5Min = new TimeSpan(0);
            byte[] spcAr = new byte[0];
            byte maintenanceByte = 0;
            LegicPrimeUid uid = new LegicPrimeUid();
            LegicPrimeUid[] refList = new LegicPrimeUid[0];
            LegicPrimeUid[] actList = new LegicPrimeUid[0];
            LegicPrimeUid[] insList = new LegicPrimeUid[0];
            BlackListMedium[] blackML = new BlackListMedium[0];
            // System Protection
            if (!this.writeFrame.IsOksFctToDelete(OksFctType.SECURITY_SYS_PROT)
                && this.readFrame.IsOksFctUsed(OksFctType.SECURITY_SYS_PROT))
            {
                this.readFrame.GetSecSysProtSpc(ref spcAr);
                this.writeFrame.SetSecSysProtSpc(spcAr);
            }
            // Twin Time
            if (!this.writeFrame.IsOksFctToDelete(OksFctType.SECURITY_TWIN_TIME)
                && this.readFrame.IsOksFctUsed(OksFctType.SECURITY_TWIN_TIME))
            {
                this.readFrame.GetSecTwinTime(ref start, ref stop);
                this.writeFrame.SetSecTwinTime(start, stop);
            }
            // Maintenance
            if (!this.writeFrame.IsOksFctToDelete(OksFctType.SECURITY_MAINTENANCE)
                && this.readFrame.IsOksFctUsed(OksFctType.SECURITY_MAINTENANCE))
            {
                this.readFrame.GetSecMaintenance(ref maintenanceByte);
                this.writeFrame.SetSecMaintenance(maintenanceByte);
            }
            // MutationReplace
            if (!this.writeFrame.IsOksFctToDelete(OksFctType.MUTATION_REPLACE)
                && this.readFrame.IsOksFctUsed(OksFctType.MUTATION_REPLACE))
            {
                this.readFrame.GetMutReplace(ref validDate, ref uid);
                this.writeFrame.SetMutReplace(validDate, uid);
            }
            // MutationDelete
            if (!this.writeFrame.IsOksFctToDelete(OksFctType.MUTATION_DELETE)
                && this.readFrame.IsOksFctUsed(OksFctType.MUTATION_DELETE))
            {
                this.readFrame.GetMutDelete(ref validDate, ref refList);
                this.writeFrame.SetMutDelete(validDate, refList);
            }
            // MutationInsert
            if (!this.writeFrame.IsOksFctToDelete(OksFctType.MUTATION_INSERT)
                && this.readFrame.IsOksFctUsed(OksFctType.MUTATION_INSERT))
            {
                this.readFrame.GetMutInsert(ref validDate, ref uid, ref insList);
                this.writeFrame.SetMutInsert(validDate, uid, insList);
            }
            // MutationBlacklistActuators
            if (!this.writeFrame.IsOksFctToDelete(OksFctType.MUTATION_BLACK_VISITOR)
                && this.readFrame.IsOksFctUsed(OksFctType.MUTATION_BLACK_VISITOR))
            {
                this.readFrame.GetMutBlackActL(ref validDate, ref blackML, ref actList);
                this.writeFrame.SetMutBlackActL(validDate, blackML, actList);
            }
            // MutationBlacklistRefences
            if (!this.writeFrame.IsOksFctToDelete(OksFctType.MUTATION_BLACK_VIRTUAL)
                && this.readFrame.IsOksFctUsed(OksFctType.MUTATION_BLACK_VIRTUAL))
            {
                this.readFrame.GetMutBlackMRef(ref validDate, ref blackML, ref refList);
                this.writeFrame.SetMutBlackMRef(validDate, blackML, refList);
            }
            // AuthorisationVirtual
            if (!this.writeFrame.IsOksFctToDelete(OksFctType.AUTH_VIRTUAL)
                && this.readFrame.IsOksFctUsed(OksFctType.AUTH_VIRTUAL))
            {
                this.readFrame.GetAuthVirtual(ref start, ref stop, ref insList);
                this.writeFrame.SetAuthVirtual(start, stop, insList);
            }
            // AuthorisationVisitor
            if (!this.writeFrame.IsOksFctToDelete(OksFctType.AUTH_VISITOR)
                && this.readFrame.IsOksFctUsed(OksFctType.AUTH_VISITOR))
            {
                this.readFrame.GetAuthVisitor(ref start, ref stop, ref actList);
                this.writeFrame.SetAuthVisitor(start, stop, actList);
            }
            // ParameterTwinTimeDure
            if (!this.writeFrame.IsOksFctToDelete(OksFctType.PARAM_TWIN_DURE)
                && this.readFrame.IsOksFctUsed(OksFctType.PARAM_TWIN_DURE))
            {
                this.readFrame.GetParTwinDure(ref dure5Min);
                this.writeFrame.SetParTwinDure(dure5Min);
            }
            // ParameterPinDefintion
            if (!this.writeFrame.IsOksFctToDelete(OksFctType.PARAM_PIN_DEF)
                && this.readFrame.IsOksFctUsed(OksFctType.PARAM_PIN_DEF))
            {
                this.readFrame.GetParPinDef(ref spcAr);
                this.writeFrame.SetParPinDef(spcAr);
            }
        }
        /// <summary>
        /// Copies the security protection, twin time and PIN definition from the read frame for
        /// functions present in both frames; all other functions are left as the caller set them.
        /// </summary>
        private void SaveTwinTimeAndPin()
        {
            System.DateTime start = new DateTime(0);
            System.DateTime stop = new DateTime(0);

            System.DateTime validDate = new DateTime(0);
            byte[] spcAr = new byte[0];

            // System Protection
            if (this.writeFrame.IsOksFctUsed(OksFctType.SECURITY_SYS_PROT)
                && this.readFrame.IsOksFctUsed(OksFctType.SECURITY_SYS_PROT))
            {
                this.readFrame.GetSecSysProtSpc(ref spcAr);
                this.writeFrame.SetSecSysProtSpc(spcAr);
            }
            // Twin Time
            if (this.writeFrame.IsOksFctUsed(OksFctType.SECURITY_TWIN_TIME)
                && this.readFrame.IsOksFctUsed(OksFctType.SECURITY_TWIN_TIME))
            {
                this.readFrame.GetSecTwinTime(ref start, ref stop);
                this.writeFrame.SetSecTwinTime(start, stop);
            }
            // ParameterPinDefintion
            if (this.writeFrame.IsOksFctUsed(OksFctType.PARAM_PIN_DEF)
                && this.readFrame.IsOksFctUsed(OksFctType.PARAM_PIN_DEF))
            {
                this.readFrame.GetParPinDef(ref spcAr);
                this.writeFrame.SetParPinDef(spcAr);
            }
        }
        #endregion

        #region helping functions around frame
        /// <summary>
        /// Only shrinks the buffer: with 38 used bytes in a 40-byte buffer the new length 42 is not
        /// smaller, so buffer and dataLength stay at 40.
        /// </summary>
        protected void MinimizeWriteDataAr(int numberOfUsedDataBytes)
        {
            int newLength = (numberOfUsedDataBytes + 4);
            if(newLength < this.dataData.Length)
            {
                byte[] tempAr = new byte[newLength];
                for (int i = 0; i < newLength; i++)
                    tempAr[i] = this.dataData[i];
                this.dataData = tempAr;
                // dataLength changes only together with the buffer, so the two stay equal.
                this.dataLength = newLength;
            }
        }

        #endregion

        #region helping functions . hash
        /// <summary>
        /// Folds the bytes into a 16-bit value with a multiplier that changes after each byte, and
        /// returns it low byte first.
        /// </summary>
        private byte[] GetSubHash(byte[] data)
        {
            // Fixed constants of the calculation; changing any of them changes every stored hash.
            UInt64 k = 31415;
            UInt64 k1 = 27183;
            UInt64 p = 0xFFFF;
            UInt16 subHash = 0;

            for (int i = 0; i < data.Length; i++)
            {
                // The product is taken in 64-bit arithmetic, and the modulo 0xFFFF keeps the
                // result at most 65534, so the cast to UInt16 keeps it whole.
                subHash = (UInt16)((k * subHash + data[i]) % p);
                // The next multiplier: starting from 31415, (31415 * 27183) % 65534 gives 45925
                // for the second byte.
                k = (UInt16)((k * k1) % (p - 1));

            }
            // A result of 0 is raised to 1; an empty input, which skips the loop, therefore
            // returns bytes 0x01, 0x00.
            if (0 == subHash)
            {
                subHash = 0x0001;
            }
            byte[] subHashAr = new byte[2];
            // Low byte first: a sub-hash of 0x1234 gives the array 0x34, 0x12.
            subHashAr[0] = (byte)(subHash & 0xff);
            subHashAr[1] = (byte)((subHash >> 8) & 0xff);
            return subHashAr;
        }
        /// <summary>
        /// Two passes of GetSubHash: the first over the medium UID and AVC, the second over the
        /// first result and the AVC, with both results joined into four bytes.
        /// </summary>
        private byte[] CalculateHash()
        {
            // Calculate SubHash
            int subHashDataLength = 2 + this.CurrentMedium.NumberOfBytes + this.avc.NumberOfBytes;
            // Two constant bytes lead the input of both passes.
            byte[] subHashData = new byte[subHashDataLength];
            subHashData[0] = 0x51;
            subHashData[1] = 0x84;
            this.CurrentMedium.GetUidAsArray().CopyTo(subHashData, 2);
            // Places the AVC at offset 6, directly after the two constant bytes and four medium
            // UID bytes.
            this.avc.GetUidAsArray().CopyTo(subHashData, 6);
            byte[] subHashAr = this.GetSubHash(subHashData);

            int hashDataLength = 2 + subHashAr.Length + this.avc.NumberOfBytes;
            byte[] hashData = new byte[hashDataLength];
            hashData[0] = 0x51;
            hashData[1] = 0x84;
            subHashAr.CopyTo(hashData, 2);
            // Offset 4 follows the two constant bytes and the two-byte sub-hash.
            this.avc.GetUidAsArray().CopyTo(hashData, 4);
            byte[] hashAr = this.GetSubHash(hashData);

            // calculate Hash
            byte[] ret = new byte[subHashAr.Length + hashAr.Length];
            // The sub-hash fills bytes 0 and 1 and the second hash bytes 2 and 3; IsAvcCorrect
            // compares these four bytes in this order.
            subHashAr.CopyTo(ret, 0);
            hashAr.CopyTo(ret, 2);
            return ret;
        }
        #endregion

        #region Get Fix length of OksFunctions.
        /// <summary>
        /// Each of these methods builds a fresh function object and returns its fixed length,
        /// independent of the segment's current content; PrepareWriteData uses this one for a first
        /// write of the security function.
        /// </summary>
        public int GetFixLengthOfSecuritySystemProtection()
        {
            FctSecSysProt fctSecSysProt = new FctSecSysProt();
            return fctSecSysProt.GetFunctionLength();
        }
        public int GetFixLengthOfSecurityTwinTime()
        {
            FctSecTwinTime fctSecTwinTime = new FctSecTwinTime();
            return fctSecTwinTime.GetFunctionLength();
        }
        public int GetFixLengthOfSecurityMaintenance()
        {
            FctSecToggleMaint fctSecToggleMaint = new FctSecToggleMaint();
            return fctSecToggleMaint.GetFunctionLength();
        }
        public int GetFixLengthOfParameterPinDefinition()
        {
            FctParPinDef fctParPinDef = new FctParPinDef();
            return fctParPinDef.GetFunctionLength();
        }
        public int GetFixLenghtOfParameterTwinTimeDuration()
        {
            FctParTwinDure fctParTwinDure = new FctParTwinDure();
            return fctParTwinDure.GetFunctionLength();
        }
        public int GetFixLengthOfMutationReplace()
        {
            FctMutReplace fctMutReplace = new FctMutReplace();
            return fctMutReplace.GetFunctionLength();
        }
        public int GetFixLengthOfMutationInsert()
        {
            FctMutInsert fctMutInsert = new FctMutInsert();
            return fctMutInsert.GetFunctionLength();
        }
        public int GetFixLengthOfMutationDelete()
        {
            FctMutDelete fctMutDelete = new FctMutDelete();
            return fctMutDelete.GetFunctionLength();
        }
        public int GetFixLengthOfMutationBlacklistVirtual()
        {
            FctMutBlackVirtual fctMutBlacklistVirtual = new FctMutBlackVirtual();
            return fctMutBlacklistVirtual.GetFunctionLength();
        }
        public int GetFixLengthOfMutationBlacklistVisitor()
        {
            FctMutBlackVisitor fctMutBlackVisitor = new FctMutBlackVisitor();
            return fctMutBlackVisitor.GetFunctionLength();
        }
        public int GetFixLengthOfAuthorizationVirtual()
        {
            FctAuthVirtual fctAuthVirtual = new FctAuthVirtual();
            return fctAuthVirtual.GetFunctionLength();
        }
        public int GetFixLengthOfAuthorizsationVisitor()
        {
            FctAuthVisitor fctAuthVisitor = new FctAuthVisitor();
            return fctAuthVisitor.GetFunctionLength();
        }
        #endregion
    }

}
