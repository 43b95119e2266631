// DeviceSimulator: one serial device on its loopback port (the far end of a serial cable): it
// takes the bytes the instrument sends and answers them; a stopped role is an unplugged device.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DeviceSimulator
{
    public abstract class SerialRole
    {
        private readonly object sync = new object();
        private TcpListener listener;
        private TcpClient client;
        private volatile bool running;

        protected SerialRole(SimulatorConfig config, string name)
        {
            Config = config;
            Name = name;
        }

        /// <summary>
        /// The config key prefix of this device (DTM, ExtA, ExtB).
        /// </summary>
        public string Name { get; private set; }

        public SimulatorConfig Config { get; private set; }

        /// <summary>
        /// The loopback port listened on.
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// Listens on the loopback port (0: any free one); one connection at a time, a new one
        /// replaces the old as a re-plugged cable does.
        /// </summary>
        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            new Thread(Accept) { IsBackground = true }.Start();
            new Thread(Tick) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            // A thread blocked in accept keeps a closed listener listening; shutdown wakes it.
            running = false;
            try
            {
                listener.Server.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException) { }
            listener.Stop();
            lock (sync)
            {
                if (client != null) client.Close();
                client = null;
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient c = listener.AcceptTcpClient();
                    if (!running)
                    {
                        c.Close();
                        return;
                    }
                    c.NoDelay = true;
                    lock (sync)
                    {
                        if (client != null) client.Close();
                        client = c;
                    }
                    new Thread(() => Receive(c)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        private void Receive(TcpClient c)
        {
            byte[] buffer = new byte[4096];
            try
            {
                NetworkStream stream = c.GetStream();
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0 && running)
                {
                    byte[] data = new byte[n];
                    Array.Copy(buffer, data, n);
                    lock (this) OnReceived(data);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sends to the instrument; nothing happens while none is connected.
        /// </summary>
        protected void Send(byte[] data)
        {
            lock (sync)
            {
                try
                {
                    if (client != null) client.GetStream().Write(data, 0, data.Length);
                }
                catch (Exception) { }
            }
        }

        private void Tick()
        {
            while (running)
            {
                lock (this) OnTick();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Bytes from the instrument, in the order they came.
        /// </summary>
        protected abstract void OnReceived(byte[] data);

        /// <summary>
        /// Called every 20 ms, for data the device sends on its own.
        /// </summary>
        protected virtual void OnTick()
        {
        }
    }
}
