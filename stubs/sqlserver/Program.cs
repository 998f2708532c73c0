// Stand-in for Microsoft SQL Server (see README): listens on 127.0.0.1 and serves TDS, one thread per connection.
// Usage: mono sqlserver.exe [--data DIR] [--port N] [--login NAME] [--password PWD]
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            string data = "./data", login = "sa", password = "";
            int port = 1433;
            for (int i = 0; i < args.Length; i += 2)
            {
                string v = i + 1 < args.Length ? args[i + 1] : null;
                if (v == null) { Console.Error.WriteLine("missing value for " + args[i]); return 2; }
                switch (args[i])
                {
                    case "--data": data = v; break;
                    case "--port": port = int.Parse(v); break;
                    case "--login": login = v; break;
                    case "--password": password = v; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            var engine = new Engine(data, login, password);
            // Binds only the loopback address, so unlike SQL Server, no other host can ever
            // connect to it.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            Console.Out.Flush();
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(new TdsConnection(engine, client).Run) { IsBackground = true }.Start();
            }
        }
    }
}
