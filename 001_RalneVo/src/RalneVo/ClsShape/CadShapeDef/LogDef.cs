namespace RalneVo.ClsShape.CadShapeDef
{
    /// <summary> Categorie e messaggi della traccia </summary>
    internal static class LOG_CLASS
    {
        /// <summary>
        /// The value equals the constant's name, so a trace entry can be searched for by the
        /// identifier itself.
        /// </summary>
        internal const string Shape_ResolPart = "Shape_ResolPart";
    }
    internal static class CADPalette
    {
        internal const string MSG_EXPORT_START = "Export start";
    }
    internal static class myGlobal
    {
        internal const string CST_MSGTYPE_INFO = "INFO";
    }
}
