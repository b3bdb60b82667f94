// Stand-in for the game and its mod, which can't be had here: it plays their side of the
// trainer's TCP link and holds no game logic. It connects to the trainer on 127.0.0.1 at
// port 25502 (or the port given as the first argument), trying again until the trainer
// listens; prints each command line the trainer sends; and sends each line typed on its
// standard input to the trainer as one UTF-8 line, e.g. "msg|你好" or "lineup|CODE".
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

int port = args.Length > 0 ? int.Parse(args[0]) : 25502;
var utf8 = new UTF8Encoding(false);
var writeLock = new object();
StreamWriter trainer = null;

var typing = new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null)
    {
        lock (writeLock)
        {
            if (trainer == null)
            {
                Console.WriteLine("未连接到修改器，未发送: " + line);
                continue;
            }
            try
            {
                trainer.WriteLine(line);
            }
            catch (IOException)
            {
                Console.WriteLine("发送失败: " + line);
            }
        }
    }
}) { IsBackground = true };
typing.Start();

Console.WriteLine($"等待修改器 127.0.0.1:{port} ...");
while (true)
{
    using var client = new TcpClient();
    try
    {
        client.Connect(IPAddress.Loopback, port);
    }
    catch (SocketException)
    {
        Thread.Sleep(1000);
        continue;
    }
    Console.WriteLine("已连接到修改器");
    NetworkStream stream = client.GetStream();
    lock (writeLock)
    {
        trainer = new StreamWriter(stream, utf8) { AutoFlush = true, NewLine = "\n" };
    }
    var reader = new StreamReader(stream, utf8);
    try
    {
        string command;
        while ((command = reader.ReadLine()) != null)
        {
            Console.WriteLine("> " + command);
        }
    }
    catch (IOException)
    {
    }
    lock (writeLock)
    {
        trainer = null;
    }
    Console.WriteLine("修改器断开了连接，重新等待 ...");
}
