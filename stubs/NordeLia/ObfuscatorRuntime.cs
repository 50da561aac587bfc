// Stands in for the obfuscator's runtime (hsnLdkMtt9W3LiVovy.dlLFmbU8fZgjw22Fes) and for the other
// half of ResourceRuntime.ResourceResolver (the header-field enum and the loader) that
// ModuleStartup.cs and ResourceResolver.cs call. The hidden resource assembly and the string texts
// are not part of this project: the start-up does nothing, a string lookup gives "str" + id, and
// the loader loads nothing, so the resolver knows no resource names.
using System.IO;

namespace hsnLdkMtt9W3LiVovy
{
	internal static class dlLFmbU8fZgjw22Fes
	{
		internal static void fgRRjcGSFF()
		{
		}
		internal static string U43RJ2rilf(int id)
		{
			return "str" + id;
		}
		internal class CpJGUxh6wgbKtNBhbG : BinaryReader
		{
			internal CpJGUxh6wgbKtNBhbG(Stream input) : base(input)
			{
			}
			// Reads the rest of the stream.
			internal object RgtTUJcyZL()
			{
				return ReadBytes((int)(BaseStream.Length - BaseStream.Position));
			}
			internal object AjmTGI64W7(int count)
			{
				return ReadBytes(count);
			}
		}
	}
}
namespace ResourceRuntime
{
	internal partial class ResourceResolver
	{
		// Header fields, as indexes of 32-bit words: Decompress reads the output size at index 3.
		internal enum MqKafnwtLyT5SfZFqem
		{
			mSzxoknXy = 3
		}
		private static void dTKT6Nyq7G()
		{
			loaded = true;
		}
	}
}
