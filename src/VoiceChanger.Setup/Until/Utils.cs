/*
 * Two file helpers: one builds a path inside a named folder under the current user's roaming
 * ApplicationData directory and creates that folder if needed, and the other overwrites a text
 * file as UTF-8.
 */
using System;
using System.IO;
using System.Text;

namespace VoiceChanger.Setup.Until
{
    public class Utils
    {
        /// <summary>
        /// 用户数据目录(ApplicationData)下 folderName 文件夹中 fileName 的路径，文件夹不存在时创建
        /// </summary>
        public static string CreateUserRoleFilePath(string fileName, string folderName)
        {
            string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), folderName);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            return Path.Combine(folderPath, fileName);
        }

        /// <summary>
        /// 以UTF-8覆盖写入文本文件
        /// </summary>
        public static void TxtFileOverwrite(string path, string text)
        {
            // Replaces any existing content, and Encoding.UTF8 writes a byte-order mark first.
            File.WriteAllText(path, text, Encoding.UTF8);
        }
    }
}
