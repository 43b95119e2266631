using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BRILERO.Tests.Scpi;
using BRILERO.Tests.Screens;
using BRILERO.UI.Base;
using BRILERO.UI.Components.PopupForms;
using BRILERO.UI.Setup.Service.Update;
using BRILERO.Windows;
using Ionic.Zip;
using Xunit;

namespace BRILERO.Tests.Setup
{
    /// <summary>
    /// Service packs in the memory card's update folder installed the way a remote update (SCPI,
    /// through the home screen) starts them: the package is extracted with its password to
    /// \Temp\Update and the updater it carries (the App.Updater stand-in, which records its
    /// arguments beside itself) is started, told the versions of the online temperature module (the
    /// fixture's simulated DTM). They start processes, so they run alone.
    /// </summary>
    [Collection(RunsAlone.Name)]
    public class UpdateHelperTests : IDisposable, IClassFixture<ScpiFixture>
    {
        private string package = "/SD Card/ZipPath/" + Guid.NewGuid().ToString("N") + UpdateHelper.AppExtension;
        private readonly List<string> popups = new List<string>();
        private readonly MainForm home = Program.Mainform;

        static UpdateHelperTests()
        {
            global::Resources.StringsManager.SetCurrentLanguage("en-US");
        }

        public UpdateHelperTests()
        {
            Directory.CreateDirectory("/SD Card/ZipPath");
            // As the start makes the home screen.
            ChannelManager.Entity.Mode = ManagerMode.Thermometer;
            Program.Mainform = new MainForm();
            UpdateHelper.ShowUpdateMessage = Program.Mainform.ShowUpdateMessage;
        }

        public void Dispose()
        {
            File.Delete(package);
            Program.Mainform.Dispose();
            Program.Mainform = home;
        }

        /// <summary>
        /// Closes the next message popup and notes its text.
        /// </summary>
        private void ClosePopup()
        {
            Dialogs.WhenShown<IMessagePopup>(popup =>
            {
                popups.Add((string)typeof(IMessagePopup).GetField("_message", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup));
                popup.Result = System.Windows.Forms.DialogResult.OK;
            });
        }

        private static string Text(string key)
        {
            return global::Resources.StringsManager.GetString(key);
        }

        /// <summary>
        /// The argument line the updater stand-in recorded, waited for.
        /// </summary>
        private static string Record(string name)
        {
            for (int i = 0; i < 200; i++)
            {
                if (Directory.Exists("/Temp/Update"))
                    foreach (string file in Directory.GetFiles("/Temp/Update", name, SearchOption.AllDirectories))
                        if (new FileInfo(file).Length > 0)
                            return File.ReadAllText(file).TrimEnd();
                Thread.Sleep(50);
            }
            return null;
        }

        /// <summary>
        /// A service pack as the maker builds one: the updater in a zip with the password.
        /// </summary>
        private void BuildPackage(string updaterName = "App.Updater.exe")
        {
            using (ZipFile zip = new ZipFile())
            {
                zip.Password = "<zip-password>";
                zip.AddEntry(updaterName, File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App.Updater.exe")));
                zip.Save(package);
            }
        }

        [Fact]
        public void ServicePackIsExtractedAndItsUpdaterStartedWithTheUpdateArguments()
        {
            BuildPackage();

            ScpiFixture.Send("UPD:STAR");

            Assert.Equal("LocalAppFilePath=" + Utils.StartupPath + "\\BRILERO.exe;ApplicationVersion=" + BRILERO.Core.Settings.BRILEROHost.AppVersion +
                ";IndependentUpdate=True;DTMModuleResetType=1;DTMModuleFWVersion=V1.2.0;DTMModuleHWVersion=V1.0.0;ShowResult=True;NeedComfirm=False",
                Record("App.Updater.args"));
            Assert.Equal("0,\"No error\"", ScpiFixture.Error());
        }

        [Fact]
        public void LanguagePackStartsTheLanguageUpdaterItCarries()
        {
            package = Path.ChangeExtension(package, UpdateHelper.LanguagePackExtension);
            BuildPackage("app.languageupdater/app.languageupdater.exe");

            Assert.True(Program.Mainform.UpgrageSystem(package, true, true));

            Assert.Equal(string.Format("LocalAppFilePath={0}\\BRILERO.exe;UserDataPath={1};ThemeOption={2}",
                Utils.StartupPath, BRILERO.Core.FilePath.UserData, global::Resources.Themes.ThemeResourceManager.CurrentThemeName),
                Record("app.languageupdater.args"));
        }

        [Fact]
        public void DamagedPackageGivesThePopupAndFalseAndAMissingOneFalseOrThePopup()
        {
            // Cut short, as an interrupted copy leaves it.
            BuildPackage();
            byte[] bytes = File.ReadAllBytes(package);
            File.WriteAllBytes(package, new ArraySegment<byte>(bytes, 0, bytes.Length / 2).ToArray());
            ClosePopup();
            Assert.False(Program.Mainform.UpgrageSystem(package, true, true));
            Assert.Equal(new[] { Text("Update_ServicePackUnavailableMessage") }, popups);

            // The three-argument form reports a missing package by its result alone; the popup
            // closer still waiting takes the one-argument form's popup.
            File.Delete(package);
            ClosePopup();
            Assert.False(UpdateHelper.Update(package, true, true));
            Assert.Single(popups);
            UpdateHelper.Update(package);
            Assert.Equal(string.Format(Text("Update_NotFoundServicePackMessage"), "*.DDTUPDATE"), popups[1]);
        }
    }
}
