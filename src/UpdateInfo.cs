/*
 * Settable fields filled from an update check result; nothing is validated here, and the strings
 * stay null until set.
 */
namespace PvZRHModfied
{
    // 更新检查接口返回的信息
    public class UpdateInfo
    {
        public bool UpdateAvailable { get; set; }
        public string LatestVersion { get; set; }
        public string MinVersion { get; set; }
        public string MinVersionMessage { get; set; }
        public string Message { get; set; }
        public string Changelog { get; set; }
        public string Url { get; set; }
    }
}
