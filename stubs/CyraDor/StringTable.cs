// Stands in for the obfuscator's string table of the program (hsnLdkMtt9W3LiVovy.StringTable),
// whose texts are not part of this project. A lookup gives a placeholder made from the id alone,
// "str" + id.
namespace hsnLdkMtt9W3LiVovy
{
    internal static class StringTable
    {
        internal static string U43RJ2rilf(int id)
        {
            return "str" + id;
        }
    }
}
