using System;
using System.IO;
using System.Xml;

namespace RalneVo.ClassCommon
{
    /// <summary> Utilità comuni: limiti, file e cartelle temporanei, attributi XML. </summary>
    internal static class ClassUtily
    {
        /// <summary> value brought within min..max. </summary>
        internal static int MinMax(int value, int min, int max)
        {
            return value < min ? min : (value > max ? max : value);
        }
        internal static double MinMax(double value, double min, double max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        /// <summary>
        /// Deletes the file if it is there; with bForce its read-only and hidden flags are cleared
        /// first. Nothing is thrown: a file that cannot be deleted stays.
        /// </summary>
        internal static void EliminaFile(string path, bool bForce = false)
        {
            if (string.IsNullOrEmpty(path))
                return;
            try
            {
                if (!File.Exists(path))
                    return;
                if (bForce)
                    File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
            }
            catch { }
        }

        /// <summary>
        /// Creates a new empty file named prefix + a unique part + ".tmp" in dir (the system temp
        /// folder when dir is empty) and returns its path, or "" when it cannot be created.
        /// </summary>
        internal static string GetTempFile(string prefix, string dir)
        {
            try
            {
                string path = Path.Combine(string.IsNullOrEmpty(dir) ? Path.GetTempPath() : dir,
                    prefix + Guid.NewGuid().ToString("N") + ".tmp");
                using (new FileStream(path, FileMode.CreateNew)) { }
                return path;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary> Creates a new folder with a unique name in dir (the system temp folder when dir is empty) and returns its path, or "" when it cannot be created. </summary>
        internal static string GetTempDirectory(string dir)
        {
            try
            {
                string path = Path.Combine(string.IsNullOrEmpty(dir) ? Path.GetTempPath() : dir, "tmp" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(path);
                return path;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary> True when the folder exists, creating it (and its parents) if needed. </summary>
        internal static bool CreateDirectory(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return Directory.Exists(path);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Removes the folder, with bRecursive also its content (otherwise only an empty folder
        /// goes). Nothing is thrown.
        /// </summary>
        internal static void RemoveDirectory(string path, bool bRecursive)
        {
            try
            {
                if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                    Directory.Delete(path, bRecursive);
            }
            catch { }
        }

        /// <summary> Il valore dell'attributo, "" quando il nodo o l'attributo manca. </summary>
        internal static string LeggiAttributo(XmlNode node, string name)
        {
            if (node == null || node.Attributes == null)
                return string.Empty;
            XmlAttribute attr = node.Attributes[name];
            return attr == null ? string.Empty : attr.Value;
        }
    }
}
