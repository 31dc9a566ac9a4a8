/*
 * Defines six traceback-segment jobs as static instances, each with an order value from 0 to 5, a
 * name and a comment. Collection lists them so that each job's array index equals its order value,
 * which GetJobToOrderValue relies on. Length must equal the number of entries placed in
 * Collection.
 */
using System;

namespace Symelor.Kem.KemSegment.SegmentData.OksTrbSegment
{
    public class OksTrbJob
    {
        /// <summary>
        /// Order Value definiert den Job.
        /// </summary>
        private int orderValue;
        private string jobName;
        private string jobComment;


        private OksTrbJob(int ordVal, string name, string comment)
        {
            orderValue = ordVal; jobName = name; jobComment = comment;
        }


        /// <summary>
        /// Copy constructor used by GetJobToOrderValue, so that lookup hands out a new object
        /// rather than the shared static one.
        /// </summary>
        private OksTrbJob(OksTrbJob job)
        {
            this.orderValue = job.Order;
            this.jobName = job.Name;
            this.jobComment = job.Comment;
        }

        private int Order { get { return this.orderValue; } }
        public string Name { get { return this.jobName; } }
        public string Comment { get { return this.jobComment; } }


        #region ALL JOBS
        // Liste der Instanzierungen...
        public static OksTrbJob OksTrbSeg_ReadAppInfo = new OksTrbJob(0, "Read Application Info", "");
        public static OksTrbJob OksTrbSeg_ReadAppMem = new OksTrbJob(1, "Read Application Memory", "");
        public static OksTrbJob OksTrbSeg_WriteAppData = new OksTrbJob(2, "Write Application Data", "");
        public static OksTrbJob OksTrbSeg_ResetAppData = new OksTrbJob(3, "Reset Application Data", "");
        public static OksTrbJob OksTrbSeg_ResetPointerField = new OksTrbJob(4, "Reset Pointer Field", "");
        public static OksTrbJob OksTrbSeg_WritePointerField = new OksTrbJob(5, "Write new Pointer Field", "");
        #endregion ALL JOBS


        /// <summary>
        /// Array der instanzierten Jobs...
        /// </summary>
        private static int length = 0x00000006;//6 Jobs definiert
        /// <summary>
        /// Fixed at 6; it both sizes Collection and bounds GetJobToOrderValue.
        /// </summary>
        public static int Length { get { return length; } }
        /// <summary>
        /// Builds a new array on each access, so changes a caller makes to it do not affect the
        /// static jobs.
        /// </summary>
        public static OksTrbJob[] Collection
        {
            get
            {
                OksTrbJob[] collection = new OksTrbJob[OksTrbJob.Length];
                collection[0] = OksTrbJob.OksTrbSeg_ReadAppInfo;
                collection[1] = OksTrbJob.OksTrbSeg_ReadAppMem;
                collection[2] = OksTrbJob.OksTrbSeg_WriteAppData;
                collection[3] = OksTrbJob.OksTrbSeg_ResetAppData;
                collection[4] = OksTrbJob.OksTrbSeg_ResetPointerField;
                collection[5] = OksTrbJob.OksTrbSeg_WritePointerField;
                return collection;
            }
        }


        /// <summary>
        /// Exact name match that returns the shared static instance itself, unlike
        /// GetJobToOrderValue.
        /// </summary>
        public static OksTrbJob GetJobToName(string jobName)
        {
            foreach (OksTrbJob job in OksTrbJob.Collection)
            {
                if (job.Name == jobName)
                {
                    return job;
                }
            }
            return null;
        }

        public static OksTrbJob GetJobToOrderValue(int jobValue)
        {
            // Indexes Collection directly, so 2 gives a copy of the Write Application Data job,
            // while -1 or 6 gives null.
            if (jobValue >= 0 && jobValue < OksTrbJob.Length)
            {
                return new OksTrbJob(OksTrbJob.Collection[jobValue]);
            }
            return null;
        }
		
		/// <summary>
		/// Compares order values, so a copy from GetJobToOrderValue is == to its static original.
		/// Two nulls are equal, and null is never equal to a job.
		/// </summary>
		public static bool operator ==(OksTrbJob a, OksTrbJob b)
		{
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) { return ReferenceEquals(a, b); }
			return a.orderValue == b.orderValue;
		}
		public static bool operator !=(OksTrbJob a, OksTrbJob b) { return !(a == b); }
		
		/// <summary>
		/// Equals and GetHashCode keep object identity, so a copy and its original match under ==
		/// but not under Equals or as keys in hashed collections.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
    }
}
