namespace RalneVo.DxfLibrary.v2
{
    internal static class DxfParsing
    {
        /// <summary> Nomi degli attributi delle coordinate di un vertice. </summary>
        internal const string code_x = "X";
        internal const string code_y = "Y";
    }
}
