using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PrivoZo
{
    public partial class ModernSetupForm
    {
        // The app's files travel inside this EXE as one embedded zip.
        internal static ZipArchive OpenPayload()
        {
            return new ZipArchive(typeof(ModernSetupForm).Assembly.GetManifestResourceStream("payload.zip"));
        }

        // The app is named after the EXE at the zip's root.
        internal static string PayloadAppName()
        {
            using (ZipArchive zip = OpenPayload()) {
                return Path.GetFileNameWithoutExtension(zip.Entries.First(e => e.FullName == e.Name && e.Name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)).Name);
            }
        }

        private void BtnBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = txtInstallDir.Text }) {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                txtInstallDir.Text = dialog.SelectedPath;
                UpdateDiskSpaceLabel();
            }
        }

        private async void BtnInstall_Click(object sender, EventArgs e)
        {
            if (isInstalling) return;
            string installDir = txtInstallDir.Text.Trim();
            if (installDir.Length == 0) {
                MessageBox.Show(this, "Vui lòng chọn thư mục cài đặt.", this.Text);
                return;
            }
            try {
                Directory.CreateDirectory(installDir);
            } catch (Exception ex) {
                MessageBox.Show(this, "Không thể tạo thư mục cài đặt:\n" + ex.Message, this.Text);
                return;
            }

            isInstalling = true;
            try {
                using (ZipArchive zip = OpenPayload()) {
                    progressBar.Maximum = zip.Entries.Count;
                    progressBar.Value = 0;
                    foreach (ZipArchiveEntry entry in zip.Entries) {
                        lblProgressStatus.Text = "Đang cài đặt: " + entry.FullName;
                        // Each file is written off the UI thread so the window keeps responding.
                        await Task.Run(() => ExtractEntry(entry, Path.Combine(installDir, entry.FullName)));
                        progressBar.Value++;
                    }
                }
                string appExe = Path.Combine(installDir, PayloadAppName() + ".exe");
                if (chkDesktopShortcut.Checked) CreateDesktopShortcut(appExe);
                lblProgressStatus.Text = "Cài đặt hoàn tất!";
                if (chkAutoLaunch.Checked) await LaunchApp(appExe);
            } catch (Exception ex) {
                lblProgressStatus.Text = "Cài đặt thất bại: " + ex.Message;
            } finally {
                isInstalling = false;
            }
        }

        private static void ExtractEntry(ZipArchiveEntry entry, string target)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (entry.Name.Length == 0) return; // a folder entry
            entry.ExtractToFile(target, true);
            // Drops the downloaded-file mark so the app starts without a warning; File.Delete
            // refuses the ":Zone.Identifier" stream name.
            DeleteFileW(target + ":Zone.Identifier");
        }

        // A .url shortcut needs no COM, unlike a .lnk.
        private static void CreateDesktopShortcut(string appExe)
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            Directory.CreateDirectory(desktop);
            File.WriteAllText(Path.Combine(desktop, Path.GetFileNameWithoutExtension(appExe) + ".url"),
                "[InternetShortcut]\r\nURL=" + new Uri(appExe).AbsoluteUri + "\r\nIconFile=" + appExe + "\r\nIconIndex=0\r\n");
        }

        private static async Task LaunchApp(string appExe)
        {
            Process app = Process.Start(new ProcessStartInfo(appExe) { WorkingDirectory = Path.GetDirectoryName(appExe) });
            // Brings the app to the front once its window shows, for up to five seconds.
            for (int i = 0; i < 50 && app != null && !app.HasExited; i++) {
                app.Refresh();
                if (app.MainWindowHandle != IntPtr.Zero && IsWindowVisible(app.MainWindowHandle)) {
                    SetForegroundWindow(app.MainWindowHandle);
                    return;
                }
                await Task.Delay(100);
            }
        }
    }
}
