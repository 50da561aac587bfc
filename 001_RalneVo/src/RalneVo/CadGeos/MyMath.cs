namespace RalneVo.CadGeos
{
    internal static class MyMath
    {
        /// <summary> Millimetri in un pollice (inch → mm) </summary>
        internal const double InchMM = 25.4;
    }
}
