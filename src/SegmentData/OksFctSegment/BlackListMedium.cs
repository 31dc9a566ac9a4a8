using System;
namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment
{
    /// <summary>
    /// A UID together with its stop date; on the medium it takes 8 bytes, the UID followed by a
    /// four byte date.
    /// </summary>
    public class BlackListMedium : LegicPrimeUid
    {
        #region members/variables
        private DateTime datetime;
        #endregion members/variables

        #region attributes
        const int LENGTH_DATE = 4;
        private static int LengthDate { get { return LENGTH_DATE; } }
        /// <summary>
        /// Returns the numbers of bytes of a BlackListMedium object
        /// </summary>
        public static int LengthBlackListMedium { get { return LengthDate + LengthUid; } }
        /// <summary>
        /// Returns the numbers of bytes of a BlackListMedium object
        /// </summary>
        public override int NumberOfBytes { get { return LengthBlackListMedium; } }
        #endregion attributes

        #region constructor
        #region standard constructor
        public BlackListMedium()
            : base()
        {
            // The default stop date is the current local time, not a neutral value.
            this.datetime = DateTime.Now;
        }
        #endregion standard constructor

        #region constructor with initialization
        public BlackListMedium(LegicPrimeUid legId, DateTime stop)
            : base(legId)
        {
            this.datetime = stop;
        }
        #endregion
        #endregion constructor

        #region methods
        /// <summary>
        /// This method returns the elements of this BlackListMedium (LegicPrimeUid, DateTime)
        /// </summary>
        /// <param name="legId">LegicPrimeUid of the black listed medium</param>
        /// <param name="stop">DateTime when the black listed medium has to be stopped</param>
        public void GetBlackMember(ref LegicPrimeUid legId, ref DateTime stop)
        {
            legId.CopyFrom(this);
            stop = this.datetime;
        }
        /// <summary>
        /// This method sets the LegicPrimeUid and the DateTime of this BlackListMedium.
        /// </summary>
        /// <param name="legId">the legic prime id of the medium to be set in the black list</param>
        /// <param name="stop">the DateTime when the medium has to be stoped</param>
        public void SetBlackMember(LegicPrimeUid legId, DateTime stop)
        {
            CopyFrom(legId);
            this.datetime = stop;
        }
        /// <summary>
        /// This method returns the DateTime of this BlackListMedium
        /// </summary>
        /// <returns>the DateTime of this BlackListMedium</returns>
        public DateTime GetStopDate()
        {
            return this.datetime;
        }
        /// <summary>
        /// This method returns the LegicPrimeId of this BlackListMedium
        /// </summary>
        /// <returns>the LegicPrimeId of this BlackListMedium</returns>
        public LegicPrimeUid GetLegicPrimeId()
        {
            return new LegicPrimeUid(this);
        }
        /// <summary>
        /// This method returns a copy of this BlackListMedium
        /// </summary>
        /// <returns>a copy of this BlackListMedium</returns>
        public new BlackListMedium Copy()
        {
            // Copies both the UID and the date, so later changes to either object do not affect
            // the other.
            return new BlackListMedium(this, this.datetime);
        }
        #endregion methods
    }
}
