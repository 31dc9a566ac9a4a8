/*
 * Base for reader replies: holds the raw reply bytes and the command type they answer, and exposes
 * Status, which defers to the subclass's GetStatus.
 */
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp
{
	public abstract class LegicResponse
	{
		private static bool CRC;
		protected byte[] stream;
		protected CMD_TYPE rspType;

		internal static void UseCRC(bool use)
		{
			CRC = use;
		}

		//----------------------------------------
		//	get status
		//----------------------------------------
		internal abstract STATUS_TYPE GetStatus
		{
			get;
		}

		//----------------------------------------
		//	get type
		//----------------------------------------
		public CMD_TYPE GetRspType()
		{
			return rspType;
		}

		protected LegicResponse()
		{
		}

		internal LegicResponse(byte[] responseAsByteArray, CMD_TYPE cmdType)
		{
			stream = responseAsByteArray;
			rspType = cmdType;
		}

		/// <summary>
		/// Compares only TypeValue, so two CMD_TYPE objects carrying the same value count as the
		/// same type.
		/// </summary>
		public bool IsTypeOf(CMD_TYPE cmdType)
		{
			if (rspType.TypeValue == cmdType.TypeValue)
				return true;
			else
				return false;
		}
		public STATUS_TYPE Status
		{
			get
			{
				return GetStatus;
			}
		}
	}
}
