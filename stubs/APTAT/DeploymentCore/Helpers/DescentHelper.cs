// Stand-in for APTAT.DeploymentCore.Descent.Helpers.DescentHelper: reaches a target through its admin
// share and starts the agent there. Loopback: a target's admin share is the local folder
// <HostsRoot>/<host>/ADMIN$ and the agent runs as a process on this machine.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace APTAT.DeploymentCore.Descent.Helpers
{
    public abstract class DescentHelper : IDisposable
    {
        protected DescentResponse _response = new DescentResponse();

        protected DescentHelper(RemoteHostInfo remoteHostInfo, CancellationToken cancellationToken)
        {
            RemoteHostInfo = remoteHostInfo;
            ServiceHelper = new ServiceHelper(this);
        }

        /// <summary>
        /// Folder holding one folder per reachable host (setting ADDT_HOSTS_ROOT).
        /// </summary>
        public static string HostsRoot { get; set; } = Environment.GetEnvironmentVariable("ADDT_HOSTS_ROOT") ?? Path.Combine(Path.GetTempPath(), "addt-hosts");

        public RemoteHostInfo RemoteHostInfo { get; private set; }

        public ServiceHelper ServiceHelper { get; private set; }

        public DescentResponse Response { get { return _response; } }

        public string RemoteAdminPath { get; private set; }

        public string RemoteWorkingDirectory { get; private set; }

        /// <summary>
        /// The agent process, once started.
        /// </summary>
        public Process AgentProcess { get; private set; }

        protected virtual void InitPaths()
        {
            RemoteAdminPath = Path.Combine(HostsRoot, RemoteHostInfo.HostName, "ADMIN$");
            RemoteWorkingDirectory = Path.Combine(RemoteAdminPath, "Temp", "DescentHelper");
        }

        /// <summary>
        /// Sets the paths and checks the admin share; returns whether the target is 64-bit.
        /// </summary>
        public bool Connect()
        {
            InitPaths();
            if (!System.IO.Directory.Exists(RemoteAdminPath))
            {
                throw new IOException("The network path was not found.");
            }
            System.IO.Directory.CreateDirectory(RemoteWorkingDirectory);
            return System.IO.Directory.Exists(Path.Combine(RemoteAdminPath, "SysWOW64"));
        }

        /// <summary>
        /// The agent's file name.
        /// </summary>
        protected abstract string GetPackageFileName(bool is64);

        protected virtual string[] GetAdditionalFilesToCopy(bool is64)
        {
            return new string[0];
        }

        protected virtual void CleanUpBeforeActionStarted()
        {
        }

        /// <summary>
        /// Clears old state and copies the agent (from beside the engine) and the package files to
        /// the working directory.
        /// </summary>
        public void PrepareAction(bool is64)
        {
            CleanUpBeforeActionStarted();
            var agent = GetPackageFileName(is64);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, agent), Path.Combine(RemoteWorkingDirectory, agent), true);
            foreach (var file in GetAdditionalFilesToCopy(is64))
            {
                File.Copy(file, Path.Combine(RemoteWorkingDirectory, Path.GetFileName(file)), true);
            }
        }

        /// <summary>
        /// Starts the agent: parameters[0] is its file in the working directory, the rest its
        /// arguments.
        /// </summary>
        public virtual void ExecuteAction(string actionName, string[] parameters, int timeoutInMs)
        {
            var agent = Path.Combine(RemoteWorkingDirectory, parameters[0]);
            var arguments = string.Join(" ", parameters.Skip(1).Select(Quote));
            var onMono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(onMono ? Process.GetCurrentProcess().MainModule.FileName : agent,
                                            onMono ? Quote(agent) + " " + arguments : arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                WorkingDirectory = RemoteWorkingDirectory
            };
            AgentProcess = Process.Start(info);
        }

        /// <summary>
        /// Quotes one argument so the agent's argument parser gives it back unchanged.
        /// </summary>
        private static string Quote(string argument)
        {
            var text = new StringBuilder("\"");
            var slashes = 0;
            foreach (var c in argument)
            {
                if (c == '\\')
                {
                    slashes++;
                    continue;
                }
                text.Append('\\', c == '"' ? slashes * 2 + 1 : slashes).Append(c);
                slashes = 0;
            }
            return text.Append('\\', slashes * 2).Append('"').ToString();
        }

        /// <summary>
        /// Ends an agent still running (a stopped or failed job).
        /// </summary>
        public virtual void Dispose()
        {
            if (AgentProcess != null && !AgentProcess.HasExited)
            {
                AgentProcess.Kill();
            }
        }
    }
}
