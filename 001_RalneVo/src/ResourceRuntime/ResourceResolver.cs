/*
 * Subscribes one AppDomain ResourceResolve handler and answers it from a second assembly that
 * dTKT6Nyq7G loads on demand. A request whose name is in resourceNames gets that assembly. The
 * name list reported for one particular assembly is merged with the second assembly's names. The
 * nested Decompressor unpacks blocks with a 32-byte header, either stored raw or encoded as
 * literals and back-references steered by 32-bit control words. The other members wrap stream,
 * reader and assembly calls behind object parameters.
 */
using TokenResolution;
using hsnLdkMtt9W3LiVovy;
using ModuleInit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
namespace ResourceRuntime
{
	internal partial class ResourceResolver
	{
		internal class Decompressor
		{
			/// <summary>
			/// Reads size bytes as a little-endian value; on little-endian hosts four bytes are
			/// always read, which is why Decompress masks the result, and elsewhere a size outside
			/// 1 to 4 yields 0.
			/// </summary>
			private unsafe static uint ReadValue(void* source, uint size)
			{
				uint result = 0u;
				if (System.BitConverter.IsLittleEndian)
				{
					result = *(uint*)source;
				}
				else
				{
					byte* bytes = (byte*)source;
					if (size != 1u)
					{
						switch (size)
						{
						case 2u:
							result = (uint)((uint)*bytes | (uint)bytes[1] << 8);
							break;
						case 3u:
							result = (uint)((uint)*bytes | (uint)bytes[1] << 8 | (uint)bytes[2] << 16);
							break;
						case 4u:
							result = (uint)((uint)*bytes | (uint)bytes[1] << 8 | (uint)bytes[2] << 16 | (uint)bytes[3] << 24);
							break;
						}
					}
					else
					{
						result = (uint)(*bytes);
					}
				}
				return result;
			}
			/// <summary>
			/// Stops at the first differing byte; a count of zero returns true.
			/// </summary>
			private unsafe static bool BytesEqual(void* first, void* second, uint count)
			{
				bool equal = true;
				for (uint index = 0u; index < count; index++)
				{
					if (!equal)
					{
						break;
					}
					equal = (((byte*)first)[(int)index] == ((byte*)second)[(int)index]);
				}
				return equal;
			}
			private unsafe static void Fill(void* target, byte value, uint count)
			{
				for (uint index = 0u; index < count; index++)
				{
					((byte*)target)[(int)index] = value;
				}
			}
			private unsafe static void Copy(void* target, void* source, uint count)
			{
				for (uint index = 0u; index < count; index++)
				{
					((byte*)target)[(int)index] = ((byte*)source)[(int)index];
				}
			}
			/// <summary>
			/// On little-endian hosts it copies whole 4-byte words, so it can write up to 3 bytes
			/// past count. Elsewhere it calls Copy only when the regions cannot overlap, and
			/// otherwise copies forward byte by byte. With overlap the source pattern repeats:
			/// source one byte behind target with count 5 replicates one byte five times.
			/// </summary>
			private unsafe static void CopyBlock(byte* target, byte* source, uint count)
			{
				byte* end;
				if (System.BitConverter.IsLittleEndian)
				{
					if (count < 5u)
					{
						*(uint*)target = *(uint*)source;
					}
					else
					{
						end = target + (int)count;
						while (target < end)
						{
							*(uint*)target = *(uint*)source;
							target += 4;
							source += 4;
						}
					}
				}
				else if (count > 8u && source + (int)count < target)
				{
					Copy((void*)target, (void*)source, count);
				}
				else
				{
					end = target + (int)count;
					while (target < end)
					{
						*target = *source;
						target++;
						source++;
					}
				}
			}
			/// <summary>
			/// Treats the bytes from offset as 32-bit values and reads the one at index field, so a
			/// field of 3 reads bytes offset+12 to offset+15.
			/// </summary>
			private unsafe static uint ReadHeaderField(byte[] data, uint offset, ResourceResolver.MqKafnwtLyT5SfZFqem field)
			{
				uint result = 0u;
				fixed (byte* ptr = data)
				{
					result = *(uint*)((int*)(ptr + (int)offset) + (int)field);
				}
				return result;
			}
			public static uint GetDecompressedSize(byte[] data, uint offset)
			{
				return ResourceResolver.Decompressor.ReadHeaderField(data, offset, ResourceResolver.MqKafnwtLyT5SfZFqem.mSzxoknXy);
			}
			/// <summary>
			/// Returns the bytes written. Header word 3 gives the output length, and output must be
			/// at least that long; if header word 4 is not 1, the payload is copied unchanged.
			/// </summary>
			private unsafe static uint Decompress(byte[] data, uint offset, byte[] output)
			{
				uint result;
				fixed (byte* dataStart = data)
				{
					fixed (byte* outputStart = output)
					{
						byte* header = dataStart + (int)offset;
						uint headerSize = 32u;
						byte* source = header + (int)headerSize;
						byte* target = outputStart;
						uint* headerFields = (uint*)header;
						byte* outputEnd = outputStart + (int)ResourceResolver.Decompressor.ReadValue((void*)(headerFields + 3), 4u);
						// Flags are consumed lowest bit first; the value 1 means the current word
						// is used up, so the next control word is read.
						uint control = 1u;
						// Indexed by the low four flags when the lowest is 0, it counts the zero
						// flags in a row, up to four; 8 (binary 1000) gives 3 literals, and the
						// fourth flag is a match.
						uint[] literalCounts = new uint[]
						{
							4u,
							0u,
							1u,
							0u,
							2u,
							0u,
							1u,
							0u,
							3u,
							0u,
							1u,
							0u,
							2u,
							0u,
							1u,
							0u
						};
						// The fast loop stops 4 bytes before the end because literal steps always
						// copy a whole word.
						byte* fastEnd = outputEnd - 4;
						if (ResourceResolver.Decompressor.ReadValue((void*)(headerFields + 4), 4u) != 1u)
						{
							ResourceResolver.Decompressor.Copy((void*)outputStart, (void*)(header + (int)headerSize), ResourceResolver.Decompressor.ReadValue((void*)(headerFields + 3), 4u));
							result = ResourceResolver.Decompressor.ReadValue((void*)(headerFields + 3), 4u);
						}
						else if (target >= fastEnd)
						{
							// With 4 output bytes or fewer, the first control word is skipped and
							// every byte is taken as a literal.
							source += 4;
							while (target < outputEnd)
							{
								*target = *source;
								target++;
								source++;
							}
							result = (uint)(target - outputStart);
						}
						else
						{
							uint distance;
							uint length;
							while (true)
							{
								if (control == 1u)
								{
									control = ResourceResolver.Decompressor.ReadValue((void*)source, 4u);
									source += 4;
								}
								uint word = ResourceResolver.Decompressor.ReadValue((void*)source, 4u);
								// A set flag marks a back-reference or run, and the low bits of
								// word select one of six token forms.
								if ((control & 1u) == 1u)
								{
									control >>= 1;
									if ((word & 3u) == 0u)
									{
										// One-byte token ending in 00: distance in bits 2 to 7,
										// length 3; byte 0x14 gives distance 5.
										distance = ((word & 255u) >> 2);
										ResourceResolver.Decompressor.CopyBlock(target, target - (int)distance, 3u);
										target += 3;
										source++;
									}
									else if ((word & 2u) == 0u)
									{
										// Two-byte token ending in 01: 14-bit distance, length 3.
										distance = ((word & 65535u) >> 2);
										ResourceResolver.Decompressor.CopyBlock(target, target - (int)distance, 3u);
										target += 3;
										source += 2;
									}
									else if ((word & 1u) == 0u)
									{
										// Two-byte token ending in 10: length bits 2 to 5 plus 3
										// (3 to 18), 10-bit distance.
										distance = ((word & 65535u) >> 6);
										length = ((word >> 2 & 15u) + 3u);
										ResourceResolver.Decompressor.CopyBlock(target, target - (int)distance, length);
										target += (int)length;
										source += 2;
									}
									else if ((word & 4u) == 0u)
									{
										// Three-byte token ending in 011: length bits 3 to 7 plus
										// 3 (3 to 34), distance bits 8 to 23.
										distance = ((word & 16777215u) >> 8);
										length = ((word >> 3 & 31u) + 3u);
										ResourceResolver.Decompressor.CopyBlock(target, target - (int)distance, length);
										target += (int)length;
										source += 3;
									}
									else if ((word & 8u) == 0u)
									{
										// Four-byte token ending in 0111: length bits 4 to 14 plus
										// 3 (3 to 2050), distance bits 15 to 31.
										distance = word >> 15;
										length = ((word >> 4 & 2047u) + 3u);
										ResourceResolver.Decompressor.CopyBlock(target, target - (int)distance, length);
										target += (int)length;
										source += 4;
									}
									else
									{
										// Three-byte run ending in 1111: a count of 0 to 4095 from
										// bits 4 to 15 and the repeated byte from bits 16 to 23.
										byte value = (byte)(word >> 16);
										length = word >> 4 & 4095u;
										ResourceResolver.Decompressor.Fill((void*)target, value, length);
										target += (int)length;
										source += 3;
									}
								}
								else
								{
									// Four bytes are copied but only literalCounts of them are
									// kept, and as many flags are consumed; the loop exits only
									// from this branch.
									ResourceResolver.Decompressor.CopyBlock(target, source, 4u);
									target += (int)literalCounts[control & 15u];
									source += (int)literalCounts[control & 15u];
									control >>= (int)((byte)literalCounts[control & 15u]);
									if (target >= fastEnd)
									{
										break;
									}
								}
							}
							// The tail treats every byte as a literal; when control reaches 1,
							// four source bytes are skipped and control restarts at 2^31, reaching
							// 1 again after 31 bytes.
							while (target < outputEnd)
							{
								if (control == 1u)
								{
									source += 4;
									control = 2147483648u;
								}
								*target = *source;
								target++;
								source++;
								control >>= 1;
							}
							result = (uint)(target - outputStart);
						}
					}
				}
				return result;
			}
			/// <summary>
			/// Finds a public static method taking one byte array on the token-resolved type, named
			/// by U43RJ2rilf, and invokes it with data.
			/// </summary>
			internal static object InvokeByteLoader(byte[] data)
			{
				return Type.GetTypeFromHandle(MetadataTokens.GetTypeHandle(16777328)).GetMethod(dlLFmbU8fZgjw22Fes.U43RJ2rilf(14774), new Type[]
				{
					typeof(byte[])
				}).Invoke(null, new object[]
				{
					data
				});
			}
			/// <summary>
			/// Returns null for a reported size of zero; otherwise it allocates exactly that size
			/// and ignores the count Decompress returns.
			/// </summary>
			public static byte[] Unpack(byte[] data, uint offset)
			{
				uint size = ResourceResolver.Decompressor.GetDecompressedSize(data, offset);
				byte[] result = null;
				if (size != 0u)
				{
					result = new byte[(long)((ulong)size)];
					ResourceResolver.Decompressor.Decompress(data, offset, result);
				}
				return result;
			}
		}
		/// <summary>
		/// Starts empty, so no name matches until the array is replaced.
		/// </summary>
		private static string[] resourceNames = new string[0];
		private static object resourceAssembly = null;
		private static bool loaded = false;
		private static bool initialized = false;
		/// <summary>
		/// Only the assembly owning the token-resolved type gets its own names followed by
		/// resourceAssembly's; other assemblies pass through.
		/// </summary>
		internal static string[] GetManifestResourceNames(Assembly assembly)
		{
			if (assembly == Type.GetTypeFromHandle(MetadataTokens.GetTypeHandle(33554684)).Assembly)
			{
				if (!loaded)
				{
					dTKT6Nyq7G();
				}
				List<string> list = new List<string>();
				list.AddRange(assembly.GetManifestResourceNames());
				list.AddRange(((Assembly)resourceAssembly).GetManifestResourceNames());
				return list.ToArray();
			}
			return assembly.GetManifestResourceNames();
		}
		/// <summary>
		/// Exact, case-sensitive match against resourceNames; null tells the runtime this handler
		/// has no such resource.
		/// </summary>
		private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
		{
			if (!loaded)
			{
				dTKT6Nyq7G();
			}
			string name = args.Name;
			for (int i = 0; i < resourceNames.Length; i++)
			{
				if (resourceNames[i] == name)
				{
					return (Assembly)resourceAssembly;
				}
			}
			return null;
		}
		/// <summary>
		/// Each construction subscribes the handler again, then calls InitHook.Initialize.
		/// </summary>
		public ResourceResolver()
		{
			AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(ResourceResolver.OnResourceResolve);
			InitHook.Initialize();
		}
		/// <summary>
		/// The flag is set before construction, so later callers such as ModuleStartup and
		/// MetadataTokens find it set and the handler is subscribed only once.
		/// </summary>
		internal static void Initialize()
		{
			if (!initialized)
			{
				initialized = true;
				new ResourceResolver();
			}
		}
		internal static Type TypeFromHandle(RuntimeTypeHandle handle)
		{
			return Type.GetTypeFromHandle(handle);
		}
		/// <summary>
		/// These helpers cast their object parameters, so a wrong type throws InvalidCastException.
		/// </summary>
		internal static object GetManifestStream(object assembly, object name)
		{
			return ((Assembly)assembly).GetManifestResourceStream((string)name);
		}
		internal static object ReadReaderBytes(object reader)
		{
			return ((dlLFmbU8fZgjw22Fes.CpJGUxh6wgbKtNBhbG)reader).RgtTUJcyZL();
		}
		/// <summary>
		/// Setting Position, like reading Length, throws NotSupportedException on streams that
		/// cannot seek.
		/// </summary>
		internal static void SetPosition(object stream, long position)
		{
			((System.IO.Stream)stream).Position = position;
		}
		internal static long GetLength(object stream)
		{
			return ((System.IO.Stream)stream).Length;
		}
		internal static object ReadReaderCount(object reader, int count)
		{
			return ((dlLFmbU8fZgjw22Fes.CpJGUxh6wgbKtNBhbG)reader).AjmTGI64W7(count);
		}
		internal static object InvokeByteLoader(object data)
		{
			return Decompressor.InvokeByteLoader((byte[])data);
		}
		internal static void WriteStream(object stream, object buffer, int offset, int count)
		{
			((System.IO.Stream)stream).Write((byte[])buffer, offset, count);
		}
		internal static int ReadStream(object stream, object buffer, int offset, int count)
		{
			return ((System.IO.Stream)stream).Read((byte[])buffer, offset, count);
		}
		internal static void DisposeObject(object value)
		{
			((IDisposable)value).Dispose();
		}
		internal static object MemoryToArray(object stream)
		{
			return ((System.IO.MemoryStream)stream).ToArray();
		}
		internal static void DisposeStream(object stream)
		{
			((System.IO.Stream)stream).Dispose();
		}
		internal static object Decompress(object data, uint offset)
		{
			return ResourceResolver.Decompressor.Unpack((byte[])data, offset);
		}
		internal static object GetResourceNames(object assembly)
		{
			return ((Assembly)assembly).GetManifestResourceNames();
		}
		internal static bool AlwaysTrue()
		{
			return true;
		}
		internal static object NullObject()
		{
			return null;
		}
	}
}
