namespace RalneVo.CadGeos.v2
{
    internal static class CadGeos
    {
        /// <summary>
        /// Switches the geometry functions on; the OEM structures call it before any geometry
        /// call. The functions are always on, so it does nothing.
        /// </summary>
        internal static void OEMOn()
        {
        }
    }
}
