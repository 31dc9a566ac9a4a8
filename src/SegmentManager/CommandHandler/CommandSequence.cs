/*
 * Supplies the fixed order of command types for each reader job. Every sequence starts and ends
 * with IDLE and closes with a null entry, so each array is one longer than its command count.
 */
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;

namespace Symelor.Kem.KemSegment.SegmentManager.CommandHandler
{
	class CommandSequence
	{
		/// <summary>
		/// Private, so the class only serves its static members.
		/// </summary>
		private CommandSequence()
		{
		}

		internal static CMD_TYPE[] GetUidSequence()
		{
			CMD_TYPE[] cmdSeq = { CMD_TYPE.IDLE,CMD_TYPE.SEARCH_TXP,CMD_TYPE.IDLE, null };
			return cmdSeq;
		}

		internal static CMD_TYPE[] GetReadSequence()
		{
			// Reading needs the transponder selected, a segment found and its info fetched before
			// READ.
			CMD_TYPE[] cmdSeq = { CMD_TYPE.IDLE, CMD_TYPE.SEARCH_TXP, CMD_TYPE.SELECT_TXP, CMD_TYPE.SEARCH_SEGMENT, CMD_TYPE.GET_TXP_INFO, CMD_TYPE.READ, CMD_TYPE.IDLE, null };
			return cmdSeq;
		}

		internal static CMD_TYPE[] GetReadWriteSequence()
		{
			// Runs READ before WRITE within the same selected segment.
			CMD_TYPE[] cmdSeq = { CMD_TYPE.IDLE, CMD_TYPE.SEARCH_TXP, CMD_TYPE.SELECT_TXP, CMD_TYPE.SEARCH_SEGMENT, CMD_TYPE.GET_TXP_INFO, CMD_TYPE.READ, CMD_TYPE.WRITE, CMD_TYPE.IDLE, null };
			return cmdSeq;
		}

		internal static CMD_TYPE[] GetWriteSequence()
		{
			CMD_TYPE[] cmdSeq = { CMD_TYPE.IDLE, CMD_TYPE.SEARCH_TXP, CMD_TYPE.SELECT_TXP, CMD_TYPE.SEARCH_SEGMENT, CMD_TYPE.GET_TXP_INFO, CMD_TYPE.WRITE, CMD_TYPE.IDLE, null };
			return cmdSeq;
		}

	}
}
