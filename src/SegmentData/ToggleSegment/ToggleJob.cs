/*
 * Defines a closed set of thirteen toggle-segment jobs, each with an order value from 0 to 12 and
 * a display name. Collection lists them in order-value order, so an order value also serves as an
 * index. == and != compare order values, which lets copies from GetJobToOrderValue match the
 * static instances. Equals and GetHashCode keep reference identity from object.
 */
using System;

namespace Symelor.Kem.KemSegment.SegmentData.ToggleSegment
{
	public class ToggleJob
	{
		public static ToggleJob ToggleSeg_ReadAppInfo             = new ToggleJob( 0, "Read Application Info", "");
		public static ToggleJob ToggleSeg_ReadAppMem              = new ToggleJob( 1, "Read Application Memory", "");
		public static ToggleJob ToggleSeg_WriteAppData            = new ToggleJob( 2, "Write Application Data", "");
		public static ToggleJob ToggleSeg_ResetAppData            = new ToggleJob( 3, "Reset Application Data", "");
		public static ToggleJob ToggleSeg_WriteLockerNumb         = new ToggleJob( 4, "Write only Locker Numbers", "");
		public static ToggleJob ToggleSeg_ResetLockerNumb         = new ToggleJob( 5, "Reset only Locker Numbers", "");
		public static ToggleJob ToggleSeg_WriteMaintenanceInfo    = new ToggleJob( 6, "Write only Maintenance Info", "");
		public static ToggleJob ToggleSeg_ResetMaintenanceInfo    = new ToggleJob( 7, "Reset only Maintenance Info", "");
		public static ToggleJob ToggleSeg_WriteAuxiliaryFct       = new ToggleJob( 8, "Write only Auxiliary Function", "");
		public static ToggleJob ToggleSeg_ResetAuxiliaryFct       = new ToggleJob( 9, "Reset only Auxiliary Function", "");
		public static ToggleJob ToggleSeg_SetPotentialMaint       = new ToggleJob(10, "Set Potential Maint-Function Flag", "");
		public static ToggleJob ToggleSeg_SetOverwriteCount       = new ToggleJob(11, "Set Aux Counter Value", "");
		public static ToggleJob ToggleSeg_WriteNewAppInfo         = new ToggleJob(12, "Write a new Application Information", "");

		/// <summary>
		/// Must equal the number of static jobs, since Collection allocates this many slots and
		/// GetJobToOrderValue uses it as its bound.
		/// </summary>
		private static int length = 13;

		private int orderValue;
		private string jobName;
		private string jobComment;

		private ToggleJob(int ordVal, string name, string comment)
		{
			orderValue = ordVal;
			jobName = name;
			jobComment = comment;
		}
		/// <summary>
		/// Copy constructor for GetJobToOrderValue; the copy has the same order value, so it is ==
		/// to its source but not Equals.
		/// </summary>
		private ToggleJob(ToggleJob job)
		{
			orderValue = job.Order;
			jobName = job.Name;
			jobComment = job.Comment;
		}

		private int Order { get { return orderValue; } }
		public string Name { get { return jobName; } }
		public string Comment { get { return jobComment; } }
		public static int Length { get { return length; } }
		/// <summary>
		/// A new array is built on every call, so callers can change it without touching the static
		/// jobs.
		/// </summary>
		public static ToggleJob[] Collection
		{
			get
			{
				ToggleJob[] jobs = new ToggleJob[Length];
				jobs[0] = ToggleSeg_ReadAppInfo;
				jobs[1] = ToggleSeg_ReadAppMem;
				jobs[2] = ToggleSeg_WriteAppData;
				jobs[3] = ToggleSeg_ResetAppData;
				jobs[4] = ToggleSeg_WriteLockerNumb;
				jobs[5] = ToggleSeg_ResetLockerNumb;
				jobs[6] = ToggleSeg_WriteMaintenanceInfo;
				jobs[7] = ToggleSeg_ResetMaintenanceInfo;
				jobs[8] = ToggleSeg_WriteAuxiliaryFct;
				jobs[9] = ToggleSeg_ResetAuxiliaryFct;
				jobs[10] = ToggleSeg_SetPotentialMaint;
				jobs[11] = ToggleSeg_SetOverwriteCount;
				jobs[12] = ToggleSeg_WriteNewAppInfo;
				return jobs;
			}
		}

		/// <summary>
		/// The name match is exact and case-sensitive; an unknown name gives null.
		/// </summary>
		public static ToggleJob GetJobToName(string jobName)
		{
			foreach(ToggleJob job in Collection)
			{
				if(job.Name == jobName)
				{
					return job;
				}
			}
			return null;
		}
		/// <summary>
		/// Returns a new copy, not the static instance. Example: 4 gives a job that is ==
		/// ToggleSeg_WriteLockerNumb, and 13 or more gives null.
		/// </summary>
		public static ToggleJob GetJobToOrderValue(int jobValue)
		{
			if(jobValue < Length)
			{
				return (new ToggleJob(Collection[jobValue]));
			}
			else
			{
				return null;
			}
		}

		public static bool operator == (ToggleJob a, ToggleJob b)
		{
			// Two nulls are equal and one null is unequal; only when both are set are order values
			// compared.
			if(ReferenceEquals(a, null) || ReferenceEquals(b, null)) { return ReferenceEquals(a, b); }
			if(a.orderValue == b.orderValue)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		public static bool operator != (ToggleJob a, ToggleJob b)
		{
			if(ReferenceEquals(a, null) || ReferenceEquals(b, null)) { return !ReferenceEquals(a, b); }
			if(a.orderValue == b.orderValue)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		// Dummy Overrid vom gleichnamigen obj-Equals
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}
		// Dummy Overrid vom gleichnamigen obj-GetHashCodde
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
