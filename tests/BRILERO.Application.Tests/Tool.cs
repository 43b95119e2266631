using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using APTAT.Common;
using BRILERO.Application.Models;
using BRILERO.Application.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRILERO.Application.Tests
{
    /// <summary>
    /// The tool's container as App.OnStartup fills it, and a loopback network: a temporary hosts
    /// folder (one admin share per target), given as a user gives it (ADDT_HOSTS_ROOT), and the test
    /// directory server.
    /// </summary>
    internal static class Tool
    {
        private static readonly string Hosts = Path.Combine(Path.GetTempPath(), "addt-test-" + Guid.NewGuid().ToString("N"));

        private static readonly Lazy<CompositionHelper> Container = new Lazy<CompositionHelper>(() =>
        {
            CompositionHelper.Instance.RegisterModules(new[]
            {
                typeof(APTAT.Common.DependencyLocator),
                typeof(APTAT.DeploymentCore.DependencyLocator),
                typeof(Core.DependencyLocator),
                typeof(Application.DependencyLocator)
            });
            return CompositionHelper.Instance;
        });

        static Tool()
        {
            Environment.SetEnvironmentVariable("ADDT_HOSTS_ROOT", Hosts);
        }

        public static T Resolve<T>()
        {
            return Container.Value.Resolve<T>();
        }

        /// <summary>
        /// The hosts folder with these targets only ("127.0.0.3:x64:LAB": 64-bit, in workgroup LAB).
        /// </summary>
        public static string Network(params string[] hosts)
        {
            if (Directory.Exists(Hosts))
            {
                Directory.Delete(Hosts, true);
            }
            foreach (var host in hosts.Select(h => h.Split(':')))
            {
                var admin = Path.Combine(Hosts, host[0], "ADMIN$");
                Directory.CreateDirectory(admin);
                if (host.Contains("x64"))
                {
                    Directory.CreateDirectory(Path.Combine(admin, "SysWOW64"));
                }
                if (host.Length > 1 && host.Last() != "x64")
                {
                    File.WriteAllText(Path.Combine(Hosts, host[0], "WORKGROUP"), host.Last());
                }
            }
            return Hosts;
        }

        /// <summary>
        /// A package file of the given size; a valid one starts as its kind must (an MSI with the
        /// OLE header, an EXE with "MZ").
        /// </summary>
        public static string Package(string name, int size, bool valid = true)
        {
            var bytes = new byte[size];
            if (valid)
            {
                (name.EndsWith(".exe") ? new byte[] { (byte)'M', (byte)'Z' } : new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }).CopyTo(bytes, 0);
            }
            var folder = Path.Combine(Path.GetTempPath(), "addt-packages-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, name), bytes);
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// Starts the test directory server on 127.0.0.1:38929 and points discovery at it.
        /// </summary>
        public static void StartDirectory()
        {
            var script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ldap", "start-slapd.sh");
            var process = Process.Start(new ProcessStartInfo("bash", "\"" + script + "\"") { UseShellExecute = false });
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            TargetsDiscoveryService.DirectoryServer = "127.0.0.1:38929";
        }

        public static DeploymentItem[] Discover(params string[] addresses)
        {
            var response = Resolve<ITargetsDiscoveryService>().GetByIpAddresses(addresses.Select(a => new IpAddressWrapper { Value = a })).Result;
            Assert.Null(response.Exception);
            return response.Items;
        }
    }
}
