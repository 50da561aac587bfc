namespace RalneVo.CadGeos.v2
{
    internal static class CadGeos
    {
        /// <summary>
        /// The OEM structures switch the geometry library on before any geometry call. The
        /// geometry written here needs no unlocking, so there is nothing to switch.
        /// </summary>
        internal static void OEMOn()
        {
        }
    }
}
