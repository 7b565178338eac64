// Stand-in for the game's backend server: starts it on 127.0.0.1 (port from --port N, default
// 5080), keeping its players and wallets in FILE across starts with --state FILE, and prints what
// it receives to standard output.
using System;
using System.Threading;

namespace SpitfireServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 5080;
            int index = Array.IndexOf(args, "--port");
            if (index >= 0 && index + 1 < args.Length)
            {
                port = int.Parse(args[index + 1]);
            }
            index = Array.IndexOf(args, "--state");
            Server server = new Server(index >= 0 && index + 1 < args.Length ? args[index + 1] : null);
            server.Printed += line =>
            {
                Console.WriteLine(line);
                Console.Out.Flush();
            };
            server.Start(port);
            Console.WriteLine("Spitfire server stand-in listening on http://127.0.0.1:{0}/api/", server.Port);
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
