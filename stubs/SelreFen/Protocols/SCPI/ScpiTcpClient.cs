// Stands in for the remote link of SelreFen.Protocols.SCPI: one PC connected to the listener's loopback TCP port.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// One connection: each line received is a command, each reply goes back as a line.
    /// </summary>
    public class ScpiTcpClient : IClient
    {
        #region Fields
        private readonly ScpiListener listener;
        private readonly TcpClient connection;
        private readonly NetworkStream stream;
        #endregion

        #region Constructor
        /// <summary>
        /// Serves an accepted connection for the listener.
        /// </summary>
        public ScpiTcpClient(ScpiListener listener, TcpClient connection)
        {
            this.listener = listener;
            this.connection = connection;
            stream = connection.GetStream();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sends one reply line.
        /// </summary>
        public void Send(string text)
        {
            Write(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public void Close()
        {
            connection.Close();
        }

        internal void Start()
        {
            new Thread(Run) { IsBackground = true, Name = "SCPI client" }.Start();
        }

        private void Run()
        {
            try
            {
                StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    byte[] reply = listener.Process(line, this);
                    if (reply != null) Write(reply);
                }
            }
            catch (Exception)
            {
                // The peer went away or the link was closed.
            }
            connection.Close();
            listener.RemoveClient(this);
        }

        private void Write(byte[] data)
        {
            lock (stream)
            {
                stream.Write(data, 0, data.Length);
                stream.WriteByte((byte)'\n');
            }
        }
        #endregion
    }
}
