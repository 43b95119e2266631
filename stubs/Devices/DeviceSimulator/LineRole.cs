// DeviceSimulator: a device that speaks text lines (ended by CR or LF).
using System;
using System.Text;

namespace DeviceSimulator
{
    public abstract class LineRole : SerialRole
    {
        private readonly StringBuilder rx = new StringBuilder();

        protected LineRole(SimulatorConfig config, string name)
            : base(config, name)
        {
        }

        protected override void OnReceived(byte[] data)
        {
            rx.Append(Encoding.ASCII.GetString(data));
            string text = rx.ToString();
            int end = text.LastIndexOfAny(new char[] { '\r', '\n' });
            if (end < 0) return;
            rx.Remove(0, end + 1);
            foreach (string line in text.Substring(0, end).Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string reply = OnLine(line.Trim());
                if (reply != null) SendLine(reply);
            }
        }

        protected void SendLine(string line)
        {
            Send(Encoding.ASCII.GetBytes(line + "\r\n"));
        }

        /// <summary>
        /// The reply to a received line, or null to stay silent.
        /// </summary>
        protected abstract string OnLine(string line);
    }
}
