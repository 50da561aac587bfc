/*
 * Short-backed enumerations for lock state and per-part packing, rotation and outline kind.
 */
using System.Runtime.CompilerServices;
namespace RalneVo.ClsShape.CadShapeDef
{
    internal enum Lock_state : short
    {
        LOCK_OFF,
        LOCK_READ,
        LOOK_WRITE,
        /// <summary>
        /// LOCK_RW is 3, numerically LOCK_READ (1) combined with LOOK_WRITE (2).
        /// </summary>
        LOCK_RW
    }
    internal enum OnePart_pack : short
    {
        PACK_NONE,
        PACK_AUTO,
        /// <summary>
        /// PACK_AUTO, PACK_A180 and PACK_A0 are 1, 2 and 4, distinct bits that can be combined.
        /// </summary>
        PACK_A180 = 0x2,
        PACK_A0 = 0x4
    }
    internal enum OnePart_rot : short
    {
        ROT_NO,
        ROT_90,
        ROT_ANY
    }
    internal enum OnePart_shape : short
    {
        SHP_NONE,
        SHP_CIRCLE,
        SHP_POLI,
        SHP_ELLIPSE,
        SHP_RCT
    }
}
