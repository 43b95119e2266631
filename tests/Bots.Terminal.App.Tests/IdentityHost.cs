/*
 * Runs a fake instrument on a loopback TCP port for tests. A background task accepts one
 * connection at a time, reads one line, replies with the given identity only if that line is
 * "*IDN?", then closes the connection. Tests connect through Port, and Dispose stops the listener.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Bots.Terminal.App.Tests
{
    /// <summary>
    /// An instrument on a loopback port: answers "*IDN?" with its identity, any other line with nothing.
    /// </summary>
    public sealed class IdentityHost : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system choose a free port, which Port reads back.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public IdentityHost(string identity)
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    // Each client gets at most one reply before its connection is closed.
                    using (TcpClient client = await listener.AcceptTcpClientAsync())
                    {
                        NetworkStream stream = client.GetStream();
                        if (new StreamReader(stream).ReadLine() == "*IDN?")
                        {
                            StreamWriter writer = new StreamWriter(stream);
                            writer.Write(identity + "\n");
                            writer.Flush();
                        }
                    }
                }
            });
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Dispose()
        {
            // Stopping the listener ends acceptance; the loop has no other exit.
            listener.Stop();
        }
    }
}
