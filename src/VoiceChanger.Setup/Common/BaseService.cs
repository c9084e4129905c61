using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VoiceChanger.Setup.Help
{
    /// <summary>
    /// The abstract base class of service.
    /// </summary>
    public abstract class BaseService : INotifyPropertyChanged
    {
        /// <summary>
        /// An event that is issued when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性变更
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            //Tips: CallerMemberName 属性，保证了你在调用时不用传递属性名，自动获取属性名的值。
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
