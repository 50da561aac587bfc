/*
 * Defines a static Initialize hook whose body does nothing.
 */
namespace ModuleInit
{
	internal class InitHook
	{
		private static bool initialized;
		internal static void Initialize()
		{
		}
	}
}
