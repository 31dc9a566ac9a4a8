/*
 * Creates the command object that matches a CMD_TYPE, and switches CRC use on or off for commands
 * and responses together.
 */
using Symelor.Kem.KemSegment.LegicCommandCtr;
using Symelor.Kem.KemSegment.LegicCommandCtr.LegicRsp;
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;

namespace Symelor.Kem.KemSegment.LegicCommandCtr.LegicCmd
{
	//==================================================================
	// class LegicCmdFactory
	//==================================================================
	public abstract class LegicCmdFactory
	{
		// ----- private: ----------------------------
		
		// ----- internal: ----------------------------
		public static LegicCommand NewCommand(CMD_TYPE commandType)
		{
			// Null, or a type that matches none of the checks below, gives null instead of an
			// exception. Matching goes through IsTypeOf, and the first check that matches returns.
			if(commandType == null)
			{
				return null;
			}
			
			// IDLE
			if(commandType.IsTypeOf(CMD_TYPE.IDLE))
			{
				return new CmdIdle();
			}

			/// SEARCH_TXP
			if(commandType.IsTypeOf(CMD_TYPE.SEARCH_TXP))
			{
				return new CmdSearchTxp();
			}
			
			/// SELECT_TXP
			if(commandType.IsTypeOf(CMD_TYPE.SELECT_TXP))
			{
				return new CmdSelectTxp();
			}

			/// SEARCH_SEGMENT
			if(commandType.IsTypeOf(CMD_TYPE.SEARCH_SEGMENT))
			{
				return new CmdSearchSegment();
			}
			
			/// READ
			if(commandType.IsTypeOf(CMD_TYPE.READ))
			{
				return new CmdRead();
			}
			
			/// WRITE
			if(commandType.IsTypeOf(CMD_TYPE.WRITE))
			{
				return new CmdWrite();
			}

			/// GET_STATUS
			if(commandType.IsTypeOf(CMD_TYPE.GET_STATUS))
			{
				return new CmdGetStatus();
			}

			/// GET_TXP_INFO
			if(commandType.IsTypeOf(CMD_TYPE.GET_TXP_INFO))
			{
				return new CmdGetTxpInfo();
			}

			return null;
		}
		
		/// <summary>
		/// Sets the same flag in LegicCommand and LegicResponse so that built frames and parsed
		/// replies agree on CRC handling.
		/// </summary>
		internal static void UseCRC(bool use)
		{
			LegicCommand.SetCrc(use);
			LegicResponse.UseCRC(use);
		}
	}
}
