/*
 * Brings the application's main WPF window to the front from any thread by running on its
 * dispatcher. It calls the user32 ShowWindowAsync and SetForegroundWindow functions on the
 * window's handle.
 */
using System;
using System.Runtime.InteropServices;

namespace VoiceChanger.Setup.Help
{
    public class TopMostHelp
    {


        [DllImport("User32.dll")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("user32.dll")]
        public static extern int SetForegroundWindow(IntPtr hWnd);
        /// <summary>
        /// 显示已经存在的主窗口
        /// </summary>
        public static void TopMostWindows()
        {

            // Dispatcher.Invoke runs the block on the UI thread and waits for it. If there is no
            // Application.Current, nothing happens.
            System.Windows.Application.Current?.Dispatcher.Invoke(new Action(() =>
            {
                if (System.Windows.Application.Current?.MainWindow != null)
                {
                    //如果未显示 打开
                    if (!System.Windows.Application.Current.MainWindow.IsVisible )
                    {
                       // The window is shown before its handle is read, because
                       // WindowInteropHelper.Handle is zero for a window that has never been
                       // shown.
                       System.Windows.Application.Current.MainWindow.Show();
                    }
                    //激活
                    var wih = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow);
                    IntPtr Hwnd = wih.Handle;
                    // 1 is the Win32 normal-show command, which restores a minimized window before
                    // it is brought to the foreground.
                    ShowWindowAsync(Hwnd, 1);
                    SetForegroundWindow(Hwnd);
                }
            }));
        }
    }
}
