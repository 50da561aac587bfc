using System;
using System.Drawing;
using System.Windows.Forms;
using NordeLia;

namespace CyraDor
{
    /// <summary>
    /// Stato comune del programma: il motore di nesting, i flag condivisi fra le finestre e le
    /// misure usate per disegnare.
    /// </summary>
    internal static class CommonSet
    {
        #region Engine and state

        /// <summary>
        /// The nesting engine, created once by frmMain.InitControls and shared by every window.
        /// </summary>
        internal static Nesting mNestingEOM;

        internal static bool bLicenceValid;
        internal static bool bDemo;
        internal static bool bIsCopy;
        internal static bool bdataChanged;
        internal static bool bCompiled;
        internal static bool bInChildLoop;

        /// <summary>
        /// Unità di misura del motore: 0 = mm, 1 = inch (0 while no engine exists).
        /// </summary>
        internal static int Unit
        {
            get { return mNestingEOM != null ? mNestingEOM.Unit : 0; }
        }

        internal static double TotalTime;
        internal static string AppDate = Application.ProductVersion;
        internal static string sLastFilename = string.Empty;
        internal static string sLastOpenFolder = string.Empty;
        internal static string helpFilePath = Application.StartupPath + @"\CyraDor.chm";

        #endregion

        #region Drawing

        /// <summary>
        /// Margine in pixel attorno al disegno e larghezza del righello.
        /// </summary>
        internal static int picOffset = 20;
        internal static float sizeRule = 20f;

        /// <summary>
        /// Unità del modello per pixel, calcolate da RenderSheet.
        /// </summary>
        internal static double aspectX = 1.0;
        internal static double aspectY = 1.0;
        internal static double aspectXY = 1.0;

        /// <summary>
        /// Tolleranza per la linearizzazione degli archi.
        /// </summary>
        internal static double Epslon = 0.001;

        private static readonly Color[] colors = new Color[]
        {
            Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.Goldenrod, Color.MediumPurple, Color.Chocolate,
            Color.CadetBlue, Color.OliveDrab, Color.Orchid, Color.DarkCyan, Color.Peru, Color.SlateBlue
        };

        /// <summary>
        /// Colour of the part in grid row (or with ID) index + 1; the palette repeats every 12 parts.
        /// </summary>
        internal static Color GetColor(int index)
        {
            return colors[Math.Abs(index) % colors.Length];
        }

        /// <summary>
        /// Arrotonda x al multiplo più vicino di multiple, e.g. MROUND(7.3, 5) = 5 and MROUND(7.6, 5) = 10.
        /// </summary>
        internal static double MROUND(double x, double multiple)
        {
            return Math.Round(x / multiple, MidpointRounding.AwayFromZero) * multiple;
        }

        #endregion

        /// <summary>
        /// Testo dell'errore del motore.
        /// </summary>
        internal static string GetErrorMessage(NestErrors err)
        {
            return mNestingEOM != null ? mNestingEOM.ErrorMessage(err) : err.ToString();
        }
    }
}
