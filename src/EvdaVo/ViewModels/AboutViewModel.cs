/*
 * Supplies the about view with a fixed title, a version line built from UpdateHelper.Version, and
 * the change log text read from ChangeLog.txt in the application base directory. When that file is
 * missing, the change log shows a fallback message instead.
 */
using System;
using System.Text;
using AlreTraUtils;
using System.IO;

namespace EvdaVo.ViewModels
{
    /// <summary>
    /// 关于视图的Model
    /// </summary>
    public class AboutViewModel : Caliburn.Micro.PropertyChangedBase
    {
        public string Title
        {
            get { return "关于示例客户端"; }
        }

        /// <summary>
        /// 获取版本信息
        /// </summary>
        public string VersionInfo
        { 
            get 
            {
                return "版本: " + UpdateHelper.Version;
            }
        }

        /// <summary>
        /// 获取更新日志
        /// </summary>
        public string ChangeLog
        {
            get 
            {
                if (!File.Exists(_changeLogPath))
                {
                    return "无法找到更新日志文件";
                }

                // The file is read again on every get, and nothing is cached. It is decoded with
                // Encoding.Default, so it must be saved in the system default encoding rather than
                // relying on UTF-8.
                return File.ReadAllText(_changeLogPath, Encoding.Default);
            }
        }

        private string _changeLogPath = AppDomain.CurrentDomain.BaseDirectory + "ChangeLog.txt";
    }
}
