/*
 * Shows a shutdown screen on its own thread, asks another window to exit, and then relaunches a
 * program or reboots. The single argument is split on ';'. The first part is the label text and
 * the second is the program path, so "Bye;App.exe" shows "Bye" and later runs App.exe. The screen
 * closes after about two seconds, and any running copy of the program is killed before it is
 * started again.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using SelreFen.OS;

using BRILERO.Core.Platform;

namespace App.Shuttingdown
{
    static class Program
    {
        [MTAThread]
        static void Main(string[] args)
        {
            BRILERO.Core.Platform.Gpios.Initialize();
            string text = args[0];
            string[] texts = text.Split(';');
            ShuttingdownForm shuttingdownForm = null;
            Thread thread = new Thread(delegate()
            {
                using (shuttingdownForm = new ShuttingdownForm(texts[0]))
                {
                    shuttingdownForm.ShowDialog();
                }
            });
            // A foreground thread keeps the process alive while the dialog is open.
            thread.IsBackground = false;
            thread.Start();
			Application.DoEvents();
			ExitAPP();
            Thread.Sleep(1000);
			Application.DoEvents();
            Thread.Sleep(1000);
            // Setting DialogResult on the modal form makes ShowDialog return, so the using block
            // disposes the form and the thread ends.
            UIHelper.UIThread(shuttingdownForm, delegate() { shuttingdownForm.DialogResult = DialogResult.Cancel; });
            BRILERO.Core.Platform.Gpios.Kill(true);
            string APP = texts[1];
            if (CEProcess.IsRunning(APP))
            {
                CEProcess.Kill(APP);
                Thread.Sleep(2000);
            }
            if (File.Exists(APP))
            {
                Process process = new Process();
				process.StartInfo.FileName = APP;
				process.Start();
            }
            else Native.Reboot();

        }

        private static void ExitAPP()
        {
	        IntPtr hWnd = Native.FindWindow("#NETCF_AGL_BASE_", "BRILERO");
			if (hWnd != IntPtr.Zero)
			{
            	// The text is sent without a terminating zero, and cbData carries its byte count.
            	// SendMessage waits for the receiver, so the buffer can be freed right after it
            	// returns.
            	string message = "EXIT_BRILERO_EXE_NOTIFY";
            	byte[] byData = Encoding.Default.GetBytes(message);
				int strLen = byData.Length;
				IntPtr ptr = Marshal.AllocHGlobal(strLen);
				Marshal.Copy(byData, 0, ptr, strLen);
            	COPYDATASTRUCT copyDataStruct = new COPYDATASTRUCT();
            	copyDataStruct.dwData = 0;
            	copyDataStruct.cbData = strLen;
            	copyDataStruct.lpData = ptr;
            	Native.SendMessage(hWnd, WM.COPYDATA, IntPtr.Zero, ref copyDataStruct);
            	Marshal.FreeHGlobal(ptr);
			}
        }

    }
}
