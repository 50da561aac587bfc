/*
 * Its static constructor calls fgRRjcGSFF first, then ResourceResolver.Initialize.
 */
using ResourceRuntime;
internal class ModuleStartup
{
	static ModuleStartup()
	{
		hsnLdkMtt9W3LiVovy.dlLFmbU8fZgjw22Fes.fgRRjcGSFF();
		ResourceResolver.Initialize();
	}
}
