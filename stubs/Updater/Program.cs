// Stands in for App.Updater.exe and app.languageupdater.exe, the updater programs of a service
// pack or language pack. The real ones replace the instrument's program files and restart it;
// this one only records the arguments it was given, one start a line, in "<exe name>.args"
// beside itself, and changes nothing.
using System;
using System.IO;
using System.Reflection;

namespace App.Updater
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Started by a device path (\Temp\Update\...\App.Updater.exe), Mono reports the
            // location after the working folder: the device path is the part from its first '\'.
            string exe = Assembly.GetEntryAssembly().Location;
            if (exe.IndexOf('\\') >= 0)
                exe = exe.Substring(exe.IndexOf('\\')).Replace('\\', '/');
            File.AppendAllText(Path.ChangeExtension(exe, ".args"), string.Join(" ", args) + Environment.NewLine);
            return 0;
        }
    }
}
