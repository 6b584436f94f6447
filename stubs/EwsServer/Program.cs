// EwsServer entry point: EwsServer.exe PORT address=password ... (or a file of address=password lines).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace EwsServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: EwsServer.exe PORT address=password ... | accounts-file");
                return 2;
            }
            Dictionary<string, string> accounts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in args.Skip(1).SelectMany(a => a.Contains("=") ? new[] { a } : File.ReadAllLines(a)).Select(l => l.Trim()))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                {
                    accounts[line.Substring(0, equals)] = line.Substring(equals + 1);
                }
            }
            int port = int.Parse(args[0]);
            new EwsStandIn(accounts).Start(port);
            Console.WriteLine("EWS stand-in listening on http://127.0.0.1:" + port + "/EWS/Exchange.asmx for " + string.Join(", ", accounts.Keys));
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
