// Part of the SelreFen.OS stand-in: carries FindWindow/SendMessage(WM_COPYDATA) between our own
// processes, which Windows CE does through the window manager. A window that is to receive such
// messages listens on a loopback TCP port and names the port in a file keyed by its title.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace SelreFen.OS.IPC
{
    /// <summary>
    /// The loopback channel behind Native.FindWindow/SendMessage for windows of other processes.
    /// </summary>
    public static class WindowChannel
    {
        private static readonly Dictionary<IntPtr, int> remoteWindows = new Dictionary<IntPtr, int>();
        private static int nextHandle = 0x7F000000;

        /// <summary>
        /// The folder of the title files (one per listening window, holding its port).
        /// </summary>
        public static string Folder
        {
            get { return Path.Combine(Path.GetTempPath(), "selrefen-windows-" + Environment.UserName); }
        }

        private static string TitleFile(string title)
        {
            return Path.Combine(Folder, Uri.EscapeDataString(title ?? string.Empty));
        }

        /// <summary>
        /// Lets other processes find the window by its current title and send it WM_COPYDATA,
        /// which reaches its WndProc on its own thread. Ends when the window is disposed.
        /// </summary>
        public static void Listen(Control window)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string file = TitleFile(window.Text);
            Directory.CreateDirectory(Folder);
            File.WriteAllText(file, ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
            window.Disposed += delegate
            {
                listener.Stop();
                try { File.Delete(file); } catch (IOException) { }
            };
            Thread thread = new Thread(delegate()
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    try
                    {
                        Serve(window, client);
                    }
                    catch (IOException)
                    {
                        // A probe from Find connects and closes without a message.
                    }
                    finally
                    {
                        client.Close();
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Reads one message from the connection, delivers it on the window's thread and writes
        /// back its result (0 when the window is gone).
        /// </summary>
        private static void Serve(Control window, TcpClient client)
        {
            BinaryReader reader = new BinaryReader(client.GetStream());
            int msg = reader.ReadInt32();
            long wParam = reader.ReadInt64();
            int dwData = reader.ReadInt32();
            byte[] data = reader.ReadBytes(reader.ReadInt32());
            long result = 0;
            try
            {
                IntPtr r = IntPtr.Zero;
                window.Invoke((MethodInvoker)delegate { r = Deliver(window, msg, new IntPtr(wParam), dwData, data); });
                result = r.ToInt64();
            }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
            BinaryWriter writer = new BinaryWriter(client.GetStream());
            writer.Write(result);
            writer.Flush();
        }

        /// <summary>
        /// A handle for the window another process announced under the title; IntPtr.Zero when
        /// none listens (a stale file is removed).
        /// </summary>
        public static IntPtr Find(string title)
        {
            string file = TitleFile(title);
            int port;
            if (!File.Exists(file) || !int.TryParse(File.ReadAllText(file).Trim(), out port))
                return IntPtr.Zero;
            try
            {
                using (TcpClient probe = new TcpClient())
                    probe.Connect(IPAddress.Loopback, port);
            }
            catch (SocketException)
            {
                try { File.Delete(file); } catch (IOException) { }
                return IntPtr.Zero;
            }
            lock (remoteWindows)
            {
                foreach (var pair in remoteWindows)
                    if (pair.Value == port)
                        return pair.Key;
                IntPtr handle = new IntPtr(nextHandle++);
                remoteWindows[handle] = port;
                return handle;
            }
        }

        /// <summary>
        /// Sends a message to a window found by Find and waits for its result (0 when it is gone).
        /// </summary>
        public static IntPtr Send(IntPtr hWnd, int msg, IntPtr wParam, int dwData, byte[] data)
        {
            int port;
            lock (remoteWindows)
            {
                if (!remoteWindows.TryGetValue(hWnd, out port))
                    return IntPtr.Zero;
            }
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    BinaryWriter writer = new BinaryWriter(client.GetStream());
                    writer.Write(msg);
                    writer.Write(wParam.ToInt64());
                    writer.Write(dwData);
                    writer.Write(data.Length);
                    writer.Write(data);
                    writer.Flush();
                    return new IntPtr(new BinaryReader(client.GetStream()).ReadInt64());
                }
            }
            catch (IOException) { return IntPtr.Zero; }
            catch (SocketException) { return IntPtr.Zero; }
        }

        /// <summary>
        /// Calls the control's WndProc with a COPYDATASTRUCT holding the bytes, as Windows does.
        /// </summary>
        public static IntPtr Deliver(Control control, int msg, IntPtr wParam, int dwData, byte[] data)
        {
            IntPtr buffer = Marshal.AllocHGlobal(Math.Max(1, data.Length));
            IntPtr cds = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(COPYDATASTRUCT)));
            try
            {
                Marshal.Copy(data, 0, buffer, data.Length);
                Marshal.StructureToPtr(new COPYDATASTRUCT { dwData = dwData, cbData = data.Length, lpData = buffer }, cds, false);
                Message m = Message.Create(control.Handle, msg, wParam, cds);
                object[] args = { m };
                typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(control, args);
                return ((Message)args[0]).Result;
            }
            finally
            {
                Marshal.FreeHGlobal(cds);
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
