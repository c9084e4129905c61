using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using VoiceChanger.Setup.Accounts;
using VoiceChanger.Setup.Common;
using VoiceChanger.Setup.Help;
using VoiceChanger.Setup.Models;
using VoiceChanger.Setup.Until;

namespace VoiceChanger.Setup
{
    public partial class MainWindow : Window
    {
        //账号配置与灰度配置
        private readonly Task configTask;

        private StateEnum state = StateEnum.Ready;

        private bool downloaded = false;

        public MainWindow()
        {
            InitializeComponent();
            DataContext = SetupInfo.Current;
            SettingService.Instance.LanguageChangedHandler += region =>
            {
                SetupInfo.Current.UICulture_Name = region;
                SetupInfo.Current.LangCode = region.Split('-')[0];
            };
            configTask = Task.Run(() =>
            {
                new AccountConfig { SureDelegate = SendNetPowerTools.TrackInstallerBegin }.DownLoadAccountConfig();
                AccountConfig.DownLoadAppConfig();
            });
        }

        private async void InstallButton_Click(object sender, RoutedEventArgs e)
        {
            InstallButton.IsEnabled = false;
            SendNetPowerTools.TrackInstallerInstallClick();
            await configTask;
            state = StateEnum.Downloading;
            string savePath;
            try
            {
                string url = SetupInfo.Current.DownLoadURL;
                savePath = Utils.CreateUserRoleFilePath(Path.GetFileName(new Uri(url).LocalPath), SetupInfo.Current.InstallerDir);
                long fileSize = await Task.Run(() => DownloadPackage(url, savePath));
                downloaded = true;
                SendNetPowerTools.TrackInstallerDownloadSuccess();
                SendNetPowerTools.TrackDownOverDataNum(fileSize);
            }
            catch (Exception ex)
            {
                SendNetPowerTools.TrackInstallerDownloadFailed(ex.Message);
                state = StateEnum.Ready;
                InstallButton.IsEnabled = true;
                return;
            }
            try
            {
                Process.Start(savePath);
                SendNetPowerTools.TrackInstallerStartSuccess();
                Close();
            }
            catch (Exception ex)
            {
                SendNetPowerTools.TrackInstallerStartFailed(ex.Message);
            }
        }

        private long DownloadPackage(string url, string savePath)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream responseStream = response.GetResponseStream())
            using (Stream fileStream = new FileStream(savePath, FileMode.Create))
            {
                long totalBytes = response.ContentLength;
                long totalCount = 0;
                double shownProgress = 0;
                byte[] bytes = new byte[2048];
                int currCount = responseStream.Read(bytes, 0, bytes.Length);
                while (currCount > 0)
                {
                    totalCount = currCount + totalCount;
                    fileStream.Write(bytes, 0, currCount);
                    //进度按0.1%刷新
                    double progress = totalBytes > 0 ? Math.Round(totalCount * 1000.0 / totalBytes) / 10 : 0;
                    if (progress != shownProgress)
                    {
                        shownProgress = progress;
                        Dispatcher.BeginInvoke(new Action(() => DownloadProgress.Value = progress));
                    }
                    currCount = responseStream.Read(bytes, 0, bytes.Length);
                }
                return totalCount;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!downloaded)
            {
                SendNetPowerTools.TrackInstallerCancelClick(state);
            }
            base.OnClosing(e);
        }
    }
}
