using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using Xunit;

// GaloapDatabase.Database is one shared context: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Galoap.Tests
{
    /// <summary>
    /// Test helpers: an empty store for each test, and the parser stand-in of stubs/.
    /// </summary>
    static class Store
    {
        /// <summary>
        /// Drops the store file and gives GaloapDatabase a new context, which makes the tables again.
        /// </summary>
        public static void Reset()
        {
            GaloapDatabase.Database.Dispose();
            File.Delete("galoap.db");
            GaloapDatabase.Database = new GaloapEntities();
        }

        public static string Checkout(string path)
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, path)))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, path);
        }
    }

    /// <summary>
    /// Starts stubs/parser_service.py on the port of the ParserServiceAddress setting, unless a
    /// service already answers there, and stops it after the tests.
    /// </summary>
    public class ParserService : IDisposable
    {
        private static readonly Uri address = new Uri(ConfigurationManager.AppSettings["ParserServiceAddress"]);
        private Process service;

        public ParserService()
        {
            if (Answers()) return;
            service = Process.Start("python3", "\"" + Store.Checkout("stubs/parser_service.py") + "\" " + address.Port);
            for (int i = 0; i < 100 && !Answers(); i++)
                System.Threading.Thread.Sleep(100);
        }

        private static bool Answers()
        {
            try
            {
                using (TcpClient c = new TcpClient(address.Host, address.Port)) return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (service != null) service.Kill();
        }
    }
}
