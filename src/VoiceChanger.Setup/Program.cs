/*
 * Entry point that shows the setup window on the first launch; any further launch only brings
 * existing windows to the front.
 */
using System;
using System.Windows;
using Microsoft.VisualBasic.ApplicationServices;
using VoiceChanger.Setup.Common;
using VoiceChanger.Setup.Help;

namespace VoiceChanger.Setup
{
	public class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			WindowSingleInstanceHelp singleInstance = new WindowSingleInstanceHelp();
			singleInstance.Startup += delegate 
			{
				// Runs before App is constructed, because App's constructor reads its language
				// values.
				SetupInfo.Current.Init(delegate (SetupInfo appInfo)
				{
				});
				App app = new App();
				app.MainWindow = new MainWindow();
				app.MainWindow.Show();
				app.Run();
			};
			singleInstance.StartupNextInstance += delegate
			{
				TopMostHelp.TopMostWindows();
			};
			singleInstance.Run(args);
		}
	}
}
