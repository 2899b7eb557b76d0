// Stand-in for the maker's AlreTraUtils library (not to be had): the program's version, and the
// check for a newer one. App.config's "UpdateFileURL" names a version file (a path, relative to the
// program folder); its first line is the version it offers.
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using AlreTraCommon;

namespace AlreTraUtils
{
    public static class UpdateHelper
    {
        /// <summary>The version of the running program (the entry assembly).</summary>
        public static string Version
        {
            get
            {
                Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                return assembly.GetName().Version.ToString();
            }
        }

        /// <summary>Where the version file of the updates is, from App.config "UpdateFileURL".</summary>
        public static string UpdateFileURL
        {
            get { return ConfigurationManager.AppSettings["UpdateFileURL"] ?? string.Empty; }
        }

        /// <summary>
        /// Succeeds only when the version file offers a version newer than Version; otherwise the
        /// error message says why not (no newer version, no address, file not readable).
        /// </summary>
        public static Task<Result> CheckedUpdate()
        {
            return Task.Run(() => check());
        }

        private static Result check()
        {
            string url = UpdateFileURL;
            if (string.IsNullOrWhiteSpace(url))
            {
                return new Result(false, "未配置更新地址(UpdateFileURL)");
            }
            string text;
            try
            {
                text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, url));
            }
            catch (Exception ex)
            {
                return new Result(false, "读取更新文件失败(" + url + "): " + ex.Message);
            }
            string[] lines = (text ?? string.Empty).Trim().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string firstLine = lines.Length > 0 ? lines[0].Trim() : string.Empty;
            System.Version offered;
            if (!System.Version.TryParse(firstLine, out offered))
            {
                return new Result(false, "更新文件中没有有效的版本号: " + firstLine);
            }
            System.Version current = System.Version.Parse(Version);
            if (offered > current)
            {
                return new Result(true, null);
            }
            return new Result(false, "已是最新版本(" + current + ")");
        }
    }
}
