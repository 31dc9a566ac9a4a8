/*
 * Turns device status responses and internal checks into failure objects. Each object carries a
 * fail name and a readable comment; failures built from a status also carry the raw status byte,
 * the value of the command that caused it and the status type's own name. NewSegMgrFail builds
 * these communication failures. It sorts a STATUS_TYPE first by status range, then by exact status
 * value or by the CMD_TYPE that caused it, creates a new instance and also stores it in the
 * matching static property. Fixed failures for programming, logic and data problems are created
 * once as static fields and shared. CurrentFail holds the failure last stored and reads back as
 * No_SegMgrFail while unset, and FailInformationString renders any instance as two or five display
 * lines.
 */
using System;
using Symelor.Kem.KemSegment.LegicCommandCtr.Type;


namespace Symelor.Kem.KemSegment.SegmentManager
{
	/// <summary>
	/// All constructors are private, so outside code gets instances only through the static fields,
	/// the static properties and NewSegMgrFail.
	/// </summary>
	internal class SegMgrFail 
	{
		/// <summary>
		/// Raw status byte copied from STATUS_TYPE.StatusValue. It stays 0 for the statically
		/// defined fails and for the undefined fallback.
		/// </summary>
		byte  cmdStatValue;
		/// <summary>
		/// Value of the command that produced the status. A value of 0 is how FailInformationString
		/// decides that no command lines should be printed.
		/// </summary>
		byte  cmdCausingValue;
		/// <summary>
		/// TypeName of the STATUS_TYPE this fail was built from. It is empty for every fail not
		/// built from a status.
		/// </summary>
		string cmdFailName;
		/// <summary>
		/// Text shown on the Comment line. It is the only field that can change after construction,
		/// through RedefineComment.
		/// </summary>
		string failComment;
		/// <summary>
		/// Category identifier, fixed by the constructor.
		/// </summary>
		string failName;

		/// <summary>
		/// Backing store for CurrentFail. A null here means nothing has been recorded.
		/// </summary>
		static SegMgrFail _CurrentFail;
		
		private SegMgrFail()
		{}
		
		/// <summary>
		/// Both byte fields keep their default 0, so the new instance reports no causing command.
		/// NewSegMgrFail fills those fields in right after calling this constructor.
		/// </summary>
		private SegMgrFail( string name, string comment )
		{
			failName    = name;
			failComment = comment;
			cmdFailName = "";
		}
		/// <summary>
		/// Works like the two-argument form but leaves the fail name empty.
		/// </summary>
		private SegMgrFail( string comment )
		{
			failName    = "";
			failComment = comment;
			cmdFailName = "";
		}

		/// <summary>
		/// A single shared slot for the active failure. Assigning a value replaces it for every
		/// reader. Reading never yields null: before anything is stored, or after null is assigned,
		/// the getter returns No_SegMgrFail instead.
		/// </summary>
		internal static SegMgrFail CurrentFail
		{
			get
			{
				if ( null == _CurrentFail )
				{
					// The fallback is the shared static instance itself, so a reference comparison
					// against SegMgrFail.No_SegMgrFail detects the "nothing recorded" state.
					return SegMgrFail.No_SegMgrFail;
				}
				return _CurrentFail;
			}
			set
			{
				_CurrentFail = value;
			}
		}


		/// <summary>
		/// Sentinel for "no failure". Its causing value is 0, so FailInformationString gives only
		/// the name and comment lines.
		/// </summary>
		public static SegMgrFail No_SegMgrFail                 = new SegMgrFail( "No_SegMgrFail", "No Segment Manager Fail" );


		//defining specific SegMgrFails
		//--------------------------------------------------
		// Fail Type / State Type         Value
		//
		// CommunicationFail
		// Commen 
		// - CommandFail                       32
		//                                     33
		//                                     34
		//                                     35
		//                                     36
		//                                     48
		//                                     49
		// Command                   
		// - SearchTxp        176              1
		// - SelectTxp        177              3,2,1
		// - SearchSegment    178              1
		// - MediumLost                        64
		// - Segment          178              80,81,82,104
		// - SegmentNoAccess  178              96,97
		// - SegmentNotFound  178              112
		// - SegmentNotEnoughSpace 178         113
		// - GetTxpInfo       154
		// - Read             192              2,3
		// - Read.CrCheck     192              1
		// - Write            193              2,3
		// - Write.Address    193              1
		 
		public static SegMgrFail SegmentManager_CommandFail_System_Fail                   { get; private set; }
		/// <summary>
		/// Like System_Fail above, each of these properties is null until NewSegMgrFail first takes
		/// its branch. Every later hit on that branch replaces it with a new instance; objects
		/// handed out earlier keep their own values.
		/// </summary>
		public static SegMgrFail SegmentManager_CommandFail_Commen_CommandFail            { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Commen_TxpLostFail            { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Commen_SegmentFail            { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Commen_SegmentFail_NoAccess   { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Commen_SegmentFail_NotFound   { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Commen_SegmentFail_LackSpace  { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Commen_Fail                   { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Command_SearchTxp             { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Command_SearchTxp_Collision   { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Command_SelectTxp             { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Command_SelectTxp_NotFound    { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Command_SelectTxp_BadMedium   { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Command_SearchSegment         { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Command_SearchSegment_ReadRights { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Command_GetTxpInfo            { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Command_Read                  { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Command_Read_Address          { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Command_Read_CrcCheck         { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Command_Write                 { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Command_Write_Address         { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_Command_Fail                  { get; private set; }
		public static SegMgrFail SegmentManager_CommandFail_UndefinedFail                 { get; private set; }
		/// <summary>
		/// The tests run in a fixed order: 240–255 is the system range, then 32–239 the common
		/// range, then 1–31 the command-specific range, and anything else is undefined. Inside the
		/// command range the causing command is compared with CMD_TYPE TypeValue before the status
		/// is checked. Each mapped branch copies StatusValue, CausingCmdValue and TypeName and uses
		/// TypeComment as the fail comment. For example, status 1 caused by CMD_TYPE.READ becomes
		/// Command_Read_CrcCheck. statType is dereferenced without a check, so passing null throws
		/// NullReferenceException.
		/// </summary>
		public static SegMgrFail NewSegMgrFail(Symelor.Kem.KemSegment.LegicCommandCtr.Type.STATUS_TYPE statType)
		{//this matches the protocol 8.11 handling

			//system fail: 240-255
			if      ( (statType.StatusValue >= 240) && (statType.StatusValue <= 255) )
			{
				// Because the system range is tested first, any status from 240 to 255 becomes
				// System_Fail, whatever command caused it.
				SegmentManager_CommandFail_System_Fail      = new SegMgrFail("CommandFail_Communication_System_Fail", statType.TypeComment);
				SegmentManager_CommandFail_System_Fail.cmdStatValue  = statType.StatusValue;
				SegmentManager_CommandFail_System_Fail.cmdCausingValue  = statType.CausingCmdValue;
				SegmentManager_CommandFail_System_Fail.cmdFailName  = statType.TypeName;
				return SegmentManager_CommandFail_System_Fail;   
			}

			//commen errors: 32-239 (here only the needed ones implemented)
			else if ( (statType.StatusValue >= 32 ) && (statType.StatusValue <= 239) )
			{
				// These seven status values share one category. For example, status 48 falls here
				// while status 47 reaches the generic Commen_Fail branch.
				if   ( ( statType.StatusValue == 32 ) || ( statType.StatusValue == 33 ) || ( statType.StatusValue == 34 ) ||
						 ( statType.StatusValue == 35 ) || ( statType.StatusValue == 36 ) || 
						 ( statType.StatusValue == 48 ) || ( statType.StatusValue == 49 ) )
				{
					SegmentManager_CommandFail_Commen_CommandFail      = new SegMgrFail("CommandFail_Communication_Commen_CommandFail", statType.TypeComment);
					SegmentManager_CommandFail_Commen_CommandFail.cmdStatValue  = statType.StatusValue;
					SegmentManager_CommandFail_Commen_CommandFail.cmdCausingValue  = statType.CausingCmdValue;
					SegmentManager_CommandFail_Commen_CommandFail.cmdFailName  = statType.TypeName;
					return SegmentManager_CommandFail_Commen_CommandFail;   
				}
				else if ( statType.StatusValue == 64 ) 
				{
					// Only the single status value 64 maps to the TxpLost category.
					SegmentManager_CommandFail_Commen_TxpLostFail      = new SegMgrFail("CommandFail_Communication_Commen_TxpLostFail", statType.TypeComment);
					SegmentManager_CommandFail_Commen_TxpLostFail.cmdStatValue  = statType.StatusValue;
					SegmentManager_CommandFail_Commen_TxpLostFail.cmdCausingValue  = statType.CausingCmdValue;
					SegmentManager_CommandFail_Commen_TxpLostFail.cmdFailName  = statType.TypeName;
					return SegmentManager_CommandFail_Commen_TxpLostFail;   
				}
				else if  ( ( statType.StatusValue == 80 ) || ( statType.StatusValue == 81 ) || 
					       ( statType.StatusValue == 82 ) || ( statType.StatusValue == 104 ) ) 
				{
					// Status 104 belongs to the same group as the run 80–82 even though it is not
					// next to them.
					SegmentManager_CommandFail_Commen_SegmentFail      = new SegMgrFail("CommandFail_Communication_Commen_SegmentFail", statType.TypeComment);
					SegmentManager_CommandFail_Commen_SegmentFail.cmdStatValue  = statType.StatusValue;
					SegmentManager_CommandFail_Commen_SegmentFail.cmdCausingValue  = statType.CausingCmdValue;
					SegmentManager_CommandFail_Commen_SegmentFail.cmdFailName  = statType.TypeName;
					return SegmentManager_CommandFail_Commen_SegmentFail;   
				}	
				else if  ( ( statType.StatusValue == 96 ) || ( statType.StatusValue == 97 ) )
				{
					// Statuses 96 and 97 both become the NoAccess category.
					SegmentManager_CommandFail_Commen_SegmentFail_NoAccess      = new SegMgrFail("CommandFail_Communication_Commen_SegmentFail_NoAccess", statType.TypeComment);
					SegmentManager_CommandFail_Commen_SegmentFail_NoAccess.cmdStatValue  = statType.StatusValue;
					SegmentManager_CommandFail_Commen_SegmentFail_NoAccess.cmdCausingValue  = statType.CausingCmdValue;
					SegmentManager_CommandFail_Commen_SegmentFail_NoAccess.cmdFailName  = statType.TypeName;
					return SegmentManager_CommandFail_Commen_SegmentFail_NoAccess;   
				}	
				else if  ( statType.StatusValue == 112 )
				{
					// Status 112 alone maps to NotFound. Status 113, right after it, gets its own
					// LackSpace category below.
					SegmentManager_CommandFail_Commen_SegmentFail_NotFound      = new SegMgrFail("CommandFail_Communication_Commen_SegmentFail_NotFound", statType.TypeComment);
					SegmentManager_CommandFail_Commen_SegmentFail_NotFound.cmdStatValue  = statType.StatusValue;
					SegmentManager_CommandFail_Commen_SegmentFail_NotFound.cmdCausingValue  = statType.CausingCmdValue;
					SegmentManager_CommandFail_Commen_SegmentFail_NotFound.cmdFailName  = statType.TypeName;
					return SegmentManager_CommandFail_Commen_SegmentFail_NotFound;   
				}
				else if  ( statType.StatusValue == 113 )
				{
					SegmentManager_CommandFail_Commen_SegmentFail_LackSpace      = new SegMgrFail("CommandFail_Communication_Commen_SegmentFail_LackSpace", statType.TypeComment);
					SegmentManager_CommandFail_Commen_SegmentFail_LackSpace.cmdStatValue  = statType.StatusValue;
					SegmentManager_CommandFail_Commen_SegmentFail_LackSpace.cmdCausingValue  = statType.CausingCmdValue;
					SegmentManager_CommandFail_Commen_SegmentFail_LackSpace.cmdFailName  = statType.TypeName;
					return SegmentManager_CommandFail_Commen_SegmentFail_LackSpace;   
				}
				else
				{
					// Every value in 32–239 not listed above ends up here, for example 200. The
					// raw status is still kept, so callers can tell such values apart.
					SegmentManager_CommandFail_Commen_Fail      = new SegMgrFail("CommandFail_Communication_Commen_Fail", statType.TypeComment);
					SegmentManager_CommandFail_Commen_Fail.cmdStatValue  = statType.StatusValue;
					SegmentManager_CommandFail_Commen_Fail.cmdCausingValue  = statType.CausingCmdValue;
					SegmentManager_CommandFail_Commen_Fail.cmdFailName  = statType.TypeName;
					return SegmentManager_CommandFail_Commen_Fail;   
				}
			}

			//specific command fails: 1-31
			else if ( (statType.StatusValue >= 1 ) && (statType.StatusValue <= 31) )
			{
				// In this range the same status value means different things depending on the
				// command. Status 1, for instance, means collision, bad medium, read rights or CRC
				// depending on the causing command. So the causing command is matched first.
				if         ( statType.CausingCmdValue == CMD_TYPE.SEARCH_TXP.TypeValue )
				{//search txp
					if ( statType.StatusValue == 1 )
					{
						// Status 1 from the search command is singled out. Every other value in
						// 1–31 for that command falls to the generic SearchTxp entry.
						SegmentManager_CommandFail_Command_SearchTxp_Collision      = new SegMgrFail("CommandFail_Communication_Command_SearchTxp_Collision", statType.TypeComment);
						SegmentManager_CommandFail_Command_SearchTxp_Collision.cmdStatValue  = statType.StatusValue;
						SegmentManager_CommandFail_Command_SearchTxp_Collision.cmdCausingValue  = statType.CausingCmdValue;
						SegmentManager_CommandFail_Command_SearchTxp_Collision.cmdFailName  = statType.TypeName;
						return SegmentManager_CommandFail_Command_SearchTxp_Collision;   
					}
					else
					{
						SegmentManager_CommandFail_Command_SearchTxp      = new SegMgrFail("CommandFail_Communication_Command_SearchTxp", statType.TypeComment);
						SegmentManager_CommandFail_Command_SearchTxp.cmdStatValue  = statType.StatusValue;
						SegmentManager_CommandFail_Command_SearchTxp.cmdCausingValue  = statType.CausingCmdValue;
						SegmentManager_CommandFail_Command_SearchTxp.cmdFailName  = statType.TypeName;
						return SegmentManager_CommandFail_Command_SearchTxp;  
					}
				}
				else if    ( statType.CausingCmdValue == CMD_TYPE.SELECT_TXP.TypeValue )
				{//select txp
					// For the select command, 1 and 3 both map to BadMedium and 2 maps to
					// NotFound. The rest of 1–31, for example 4, becomes the generic SelectTxp.
					if ( ( statType.StatusValue == 1 ) || ( statType.StatusValue == 3 ) )
					{
						SegmentManager_CommandFail_Command_SelectTxp_BadMedium      = new SegMgrFail("CommandFail_Communication_Command_SelectTxp_BadMedium", statType.TypeComment);
						SegmentManager_CommandFail_Command_SelectTxp_BadMedium.cmdStatValue  = statType.StatusValue;
						SegmentManager_CommandFail_Command_SelectTxp_BadMedium.cmdCausingValue  = statType.CausingCmdValue;
						SegmentManager_CommandFail_Command_SelectTxp_BadMedium.cmdFailName  = statType.TypeName;
						return SegmentManager_CommandFail_Command_SelectTxp_BadMedium;   
					}
					else if ( statType.StatusValue == 2 )
					{
						SegmentManager_CommandFail_Command_SelectTxp_NotFound      = new SegMgrFail("CommandFail_Communication_Command_SelectTxp_NotFound", statType.TypeComment);
						SegmentManager_CommandFail_Command_SelectTxp_NotFound.cmdStatValue  = statType.StatusValue;
						SegmentManager_CommandFail_Command_SelectTxp_NotFound.cmdCausingValue  = statType.CausingCmdValue;
						SegmentManager_CommandFail_Command_SelectTxp_NotFound.cmdFailName  = statType.TypeName;
						return SegmentManager_CommandFail_Command_SelectTxp_NotFound;   
					}
					else
					{
						SegmentManager_CommandFail_Command_SelectTxp      = new SegMgrFail("CommandFail_Communication_Command_SelectTxp", statType.TypeComment);
						SegmentManager_CommandFail_Command_SelectTxp.cmdStatValue  = statType.StatusValue;
						SegmentManager_CommandFail_Command_SelectTxp.cmdCausingValue  = statType.CausingCmdValue;
						SegmentManager_CommandFail_Command_SelectTxp.cmdFailName  = statType.TypeName;
						return SegmentManager_CommandFail_Command_SelectTxp;   
					}
				}
				else if ( statType.CausingCmdValue == CMD_TYPE.SEARCH_SEGMENT.TypeValue )
				{//serach segment
					if ( ( statType.StatusValue == 1 ) )
					{
						// Status 1 from the segment search is the only one with its own category
						// here.
						SegmentManager_CommandFail_Command_SearchSegment_ReadRights      = new SegMgrFail("CommandFail_Communication_Command_SearchSegment_ReadRights", statType.TypeComment);
						SegmentManager_CommandFail_Command_SearchSegment_ReadRights.cmdStatValue  = statType.StatusValue;
						SegmentManager_CommandFail_Command_SearchSegment_ReadRights.cmdCausingValue  = statType.CausingCmdValue;
						SegmentManager_CommandFail_Command_SearchSegment_ReadRights.cmdFailName  = statType.TypeName;
						return SegmentManager_CommandFail_Command_SearchSegment_ReadRights;   
					}
					else
					{
						SegmentManager_CommandFail_Command_SearchSegment      = new SegMgrFail("CommandFail_Communication_Command_SearchSegment", statType.TypeComment);
						SegmentManager_CommandFail_Command_SearchSegment.cmdStatValue  = statType.StatusValue;
						SegmentManager_CommandFail_Command_SearchSegment.cmdCausingValue  = statType.CausingCmdValue;
						SegmentManager_CommandFail_Command_SearchSegment.cmdFailName  = statType.TypeName;
						return SegmentManager_CommandFail_Command_SearchSegment;   
					}
				}
				else if ( statType.CausingCmdValue == CMD_TYPE.GET_TXP_INFO.TypeValue )
				{
					// Every status in 1–31 from GET_TXP_INFO goes to one category, without looking
					// at the status value.
					SegmentManager_CommandFail_Command_GetTxpInfo      = new SegMgrFail("CommandFail_Communication_Command_GetTxpInfo", statType.TypeComment);
					SegmentManager_CommandFail_Command_GetTxpInfo.cmdStatValue  = statType.StatusValue;
					SegmentManager_CommandFail_Command_GetTxpInfo.cmdCausingValue  = statType.CausingCmdValue;
					SegmentManager_CommandFail_Command_GetTxpInfo.cmdFailName  = statType.TypeName;
					return SegmentManager_CommandFail_Command_GetTxpInfo;   
				}
				else if ( statType.CausingCmdValue == CMD_TYPE.READ.TypeValue )
				{//read from token
					if ( statType.StatusValue == 1 )
					{
						// For the read command, 1 maps to CrcCheck and 2 to Address. Anything
						// else, for example 3, becomes the generic Command_Read.
						SegmentManager_CommandFail_Command_Read_CrcCheck      = new SegMgrFail("CommandFail_Communication_Command_Read_CrcCheck", statType.TypeComment);
						SegmentManager_CommandFail_Command_Read_CrcCheck.cmdStatValue  = statType.StatusValue;
						SegmentManager_CommandFail_Command_Read_CrcCheck.cmdCausingValue  = statType.CausingCmdValue;
						SegmentManager_CommandFail_Command_Read_CrcCheck.cmdFailName  = statType.TypeName;
						return SegmentManager_CommandFail_Command_Read_CrcCheck;   
					}
					else if ( statType.StatusValue == 2 )
					{
						SegmentManager_CommandFail_Command_Read_Address      = new SegMgrFail("CommandFail_Communication_Command_Read_Address", statType.TypeComment);
						SegmentManager_CommandFail_Command_Read_Address.cmdStatValue  = statType.StatusValue;
						SegmentManager_CommandFail_Command_Read_Address.cmdCausingValue  = statType.CausingCmdValue;
						SegmentManager_CommandFail_Command_Read_Address.cmdFailName  = statType.TypeName;
						return SegmentManager_CommandFail_Command_Read_Address;   
					}
					else
					{
						SegmentManager_CommandFail_Command_Read      = new SegMgrFail("CommandFail_Communication_Command_Read", statType.TypeComment);
						SegmentManager_CommandFail_Command_Read.cmdStatValue  = statType.StatusValue;
						SegmentManager_CommandFail_Command_Read.cmdCausingValue  = statType.CausingCmdValue;
						SegmentManager_CommandFail_Command_Read.cmdFailName  = statType.TypeName;
						return SegmentManager_CommandFail_Command_Read;   
					}
				}
				else if ( statType.CausingCmdValue == CMD_TYPE.WRITE.TypeValue )
				{//write to token
					if ( statType.StatusValue == 1 )
					{
						// For the write command only status 1 gets its own category, Address; 2
						// and every other value fall to the generic Write entry.
						SegmentManager_CommandFail_Command_Write_Address      = new SegMgrFail("CommandFail_Communication_Command_Write_Address", statType.TypeComment);
						SegmentManager_CommandFail_Command_Write_Address.cmdStatValue  = statType.StatusValue;
						SegmentManager_CommandFail_Command_Write_Address.cmdCausingValue  = statType.CausingCmdValue;
						SegmentManager_CommandFail_Command_Write_Address.cmdFailName  = statType.TypeName;
						return SegmentManager_CommandFail_Command_Write_Address;   
					}
					else
					{
						SegmentManager_CommandFail_Command_Write      = new SegMgrFail("CommandFail_Communication_Command_Write", statType.TypeComment);
						SegmentManager_CommandFail_Command_Write.cmdStatValue  = statType.StatusValue;
						SegmentManager_CommandFail_Command_Write.cmdCausingValue  = statType.CausingCmdValue;
						SegmentManager_CommandFail_Command_Write.cmdFailName  = statType.TypeName;
						return SegmentManager_CommandFail_Command_Write;   
					}
				}
				else
				{
					// Reached when the causing value matches none of the five CMD_TYPE values
					// checked above, so a command-range status from any other command ends up
					// here.
					SegmentManager_CommandFail_Command_Fail      = new SegMgrFail("CommandFail_Communication_Command_Fail", statType.TypeComment);
					SegmentManager_CommandFail_Command_Fail.cmdStatValue  = statType.StatusValue;
					SegmentManager_CommandFail_Command_Fail.cmdCausingValue  = statType.CausingCmdValue;
					SegmentManager_CommandFail_Command_Fail.cmdFailName  = statType.TypeName;
					return SegmentManager_CommandFail_Command_Fail;   
				}
			}
			else
			{//forseen for a new defined fail, when no mapping is implemented.
				// Reached for status 0 and for any value outside 1–255. This branch copies no
				// status data, so the result has causing value 0, an empty command fail name and
				// the fixed comment. FailInformationString therefore shows only two lines for it.
				SegmentManager_CommandFail_UndefinedFail      = new SegMgrFail("CommandFail_Communication_UndefinedFail", "Fail could not be specified");
				return SegmentManager_CommandFail_UndefinedFail;
			}
		}




		//defining specific SegMgrFails
		//for ProgrammingFail
		public static SegMgrFail SegmentManager_ProgrammingFail_BaseFrameNotDefined          = new SegMgrFail("SegmentManager_ProgrammingFail_BaseFrameNotDefined", "BaseFrame for communication not defined.");
		/// <summary>
		/// These fails and all those below are created once, when the type initializes, and every
		/// user shares the same instances. They have no status or causing value, so they always
		/// print in the short two-line form.
		/// </summary>
		public static SegMgrFail SegmentManager_ProgrammingFail_SearchStringNotDefined       = new SegMgrFail("SegmentManager_ProgrammingFail_SearchStringNotDefined", "Searchstring in BaseFrame not defined.");
		public static SegMgrFail SegmentManager_ProgrammingFail_RequiredMediumNotDefined     = new SegMgrFail("SegmentManager_ProgrammingFail_RequiredMediumNotDefined", "Asci File function must have defined a Required Medium in BaseFrame.");

		//for LogicFail
		public static SegMgrFail SegmentManager_LogicFail_Medium_NotRequired                 = new SegMgrFail("SegmentManager_LogicFail_Medium_NotRequired", "Required medium not available.");
		public static SegMgrFail SegmentManager_LogicFail_Medium_NoLegic                     = new SegMgrFail("SegmentManager_LogicFail_Medium_NoLegic", "No Legic medium available.");
		public static SegMgrFail SegmentManager_LogicFail_Medium_NoMedium                    = new SegMgrFail("SegmentManager_LogicFail_Medium_NoMedium", "No medium available.");
		/// <summary>
		/// Unlike the NewSegMgrFail results, this fixed entry stands for any status response at
		/// all, with no status byte attached.
		/// </summary>
		public static SegMgrFail SegmentManager_LogicFail_Command_StatusRsp                  = new SegMgrFail("SegmentManager_LogicFail_Command_StatusRsp", "Communication returned a status response.");
		public static SegMgrFail SegmentManager_LogicFail_Command_UnknownRsp                 = new SegMgrFail("SegmentManager_LogicFail_Command_UnknownRsp", "Communication returned a unknown response.");

		//for DataFail
		public static SegMgrFail SegmentManager_DataFail_OksFct_DataNullOrSimilar            = new SegMgrFail("SegmentManager_DataFail_OksFct_DataNullOrSimilar", "");
		/// <summary>
		/// Each data fail starts with an empty comment. RedefineComment can fill one in, but only
		/// on the shared instance.
		/// </summary>
		public static SegMgrFail SegmentManager_DataFail_OksFct_SegmentUnknownStructure      = new SegMgrFail("SegmentManager_DataFail_OksFct_SegmentUnknownStructure", "");
		public static SegMgrFail SegmentManager_DataFail_OksFct_ReadDataAndInfoMismatch      = new SegMgrFail("SegmentManager_DataFail_OksFct_ReadDataAndInfoMismatch", "");
		public static SegMgrFail SegmentManager_DataFail_OksFct_FctInfoAndFctDataMismatch    = new SegMgrFail("SegmentManager_DataFail_OksFct_FctInfoAndFctDataMismatch", "");
		public static SegMgrFail SegmentManager_DataFail_OksFct_HashWrong                    = new SegMgrFail("SegmentManager_DataFail_OksFct_HashWrong", "");
		public static SegMgrFail SegmentManager_DataFail_OksFct_HashMissing                  = new SegMgrFail("SegmentManager_DataFail_OksFct_HashMissing", "");
		public static SegMgrFail SegmentManager_DataFail_OksFct_NotInterpretableData         = new SegMgrFail("SegmentManager_DataFail_OksFct_NotInterpretableData", "");
		public static SegMgrFail SegmentManager_DataFail_OksFct_CrcFail                      = new SegMgrFail("SegmentManager_DataFail_OksFct_CrcFail", "");
		public static SegMgrFail SegmentManager_DataFail_OksFct_UnknownFunction              = new SegMgrFail("SegmentManager_DataFail_OksFct_UnknownFunction", "");
		public static SegMgrFail SegmentManager_DataFail_OksFct_SegmentUnderchargedToWriteData = new SegMgrFail("SegmentManager_LogicFail_OksFct_SegmentUnderchargedToWriteData", "");
		public static SegMgrFail SegmentManager_DataFail_OksFct_UnknownFail                  = new SegMgrFail("SegmentManager_DataFail_OksFct_UnknownFail", "");
			      
		/// <summary>
		/// The OksTrb group has the same layout as the OksFct group above, with its own mismatch
		/// kinds.
		/// </summary>
		public static SegMgrFail SegmentManager_DataFail_OksTrb_DataNullOrSimilar            = new SegMgrFail("SegmentManager_DataFail_OksTrb_DataNullOrSimilar", "");
		public static SegMgrFail SegmentManager_DataFail_OksTrb_SegmentUnknownStructure      = new SegMgrFail("SegmentManager_DataFail_OksTrb_SegmentUnknownStructure", "");
		public static SegMgrFail SegmentManager_DataFail_OksTrb_ReadDataAndInfoMismatch      = new SegMgrFail("SegmentManager_DataFail_OksTrb_ReadDataAndInfoMismatch", "");
		public static SegMgrFail SegmentManager_DataFail_OksTrb_TrbPointerAndInfoMismatch    = new SegMgrFail("SegmentManager_DataFail_OksTrb_TrbPointerAndInfoMismatch", "");
		public static SegMgrFail SegmentManager_DataFail_OksTrb_EventAndInfoMismatch         = new SegMgrFail("SegmentManager_DataFail_OksTrb_EventAndInfoMismatch", "");
		public static SegMgrFail SegmentManager_DataFail_OksTrb_SegmentUnderchargedToWriteData = new SegMgrFail("SegmentManager_LogicFail_OksTrb_SegmentUnderchargedToWriteData", "");

		/// <summary>
		/// The Tgl group works the same way; each category is a separate shared instance.
		/// </summary>
		public static SegMgrFail SegmentManager_DataFail_Tgl_DataNullOrSimilar               = new SegMgrFail("SegmentManager_DataFail_Tgl_DataNullOrSimilar", "");
		public static SegMgrFail SegmentManager_DataFail_Tgl_SegmentUnknownStructure         = new SegMgrFail("SegmentManager_DataFail_Tgl_SegmentUnknownStructure", "");
		public static SegMgrFail SegmentManager_DataFail_Tgl_ReadDataAndInfoMismatch         = new SegMgrFail("SegmentManager_DataFail_Tgl_ReadDataAndInfoMismatch", "");
		public static SegMgrFail SegmentManager_DataFail_Tgl_LockerNbAndInfoMismatch         = new SegMgrFail("SegmentManager_DataFail_Tgl_LockerNbAndInfoMismatch", "");
		public static SegMgrFail SegmentManager_DataFail_Tgl_MaintenanceAndInfoMismatch      = new SegMgrFail("SegmentManager_DataFail_Tgl_MaintenanceAndInfoMismatch", "");
		public static SegMgrFail SegmentManager_DataFail_Tgl_AuxiliaryFctAndInfoMismatch     = new SegMgrFail("SegmentManager_DataFail_Tgl_AuxiliaryFctAndInfoMismatch", "");
		public static SegMgrFail SegmentManager_DataFail_Tgl_SegmentUnderchargedToWriteData  = new SegMgrFail("SegmentManager_LogicFail_Tgl_SegmentUnderchargedToWriteData", "");

		/// <summary>
		/// Catch-all for data problems that have no dedicated entry.
		/// </summary>
		public static SegMgrFail SegmentManager_DataFail_Unmapped_DataFail                   = new SegMgrFail("SegmentManager_DataFail_Unmapped_DataFail", "no mapping fond on SegMgrFail");

    


		/// <summary>
		/// Write-only, and it changes the instance in place. For a shared static fail, the new text
		/// is seen by every holder of that instance, including a reference already stored in
		/// CurrentFail.
		/// </summary>
		public string RedefineComment
		{
			set 
			{
				failComment = value;
			}
		}
		public string FailName
		{
			get 
			{
				return failName;
			}
		}
		public string FailComment
		{
			get 
			{
				return failComment;
			}
		}
		/// <summary>
		/// TypeName of the source STATUS_TYPE. It is empty for fails not made by a mapped
		/// NewSegMgrFail branch.
		/// </summary>
		public string CommandFailName
		{
			get 
			{
				return cmdFailName;
			}
		}
		/// <summary>
		/// Holds 0 when the fail was not built from a device status.
		/// </summary>
		public byte CommandStatusValue
		{
			get 
			{
				return cmdStatValue;
			}
		}
		/// <summary>
		/// A value of 0 is what FailInformationString treats as "no command attached".
		/// </summary>
		public byte CommandCausingValue
		{
			get 
			{
				return cmdCausingValue;
			}
		}
		/// <summary>
		/// Name and comment always come first. The three command lines are added only when a
		/// causing value is present. For No_SegMgrFail the result is "Fail Name: No_SegMgrFail" and
		/// "Comment:   No Segment Manager Fail". For causing value 10 and status 2 there are five
		/// lines, the third being "Causing Command: 0x0a ": two lowercase hex digits, with a
		/// trailing space from the format string.
		/// </summary>
		public string[] FailInformationString()
		{
			string[] sArr;
			string failText1     = "Fail Name: " + failName;
			string failText2     = "Comment:   " + failComment;
			string failText3     = "";
			string failText4     = "";
			string failText5     = "";
			// Only the causing value is checked. A communication fail whose causing value is 0
			// also gets the short form, even though its status was recorded.
			if ( cmdCausingValue != 0 )
			{
				failText3     = "Causing Command: " + String.Format("0x{0:x2} ", cmdCausingValue);
				failText4     = "Cmd State Value: " + String.Format("0x{0:x2} ", cmdStatValue);
				failText5     = "Cmd Fail Name:   " + cmdFailName;
			}
			// failText3 to failText5 are placed in the array only in the five-element case.
			// Otherwise they stay empty and are dropped.
			if ( cmdCausingValue == 0 )
			{
				sArr = new string[2];
			}
			else
			{
				sArr      = new string[5];
				sArr[2]   = failText3;
				sArr[3]   = failText4;
				sArr[4]   = failText5;
			}
			// Filled last so that both array sizes share the same first two entries.
			sArr[0]   = failText1;
			sArr[1]   = failText2;
			
			return sArr;
		}
	}
}
