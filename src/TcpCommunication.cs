/*
 * Listens on a loopback port and serves one game connection at a time on a background task. Each
 * line received is raised through StatusChanged on a thread-pool thread, between a gamestatus|1 on
 * connect and a gamestatus|0 on disconnect. The writer field, guarded by writeLock, is set only
 * while a game is connected, so SendMessage does nothing outside that window. StartServer must run
 * before anything else.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace PvZRHModfied
{
    // 与游戏内mod的TCP连接：修改器监听本机端口，游戏连接上来。
    // 双方每条消息都是一行UTF-8文本：修改器发送命令，游戏发送 "类型|内容"。
    public class TcpCommunication
    {
        /// <summary>
        /// No byte order mark, so the first line the game reads does not start with one.
        /// </summary>
        private static readonly Encoding Utf8 = new UTF8Encoding(false);
        private readonly object writeLock = new object();
        private TcpListener listener;
        private StreamWriter writer;

        // 游戏发来的每一行，以及连接状态 "gamestatus|1" / "gamestatus|0"
        public event Action<string> StatusChanged;

        // 开始监听，监听成功后返回；端口被占用时抛出SocketException
        public void StartServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(AcceptGamesAsync);
        }

        // 一次服务一个游戏连接，断开后等待下一个
        private async Task AcceptGamesAsync()
        {
            while (true)
            {
                using (TcpClient game = await listener.AcceptTcpClientAsync())
                {
                    NetworkStream stream = game.GetStream();
                    lock (writeLock)
                    {
                        // AutoFlush sends each command at once, and NewLine fixes the terminator
                        // to a bare line feed.
                        writer = new StreamWriter(stream, Utf8) { AutoFlush = true, NewLine = "\n" };
                    }
                    StatusChanged?.Invoke("gamestatus|1");
                    var reader = new StreamReader(stream, Utf8);
                    try
                    {
                        string line;
                        // A null line means the game closed the connection cleanly.
                        while ((line = await reader.ReadLineAsync()) != null)
                        {
                            StatusChanged?.Invoke(line);
                        }
                    }
                    catch (IOException)
                    {
                        // 游戏异常断开
                    }
                    lock (writeLock)
                    {
                        // Cleared before gamestatus|0 is raised, so commands sent afterwards are
                        // dropped instead of being written to a closed stream.
                        writer = null;
                    }
                    StatusChanged?.Invoke("gamestatus|0");
                }
            }
        }

        // 发送一条命令到游戏；没有游戏连接时什么也不做
        public void SendMessage(string message)
        {
            lock (writeLock)
            {
                if (writer == null)
                {
                    return;
                }
                try
                {
                    writer.WriteLine(message);
                }
                catch (IOException)
                {
                    // 游戏已断开，读取端随后报告 gamestatus|0
                }
            }
        }
    }
}
