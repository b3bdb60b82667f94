/*
 * A WPF window that acts as an external control panel for the game. It starts a local TCP server
 * through TcpCommunication and turns almost every button, checkbox and text field into a
 * plain-text command sent through SendMessage. Replies arrive as "type|content" strings on
 * StatusChanged and are handled on the UI thread. Startup runs in a fixed order: update check,
 * lawn grids, combo boxes, data binding, travel entry table, mod-loader checks, then the server.
 * Game-folder logic (GetGamePath, IsBepInExMissing, CheckMelon) is shared by startup and StartPVZ,
 * which unpacks the loader, copies the plugin DLLs and launches the game.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using MaterialDesignThemes.Wpf;
using System.Globalization;
using System.Threading;
using Newtonsoft.Json;
using PvZRHModfied.Resources;
using System.Text.RegularExpressions;
using System.Windows.Media.TextFormatting;
using System.Collections.Concurrent;
using MessageBox = System.Windows.MessageBox;
namespace PvZRHModfied
{
    public partial class MainWindow : Window
    {
        // 存储旅行条目的字典
        private Dictionary<string, TravelEntry> travelEntries;
        /// <summary>
        /// Holds 66 cells (6 rows by 11 columns) built by InitializeLawnGrid. LawnButton_Click
        /// reads a LawnPosition from the clicked button's DataContext, and InitializeAsync sets
        /// DataContext = this only after this list is filled.
        /// </summary>
        public List<LawnPosition> LawnPositions { get; set; }
        /// <summary>
        /// Same 6 by 11 layout as LawnPositions, but with separate LawnPosition objects.
        /// PlantLawnButton_Click reads these for plant summons.
        /// </summary>
        public List<LawnPosition> PlantLawnPositions { get; set; }
        /// <summary>
        /// Sent to the update service as the version query parameter. CompareVersions also checks
        /// it against the server's MinVersion and LatestVersion.
        /// </summary>
        private const string CURRENT_VERSION = "2.1.9";
        /// <summary>
        /// CheckForUpdates appends "?version=" plus CURRENT_VERSION to this address.
        /// </summary>
        private const string UPDATE_CHECK_URL = "https://update.example/api/check_update";
        /// <summary>
        /// Downloaded into BepInEx.zip beside the executable. StartPVZ later extracts that same zip
        /// into the game folder.
        /// </summary>
        private const string BEPINEX_INSTALL_URL = "https://download.example/BepInEx.zip";
        /// <summary>
        /// The last right-click point, measured relative to the clicked image. The zoom offset in
        /// Image_MouseRightButtonDown is computed from it.
        /// </summary>
        private System.Windows.Point _mousePosition;
        /// <summary>
        /// MainWindow_KeyDown compares the last ten pressed keys against this list, in order.
        /// </summary>
        private readonly List<Key> secretSequence = new List<Key>
        { 
            Key.Up, Key.Up, Key.Down, Key.Down,
            Key.Left, Key.Right, Key.Left, Key.Right,
            Key.B, Key.A
        };
        
        /// <summary>
        /// A sliding window of recent keys that never holds more than secretSequence.Count entries.
        /// The oldest key is dropped first.
        /// </summary>
        private List<Key> userInput = new List<Key>();
        /// <summary>
        /// The only channel to the game. InitializeAsync starts its server, SendMessage writes to
        /// it, and StatusChanged delivers incoming messages.
        /// </summary>
        private TcpCommunication communication = new TcpCommunication();

        public MainWindow()
        {
            // InitializeAsync is async void, so the constructor returns at its first await inside
            // CheckForUpdates. Grid, combo box and travel setup therefore run only after the
            // update check finishes, which can take up to its 10-second timeout.
            InitializeComponent();
            InitializeAsync();
            KeyDown += MainWindow_KeyDown;
        }
        private async void InitializeAsync()
        {
            try
            {
                // Runs first so that a forced update can shut the application down before the
                // server binds its port or the game checks run.
                await CheckForUpdates();
                // The lists must be filled before DataContext is set on the next lines, so the
                // first binding pass sees all 66 cells.
                InitializeLawnGrid();
                InitComboBox();
                DataContext = this;
                InitializeTravelEntries();
                // A version.dll in the game folder counts as the other mod loader. When it is
                // found, the user is told and shutdown is requested.
                if (CheckMelon())
                {
                    System.Windows.MessageBox.Show("当前游戏版本使用的模组前置不是BepinEx，请确认自己的模组前置后再启动修改器");
                    System.Windows.Application.Current.Shutdown();
                }
                // Not awaited, so the download prompt and progress run alongside the server start
                // below. Any download error is reported inside CheckAndDownloadBepinEx.
                CheckAndDownloadBepinEx();
                // StartServer runs on a pool thread, and the await returns when it returns. Any
                // exception it throws reaches the catch blocks below through this await. The
                // StatusChanged handler is attached only after that point.
                await Task.Run(() => communication.StartServer(25502));
                communication.StatusChanged += TcpCommunication_StatusChanged;
            }
            catch (UnauthorizedAccessException ex)
            {
                System.Windows.MessageBox.Show($"访问目录权限不足: {ex.Message}");
            }
            catch (SocketException se)
            {
                // A SocketException here is treated as another copy of the tool already running.
                // The message asks the user to end the other processes, and the application then
                // exits.
                System.Windows.MessageBox.Show("启动了多个修改器进程，建议打开任务管理器搜索pvz，然后结束掉所有进程再启动修改器");
                System.Windows.Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("程序运行报错:" + ex.Message + ",\n截图记得反馈一下喔");
            }
        }
        /// <summary>
        /// Touches the GameStatus text block, so it must run on the UI thread.
        /// TcpCommunication_StatusChanged calls it through Dispatcher.Invoke.
        /// </summary>
        public void SetConnectionStatus(bool isConnected)
        {
            GameStatus.Text = isConnected ? "已连接" : "未连接";
            GameStatus.Foreground = isConnected ?
                System.Windows.Media.Brushes.Green :
                System.Windows.Media.Brushes.Red;
        }
        /// <summary>
        /// Offers a download only when the loader is missing from the game folder and no
        /// BepInEx.zip is cached beside the executable. IsBepInExMissing also returns true when the
        /// game path is null, so the prompt can appear even when the game folder was not found.
        /// </summary>
        private async void CheckAndDownloadBepinEx()
        {
            if(IsBepInExMissing() && !File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BepInEx.zip")))
            {
                if (MessageBox.Show(
                "当前游戏版本未安装BepinEx，请确认是否下载并安装BepinEx？",
                "下载 BepInEx",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // The same path StartPVZ extracts from, so a successful download is used on
                    // the next launch.
                    var zipPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BepInEx.zip");
                    try
                    {
                        await DownloadFileWithProgressAsync(BEPINEX_INSTALL_URL, zipPath);
                        MessageBox.Show("BepInEx 下载成功！", "下载完成", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(
                $"下载失败: {ex.Message}",
                "下载错误",
                MessageBoxButton.OK,
                MessageBoxImage.Error);
                    }
                }
            }
        }
        /// <summary>
        /// Streams the response to disk in 8 KB chunks rather than buffering the whole body. The
        /// dialog is updated with a 0 to 1 fraction only when the server sends a Content-Length. On
        /// any failure the partial file is deleted and the exception is rethrown for the caller to
        /// report.
        /// </summary>
        public async Task DownloadFileWithProgressAsync(string url, string zipPath)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    // 设置请求头
                    client.DefaultRequestHeaders.UserAgent.ParseAdd("PvZRHModfied/1.0");
                    // Adds a binary Accept header next to the user agent above.
                    client.DefaultRequestHeaders.Accept.ParseAdd("application/octet-stream");
                    // The using block disposes the dialog even on an exception path. The explicit
                    // Close further down runs only after a successful download.
                    using (var progressDialog = new ProgressDialog("正在下载BepInEx..."))
                    {
                        // 显示进度对话框
                        progressDialog.Show();

                        // 发送HTTP请求并获取响应（仅获取头信息，避免一次性载入全部内容）
                        using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                        {
                            if (!response.IsSuccessStatusCode)
                            {
                                // A non-success status becomes an exception before the file is
                                // created, so the File.Exists check in the catch finds nothing to
                                // delete.
                                throw new HttpRequestException($"HTTP request failed with status code: {response.StatusCode}");
                            }

                            // 获取文件总大小（如果服务器提供）
                            var totalBytes = response.Content.Headers.ContentLength ?? -1L;

                            // 创建本地文件流
                            using (var fileStream = File.Create(zipPath))
                            using (var downloadStream = await response.Content.ReadAsStreamAsync())
                            {
                                // Reused for every read. Only the first bytesRead bytes of each
                                // pass are valid.
                                var buffer = new byte[8192]; // 8KB缓冲区
                                long totalBytesRead = 0;
                                int bytesRead;

                                // 循环读取并写入数据
                                while ((bytesRead = await downloadStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                                {
                                    // The last chunk is usually shorter than 8192, so exactly
                                    // bytesRead bytes are written, not buffer.Length.
                                    await fileStream.WriteAsync(buffer, 0, bytesRead);
                                    // Kept as long so that files larger than 2 GB do not overflow
                                    // the running count.
                                    totalBytesRead += bytesRead;

                                    // 计算进度并更新UI
                                    if (totalBytes > 0)
                                    {
                                        // Example: with Content-Length 1,000,000, after three full
                                        // reads totalBytesRead is 24,576, so the dialog receives
                                        // 0.024576.
                                        double progress = (double)totalBytesRead / totalBytes;
                                        progressDialog.UpdateProgress(progress);
                                    }
                                }
                            }
                        }

                        // 下载完成，关闭进度对话框
                        progressDialog.Close();
                    }
                }
            }
            catch (Exception)
            {
                // The partial zip must be removed: CheckAndDownloadBepinEx skips its prompt
                // whenever the zip exists, and StartPVZ would try to extract a truncated archive.
                if (File.Exists(zipPath))
                    File.Delete(zipPath);
                // A bare throw keeps the original stack trace. CheckAndDownloadBepinEx catches the
                // exception and shows its message.
                throw;
            }
        }
        /// <summary>
        /// Each key goes into the sliding window before the sequence check. The window shift runs
        /// afterwards for every key, so arrow keys that are part of the sequence also shake the
        /// window.
        /// </summary>
        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            userInput.Add(e.Key);
            if (userInput.Count > secretSequence.Count)
            {
                // Once the window holds ten keys, an eleventh press removes the oldest one. The
                // check therefore always sees the last ten keys in press order.
                userInput.RemoveAt(0);
            }

            if (IsSecretSequence(userInput))
            {
                // userInput is not cleared after a match. The next key pushes the first key out,
                // so the full sequence must be typed again to match again.
                SendMessage("EasterEgg");
                
            }
            TriggerWindowShift(e.Key);
        }

        /// <summary>
        /// Needs exactly secretSequence.Count keys, so fewer than ten presses never match. The keys
        /// are then compared position by position.
        /// </summary>
        private bool IsSecretSequence(List<Key> input)
        {
            if (input.Count != secretSequence.Count)
                return false;
            for (int i = 0; i < secretSequence.Count; i++)
            {
                if (input[i] != secretSequence[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a new identity TranslateTransform on every call and assigns it to the window. A
        /// previous animation is dropped, and non-arrow keys simply reset the offset. Arrow keys
        /// animate X or Y from 0 to ±20 over 100 ms and back, about 200 ms in all.
        /// </summary>
        private void TriggerWindowShift(Key key)
        {
            double shiftAmount = 20;
            Duration duration = new Duration(TimeSpan.FromMilliseconds(100));

            TranslateTransform transform = new TranslateTransform();
            RenderTransform = transform;

            if (key == Key.Up)
            {
                // Negative Y moves the window content up; negative X further down moves it left.
                var animation = new DoubleAnimation(0, -shiftAmount, duration);
                animation.AutoReverse = true;
                transform.BeginAnimation(TranslateTransform.YProperty, animation);
            }
            else if (key == Key.Down)
            {
                var animation = new DoubleAnimation(0, shiftAmount, duration);
                animation.AutoReverse = true;
                transform.BeginAnimation(TranslateTransform.YProperty, animation);
            }
            else if (key == Key.Left)
            {
                var animation = new DoubleAnimation(0, -shiftAmount, duration);
                animation.AutoReverse = true;
                transform.BeginAnimation(TranslateTransform.XProperty, animation);
            }
            else if (key == Key.Right)
            {
                var animation = new DoubleAnimation(0, shiftAmount, duration);
                animation.AutoReverse = true;
                transform.BeginAnimation(TranslateTransform.XProperty, animation);
            }
        }
        private void TcpCommunication_StatusChanged(string status)
        {
            // Splits on every '|', so a content part that itself contains '|' is cut at its second
            // bar. Messages with no bar at all are ignored by the length check.
            string[] result = status.Split('|');
            if (result.Length < 2) return;
            string type = result[0];
            string content = result[1];
            switch (type)
            {
                case "msg":
                    // Dispatcher.Invoke runs each action on the window's UI thread and blocks the
                    // calling thread until it finishes. The message boxes, clipboard and controls
                    // used here need that thread.
                    Dispatcher.Invoke(() => { System.Windows.MessageBox.Show(content, "提示"); });
                    break;
                case "lineup":
                    Dispatcher.Invoke(() => {
                        // The content part is copied to the clipboard as-is before the
                        // confirmation is shown.
                        System.Windows.Clipboard.SetText(content);
                        System.Windows.MessageBox.Show("阵容码已写入剪切板", "提示");
                    });
                    break;
                case "mine":
                    Dispatcher.Invoke(() => {
                        // A "mine" message from the game closes the whole application.
                        System.Windows.Application.Current.Shutdown();
                    });
                    break;
                case "inittravel":
                    Dispatcher.Invoke(() =>
                    {
                        // The content part is a semicolon-separated entry list. InitTravel
                        // replaces the current table with it and rebuilds the travel UI.
                        InitTravel(content);
                    });
                    break;
                case "gamestatus":
                    Dispatcher.Invoke(() =>
                    {
                        // Only the exact string "1" counts as connected. Any other content shows
                        // the disconnected state.
                        SetConnectionStatus(content == "1");
                    });
                    break;
                default:
                    break;
            }            
        }
        /// <summary>
        /// Sets both UI and formatting culture on the calling thread, then swaps the window's
        /// string resources. Clearing MergedDictionaries also removes any other dictionary merged
        /// on this window. Example: "en-US" loads Resources/StringResource.en-US.xaml, and an
        /// unknown culture code throws from CultureInfo.
        /// </summary>
        private void SetLanguage(string languageCode)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(languageCode);
            Thread.CurrentThread.CurrentCulture = new CultureInfo(languageCode);
            this.Resources.MergedDictionaries.Clear();

            // 加载 .xaml 资源文件
            var uri = new Uri($"Resources/StringResource.{languageCode}.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = uri });
        }
        /// <summary>
        /// First enforces MinVersion: if the current version is older, it shows a warning, runs
        /// DownloadAndUpdate whatever its result, and shuts down. Otherwise it offers LatestVersion
        /// as an optional update. Timeouts, network errors and bad JSON are caught and only written
        /// to debug output, so startup continues.
        /// </summary>
        private async Task CheckForUpdates()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    // Limits the whole request to 10 seconds, which also caps how long
                    // InitializeAsync waits before building the UI.
                    client.Timeout = TimeSpan.FromSeconds(10);
                    var response = await client.GetStringAsync($"{UPDATE_CHECK_URL}?version={CURRENT_VERSION}");
                    // A JSON body of "null" gives a null updateInfo. The property access below
                    // then throws, and the outer catch handles it like any other check failure.
                    var updateInfo = JsonConvert.DeserializeObject<UpdateInfo>(response);

                    // 首先检查最低版本要求
                    if (!string.IsNullOrEmpty(updateInfo.MinVersion))
                    {
                        // A negative result means the current version is older. For example,
                        // current 2.1.9 against a minimum of 2.2.0 compares to -1 and forces the
                        // update.
                        var compareResult = CompareVersions(CURRENT_VERSION, updateInfo.MinVersion);
                        if (compareResult < 0)
                        {
                            System.Windows.MessageBox.Show(
                                updateInfo.MinVersionMessage ?? "当前版本过低，请更新到最新版本",
                                "版本过低",
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning);
                            await DownloadAndUpdate(updateInfo.Url);
                            // Shutdown is requested even when the download or script launch
                            // failed, so below-minimum versions never keep running normally.
                            System.Windows.Application.Current.Shutdown();
                            return;
                        }
                    }

                    // 检查是否有新版本
                    if (updateInfo.UpdateAvailable && !string.IsNullOrEmpty(updateInfo.LatestVersion))
                    {
                        // Only a strictly newer LatestVersion triggers the prompt. An equal
                        // version, or one that CompareVersions cannot parse (which returns 0),
                        // does not.
                        var compareResult = CompareVersions(CURRENT_VERSION, updateInfo.LatestVersion);
                        if (compareResult < 0)
                        {
                            if (System.Windows.MessageBox.Show(
                                (updateInfo.Message ?? "发现新版本") + "\n\n" +
                                $"更新内容：\n{updateInfo.Changelog ?? "无"}\n\n" +
                                "是否现在更新？",
                                "发现新版本",
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Information) == MessageBoxResult.Yes)
                            {
                                if (!string.IsNullOrEmpty(updateInfo.Url))
                                {
                                    // The application exits only when the update script was
                                    // started. The script's taskkill and copy steps then replace
                                    // files this process no longer holds.
                                    if (await DownloadAndUpdate(updateInfo.Url))
                                    {
                                        System.Windows.Application.Current.Shutdown();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // 静默处理错误，不影响用户使用
                Debug.WriteLine($"检查更新失败: {ex.Message}");
            }
        }


        /// <summary>
        /// Downloads the update zip into a fresh temp folder and extracts it. It then writes a
        /// batch script that waits, kills this executable by name, copies the files over the
        /// install folder, restarts the program and removes the temp folder. The script runs
        /// elevated. It returns true once the script has been launched, or false after showing an
        /// error.
        /// </summary>
        private async Task<bool> DownloadAndUpdate(string url)
        {
            try
            {
                // 创建临时文件夹
                string tempDir = Path.Combine(Path.GetTempPath(), "PvZRHModfied_Update");
                if (Directory.Exists(tempDir))
                {
                    // Leftovers from an earlier run are removed first. ExtractToDirectory below
                    // would otherwise fail on files that already exist.
                    Directory.Delete(tempDir, true);
                }
                Directory.CreateDirectory(tempDir);

                string zipPath = Path.Combine(tempDir, "update.zip");

                using (var client = new HttpClient())
                {
                    using (var progressDialog = new ProgressDialog("正在下载更新..."))
                    {
                        progressDialog.Show();

                        // 下载zip文件
                        var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
                        // A missing Content-Length leaves -1 here, and the loop below then skips
                        // progress updates.
                        var totalBytes = response.Content.Headers.ContentLength ?? -1L;

                        using (var fileStream = File.Create(zipPath))
                        using (var downloadStream = await response.Content.ReadAsStreamAsync())
                        {
                            var buffer = new byte[8192];
                            long totalBytesRead = 0;
                            int bytesRead;

                            while ((bytesRead = await downloadStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                await fileStream.WriteAsync(buffer, 0, bytesRead);
                                totalBytesRead += bytesRead;

                                if (totalBytes > 0)
                                {
                                    double progress = (double)totalBytesRead / totalBytes;
                                    progressDialog.UpdateProgress(progress);
                                }
                            }
                        }
                    }
                }

                // 解压文件
                string extractPath = Path.Combine(tempDir, "extracted");
                // Creates the extracted folder and unpacks the full archive, keeping its internal
                // folder layout.
                ZipFile.ExtractToDirectory(zipPath, extractPath);

                // 创建更新脚本
                string batPath = Path.Combine(tempDir, "update.bat");
                // The full path of the running executable. Its file name is used for taskkill, its
                // folder as the copy target, and the full path to restart.
                string currentExePath = Process.GetCurrentProcess().MainModule.FileName;
                string currentDir = Path.GetDirectoryName(currentExePath);

                // The doubled quotes in the verbatim string become single quotes in the script, so
                // paths with spaces survive. The first two-second pause gives this process time to
                // exit after Shutdown. xcopy is retried once a second, up to ten attempts, while
                // files are still locked. After the tenth failure the script falls through to the
                // restart anyway.
                string batContent = $@"
@echo off
echo 正在更新程序...
timeout /t 2 /nobreak > nul

taskkill /F /IM ""{Path.GetFileName(currentExePath)}"" > nul 2>&1

set tries=0
:retry
xcopy ""{extractPath}\*.*"" ""{currentDir}"" /Y /E /I /Q
if not errorlevel 1 goto copied
set /a tries+=1
timeout /t 1 /nobreak > nul
if %tries% lss 10 goto retry
:copied

echo 更新完成，正在启动程序...
start """" ""{currentExePath}""

timeout /t 2 /nobreak > nul
rd /S /Q ""{tempDir}""
del ""%~f0""
exit
";
                // The script text is written in the default UTF-8 encoding before launch.
                File.WriteAllText(batPath, batContent);

                // 使用管理员权限运行更新脚本
                Process.Start(new ProcessStartInfo
                {
                    FileName = batPath,
                    UseShellExecute = true,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    Verb = "runas"  // 请求管理员权限
                });

                // Launching with UseShellExecute and the runas verb triggers the elevation prompt.
                // If the user declines, Process.Start throws, the catch below returns false, and
                // the optional-update path keeps the application open.
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"更新失败: {ex.Message}", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }
        /// <summary>
        /// Starts a second instance from the same executable path, then shuts this one down.
        /// </summary>
        private void RestartApplication()
        {
            // 启动新进程
            System.Diagnostics.Process.Start(Process.GetCurrentProcess().MainModule.FileName);
            // 关闭当前进程
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Null or empty versions become "0.0.0". Both strings are cleaned and parsed with
        /// Version.Parse, and the result of Version.CompareTo is returned. Any parse failure
        /// returns 0, which callers read as equal, so neither the forced nor the optional update
        /// fires.
        /// </summary>
        private int CompareVersions(string version1, string version2)
        {
            try
            {
                // 确保版本号不为空
                if (string.IsNullOrEmpty(version1)) version1 = "0.0.0";
                if (string.IsNullOrEmpty(version2)) version2 = "0.0.0";

                // 清理版本号中的非数字字符
                version1 = CleanVersionString(version1);
                version2 = CleanVersionString(version2);

                Version v1 = Version.Parse(version1);
                Version v2 = Version.Parse(version2);
                return v1.CompareTo(v2);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Removes every character except digits and dots. Version.Parse needs at least
        /// major.minor, so a lone number gets ".0". Examples: "v2.1.9-beta" becomes "2.1.9", "3"
        /// becomes "3.0", and "2." becomes "2.0".
        /// </summary>
        private string CleanVersionString(string version)
        {
            // 移除非数字和点的字符
            var cleanVersion = new Regex("[^0-9.]").Replace(version, "");

            // 确保版本号至少有一个点
            if (!cleanVersion.Contains("."))
            {
                cleanVersion += ".0";
            }

            // 如果最后一个字符是点，添加0
            if (cleanVersion.EndsWith("."))
            {
                cleanVersion += "0";
            }

            // 如果为空，返回默认版本号
            if (string.IsNullOrEmpty(cleanVersion))
            {
                return "0.0.0";
            }

            return cleanVersion;
        }
        /// <summary>
        /// A missing file returns false, the same as an old one. The comparison uses the file's
        /// local last-write time against targetTime.
        /// </summary>
        private bool IsExeModifiedAfter(string exePath, DateTime targetTime)
        {
            if (!File.Exists(exePath))
                return false;

            DateTime lastModifiedTime = File.GetLastWriteTime(exePath);
            return lastModifiedTime > targetTime;
        }
        /// <summary>
        /// Runs its checks in order: the executable must be newer than a fixed cutoff, the other
        /// loader must be absent, and BepInEx is unpacked if missing. The two plugin DLLs are then
        /// copied before launch. Every failure shows a message and stops. Exceptions, including a
        /// null game path reaching Path.Combine, are reported by the catch below.
        /// </summary>
        private void StartPVZ()
        {
            try
            {
                // IsBepInExMissing, CheckMelon and the later calls each call GetGamePath again.
                // Every call rereads the log when the working folder is not the game folder.
                string gamePath = GetGamePath();
                string exeName = "PlantsVsZombiesRH.exe";
                string fullPath = Path.Combine(gamePath, exeName);
                // A missing executable also returns false here, so that case gets the
                // version-mismatch message.
                if (!IsExeModifiedAfter(fullPath, new DateTime(2025, 5, 29)))
                {
                    System.Windows.MessageBox.Show("当前版本修改器不适配游戏版本，请下载对应版本的修改器/启动一次最新版游戏");
                    return;
                }
                if (CheckMelon())
                {
                    System.Windows.MessageBox.Show("您当前使用了与mod不匹配的前置，无法启动游戏");
                    return;
                }
                if (IsBepInExMissing())
                {
                    // Extracts the cached BepInEx.zip into the game folder. A missing zip, or a
                    // file that already exists in the target, throws, and the catch below reports
                    // it.
                    ZipFile.ExtractToDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BepInEx.zip"), GetGamePath());
                }
                // Copied on every launch with overwrite, so newer plugin builds placed beside this
                // executable replace the old copies in the plugins folder.
                var pluginDir = Path.Combine(GetGamePath(), "BepInEx", "plugins");
                CopyFileToDirectory(AppDomain.CurrentDomain.BaseDirectory + @"Modified-Plus.dll", pluginDir);
                CopyFileToDirectory(AppDomain.CurrentDomain.BaseDirectory + @"UniverseLib.IL2CPP.dll", pluginDir);
                if (!string.IsNullOrEmpty(fullPath) && File.Exists(fullPath))
                {
                    // UseShellExecute starts the game as a separate process without inheriting
                    // this tool's console or handles.
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = fullPath,
                        UseShellExecute = true
                    });
                }
                else
                {
                    System.Windows.MessageBox.Show("启动游戏失败，没有寻找到游戏目录，请先启动一次游戏后再打开修改器");
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show($"启动过程出错: {ex.Message}");
            }
        }
        /// <summary>
        /// winhttp.dll in the game folder is taken as the sign that BepInEx is installed. A null
        /// game path counts as missing.
        /// </summary>
        private bool IsBepInExMissing()
        {
            string gamePath = GetGamePath();
            return gamePath == null || !File.Exists(Path.Combine(gamePath, "winhttp.dll"));
        }
        /// <summary>
        /// version.dll in the game folder is taken as the sign of the other loader. A null game
        /// path returns false, so a missing game does not block startup here.
        /// </summary>
        private bool CheckMelon()
        {
            string gamePath = GetGamePath();
            return gamePath != null && File.Exists(Path.Combine(gamePath, "version.dll"));
        }
        /// <summary>
        /// Column 0 of the two-dimensional ItemTypes arrays holds the display names. Both zombie
        /// boxes share one list and both plant boxes share the other. Selecting index 0 means a
        /// non-empty array leaves Text filled, which GetIdByName later maps back to an id.
        /// </summary>
        private void InitComboBox()
        {
            for (int i = 0; i < ItemTypes.zombies.GetLength(0); i++)
            {
                SummonZombieComboBox.Items.Add(ItemTypes.zombies[i, 0]);
                ZombieSeaComboBox.Items.Add(ItemTypes.zombies[i, 0]);
            }
            SummonZombieComboBox.SelectedIndex = 0;
            ZombieSeaComboBox.SelectedIndex = 0;
            for (int i = 0; i < ItemTypes.plants.GetLength(0); i++)
            {
                SummonPlantComboBox.Items.Add(ItemTypes.plants[i, 0]);
                TreasurePlantComboBox.Items.Add(ItemTypes.plants[i, 0]);
            }
            SummonPlantComboBox.SelectedIndex = 0;
            TreasurePlantComboBox.SelectedIndex = 0;
        }
        /// <summary>
        /// Cells are added row by row, so index = row * 11 + column. For example, row 2, column 5
        /// sits at index 27. The second list gets its own objects, not shared references.
        /// </summary>
        private void InitializeLawnGrid()
        {
            LawnPositions = new List<LawnPosition>();
            for (int row = 0; row < 6; row++)
            {
                for (int col = 0; col < 11; col++)
                {
                    LawnPositions.Add(new LawnPosition { Row = row, Column = col });
                }
            }
            PlantLawnPositions = new List<LawnPosition>();
            for (int row = 0; row < 6; row++)
            {
                for (int col = 0; col < 11; col++)
                {
                    PlantLawnPositions.Add(new LawnPosition { Row = row, Column = col });
                }
            }
        }
        /// <summary>
        /// Parses "tag,name,category,type,id" records separated by semicolons, such as
        /// "1_0,Name,Category,1,0". Records with fewer than five fields are skipped, and fields
        /// beyond the fifth are ignored. A bad number or a duplicate tag (Dictionary.Add throws)
        /// shows that record with the error, and parsing continues. The old table is discarded, so
        /// earlier checkbox states are lost.
        /// </summary>
        private void InitTravel(string data)
        {
            travelEntries = new Dictionary<string, TravelEntry>();
            if (!string.IsNullOrEmpty(data))
            {
                foreach (var item in data.Split(';'))
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        try
                        {
                            // A name that contains a comma is split here too, which shifts the
                            // category, type and id fields.
                            var param = item.Split(',');

                            if (param.Length >= 5)
                            {
                                string tag = param[0];
                                string name = param[1];
                                string category = param[2];
                                int type = int.Parse(param[3]);
                                int id = int.Parse(param[4]);
                                AddTravelEntry(tag, name, category, type, id);
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show(item + "," + ex.ToString());
                        }
                    }
                }
            }
            // Rebuilds the panel even when data is empty, which leaves the travel area blank.
            GenerateTravelEntries();
        }
        /// <summary>
        /// Seeds the built-in table. Each tag is "{type}_{id}", and each type has its own category
        /// label: 1, 2, 3 and 4 are the four groups below. GenerateTravelEntries then builds one
        /// group box per category, in the order the categories are first met while enumerating the
        /// dictionary.
        /// </summary>
        private void InitializeTravelEntries()
        {
            travelEntries = new Dictionary<string, TravelEntry>();

            AddTravelEntry("1_0", "嗜血如命：究极樱桃战神回血量x3", "植物解锁", 1, 0);
            AddTravelEntry("1_1", "极速吞噬：究极樱桃战神的吞噬冷却降低为15秒", "植物解锁", 1, 1);
            AddTravelEntry("1_2", "力大砖飞：植物造成的樱桃爆炸伤害x3", "植物解锁", 1, 2);
            AddTravelEntry("1_3", "快速填装：究极樱桃机枪的装填速度翻倍", "植物解锁", 1, 3);
            AddTravelEntry("1_4", "凛风刺骨：究极大喷菇的伤害频率x3，亚种究极仙人掌为子弹伤害x3", "植物解锁", 1, 4);
            AddTravelEntry("1_5", "三尺之寒：僵尸解除冻结时受到30%当前生命值的伤害", "植物解锁", 1, 5);
            AddTravelEntry("1_6", "事半功倍：降低究极窝炬生成窝瓜需要的子弹数至10", "植物解锁", 1, 6);
            AddTravelEntry("1_7", "窝红温了：究极窝炬没有位置生产窝瓜时将会直接燃烧一整行的僵尸", "植物解锁", 1, 7);
            AddTravelEntry("1_8", "流星雨：降低究极杨桃的攻击间隔至0.5秒", "植物解锁", 1, 8);
            AddTravelEntry("1_9", "众星之力：究极杨桃的子弹伤害x2（2级时x3），但发射时不会超过3000（2级时无上限）", "植物解锁", 1, 9);
            AddTravelEntry("1_10", "万籁俱寂：究极忧郁菇亡语伤害增加到1000000", "植物解锁", 1, 10);
            AddTravelEntry("1_11", "以爆制爆：究极忧郁菇免疫爆炸，每吸收10000点爆炸伤害将释放毁灭菇爆炸", "植物解锁", 1, 11);
            AddTravelEntry("1_12", "见者有份：究极投手散射概率提升至100%", "植物解锁", 1, 12);
            AddTravelEntry("1_13", "蒜毒骤发：叠加蒜值会直接立即使僵尸中毒，且僵尸的蒜值上限增加到120（2级时无 上限）", "植物解锁", 1, 13);
            AddTravelEntry("1_14", "中心爆破：究极大炮的中心点爆炸伤害x4", "植物解锁", 1, 14);
            AddTravelEntry("1_15", "兵贵神速：究极大炮的装填时间降为原来的1/3", "植物解锁", 1, 15);
            AddTravelEntry("1_16", "世纪之盾：黑曜石高坚果的血量上限x3", "植物解锁", 1, 16);
            AddTravelEntry("1_17", "两肋插刀：黑曜石高坚果会代替左右两株植物受伤", "植物解锁", 1, 17);
            AddTravelEntry("1_18", "普度众生：究极魅惑菇子弹的魅惑血量阈值从50%提高到100%", "植物解锁", 1, 18);
            AddTravelEntry("1_19", "永动机：究极魅惑菇攻击间隔缩短至1秒，且充能不会低于2级，并可以增加到3级充能", "植物解锁", 1, 19);
            AddTravelEntry("1_20", "阻冲之：究极炮塔的攻击力和击退强度大幅提高", "植物解锁", 1, 20);
            AddTravelEntry("1_21", "狂战士：究极炮塔血量越低防御力越高，当血量不高于500时免疫低于1000的伤害（2 级时血量不高于500时获得100%伤害加成）", "植物解锁", 1, 21);
            AddTravelEntry("1_22", "金光闪闪：太阳神卷心菜发射子弹时，超过15000部分的阳光，每次消耗0.5%，每消耗1阳光，为子弹额外提供20点伤害", "植物解锁", 1, 22);
            AddTravelEntry("1_23", "人造太阳：太阳神卷心菜召唤的小太阳伤害x3", "植物解锁", 1, 23);
            AddTravelEntry("1_24", "三位一体：究极南瓜的僚机增加至3个", "植物解锁", 1, 24);
            AddTravelEntry("1_25", "镭射激光：究极南瓜的僚机攻击力x3", "植物解锁", 1, 25);
            AddTravelEntry("1_26", "气定神闲：究极火神弹弹菇的蓄力收益和蓄力时间上限x3", "植物解锁", 1, 26);
            AddTravelEntry("1_27", "僵尸试图在火海中游泳：究极火神弹弹菇的火海持续时间翻倍", "植物解锁", 1, 27);
            AddTravelEntry("1_28", "厚积薄发：每拥有1000积分，植物的攻击力增加5%，该加成不会超过400%", "植物解锁", 1, 28);
            AddTravelEntry("1_29", "打折券：商店的词条价格降低30%", "植物解锁", 1, 29);
            AddTravelEntry("1_30", "无尽贪婪：究极时空玉米的黑洞可以吸引一切子弹", "植物解锁", 1, 30);
            AddTravelEntry("1_31", "万劫不复：究极时空玉米的黑洞吸引范围大幅增加", "植物解锁", 1, 31);
            AddTravelEntry("1_32", "延时飞刃：究极云杉子弹的存活时间x3", "植物解锁", 1, 32);
            AddTravelEntry("1_33", "生机永驻：究极云杉治疗效果不再衰减", "植物解锁", 1, 33);
            AddTravelEntry("1_34", "深渊巨口：提高究极大嘴花的攻击范围", "植物解锁", 1, 34);
            AddTravelEntry("1_35", "光芒四射：究极大嘴花咀嚼期间为5x5范围提供2级光照", "植物解锁", 1, 35);

            // Type 2 entries. The id numbers run on from 0 separately from type 1, so the tag
            // prefix is what keeps keys unique.
            AddTravelEntry("2_0", "撒豆成兵：魅帝召唤间隔从30秒减为10秒，并解锁亚种魅后菇", "加成词条", 2, 0);
            AddTravelEntry("2_1", "精兵强将：魅帝能召唤究极僵尸", "加成词条", 2, 1);
            AddTravelEntry("2_2", "枕戈待旦：毁灭机枪不再需要休息，并解锁亚种毁灭机枪胆小菇", "加成词条", 2, 2);
            AddTravelEntry("2_3", "核能威慑：毁灭机枪每轮都能发射大子弹", "加成词条", 2, 3);
            AddTravelEntry("2_4", "妙手回春：阳光帝果召唤消耗降低至200阳光", "加成词条", 2, 4);
            AddTravelEntry("2_5", "无关痛痒：阳光帝果限伤降低为10", "加成词条", 2, 5);
            AddTravelEntry("2_6", "尸愁之路：玄钢地刺王伤害x5，并解锁亚种玄钢坚果", "加成词条", 2, 6);
            AddTravelEntry("2_7", "百炼成钢：玄钢地刺王现在获得95%减伤", "加成词条", 2, 7);
            AddTravelEntry("2_8", "熠熠生辉：单个阳光提供的阳光量大幅增加", "加成词条", 2, 8);
            AddTravelEntry("2_9", "极速战备：手套冷却速度翻倍，且僵尸手套可以挪领袖", "加成词条", 2, 9);
            AddTravelEntry("2_10", "强力打击：植物的攻击力增加20%", "加成词条", 2, 10);
            AddTravelEntry("2_11", "精准打击：僵尸受到的伤害增加20%", "加成词条", 2, 11);
            AddTravelEntry("2_12", "腐化：僵尸每受到一次伤害，下次受到的伤害增加5%", "加成词条", 2, 12);
            AddTravelEntry("2_13", "全副武装：开启在游戏过程中自选卡牌的功能", "加成词条", 2, 13);
            AddTravelEntry("2_14", "合理投资：词条刷新次数+2", "加成词条", 2, 14);
            AddTravelEntry("2_15", "怒火攻心：红温增伤幅度从50%增至150%，并且火焰豌豆类会对僵尸附加红温效果", "加成词条", 2, 15);
            AddTravelEntry("2_16", "至极手速：手套挪动植物不再消耗冷却，且僵尸手套可以挪领袖", "加成词条", 2, 16);
            AddTravelEntry("2_17", "势如破竹：冰锥可以无限穿透，小冰机和小光机的攻击力增加50%", "加成词条", 2, 17);
            AddTravelEntry("2_18", "冻彻心扉：冰锥对冻结的单位造成伤害提升至10倍，并解锁亚种阳光机枪小喷菇", "加成词条", 2, 18);
            AddTravelEntry("2_19", "斗转星移：所有的流星冷却缩短为原来的1/2，且场上每多一个究极杨桃则提升300基 础伤害", "加成词条", 2, 19);
            AddTravelEntry("2_20", "灯火通明：全场光照等级+4", "加成词条", 2, 20);
            AddTravelEntry("2_21", "多多益善：升级金盆的消耗不会超过8000", "加成词条", 2, 21);
            AddTravelEntry("2_22", "等价交换：金币数超出上限的部分将转化为阳光，转化率为2:1", "加成词条", 2, 22);
            AddTravelEntry("2_23", "人工智能：绿宝石伞现在可以自动开大，并解锁亚种红宝石伞", "加成词条", 2, 23);
            AddTravelEntry("2_24", "弹射起步：绿宝石伞弹射的伤害增幅从100%增加到300%", "加成词条", 2, 24);
            AddTravelEntry("2_25", "聚光盆：获得3000阳光然后使你的阳光翻倍，并使阳光上限增加到10万", "加成词条", 2, 25);
            AddTravelEntry("2_26", "运斤如风：锤子冷却降低为6秒", "加成词条", 2, 26);
            AddTravelEntry("2_27", "全息制冷：卡牌冷却减半", "加成词条", 2, 27);
            AddTravelEntry("2_28", "致命一击：僵尸受到超过1800伤害（计算减伤之后）时额外受到1800伤害", "加成词条", 2, 28);
            AddTravelEntry("2_29", "拆分：使用手套点击植物后可以拆解植物，有强制20秒的拆解冷却", "加成词条", 2, 29);
            AddTravelEntry("2_30", "肉身成圣：魅惑僵尸获得500%啃咬伤害加成和80%减伤", "加成词条", 2, 30);
            AddTravelEntry("2_31", "百步穿杨：浴火三线的子弹可以无限穿透，且子弹附带红温爆炸伤害", "加成词条", 2, 31);
            AddTravelEntry("2_32", "复制中心：模仿者冷却时间大幅降低", "加成词条", 2, 32);
            AddTravelEntry("2_33", "连连看：两株相同植物一上一下时获得50%伤害加成和50%伤害减免", "加成词条", 2, 33);
            AddTravelEntry("2_34", "特制弹药：魔法猫尾草的僚机攻击力x3", "加成词条", 2, 34);
            AddTravelEntry("2_35", "一针见血：魔法猫尾草的基础攻击力x5", "加成词条", 2, 35);
            AddTravelEntry("2_36", "真正的樱桃炸弹：植物的爆炸樱桃子弹在接下来的3轮内升级为纯粹的樱桃爆炸", "加成词条", 2, 36);
            AddTravelEntry("2_37", "真正的毁灭菇：植物的毁灭菇子弹在接下来的3轮内升级为纯粹的毁灭菇爆炸", "加成词条", 2, 37);
            AddTravelEntry("2_38", "可控核聚变：所有毁灭菇爆炸不留弹坑，并解锁亚种贪欲菇", "加成词条", 2, 38);
            AddTravelEntry("2_39", "人多势众：幻灭菇爆炸时召唤额外的魅惑巨人僵尸和魅惑冰车", "加成词条", 2, 39);
            AddTravelEntry("2_40", "我是传奇：究极樱桃战神和究极高坚果同时在场时，战神的血量不再有上限，究高额 外获得90%伤害减免", "加成词条", 2, 40);
            AddTravelEntry("2_41", "大富翁：基于当前金钱数量增加摇钱火炬的子弹伤害比例，每1000增加1%", "加成词条", 2, 41);
            AddTravelEntry("2_42", "挥金如土：摇钱三线火炬的子弹附带火焰豌豆一样的溅射效果", "加成词条", 2, 42);
            AddTravelEntry("2_43", "过载：僵尸一段时间没有受到攻击后，下次受到的伤害大幅增加", "加成词条", 2, 43);
            AddTravelEntry("2_44", "排山倒海：一种种一列", "加成词条", 2, 44);
            AddTravelEntry("2_45", "星神合一：当场上有至少10个究极杨桃大帝和10个究极太阳神卷心菜，太阳神召唤的 小太阳不会消失且伤害x5，且持续召唤太阳神流星", "加成词条", 2, 45);
            AddTravelEntry("2_46", "量子护盾：仙萤伞能量上限x10，回复速度x20，治疗速度x2", "加成词条", 2, 46);
            AddTravelEntry("2_47", "高能射线：仙萤伞的普通攻击的倍率增加至300%，爆炸倍率增加至1000%，间隔降低为2秒", "加成词条", 2, 47);
            AddTravelEntry("2_48", "极致之冰：僵尸受到冻结的时间增加25%，寒冷减速幅度增加10%", "加成词条", 2, 48);
            AddTravelEntry("2_49", "枪枪爆头：铁豆小队每次狙击都会爆头，且每次狙击后有概率瞬狙若干次，但是狙击 攻速降低", "加成词条", 2, 49);
            AddTravelEntry("2_50", "开炮：提高铁豆小队炮弹的爆炸伤害和击退能力", "加成词条", 2, 50);
            AddTravelEntry("2_51", "火力全开：究极樱桃射手攻击时会有超级樱桃子弹协同射击，究极窝炬燃烧一行火焰 升级为全屏", "加成词条", 2, 51);
            AddTravelEntry("2_52", "电磁涡轮：磁力菇王的吸引范围半径翻倍", "加成词条", 2, 52);
            AddTravelEntry("2_53", "万磁王：磁力菇王一次可以吸3个铁器，且对超级三叉戟和黑橄榄的伤害x3", "加成词条", 2, 53);
            AddTravelEntry("2_54", "升级：可以在查看词条界面升级1个强究词条", "加成词条", 2, 54);
            AddTravelEntry("2_55", "巨人杀手：你对boss僵尸额外造成100%伤害", "加成词条", 2, 55);
            AddTravelEntry("2_56", "诅咒之力：每拥有一个僵尸词条，植物+5%攻击力", "加成词条", 2, 56);
            AddTravelEntry("2_57", "诸神黄昏：获得究极剑仙的使用权限", "加成词条", 2, 57);
            AddTravelEntry("2_58", "荆狂诅咒：植物方造成的伤害x2但承受的伤害x4", "加成词条", 2, 58);
            AddTravelEntry("2_59", "贪婪诅咒：植物卡牌不再消耗冷却，但每次使用将会消耗15倍阳光+50%当前阳光数", "加成词条", 2, 59);
            AddTravelEntry("2_60", "后备能源：小推车的最终伤害+200%，射速+300%", "加成词条", 2, 60);
            AddTravelEntry("2_61", "究极樱桃战神专精I：究极樱桃战神的治疗效果+100%", "加成词条", 2, 61);
            AddTravelEntry("2_62", "究极樱桃战神专精II：究极樱桃战神造成的伤害+50%", "加成词条", 2, 62);
            AddTravelEntry("2_63", "究极樱桃射手专精I：究极樱桃射手的子弹爆炸范围+50%，伤害+100%", "加成词条", 2, 63);
            AddTravelEntry("2_64", "究极樱桃射手专精II：究极樱桃射手的子弹爆炸范围-50%，但伤害+300%", "加成词条", 2, 64);
            AddTravelEntry("2_65", "究极大喷菇专精I：被冻结的僵尸受到的伤害+50%", "加成词条", 2, 65);
            AddTravelEntry("2_66", "究极大喷菇专精II：魅惑僵尸的伤害+200%", "加成词条", 2, 66);
            AddTravelEntry("2_67", "究极窝炬专精I：火爆辣椒效果将从瞬间伤害变为持续伤害，且总伤害大幅增加", "加成词条", 2, 67);
            AddTravelEntry("2_68", "究极窝炬专精II：点燃子弹前，额外为子弹提供50%攻击力", "加成词条", 2, 68);
            AddTravelEntry("2_69", "满打满蒜：解除僵尸蒜毒上限！", "加成词条", 2, 69);
            AddTravelEntry("2_70", "精打细蒜：究极蒜曾对僵尸攻击不在有蒜毒上限", "加成词条", 2, 70);
            AddTravelEntry("2_71", "幻灭神力：究极幻灭大喷菇魅惑僵尸时20%生成幻灭菇", "加成词条", 2, 71);
            AddTravelEntry("2_72", "集束炸弹：豌豆小组击中僵尸后子弹扇形向前发射", "加成词条", 2, 72);
            AddTravelEntry("2_73", "色授魂与：终极魅惑菇被魅惑僵尸属性×300%", "加成词条", 2, 73);
            AddTravelEntry("2_74", "心旌摇曳\u200C：终极魅惑菇7发必魅惑僵尸", "加成词条", 2, 74);

            // Type 3 entries, ids 0 to 17.
            AddTravelEntry("3_0", "解锁究极樱桃战神，超级大嘴花+樱桃大嘴花", "究极词条", 3, 0);
            AddTravelEntry("3_1", "解锁究极樱桃机枪，樱桃机枪+超级樱桃射手", "究极词条", 3, 1);
            AddTravelEntry("3_2", "解锁究极大喷菇，超级大喷菇+寒冰魅惑菇", "究极词条", 3, 2);
            AddTravelEntry("3_3", "解锁究极窝炬，超级火炬+火爆窝瓜", "究极词条", 3, 3);
            AddTravelEntry("3_4", "解锁究极杨桃，超级杨桃+磁力仙人掌", "究极词条", 3, 4);
            AddTravelEntry("3_5", "解锁究极忧郁菇，超级大喷菇+寒冰忧郁菇", "究极词条", 3, 5);
            AddTravelEntry("3_6", "解锁究极投手，超级投手+蒜瓜", "究极词条", 3, 6);
            AddTravelEntry("3_7", "解锁究极加农炮，寒冰加农炮+寒冰毁灭菇", "究极词条", 3, 7);
            AddTravelEntry("3_8", "解锁究极高坚果，寒冰高坚果+火焰高坚果", "究极词条", 3, 8);
            AddTravelEntry("3_9", "解锁究极魅惑菇，超级魅惑菇+魅惑磁力菇", "究极词条", 3, 9);
            AddTravelEntry("3_10", "解锁究极炮台，机枪炮台+黑曜石辣椒", "究极词条", 3, 10);
            AddTravelEntry("3_11", "解锁究极卷心菜，阳光卷心菜+金卷心菜", "究极词条", 3, 11);
            AddTravelEntry("3_12", "解锁究极南瓜，超级南瓜+磁力三叶草", "究极词条", 3, 12);
            AddTravelEntry("3_13", "解锁究极火神弹弹菇，火瓜+橄榄大喷菇", "究极词条", 3, 13);
            AddTravelEntry("3_14", "解锁究极水草，超级水草+双子金盏花", "究极词条", 3, 14);
            AddTravelEntry("3_15", "解锁究极时空玉米，小玉米x3+超时空玉米", "究极词条", 3, 15);
            AddTravelEntry("3_16", "解锁究极云杉，超级云杉+莲花云杉", "究极词条", 3, 16);
            AddTravelEntry("3_17", "解锁究极大嘴花，巨型大嘴花+灯笼大嘴花", "究极词条", 3, 17);

            // Type 4 entries, ids 0 to 36.
            AddTravelEntry("4_0", "机枪读报愤怒的时候会无视植物", "僵尸词条", 4, 0);
            AddTravelEntry("4_1", "机枪读报免疫状态异常", "僵尸词条", 4, 1);
            AddTravelEntry("4_2", "被黑橄榄攻击的植物在短时间内无法回血", "僵尸词条", 4, 2);
            AddTravelEntry("4_3", "被黑橄榄攻击的植物在短时间内受到的伤害x3", "僵尸词条", 4, 3);
            AddTravelEntry("4_4", "超级机械海豚的移动速度翻倍", "僵尸词条", 4, 4);
            AddTravelEntry("4_5", "超级机械海豚获得50%伤害减免", "僵尸词条", 4, 5);
            AddTravelEntry("4_6", "基洛夫免疫三叶草效果，且飞行速度加快", "僵尸词条", 4, 6);
            AddTravelEntry("4_7", "基洛夫的僚机血量大幅增加", "僵尸词条", 4, 7);
            AddTravelEntry("4_8", "丑跳一定爆炸，且蓄力时间大幅降低", "僵尸词条", 4, 8);
            AddTravelEntry("4_9", "被小丑爆炸影响的小丑类僵尸会变成丑跳", "僵尸词条", 4, 9);
            AddTravelEntry("4_10", "三叉戟伤害x5", "僵尸词条", 4, 10);
            AddTravelEntry("4_11", "三叉戟僵尸现在随机挑选目标攻击", "僵尸词条", 4, 11);
            AddTravelEntry("4_12", "白舞王现在能召唤白色撑杆舞王僵尸", "僵尸词条", 4, 12);
            AddTravelEntry("4_13", "白舞王遇到植物不会停下", "僵尸词条", 4, 13);
            AddTravelEntry("4_14", "尸王死亡的爆炸伤害不可被小丑南瓜等免疫", "僵尸词条", 4, 14);
            AddTravelEntry("4_15", "尸王的冲刺间隔降低，且攻击力大幅增加", "僵尸词条", 4, 15);
            AddTravelEntry("4_16", "三叉戟冲车免疫控制，且投掷数量x5", "僵尸词条", 4, 16);
            AddTravelEntry("4_17", "你的每株植物有1/3概率会立即死亡", "僵尸词条", 4, 17);
            AddTravelEntry("4_18", "令你的阳光数归零", "僵尸词条", 4, 18);
            AddTravelEntry("4_19", "所有僵尸的血量翻倍", "僵尸词条", 4, 19);
            AddTravelEntry("4_20", "每一波出现的僵尸数量最大值增加到100", "僵尸词条", 4, 20);
            AddTravelEntry("4_21", "每关都会出现舞王冰车，且死亡时额外召唤一个白舞王", "僵尸词条", 4, 21);
            AddTravelEntry("4_22", "舞王冰车的移动速度大幅增加", "僵尸词条", 4, 22);
            AddTravelEntry("4_23", "黑曜石巨人死亡时会召唤僵王博士", "僵尸词条", 4, 23);
            AddTravelEntry("4_24", "究极三叉戟僵尸将会出现", "僵尸词条", 4, 24);
            AddTravelEntry("4_25", "究极机械坚果僵尸将会出现", "僵尸词条", 4, 25);
            AddTravelEntry("4_26", "黑橄榄将军将会出现", "僵尸词条", 4, 26);
            AddTravelEntry("4_27", "究极裂空机甲将会出现", "僵尸词条", 4, 27);
            AddTravelEntry("4_28", "究极白舞台车僵尸将会出现", "僵尸词条", 4, 28);
            AddTravelEntry("4_29", "究极读报僵尸将会出现", "僵尸词条", 4, 29);
            AddTravelEntry("4_30", "蹦极有概率空投究极僵尸,且额外获得90%减伤", "僵尸词条", 4, 30);
            AddTravelEntry("4_31", "究极小丑僵尸将会出现", "僵尸词条", 4, 31);
            AddTravelEntry("4_32", "僵尸死亡时有概率满血复活", "僵尸词条", 4, 32);
            AddTravelEntry("4_33", "你的植物数量不能超过120", "僵尸词条", 4, 33);
            AddTravelEntry("4_34", "阿尔法僵尸小队也会作为领袖出现", "僵尸词条", 4, 34);
            AddTravelEntry("4_35", "阿尔法僵尸小队会无限复活", "僵尸词条", 4, 35);
            AddTravelEntry("4_36", "三叉戟冲车会提前攻击", "僵尸词条", 4, 36);
            GenerateTravelEntries();
        }
        /// <summary>
        /// Dictionary.Add throws on a repeated tag, which is why InitTravel wraps each record in a
        /// try. Every entry starts disabled.
        /// </summary>
        private void AddTravelEntry(string tag, string name, string category, int type, int id)
        {
            travelEntries.Add(tag, new TravelEntry
            {
                Tag = tag,
                Name = name,
                Type = type,
                Id = id,
                Category = category,
                IsEnabled = false
            });
        }
        /// <summary>
        /// Handles both Checked and Unchecked events. It updates IsEnabled, then sends the level
        /// from the sibling TextBox, or "0" when unchecked. Example: type 2, id 10 checked with "3"
        /// typed sends "travel 2 10 3", and unchecking sends "travel 2 10 0".
        /// </summary>
        private void TravelEntry_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                if (travelEntries.ContainsKey(checkBox.Tag.ToString()))
                {
                    TravelEntry entry = travelEntries[checkBox.Tag.ToString()];

                    entry.IsEnabled = checkBox.IsChecked ?? false;

                    // Find the TextBox in the same StackPanel
                    if (checkBox.Parent is System.Windows.Controls.StackPanel panel)
                    {
                        foreach (var child in panel.Children)
                        {
                            if (child is System.Windows.Controls.TextBox textBox)
                            {
                                string hint = textBox.Text;
                                // A blank box, or one holding the hint word, defaults to level 1.
                                // Only the first TextBox in the panel is used.
                                if (hint=="等级"||hint == ""||hint==null)
                                {
                                    hint = "1";
                                }
                                SendMessage(string.Format("travel {0} {1} {2}", entry.Type, entry.Id, entry.IsEnabled?hint:"0"));
                                break;
                            }
                    }
                }
            }
        }
    }
    // 发送消息到游戏内
    private void SendMessage(string message)
    {
            // Every outgoing command in this window passes through here to the single
            // TcpCommunication instance.
            communication.SendMessage(message);
    }
    /// <summary>
    /// Returns the working folder if it contains the game executable. Otherwise it copies the
    /// game's Player.log from the user's LocalLow folder to a temp file and searches it. Failure
    /// shows a message and returns null, so callers that call this several times may show the
    /// message repeatedly. The temp copy is always removed, and cleanup errors are ignored.
    /// </summary>
    private string GetGamePath()
    {
        var userProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        var sourcePath = Path.Combine(userProfile, "AppData", "LocalLow", "LanPiaoPiao", "PlantsVsZombiesRH", "Player.log");
        var targetPath = Path.Combine(Path.GetTempPath(), "PlantsVsZombiesRH_Player.log");
        try
        {
            var currentPath = Directory.GetCurrentDirectory();
            if (File.Exists(Path.Combine(currentPath, "PlantsVsZombiesRH.exe")))
            {
                return currentPath;
            }
            else
            {
                // The log is read from a copy in the temp folder, and overwrite=true replaces a
                // copy left by an earlier call.
                File.Copy(sourcePath, targetPath, true);
                string logContent = File.ReadAllText(targetPath);
                // The lazy .*? stops at the first "PlantsVsZombiesRH_Data" on a line, because .
                // does not cross newlines. Only the first match in the log is used.
                string pattern = @"Loading player data from (.*?PlantsVsZombiesRH_Data)";
                Match match = Regex.Match(logContent, pattern);

                if (match.Success)
                {
                    // Dropping the last segment turns the data folder into the install folder. For
                    // example, "D:/Games/PVZ/PlantsVsZombiesRH_Data" becomes "D:\Games\PVZ".
                    return Path.GetDirectoryName(match.Groups[1].Value);
                }
                else
                {
                    MessageBox.Show("未找到安装路径，请确认你已经安装了游戏并启动过一次");
                }
            }

            return null;
        }
        catch (Exception ex)
        {
            // A missing or unreadable log lands here, and the method returns null just like the
            // no-match case.
            MessageBox.Show("读取日志文件失败: " + ex.Message);
            return null;
        }
        finally
        {
            // 删除临时日志文件
            try
            {
                if (File.Exists(targetPath))
                    File.Delete(targetPath);
            }
            catch { }
        }
    }
        /// <summary>
        /// Reports a missing source file and returns without copying. A missing target folder is
        /// created first. Copy errors, such as a DLL locked by a running game, are shown but not
        /// thrown, so StartPVZ still goes on to launch.
        /// </summary>
        public static void CopyFileToDirectory(string sourceFilePath, string targetDirectoryPath)
        {
            if (!File.Exists(sourceFilePath))
            {
                System.Windows.MessageBox.Show("源文件损坏，请重新下载！");
                return;
            }

            if (!Directory.Exists(targetDirectoryPath))
            {
                Directory.CreateDirectory(targetDirectoryPath);
            }
            string fileName = Path.GetFileName(sourceFilePath);
            string targetFilePath = Path.Combine(targetDirectoryPath, fileName);
            try
            {
                File.Copy(sourceFilePath, targetFilePath, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Mod加载失败，报错" + ex.Message);
            }
        }
    /// <summary>
    /// Sends "summon z column row id count mind", with column before row. Example: cell column 3,
    /// row 1, zombie id 5, blank count and mind unchecked give "summon z 3 1 5 1 0". Any non-blank
    /// count text is sent unchanged.
    /// </summary>
    private void LawnButton_Click(object sender, RoutedEventArgs e)
    {
        var button = sender as System.Windows.Controls.Button;
        if (button != null)
        {
            var position = button.DataContext as LawnPosition;
            if (position != null)
            {
                SendMessage($"summon z {position.Column} {position.Row} {ItemTypes.GetIdByName(SummonZombieComboBox.Text, ItemTypes.zombies).ToString()} {(SummonZombieNum.Text == "" ? "1" : SummonZombieNum.Text)} {(SummonIsMind.IsChecked == true ? 1 : 0)}");
            }
        }
    }
        /// <summary>
        /// Same format as LawnButton_Click, but with "p", the plant id, the plant count, and the
        /// SummonIsBox flag as the last field.
        /// </summary>
        private void PlantLawnButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as System.Windows.Controls.Button;
            if (button != null)
            {
                var position = button.DataContext as LawnPosition;
                if (position != null)
                {
                    SendMessage($"summon p {position.Column} {position.Row} {ItemTypes.GetIdByName(SummonPlantComboBox.Text, ItemTypes.plants).ToString()} {(SummonPlantNum.Text == "" ? "1" : SummonPlantNum.Text)} {(SummonIsBox.IsChecked == true ? 1 : 0)}");
                }
            }
        }
        private void TitleBar_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A double-click toggles maximize. Otherwise DragMove lets the custom title bar drag
            // the window; it is only valid while the left button is held.
            if (e.ClickCount == 2)
            {
                ToggleMaximize();
            }
            else
            {
                DragMove();
            }
        }
        // 置顶按钮
        private void TopmostButton_Click(object sender, RoutedEventArgs e)
        {
            // The icon shows the action the next click will take: PinOff while the window is
            // topmost.
            this.Topmost = !this.Topmost;
            if (this.Topmost)
            {
                TopmostIcon.Kind = MaterialDesignThemes.Wpf.PackIconKind.PinOff;
            }
            else
            {
                TopmostIcon.Kind = MaterialDesignThemes.Wpf.PackIconKind.Pin;
            }
        }
        // 最小化按钮
        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
        // 启动游戏按钮
        private void StartGameButton_Click(object sender, RoutedEventArgs e)
        {
            StartPVZ();
        }
        // 最大化/还原按钮
        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleMaximize();
        }
        // 关闭按钮
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }
        // 切换最大化/还原窗口
        private void ToggleMaximize()
        {
            // Keeps MaximizeIcon in step with WindowState, so the title button and double-click
            // toggle stay consistent.
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.WindowState = System.Windows.WindowState.Normal;
                MaximizeIcon.Kind = MaterialDesignThemes.Wpf.PackIconKind.WindowMaximize;
            }
            else
            {
                this.WindowState = System.Windows.WindowState.Maximized;
                MaximizeIcon.Kind = MaterialDesignThemes.Wpf.PackIconKind.WindowRestore;
            }
        }
        private void Image_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            // The zoom is a 3x scale followed by a shift of minus twice the click point. A point p
            // maps to 3p − 2p = p, so the spot under the cursor stays put. Example: a click at
            // (50, 40) scales to (150, 120) and shifts back to (50, 40).
            if (!(sender is Image image)) return;
            _mousePosition = e.GetPosition(image);

            // 创建动态变换
            var scaleTransform = new ScaleTransform(3, 3);

            var translateTransform = new TranslateTransform(
                -_mousePosition.X * 2,
                -_mousePosition.Y * 2);

            var transformGroup = new TransformGroup();
            transformGroup.Children.Add(scaleTransform);
            transformGroup.Children.Add(translateTransform);

            // 应用新变换
            image.RenderTransform = transformGroup;
        }
        private void Image_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Removing the transform returns the image to its normal size when the right button is
            // released.
            if (sender is Image image)
            {
                // 重置为原始状态
                image.RenderTransform = null;
            }
        }
        /// <summary>
        /// Like the handlers below, sends the command name followed by "1" when the checkbox is
        /// checked and "0" otherwise. The same handler serves both states.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("cardnocd " + str);
            }
        }
        private void CheckBox_Checked_1(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("glovenocd " + str);
            }
        }
        private void CheckBox_Checked_2(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("hammernocd " + str);
            }
        }
        private void CheckBox_Checked_3(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("daveinvincible " + str);
            }
        }
        private void CheckBox_Checked_4(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("plantinvincible " + str);
            }
        }
        private void CheckBox_Checked_5(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("zombieinvincible " + str);
            }
        }
        private void CheckBox_Checked_6(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("plantseckill " + str);
            }
        }
        private void CheckBox_Checked_7(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("zombieseckill " + str);
            }
        }

        private void CheckBox_Checked_8(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("planthp " + str);
            }
        }

        private void CheckBox_Checked_9(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("zombiehp " + str);
            }
        }

        private void CheckBox_Checked_10(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("showzombiename " + str);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            SendMessage("killallplants");
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            SendMessage("killallzombies");
        }

        private void CheckBox_Checked_11(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("anyplant " + str);
            }
        }
        private void CheckBox_Checked_12(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("randombullet " + str);
            }
        }
        private void CheckBox_Checked_13(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("stopoutzombie " + str);
            }
        }
        private void CheckBox_Checked_14(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("locksun " + str);
            }
        }
        private void CheckBox_Checked_15(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("setmindzombiecolor " + str);
            }
        }
        /// <summary>
        /// Sends the same cardnocd command as CheckBox_Checked, so whichever of the two checkboxes
        /// changed last decides that setting.
        /// </summary>
        private void CheckBox_Checked_16(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("cardnocd " + str);
            }
        }
        /// <summary>
        /// The values are reversed here: checked sends "speed 0" and unchecked sends "speed 1".
        /// This uses the same command as GameSpeedSlider, so the last of the two to change sets the
        /// speed.
        /// </summary>
        private void CheckBox_Checked_17(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "0" : "1";
                SendMessage("speed " + str);
            }
        }
        /// <summary>
        /// The create buttons differ only in the number they send. Each click sends one message
        /// with no other input.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            SendMessage("create 5");
        }
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            SendMessage("create 7");
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            SendMessage("create 3");
        }
        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            SendMessage("create 4");
        }
        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            SendMessage("create 6");
        }
        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
            SendMessage("create 8");
        }
        private void Button_Click_8(object sender, RoutedEventArgs e)
        {
            SendMessage("create 0");
        }
        private void Button_Click_9(object sender, RoutedEventArgs e)
        {
            SendMessage("create 1");
        }
        private void Button_Click_10(object sender, RoutedEventArgs e)
        {
            SendMessage("create 2");
        }
        /// <summary>
        /// Fires on every value change while dragging, so one drag sends many messages. The value
        /// is rounded to two decimals first; for example, 1.2345 is sent as "speed 1.23".
        /// </summary>
        private void GameSpeedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SendMessage($"speed {Math.Round(GameSpeedSlider.Value, 2)}");
        }
        private void Button_Click_11(object sender, RoutedEventArgs e)
        {
            SendMessage("reversalplant");
        }
        private void Button_Click_12(object sender, RoutedEventArgs e)
        {
            SendMessage("mindallzombie");
        }
        // 生成旅行条目界面
        private void GenerateTravelEntries()
        {
            TravelEntriesPanel.Children.Clear();

            // 按category分组
            var groupedEntries = travelEntries.Values.GroupBy(entry => entry.Category)
                                                   .ToDictionary(g => g.Key, g => g.ToList());

            foreach (var category in groupedEntries)
            {
                // Category标题
                GroupBox groupBox = new GroupBox
                {
                    Header = category.Key,
                    Style = (Style)FindResource("MaterialDesignGroupBox"),
                    Margin = new Thickness(0, 5, 0, 10)
                };
                

                // 每个category下的条目
                StackPanel categoryPanel = new StackPanel();
                foreach (var entry in category.Value)
                {
                    StackPanel entryPanel = new StackPanel
                    {
                        Orientation = System.Windows.Controls.Orientation.Horizontal,
                        Margin = new Thickness(8, 5, 8, 5)
                    };
                    System.Windows.Controls.CheckBox checkBox = new System.Windows.Controls.CheckBox
                    {
                        Content = entry.Name,
                        Tag = entry.Tag,
                        VerticalAlignment=VerticalAlignment.Center
                    };
                    System.Windows.Controls.TextBox textBox = new System.Windows.Controls.TextBox
                    {
                        Width = 40,
                        Margin = new Thickness(10, 0, 0, 0),
                        VerticalAlignment=VerticalAlignment.Center,
                        Tag=entry.Tag,
                        Style = (Style)FindResource("MaterialDesignFloatingHintTextBox")
                    };
                    // The hint word is shown through HintAssist and is not placed in Text. An
                    // untouched box therefore reads as empty in TravelEntry_CheckedChanged.
                    MaterialDesignThemes.Wpf.HintAssist.SetHint(textBox, "等级");


                    // 绑定CheckBox的Checked和Unchecked事件
                    checkBox.Checked += TravelEntry_CheckedChanged;
                    checkBox.Unchecked += TravelEntry_CheckedChanged;

                    entryPanel.Children.Add(checkBox);
                    entryPanel.Children.Add(textBox);

                    categoryPanel.Children.Add(entryPanel);
                }

                groupBox.Content = categoryPanel;
                TravelEntriesPanel.Children.Add(groupBox);
            }
        }
        private void Button_Click_18(object sender, RoutedEventArgs e)
        {
        }
        private void Button_Click_19(object sender, RoutedEventArgs e)
        {
            // Each "-1" argument is sent literally. There is no input field for this command.
            SendMessage("changeallplant -1 -1 -1");
        }
        private void Button_Click_20(object sender, RoutedEventArgs e)
        {
        }
        private void CheckBox_Checked_18(object sender, RoutedEventArgs e)
        {

            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("devmode " + str);
            }
        }
        private void CheckBox_Checked_19(object sender, RoutedEventArgs e)
        {

            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("rowplant " + str);
            }
        }
        private void CheckBox_Checked_20(object sender, RoutedEventArgs e)
        {

            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("isrich " + str);
            }
        }
        private void CheckBox_Checked_21(object sender, RoutedEventArgs e)
        {

            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("isscaredydream " + str);
            }
        }
        private void Button_Click_21(object sender, RoutedEventArgs e)
        {
            // The text from UseLineUp is appended as-is, with no trimming or empty check.
            SendMessage("use "+UseLineUp.Text);
        }

        private void Button_Click_22(object sender, RoutedEventArgs e)
        {
            SendMessage("setm " + ModMoney.Text);
        }
        private void Button_Click_23(object sender, RoutedEventArgs e)
        {
            SendMessage("sets " + ModSun.Text);
        }
        private void Button_Click_26(object sender, RoutedEventArgs e)
        {
            // Argument order is column, row, then type, each taken straight from its text box.
            SendMessage("setdroppedcard "+DropCardCol.Text+" "+DropCardRow.Text+" "+DropCardType.Text);
        }
        private void Button_Click_27(object sender, RoutedEventArgs e)
        {
            // Same column, row, id order as setdroppedcard.
            SendMessage("grow " + ChangeGardenCol.Text+" "+ChangeGardenRow.Text+" "+ChangeGardenID.Text);
        }
        private void Button_Click_28(object sender, RoutedEventArgs e)
        {
            SendMessage("changetext "+ChangeLeaveName.Text);
        }
        private void Button_Click_29(object sender, RoutedEventArgs e)
        {
            SendMessage("createmower");
        }
        private void Button_Click_30(object sender, RoutedEventArgs e)
        {
            SendMessage("cleanmower");
        }
        private void AuthorCard_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // 点击卡片时触发，打开作者B站主页
            string url = "https://space.bilibili.com/10000001"; // 你的B站主页链接
            // UseShellExecute hands the address to the system's default handler, usually the
            // browser. Failures are shown instead of thrown.
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = url,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("无法打开链接: " + ex.Message);
            }
        }
        private void Button_Click_31(object sender, RoutedEventArgs e)
        {
            // Sends a fixed path-style argument followed by two zero coordinates.
            SendMessage("created items/sproutpotprize/sproutpotprize 0 0");
        }

        private void Button_Click_32(object sender, RoutedEventArgs e)
        {
            SendMessage("create 9");
        }
        private void Button_Click_33(object sender, RoutedEventArgs e)
        {
            SendMessage("create 10");
        }

        private void Button_Click_34(object sender, RoutedEventArgs e)
        {
            SendMessage("gomower");
        }

        private void Button_Click_35(object sender, RoutedEventArgs e)
        {
            SendMessage("export");
        }

        private void Button_Click_36(object sender, RoutedEventArgs e)
        {
            SendMessage("appointbullet " + AppointBullet.Text);
        }

        private void CheckBox_Checked_22(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("mousebullet " + str);
            }
        }
        private void Button_Click_37(object sender, RoutedEventArgs e)
        {
            // Each blank field defaults to "1" on its own, so a partly filled form still sends
            // three arguments.
            var m = string.IsNullOrEmpty(AppointMouseBulletType.Text) ? "1" : AppointMouseBulletType.Text;
            var a = string.IsNullOrEmpty(AppointMouseBulletWay.Text) ? "1" : AppointMouseBulletWay.Text;
            var s = string.IsNullOrEmpty(AppointMouseBulletAtk.Text) ? "1" : AppointMouseBulletAtk.Text;
            SendMessage("mousebulletway " + m + " " + a + " " + s);
        }

        private void LanguageComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The culture code comes from the Tag of the selected ComboBoxItem. An empty result
            // leaves the current language unchanged.
            var languageCode = (LanguageComboBox.SelectedItem as System.Windows.Controls.ComboBoxItem)?.Tag.ToString();
            if (!string.IsNullOrEmpty(languageCode))
            {
                SetLanguage(languageCode);
            }
        }

        private void CheckBox_Checked_23(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("iscustomplant " + str);
            }
        }

        private void MyImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 点击图片时打开B站主页
            string url = "https://space.bilibili.com/10000002"; // 你的B站主页链接
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = url,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("无法打开链接: " + ex.Message);
            }
        }

        private void OnExecuteCommand(object sender, RoutedEventArgs e)
        {
            // 获取用户输入的命令
            string command = CommandInput.Text;

            // 将命令发送到Unity
            SendMessage(command);

            // 清空输入框
            CommandInput.Text = "";
        }

        private void CheckBox_Checked_24(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("iszombiesea " + str);
            }
        }

        private void Button_Click_38(object sender, RoutedEventArgs e)
        {
            // Looks up the numeric id from the selected display name, using the same table
            // InitComboBox filled.
            SendMessage("zombieseatype " + ItemTypes.GetIdByName(ZombieSeaComboBox.Text, ItemTypes.zombies));
        }
        private void CheckBox_Checked_25(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("supershooter " + str);
            }
        }
        private void Button_Click_39(object sender, RoutedEventArgs e)
        {
            SendMessage("setzombiehpmu "+ZombieHpMu.Text);
        }
        private void CheckBox_Checked_26(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("unlimplanthp " + str);
            }
        }

        private void Button_Click_40(object sender, RoutedEventArgs e)
        {
            SendMessage("allplantupgrade");
        }
        private void CheckBox_Checked_27(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("plantuncrashed " + str);
            }
        }

        private void CheckBox_Checked_28(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                // The first argument picks the batch group (1 here, 2 in the next handler),
                // followed by the on/off flag.
                SendMessage("batchtravel 1 " + str);
            }
        }
        private void CheckBox_Checked_29(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("batchtravel 2 " + str);
            }
        }
        private void CheckBox_Checked_30(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("travelplant " + str);
            }
        }

        private void CheckBox_Checked_31(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("plantabnormal " + str);
            }
        }
        private void CheckBox_Checked_32(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("manypoints " + str);
            }

        }

        private void CheckBox_Checked_33(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("travelrefresh " + str);
            }
        }

        private void Button_Click_41(object sender, RoutedEventArgs e)
        {
            // A fixed triple of numbers with no user input.
            SendMessage("createitem 0 0 46");
        }

        private void CheckBox_Checked_34(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("isthrowertype " +str);
            }
        }

        private void CheckBox_Checked_35(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("iscobcannonshoop " + str);
            }
        }

        private void CheckBox_Checked_36(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("ismanyhittimes " + str);
            }
        }

        private void CheckBox_Checked_37(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("isabyssmoney " + str);
            }
        }

        private void CheckBox_Checked_38(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("isabyssrefreshcount " + str);
            }
        }

        private void CheckBox_Checked_39(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("isabyssmaxplantcount " + str);
            }
        }

        private void CheckBox_Checked_40(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("isabyssmaxbuffcount " + str);
            }
        }

        private void CheckBox_Checked_41(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("isbannedinabyss " + str);
            }
        }

        private void CheckBox_Checked_42(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("isabyssswordstar " + str);
            }
        }

        private void Button_Click_13(object sender, RoutedEventArgs e)
        {
            SendMessage("create 11");
        }
        private void Button_Click_14(object sender, RoutedEventArgs e)
        {
            SendMessage("setfreezedplant " + FreezePlantCol.Text+" "+FreezePlantRow.Text+" "+FreezePlantType.Text);
        }
        private void Button_Click_15(object sender, RoutedEventArgs e)
        {
            // Sends the request with no argument. An "inittravel|…" message arriving on
            // StatusChanged is handled by InitTravel, which replaces the travel table.
            SendMessage("inittravel");
        }

        private void Button_Click_16(object sender, RoutedEventArgs e)
        {
            // Each single-field button sends only when its box is non-empty, so a blank field
            // never resets a value in the game.
            if (!string.IsNullOrEmpty(txtBasicDmg.Text))
            {
                SendMessage("setplayerbasicdamage " + txtBasicDmg.Text);
            }
        }

        private void Button_Click_17(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtCurrentHp.Text))
            {
                SendMessage("setplayercurrenthealth " + txtCurrentHp.Text);
            }
        }

        private void Button_Click_24(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtLevel.Text))
            {
                SendMessage("setplayerlevel " + txtLevel.Text);
            }
        }

        private void Button_Click_25(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtMaxHp.Text))
            {
                SendMessage("setplayermaxhealth " + txtMaxHp.Text);
            }
        }

        private void Button_Click_42(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtMoveSpeed.Text))
            {
                SendMessage("setplayermovespeed " + txtMoveSpeed.Text);
            }
        }

        private void Button_Click_43(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtRefushTimes.Text))
            {
                SendMessage("setplayerrefreshcount " + txtRefushTimes.Text);
            }
        }

        private void Button_Click_45(object sender, RoutedEventArgs e)
        {
            // Clears the player fields on this side only; nothing is sent.
            txtBasicDmg.Text = "";
            txtCurrentHp.Text = "";
            txtLevel.Text = "";
            txtMaxHp.Text = "";
            txtMoveSpeed.Text = "";
            txtRefushTimes.Text = "";
        }

        private void Button_Click_44(object sender, RoutedEventArgs e)
        {
            // Sends one message per non-empty field, in a fixed order, using the same command
            // names as the single-field buttons.
            if (!string.IsNullOrEmpty(txtBasicDmg.Text))
            {
                SendMessage("setplayerbasicdamage " + txtBasicDmg.Text);
            }

            if (!string.IsNullOrEmpty(txtCurrentHp.Text))
            {
                SendMessage("setplayercurrenthealth " + txtCurrentHp.Text);
            }

            if (!string.IsNullOrEmpty(txtLevel.Text))
            {
                SendMessage("setplayerlevel " + txtLevel.Text);
            }

            if (!string.IsNullOrEmpty(txtMaxHp.Text))
            {
                SendMessage("setplayermaxhealth " + txtMaxHp.Text);
            }

            if (!string.IsNullOrEmpty(txtMoveSpeed.Text))
            {
                SendMessage("setplayermovespeed " + txtMoveSpeed.Text);
            }

            if (!string.IsNullOrEmpty(txtRefushTimes.Text))
            {
                SendMessage("setplayerrefreshcount " + txtRefushTimes.Text);
            }
        }

        private void Button_Click_46(object sender, RoutedEventArgs e)
        {
            SendMessage("fulltreasureplant");
        }
        private void Button_Click_47(object sender, RoutedEventArgs e)
        {
            // Sends the id matched from the combo box text, then TreasureA and TreasureB as typed.
            SendMessage("addtreasurecard "+ItemTypes.GetIdByName(TreasurePlantComboBox.Text, ItemTypes.plants)+" "+TreasureA.Text+" "+TreasureB.Text);
        }
        private void Button_Click_48(object sender, RoutedEventArgs e)
        {
            SendMessage("cleartreasureplant");
        }
        private void CheckBox_Checked_43(object sender, RoutedEventArgs e)
        {
            // Reads all seven checkboxes and sends one message carrying all seven flags in a fixed
            // order. Whichever box changed, the game receives the full state.
            var t_open = Topen.IsChecked == true ? "1" : "0";
            var t_reverse = TR.IsChecked == true ? "1" : "0";
            var t_move = TO.IsChecked == true ? "1" : "0";
            var t_speed = TP.IsChecked == true ? "1" : "0";
            var t_freeze = TB.IsChecked == true ? "1" : "0";
            var t_shield = TG.IsChecked == true ? "1" : "0";
            var t_draw = TW.IsChecked == true ? "1" : "0";
            SendMessage("treasurelucky " + t_open + " " + t_reverse + " " + t_move + " " + t_speed + " " + t_freeze + " " + t_shield + " " + t_draw);
        }

        private void Button_Click_49(object sender, RoutedEventArgs e)
        {
            // The money amount is sent as raw text from TreasureMoney.
            SendMessage("changetreasuremoney " + TreasureMoney.Text);
        }

        private void CheckBox_Checked_44(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                SendMessage("isultimateminigun " + str);
            }
        }

        private void Button_Click_50(object sender, RoutedEventArgs e)
        {
            // The time value is sent as raw text from TreasureTime.
            SendMessage("changetreasuretime " + TreasureTime.Text);
        }

        private void CheckBox_Checked_45(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                string str = checkBox.IsChecked == true ? "1" : "0";
                // Follows the same checked "1" and unchecked "0" pattern as the other toggles.
                SendMessage("issolarsunflower " + str);
            }
        }
    }
}
