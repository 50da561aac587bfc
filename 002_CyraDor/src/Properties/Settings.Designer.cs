using System.Configuration;

namespace CyraDor.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
	internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		private static CyraDor.Properties.Settings defaultInstance;

		public static CyraDor.Properties.Settings Default
		{
			get
			{
				return CyraDor.Properties.Settings.defaultInstance;
			}
		}

		public Settings()
		{
		}

		static Settings()
		{
			CyraDor.Properties.Settings.defaultInstance = (CyraDor.Properties.Settings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new CyraDor.Properties.Settings());
		}
	}
}
