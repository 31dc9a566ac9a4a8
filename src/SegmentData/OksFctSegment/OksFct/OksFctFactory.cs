/*
 * Maps a function type to a new instance of the matching function class. It decides first by the
 * upper four bits of the type value, then compares against each known type in turn. A null result
 * means the type has no class created here.
 */
namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
    internal abstract class OksFctFactory
    {
        internal static OksFunction NewOksFunction(OksFctType functionType)
        {
            // System maintenance functions
            if ((functionType.FuncValue & 0xF0) == 0x10)
            {
                // Values whose high nibble is 0x1 get no function object; for example 0x1A & 0xF0
                // = 0x10.
                return null;               
            }
            // system master functions
            else if ((functionType.FuncValue & 0xF0) == 0x00)
            {
                // The checks run in this order, and the first IsTypeOf match decides which class
                // is created.
                if (functionType.IsTypeOf(OksFctType.SECURITY_SYS_PROT))
                {
                    return new FctSecSysProt();
                }
                else if (functionType.IsTypeOf(OksFctType.SECURITY_TWIN_TIME))
                {
                    return new FctSecTwinTime();
                }
                else if (functionType.IsTypeOf(OksFctType.SECURITY_MAINTENANCE))
                {
                    return new FctSecToggleMaint();
                }
                else if (functionType.IsTypeOf(OksFctType.MUTATION_REPLACE))
                {
                    return new FctMutReplace();
                }
                else if (functionType.IsTypeOf(OksFctType.MUTATION_DELETE))
                {
                    return new FctMutDelete();
                }
                else if (functionType.IsTypeOf(OksFctType.MUTATION_INSERT))
                {
                    return new FctMutInsert();
                }
                else if (functionType.IsTypeOf(OksFctType.MUTATION_BLACK_VISITOR))
                {
                    return new FctMutBlackVisitor();
                }
                else if (functionType.IsTypeOf(OksFctType.MUTATION_BLACK_VIRTUAL))
                {
                    return new FctMutBlackVirtual();
                }
                else if (functionType.IsTypeOf(OksFctType.AUTH_VIRTUAL))
                {
                    return new FctAuthVirtual();
                }
                else if (functionType.IsTypeOf(OksFctType.AUTH_VISITOR))
                {
                    return new FctAuthVisitor();
                }
                else if (functionType.IsTypeOf(OksFctType.PARAM_TWIN_DURE))
                {
                    return new FctParTwinDure();
                }
                else if (functionType.IsTypeOf(OksFctType.PARAM_PIN_DEF))
                {
                    return new FctParPinDef();
                }
            }
            // Reached for high nibbles other than 0x0 and 0x1, and for 0x0 values that no check
            // above matched; 0x35, for example, gives 0x35 & 0xF0 = 0x30 and ends here.
            return null;
        }
    }

}
