// Stand-in for the shop's cloud server (Consts.HOST, /likeServer/...) and for the download hosts the cashier and the
// repair tool name (update.json, repair.json and its zip, label templates). Start: CloudServer [prefix ...]
// (default http://127.0.0.1:8080/); the prefixes http://update.example:80/ http://labels.example:80/ (or http://+:80/)
// also answer those names when the hosts file points them at this machine. HttpListener matches the Host header,
// so http://127.0.0.1:80/ does not answer them.
using System;
using System.Threading;

namespace CloudServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var prefixes = args.Length > 0 ? args : new[] { "http://127.0.0.1:8080/" };
            var server = new Server();
            server.Start(prefixes);
            Console.WriteLine("CloudServer listening on " + string.Join(", ", prefixes) + " (Ctrl+C stops)");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
            server.Stop();
        }
    }
}
