/*
 * Resolves metadata tokens to type and field handles in this assembly's first module; its static
 * constructor installs the resource resolver first, then caches that module's handle.
 */
using ResourceRuntime;
using System;
using System.Reflection;
namespace TokenResolution
{
	internal class MetadataTokens
	{
		internal static System.ModuleHandle moduleHandle;
		internal static RuntimeTypeHandle GetTypeHandle(int token)
		{
			return MetadataTokens.moduleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
		}
		internal static RuntimeFieldHandle GetFieldHandle(int token)
		{
			return MetadataTokens.moduleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
		}
		static MetadataTokens()
		{
			ResourceResolver.Initialize();
			MetadataTokens.moduleHandle = typeof(MetadataTokens).Assembly.GetModules()[0].ModuleHandle;
		}
	}
}
