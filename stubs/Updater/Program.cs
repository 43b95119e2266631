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
            string exe = Assembly.GetEntryAssembly().Location;
            File.AppendAllText(Path.ChangeExtension(exe, ".args"), string.Join(" ", args) + Environment.NewLine);
            return 0;
        }
    }
}
