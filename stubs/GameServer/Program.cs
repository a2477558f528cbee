// The game server's stand-in: the console program. Arguments: [httpPort] [socketPort] (defaults 8001 and 9001),
// both on 127.0.0.1. It runs until standard input closes or Ctrl-C.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int httpPort = args.Length > 0 ? int.Parse(args[0]) : 8001;
            int socketPort = args.Length > 1 ? int.Parse(args[1]) : 9001;
            var server = new Server();
            server.Start(httpPort, socketPort);
            Console.WriteLine("GameServer: http://127.0.0.1:" + httpPort + "/, calls on 127.0.0.1:" + socketPort + " (TCP, PrideNor, RakNet)");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            new Thread(() =>
            {
                while (Console.In.ReadLine() != null)
                {
                }
                stop.Set();
            }) { IsBackground = true }.Start();
            stop.WaitOne();
            server.Stop();
        }
    }
}
