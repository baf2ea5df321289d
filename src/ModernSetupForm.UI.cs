using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace PrivoZo
{
    public partial class ModernSetupForm
    {
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HTCAPTION = 0x2;

        internal static Image LoadBrandEyeImage()
        {
            // Same build-time placeholder scheme as LoadAppIconImage.
            try {
                if (!"__BRAND_EYE_B64__".StartsWith("__")) {
                    return Image.FromStream(new MemoryStream(Convert.FromBase64String("__BRAND_EYE_B64__")));
                }
            } catch {}

            // GDI+ fallback: an eye in the brand gradient.
            Bitmap bmp = new Bitmap(48, 28);
            using (Graphics g = Graphics.FromImage(bmp))
            using (LinearGradientBrush grad = new LinearGradientBrush(new Rectangle(0, 0, 48, 28), Color.FromArgb(0, 88, 255), Color.FromArgb(0, 194, 255), LinearGradientMode.Horizontal))
            using (Pen outline = new Pen(grad, 3)) {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawEllipse(outline, 2, 2, 43, 23);
                g.FillEllipse(grad, 16, 6, 15, 15);
            }
            return bmp;
        }

        private void BuildUI()
        {
            // Title area: the window has no border, so this strip carries the logo, title and close button.
            Panel titleBar = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = Color.FromArgb(12, 18, 30) };
            Font titleFont = new Font(this.Font.FontFamily, 12f, FontStyle.Bold);
            titleBar.Paint += (s, e) => {
                e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                e.Graphics.DrawImage(appLogoImg, 16, 12, 32, 32);
                TextRenderer.DrawText(e.Graphics, this.Text, titleFont, new Point(58, 16), Color.White);
                e.Graphics.DrawImage(brandEyeImg, titleBar.Width - 100, 14, 48, 28);
            };
            titleBar.MouseDown += DragWindow;
            Label btnClose = new Label { Text = "✕", Size = new Size(44, 56), Dock = DockStyle.Right, TextAlign = ContentAlignment.MiddleCenter, Cursor = Cursors.Hand };
            btnClose.Click += (s, e) => this.Close();
            titleBar.Controls.Add(btnClose);

            Label lblFolder = new Label { Text = "Thư mục cài đặt", Location = new Point(32, 84), AutoSize = true };
            txtInstallDir = new TextBox { Location = new Point(32, 110), Width = 520, BorderStyle = BorderStyle.FixedSingle, BackColor = Color.FromArgb(18, 26, 42), ForeColor = Color.White };
            btnBrowse = new RoundedButton { Text = "Duyệt...", Location = new Point(564, 106), Size = new Size(104, 32), BackColor = Color.FromArgb(30, 38, 54) };
            lblDiskSpace = new Label { Location = new Point(32, 146), Size = new Size(636, 22), ForeColor = Color.FromArgb(150, 160, 180) };
            chkDesktopShortcut = new RoundedCheckBox { Text = "Tạo lối tắt trên màn hình", Location = new Point(32, 196), Size = new Size(400, 28), Checked = true };
            chkAutoLaunch = new RoundedCheckBox { Text = "Khởi chạy sau khi cài đặt", Location = new Point(32, 232), Size = new Size(400, 28), Checked = true };
            lblProgressStatus = new Label { Text = "Sẵn sàng cài đặt", Location = new Point(32, 330), Size = new Size(636, 22) };
            progressBar = new RoundedProgressBar { Location = new Point(32, 358), Size = new Size(636, 10) };
            btnInstall = new RoundedButton { Text = "Cài đặt", Location = new Point(508, 416), Size = new Size(160, 44) };

            btnBrowse.Click += BtnBrowse_Click;
            btnInstall.Click += BtnInstall_Click;
            this.FormClosing += (s, e) => { if (isInstalling) e.Cancel = true; };

            this.Controls.AddRange(new Control[] { titleBar, lblFolder, txtInstallDir, btnBrowse, lblDiskSpace, chkDesktopShortcut, chkAutoLaunch, lblProgressStatus, progressBar, btnInstall });
        }

        // Lets Windows move the borderless window as if the title area were its caption.
        private void DragWindow(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            ReleaseCapture();
            SendMessage(this.Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
        }

        private string DetectDefaultInstallDir()
        {
            // A per-user folder needs no administrator rights, and exists under Mono as well.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ECOSYSTEM_ROOT_FOLDER, PayloadAppName());
        }

        private void UpdateDiskSpaceLabel()
        {
            try {
                DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(txtInstallDir.Text)));
                lblDiskSpace.Text = string.Format("Dung lượng trống: {0:0.0} GB", drive.AvailableFreeSpace / 1073741824.0);
            } catch {
                lblDiskSpace.Text = "Không đọc được dung lượng ổ đĩa của thư mục này";
            }
        }
    }
}
