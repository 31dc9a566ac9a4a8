/*
 * Provides a fixed set of ten named function-segment jobs, each with an order value from 0 to 9
 * that equals its index in Collection. Jobs are looked up by name or by order value. == compares
 * order values only, so the new instance returned by GetJobToOrderValue is == to the matching
 * static job. Equals and GetHashCode still work by reference.
 */
using System;

namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment
{
    public class OksFctJob
    {
        private int orderValue;
        private string jobName;
        private string jobComment;

        private OksFctJob(int ordVal, string name, string comment)
        {
            orderValue = ordVal;
            jobName = name;
            jobComment = comment;
        }

        private OksFctJob(OksFctJob job)
        {
            orderValue = job.Order;
            jobName = job.Name;
            jobComment = job.Comment;
        }

        public static OksFctJob OksFctSeg_ReadAppInfo = new OksFctJob(0, "Read Application Info", "");
        public static OksFctJob OksFctSeg_ReadAppMem = new OksFctJob(1, "Read Application Memory", "");
        public static OksFctJob OksFctSeg_WriteAppData = new OksFctJob(2, "Write Application Data", "");
        public static OksFctJob OksFctSeg_ResetAppData = new OksFctJob(3, "Reset Application Data", "");
        public static OksFctJob OksFctSeg_AddNewFctTo = new OksFctJob(4, "Add a new Function", "");
        public static OksFctJob OksFctSeg_SaveUserDefFields = new OksFctJob(5, "Write, copy Times of Auth's", "");
        public static OksFctJob OksFctSeg_RemoveFct = new OksFctJob(6, "Remove a Function", "");
        public static OksFctJob OksFctSeg_SaveTwinTimeAndPin = new OksFctJob(7, "Write, copy TT and Pin", "");
        public static OksFctJob OksFctSeg_ReadSecSysProt = new OksFctJob(8, "Read SPC", "");
        public static OksFctJob OksFctSeg_WriteSecSysProt = new OksFctJob(9, "Write SPC", "");
        /// <summary>
        /// Must match the number of entries Collection fills, because its array is sized from this
        /// value.
        /// </summary>
        private static int length = 10;

        private int Order
        {
            get { return orderValue; }
        }

        public string Name
        {
            get { return jobName; }
        }

        public string Comment
        {
            get { return jobComment; }
        }

        public static int Length
        {
            get { return length; }
        }

        /// <summary>
        /// Builds a new array on every read, so callers can change it without affecting the static
        /// jobs.
        /// </summary>
        public static OksFctJob[] Collection
        {
            get
            {
                OksFctJob[] collection = new OksFctJob[Length];
                collection[0] = OksFctSeg_ReadAppInfo;
                collection[1] = OksFctSeg_ReadAppMem;
                collection[2] = OksFctSeg_WriteAppData;
                collection[3] = OksFctSeg_ResetAppData;
                collection[4] = OksFctSeg_AddNewFctTo;
                collection[5] = OksFctSeg_SaveUserDefFields;
                collection[6] = OksFctSeg_RemoveFct;
                collection[7] = OksFctSeg_SaveTwinTimeAndPin;
                collection[8] = OksFctSeg_ReadSecSysProt;
                collection[9] = OksFctSeg_WriteSecSysProt;
                return collection;
            }
        }

        /// <summary>
        /// Uses ordinal, case-sensitive string equality and scans the whole collection without
        /// stopping, so a duplicate name would yield the last match. An unknown or null name
        /// returns null.
        /// </summary>
        public static OksFctJob GetJobToName(string jobName)
        {
            OksFctJob returnJob = null;
            foreach (OksFctJob job in Collection)
            {
                if (job.Name == jobName)
                    returnJob = job;
            }
            return returnJob;
        }

        /// <summary>
        /// Indexes Collection by the order value and returns a copy made by the private copy
        /// constructor. For example, 3 yields a new job that is == to OksFctSeg_ResetAppData, while
        /// -1 or 10 yields null.
        /// </summary>
        public static OksFctJob GetJobToOrderValue(int jobValue)
        {
            if (jobValue >= 0 && jobValue < Length)
                return new OksFctJob(Collection[jobValue]);
            return null;
        }

        public static bool operator ==(OksFctJob a, OksFctJob b)
        {
            // Two nulls compare equal and a single null compares unequal, so order values are read
            // only when both operands are non-null.
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return ReferenceEquals(a, b);
            return (a.orderValue == b.orderValue);
        }

        public static bool operator !=(OksFctJob a, OksFctJob b)
        {
            return !(a == b);
        }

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
