using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PrivoZo.Tests
{
    public class ModernSetupFormTests
    {
        static T Field<T>(ModernSetupForm form, string name)
        {
            return (T)typeof(ModernSetupForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void OpensWithDefaultFolderAndItsFreeSpace()
        {
            using (ModernSetupForm form = new ModernSetupForm()) {
                Assert.EndsWith(Path.Combine(ModernSetupForm.ECOSYSTEM_ROOT_FOLDER, "StubApp"), Field<TextBox>(form, "txtInstallDir").Text);
                Assert.Matches(@"\d GB$", Field<Label>(form, "lblDiskSpace").Text);

                Field<TextBox>(form, "txtInstallDir").Text = "";
                typeof(ModernSetupForm).GetMethod("UpdateDiskSpaceLabel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                Assert.StartsWith("Không đọc được", Field<Label>(form, "lblDiskSpace").Text);
            }
        }

        [Fact]
        public void InstallPutsTheAppAndItsShortcutInPlace()
        {
            // As under Application.Run, the install's awaits come back to the UI thread.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "app");
            string shortcut = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "StubApp.url");
            using (ModernSetupForm form = new ModernSetupForm()) {
                form.Show();
                Field<TextBox>(form, "txtInstallDir").Text = dir;
                Field<CheckBox>(form, "chkAutoLaunch").Checked = false;
                Field<Button>(form, "btnInstall").PerformClick();
                for (int i = 0; i < 200 && Field<bool>(form, "isInstalling"); i++) { Application.DoEvents(); Thread.Sleep(50); }

                Assert.True(File.Exists(Path.Combine(dir, "StubApp.exe")));
                Assert.Contains("URL=file:///", File.ReadAllText(shortcut));
                Assert.Equal("Cài đặt hoàn tất!", Field<Label>(form, "lblProgressStatus").Text);
            }
            File.Delete(shortcut);
        }

        [Fact]
        public void InstallWithEmptyFolderIsRefusedWithAMessage()
        {
            using (ModernSetupForm form = new ModernSetupForm())
            using (System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 200 }) {
                string message = null;
                closer.Tick += delegate {
                    foreach (Form open in Application.OpenForms) {
                        if (open == form) continue;
                        message = open.Text;
                        open.Close();
                        return;
                    }
                };
                closer.Start();
                form.Show();
                Field<TextBox>(form, "txtInstallDir").Text = " ";
                Field<Button>(form, "btnInstall").PerformClick();

                Assert.NotNull(message);
                Assert.Equal(0, Field<ProgressBar>(form, "progressBar").Value);
            }
        }
    }
}
