// Stands in for SelreFen.Protocols.SCPI.ScpiListener: the SCPI parser and dispatcher of the remote link.
// Lines come from the loopback TCP port (one IClient per connection) or in-process through Execute.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// Parses SCPI command lines, runs the registered handlers, answers the IEEE-488.2 common
    /// commands and keeps the error queue and status registers.
    /// </summary>
    public class ScpiListener
    {
        #region Fields
        private static readonly ScpiListener entity = new ScpiListener();
        private readonly object syncObject = new object();
        private readonly List<SCommand> commands = new List<SCommand>();
        private readonly List<UnitInfo> units = new List<UnitInfo>();
        private readonly List<string> errorQueue = new List<string>();
        private readonly MemoryStream outBuffer = new MemoryStream();
        private readonly List<ScpiTcpClient> clients = new List<ScpiTcpClient>();
        private TcpListener tcpListener;
        private int queuedErrors;
        #endregion

        #region Entity
        /// <summary>
        /// The listener of the instrument.
        /// </summary>
        public static ScpiListener Entity
        {
            get { return entity; }
        }

        /// <summary>
        /// Rounds to the nearest integer, halves away from zero.
        /// </summary>
        public static int DecimalRound(float value)
        {
            return (int)Math.Round(value, MidpointRounding.AwayFromZero);
        }
        #endregion

        #region Settings and hooks
        /// <summary>
        /// The most errors the queue keeps; a further error turns the last into -350.
        /// </summary>
        public int MaxCountOfErrorQueue { get; set; } = 10;

        /// <summary>
        /// *SRE: the status byte bits that raise a service request.
        /// </summary>
        public StatusByteEnableRegister StatusByteEnable { get; set; }

        /// <summary>
        /// *ESE: the standard event bits summarised in the status byte.
        /// </summary>
        public StandardEventStatusEnableRegister StandardEventStatusEnable { get; set; }

        /// <summary>
        /// The standard event status register; *ESR? reads and clears it.
        /// </summary>
        public StandardEventStatusRegister StandardEventStatus { get; set; }

        /// <summary>
        /// The questionable data status bits summarised in the status byte.
        /// </summary>
        public QuestionableDataStatusEnableRegister QuestionableDataStatusEnable { get; set; }

        /// <summary>
        /// The operation status bits summarised in the status byte.
        /// </summary>
        public OperationStatusEnableRegister OperationStatusEnable { get; set; }

        /// <summary>
        /// Logs every line received.
        /// </summary>
        public Action<Type, string> LogInfo { get; set; }

        /// <summary>
        /// Logs handler failures.
        /// </summary>
        public Action<Type, string> LogError { get; set; }

        /// <summary>
        /// Sees every line first; when it returns true it has answered the client itself.
        /// </summary>
        public Func<string, IClient, bool> ProcessCommandHandle { get; set; }

        /// <summary>
        /// Sounds when a line cannot be parsed.
        /// </summary>
        public Action BeepAction { get; set; }

        /// <summary>
        /// The *IDN? reply (manufacturer,model,serial,version); by default taken from the program.
        /// </summary>
        public Func<string> Identification { get; set; }
        #endregion

        #region Registration
        /// <summary>
        /// Adds commands to the table.
        /// </summary>
        public void AddCommands(SCommand[] newCommands)
        {
            lock (syncObject)
            {
                commands.AddRange(newCommands);
            }
        }

        /// <summary>
        /// Adds units numeric parameters may carry.
        /// </summary>
        public void AddUnits(UnitInfo[] newUnits)
        {
            lock (syncObject)
            {
                units.AddRange(newUnits);
            }
        }
        #endregion

        #region Out buffer
        /// <summary>
        /// Appends reply text.
        /// </summary>
        public void WriteToOutBuffer(string text)
        {
            WriteToOutBuffer(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        /// <summary>
        /// Appends raw reply bytes.
        /// </summary>
        public void WriteToOutBuffer(byte[] data)
        {
            outBuffer.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Takes the reply written so far and empties the buffer.
        /// </summary>
        public string ReadStringFromOutBuffer()
        {
            return Encoding.UTF8.GetString(TakeOutBuffer());
        }

        private byte[] TakeOutBuffer()
        {
            byte[] data = outBuffer.ToArray();
            outBuffer.SetLength(0);
            return data;
        }
        #endregion

        #region Error queue
        /// <summary>
        /// Queues an error text ("code,\"message\"") and sets its event bit.
        /// </summary>
        public void AddItemToErrorQueue(string text, ErrorType type)
        {
            lock (errorQueue)
            {
                if (errorQueue.Count >= MaxCountOfErrorQueue && errorQueue.Count > 0)
                {
                    errorQueue[errorQueue.Count - 1] = "-350,\"Queue overflow\"";
                }
                else
                {
                    errorQueue.Add(text);
                }
                queuedErrors++;
            }
            switch (type)
            {
                case ErrorType.Command_Error:
                    StandardEventStatus |= StandardEventStatusRegister.CommandError;
                    break;
                case ErrorType.Execution_Error:
                    StandardEventStatus |= StandardEventStatusRegister.ExecutionError;
                    break;
                default:
                    StandardEventStatus |= StandardEventStatusRegister.DeviceDependentError;
                    break;
            }
        }

        /// <summary>
        /// Takes the oldest error, or 0,"No error".
        /// </summary>
        public string GetItemFromErrorQueue()
        {
            lock (errorQueue)
            {
                if (errorQueue.Count == 0) return "0,\"No error\"";
                string text = errorQueue[0];
                errorQueue.RemoveAt(0);
                return text;
            }
        }

        private void AddCommandError(CommandError error, string line)
        {
            BeepAction?.Invoke();
            AddItemToErrorQueue(string.Format("{0},\"{1};{2}\"", (int)error, error.ToString().Replace("_", " "), line), ErrorType.Command_Error);
        }
        #endregion

        #region Execution
        /// <summary>
        /// Runs one command line in-process and gives its reply (null when it has none).
        /// </summary>
        public string Execute(string line)
        {
            ReplyClient client = new ReplyClient();
            byte[] reply = Process(line, client);
            return reply == null ? client.Text : Encoding.UTF8.GetString(reply);
        }

        /// <summary>
        /// Runs one command line for a client; gives the reply bytes (empty for a query that
        /// succeeded with an empty text), or null when there are none (the pre-dispatch hook
        /// answers the client itself).
        /// </summary>
        internal byte[] Process(string line, IClient client)
        {
            line = line.Trim();
            if (line.Length == 0) return null;
            bool answered = false;
            lock (syncObject)
            {
                outBuffer.SetLength(0);
                LogInfo?.Invoke(typeof(ScpiListener), line);
                try
                {
                    if (ProcessCommandHandle != null && ProcessCommandHandle(line, client))
                    {
                        outBuffer.SetLength(0);
                        return null;
                    }
                    if (line[0] == '*')
                    {
                        ExecuteCommonCommand(line);
                    }
                    else
                    {
                        answered = Dispatch(line);
                    }
                }
                catch (Exception e)
                {
                    LogError?.Invoke(typeof(ScpiListener), e.ToString());
                    AddItemToErrorQueue(string.Format("{0},\"Execution error;{1}\"", (int)ExecutionError.Execution_Error, line), ErrorType.Execution_Error);
                }
                byte[] reply = TakeOutBuffer();
                return reply.Length == 0 && !answered ? null : reply;
            }
        }

        /// <summary>
        /// Runs the line's handler; true when it is a query whose handler succeeded.
        /// </summary>
        private bool Dispatch(string line)
        {
            int space = line.IndexOfAny(new[] { ' ', '\t' });
            string header = space < 0 ? line : line.Substring(0, space);
            string paramPart = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            string[] tokens = SplitParams(paramPart);
            SCommand headerMatch = null;
            foreach (SCommand command in commands)
            {
                int[] suffix;
                if (!command.Pattern.MatchHeader(header, out suffix)) continue;
                headerMatch = headerMatch ?? command;
                string[] values = command.Pattern.MatchParams(tokens, units);
                if (values == null) continue;

                CommandInfo commandInfo = new CommandInfo();
                commandInfo.HeaderPart = header;
                commandInfo.ParamPart = paramPart;
                commandInfo.NumericSuffix = suffix;
                commandInfo.ParamInfo = Array.ConvertAll(values, v => new ParamInfo(v));
                commandInfo.ErrorMessage = CommandError.NoError;
                int queuedBefore = queuedErrors;
                bool done = command.Handler(commandInfo);
                if (!done && queuedErrors == queuedBefore)
                {
                    // A handler that fails without queueing its own error still leaves one to read.
                    AddItemToErrorQueue(string.Format("{0},\"Execution error;{1}\"", (int)ExecutionError.Execution_Error, line), ErrorType.Execution_Error);
                }
                return done && header.EndsWith("?");
            }
            if (headerMatch == null)
            {
                AddCommandError(CommandError.Undefined_header, line);
            }
            else if (tokens.Length < headerMatch.Pattern.MinParams)
            {
                AddCommandError(CommandError.Missing_parameter, line);
            }
            else if (tokens.Length > headerMatch.Pattern.MaxParams)
            {
                AddCommandError(CommandError.Parameter_not_allowed, line);
            }
            else
            {
                AddCommandError(CommandError.Type_mismatch, line);
            }
            return false;
        }

        /// <summary>
        /// Splits the parameter text at the commas outside quotes.
        /// </summary>
        private static string[] SplitParams(string paramPart)
        {
            List<string> tokens = new List<string>();
            if (paramPart.Length == 0) return tokens.ToArray();
            StringBuilder token = new StringBuilder();
            char quote = '\0';
            foreach (char c in paramPart)
            {
                if (quote == '\0' && c == ',')
                {
                    tokens.Add(token.ToString().Trim());
                    token.Length = 0;
                    continue;
                }
                if (quote == '\0' && (c == '"' || c == '\'')) quote = c;
                else if (c == quote) quote = '\0';
                token.Append(c);
            }
            tokens.Add(token.ToString().Trim());
            return tokens.ToArray();
        }
        #endregion

        #region Common commands
        private void ExecuteCommonCommand(string line)
        {
            int space = line.IndexOfAny(new[] { ' ', '\t' });
            string header = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
            string parameter = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            int value = 0;
            if (header == "*ESE" || header == "*SRE")
            {
                if (parameter.Length == 0)
                {
                    AddCommandError(CommandError.Missing_parameter, line);
                    return;
                }
                double number;
                if (!double.TryParse(parameter, NumberStyles.Float, CultureInfo.InvariantCulture, out number) || number < 0 || number > 255)
                {
                    AddCommandError(CommandError.Type_mismatch, line);
                    return;
                }
                value = (int)Math.Round(number);
            }
            else if (parameter.Length > 0)
            {
                AddCommandError(CommandError.Parameter_not_allowed, line);
                return;
            }

            switch (header)
            {
                case "*IDN?":
                    WriteToOutBuffer(Identification != null ? Identification() : DefaultIdentification());
                    break;
                case "*RST":
                    outBuffer.SetLength(0);
                    break;
                case "*CLS":
                    lock (errorQueue)
                    {
                        errorQueue.Clear();
                    }
                    StandardEventStatus = 0;
                    break;
                case "*ESE":
                    StandardEventStatusEnable = (StandardEventStatusEnableRegister)value;
                    break;
                case "*ESE?":
                    WriteToOutBuffer(((int)StandardEventStatusEnable).ToString(CultureInfo.InvariantCulture));
                    break;
                case "*ESR?":
                    WriteToOutBuffer(((int)StandardEventStatus).ToString(CultureInfo.InvariantCulture));
                    StandardEventStatus = 0;
                    break;
                case "*SRE":
                    StatusByteEnable = (StatusByteEnableRegister)(value & ~0x40);
                    break;
                case "*SRE?":
                    WriteToOutBuffer(((int)StatusByteEnable).ToString(CultureInfo.InvariantCulture));
                    break;
                case "*STB?":
                    WriteToOutBuffer(StatusByte().ToString(CultureInfo.InvariantCulture));
                    break;
                case "*OPC":
                    StandardEventStatus |= StandardEventStatusRegister.OperationComplete;
                    break;
                case "*OPC?":
                    // Commands run one at a time to the end, so all are complete here.
                    WriteToOutBuffer("1");
                    break;
                default:
                    AddCommandError(CommandError.Undefined_header, line);
                    break;
            }
        }

        /// <summary>
        /// The status byte: error queue not empty (bit 2), standard event summary (bit 5) and the
        /// request for service (bit 6) when an enabled bit is set.
        /// </summary>
        private int StatusByte()
        {
            int status = 0;
            lock (errorQueue)
            {
                if (errorQueue.Count > 0) status |= 0x04;
            }
            if (((int)StandardEventStatus & (int)StandardEventStatusEnable) != 0) status |= 0x20;
            if ((status & (int)StatusByteEnable & ~0x40) != 0) status |= 0x40;
            return status;
        }

        private static string DefaultIdentification()
        {
            Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            AssemblyName name = program.GetName();
            return string.Format("SelreFen,{0},0,{1}", name.Name, name.Version);
        }
        #endregion

        #region TCP link
        /// <summary>
        /// Listens on 127.0.0.1 at the port (0 takes a free one), one client per connection, one
        /// command per line; gives the port bound.
        /// </summary>
        public int StartTcpServer(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            tcpListener = listener;
            new Thread(() => AcceptClients(listener)) { IsBackground = true, Name = "SCPI TCP" }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// Stops listening and closes the connections.
        /// </summary>
        public void StopTcpServer()
        {
            if (tcpListener != null) tcpListener.Stop();
            tcpListener = null;
            CloseClients();
        }

        /// <summary>
        /// Closes the connected clients; the port keeps taking new connections.
        /// </summary>
        public void CloseClients()
        {
            lock (clients)
            {
                foreach (ScpiTcpClient client in clients) client.Close();
                clients.Clear();
            }
        }

        private void AcceptClients(TcpListener listener)
        {
            while (true)
            {
                TcpClient connection;
                try
                {
                    connection = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ScpiTcpClient client = new ScpiTcpClient(this, connection);
                lock (clients)
                {
                    clients.Add(client);
                }
                client.Start();
            }
        }

        internal void RemoveClient(ScpiTcpClient client)
        {
            lock (clients)
            {
                clients.Remove(client);
            }
        }
        #endregion
    }
}
