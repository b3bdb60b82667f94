/*
 * Exercises TcpCommunication over real loopback sockets, with a TcpClient playing the game's side.
 * Events go into a BlockingCollection, so the test thread can wait up to ten seconds for each one
 * raised on the listener's background task.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using PvZRHModfied;
using Xunit;

public class TcpCommunicationTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Binds port 0 so the system picks a free port, then releases it for the server to take.
    /// </summary>
    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // Starts the link as MainWindow.InitializeAsync does: listen, then subscribe.
    private static (TcpCommunication, BlockingCollection<string>, int) StartTrainer()
    {
        int port = FreePort();
        var communication = new TcpCommunication();
        communication.StartServer(port);
        var statuses = new BlockingCollection<string>();
        // Subscribing after StartServer loses nothing, because no event is raised until a client
        // connects.
        communication.StatusChanged += statuses.Add;
        return (communication, statuses, port);
    }

    private static string Next(BlockingCollection<string> statuses)
    {
        // Fails the test if no event arrives within the wait, rather than blocking forever.
        Assert.True(statuses.TryTake(out string status, Wait), "no status raised");
        return status;
    }

    [Fact]
    public void AConnectedGameGetsEachCommandAsOneLine()
    {
        var (communication, statuses, port) = StartTrainer();
        using var game = new TcpClient();
        game.Connect(IPAddress.Loopback, port);
        Assert.Equal("gamestatus|1", Next(statuses));

        communication.SendMessage("summon z 3 2 5 1 0");
        // The non-ASCII text checks that commands go out as UTF-8 and that each one arrives as its
        // own line.
        communication.SendMessage("changetext 你好，世界");

        var reader = new StreamReader(game.GetStream(), Encoding.UTF8);
        game.ReceiveTimeout = 10000;
        Assert.Equal("summon z 3 2 5 1 0", reader.ReadLine());
        Assert.Equal("changetext 你好，世界", reader.ReadLine());
    }

    [Fact]
    public void TheGamesLinesAreRaisedAsTheyAreUntilItLeaves()
    {
        var (_, statuses, port) = StartTrainer();
        using (var game = new TcpClient())
        {
            game.Connect(IPAddress.Loopback, port);
            Assert.Equal("gamestatus|1", Next(statuses));
            // Mixes a bare line feed with a carriage return plus line feed; both terminators are
            // stripped from the raised lines.
            var bytes = Encoding.UTF8.GetBytes("msg|植物已种下\ninittravel|1_0,名字,植物解锁,1,0;\r\n");
            game.GetStream().Write(bytes, 0, bytes.Length);
            Assert.Equal("msg|植物已种下", Next(statuses));
            Assert.Equal("inittravel|1_0,名字,植物解锁,1,0;", Next(statuses));
        }
        // Leaving the using block closes the client, so the server reads end of stream and reports
        // the disconnect.
        Assert.Equal("gamestatus|0", Next(statuses));
    }

    [Fact]
    public void ACommandWithNoGameConnectedIsDropped()
    {
        var (communication, statuses, port) = StartTrainer();
        communication.SendMessage("cardnocd 1");

        using var game = new TcpClient();
        game.Connect(IPAddress.Loopback, port);
        Assert.Equal("gamestatus|1", Next(statuses));
        communication.SendMessage("cardnocd 0");
        game.ReceiveTimeout = 10000;
        // The first line read is the second command, which shows the command sent before
        // connecting was dropped, not queued.
        Assert.Equal("cardnocd 0", new StreamReader(game.GetStream(), Encoding.UTF8).ReadLine());
    }

    [Fact]
    public void ASecondTrainerOnTheSamePortThrowsSocketException()
    {
        var (_, _, port) = StartTrainer();
        Assert.Throws<SocketException>(() => new TcpCommunication().StartServer(port));
    }
}
