using RalneVo.ClassCommon;
using RalneVo.CadGeos;
using RalneVo.DxfLibrary;
using RalneVo.ClsShape.CadClipper;

namespace RalneVo.ClsShape.CadShapeDef
{
    /// <summary> А class of operation with one shape </summary>
    internal partial class ClassDataShape
    {
    }
}
