// Stands in for the obfuscator's string table (StringLib.lr.tr), whose texts are not part of this
// project. A lookup gives a placeholder made from the id alone, "str" + id.
namespace NordeLia
{
    internal static class StringLib {

        internal static class lr {

            internal static string tr(int id) {
                return "str" + id;
            }
        }
    }
}
