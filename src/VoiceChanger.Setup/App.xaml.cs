/*
 * Creates the WPF application object and copies the loaded language settings into the shared
 * setting service.
 */
using System.Windows;
using VoiceChanger.Setup.Common;
using VoiceChanger.Setup.Help;

namespace VoiceChanger.Setup
{
	public partial class App : Application
	{
		public App()
		{
			this.InitializeComponent();
			// Must run before the two copies below, because they read the values it loads.
			SetupInfo.Current.LoadChangeLanguage();
			SettingService.Instance.LangCode = SetupInfo.Current.LangCode;
			SettingService.Instance.Language = SetupInfo.Current.UICulture_Name;
		}

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
		}
	}
}
