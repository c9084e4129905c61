/*
 * Uses the Visual Basic application framework only to keep one running instance: a second launch
 * is passed to the first process instead of starting.
 */
using Microsoft.VisualBasic.ApplicationServices;

namespace VoiceChanger.Setup.Help
{
    public class WindowSingleInstanceHelp : WindowsFormsApplicationBase
    {
        public WindowSingleInstanceHelp()
        {
            // 设置为单例应用程序
            this.IsSingleInstance = true;
        }

        /// <summary>
        /// Returning false stops Run before OnRun, so the framework creates no main form of its
        /// own.
        /// </summary>
        protected override bool OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // 返回 false 表示不启动新实例
            return false;
        }

    }
}
