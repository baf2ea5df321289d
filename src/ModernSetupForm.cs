/*
 * Sets up a borderless, round-cornered setup window and supplies the image used as the application
 * logo. The constructor sets size and colours, clips the window to a rounded region, takes the
 * window icon from the executable, loads both images, builds the controls and then fills in the
 * default install folder and disk-space label. LoadAppIconImage tries three sources in turn: an
 * embedded Base64 string, the icon inside the running executable, and finally a 104x104 picture
 * drawn with GDI+. Failures in the first two sources are swallowed, so the method falls through to
 * the drawn picture.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PrivoZo
{
    public partial class ModernSetupForm : Form
    {
        // Windows 11-style corner radius applied to the whole window.
        public const int FORM_CORNER_RADIUS = 10;

        public const string ECOSYSTEM_ROOT_FOLDER = "MIVATIX.VN";

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        // Extracts the EXE's embedded icon at a chosen size.
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern uint PrivateExtractIconsW(string lpszFile, int nIconIndex, int cxIcon, int cyIcon, IntPtr[] phicon, uint[] piconid, uint nIcons, uint flags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// SetLastError lets a caller read the Win32 error code through Marshal.GetLastWin32Error
        /// after a failed delete.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DeleteFileW(string lpFileName);

        // UI Controls
        private TextBox txtInstallDir;
        private Label lblDiskSpace;
        private RoundedCheckBox chkDesktopShortcut;
        private RoundedCheckBox chkAutoLaunch;
        private RoundedButton btnBrowse;
        private RoundedButton btnInstall;
        private RoundedProgressBar progressBar;
        private Label lblProgressStatus;
        
        private Image brandEyeImg = null;
        private Image appLogoImg = null;
        private Icon appExeIcon = null;
        private bool isInstalling = false;

        public ModernSetupForm()
        {
            this.Text = "Cài đặt EditMax AI";
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Size = new Size(700, 495);
            this.BackColor = Color.FromArgb(6, 10, 18);
            this.ForeColor = Color.White;
            this.DoubleBuffered = true;
            this.Font = new Font("Segoe UI", 9.5f, FontStyle.Regular);
            // The region's right and bottom edges are exclusive, hence the +1, and the ellipse
            // arguments are diameters, so a radius of 10 becomes 20. The region is built once from
            // the 700x495 size, so a later size change would need a new region.
            IntPtr hRgn = CreateRoundRectRgn(0, 0, this.Width + 1, this.Height + 1, FORM_CORNER_RADIUS * 2, FORM_CORNER_RADIUS * 2);
            // FromHrgn copies the region, so the handle is still ours to free.
            this.Region = Region.FromHrgn(hRgn);
            DeleteObject(hRgn);

            // Use the EXE's associated icon for the window.
            try {
                // If extraction throws or returns null, the window keeps its default icon. The
                // icon stays in a field for as long as the form uses it.
                appExeIcon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
                if (appExeIcon != null) { this.Icon = appExeIcon; }
            }
            catch {}

            brandEyeImg = LoadBrandEyeImage();
            appLogoImg = LoadAppIconImage();

            // BuildUI must run before the next lines, because nothing else in the constructor
            // assigns txtInstallDir or btnInstall, and both are dereferenced below.
            BuildUI();
            
            txtInstallDir.Text = DetectDefaultInstallDir();
            UpdateDiskSpaceLabel();

            // Shown fires after the form is first displayed, once the text box has its final text
            // and layout, so the caret placement here is not overridden by the initial focus.
            this.Shown += delegate {
                // Never leave a long default path with its selection spanning the field:
                // keep only the END of the path visible, caret there, nothing highlighted.
                txtInstallDir.SelectionLength = 0;
                txtInstallDir.SelectionStart = txtInstallDir.Text.Length;
                // Focus goes to the install button rather than the path box, so the box stays
                // unselected.
                btnInstall.Focus();
            };
        }

        /// <summary>
        /// Returns a new Image on every call, and the caller owns it. A non-null result comes back
        /// unless the final drawing step itself throws, because the first two steps swallow their
        /// errors.
        /// </summary>
        internal static Image LoadAppIconImage()
        {
            // 1. Build-embedded installer icon payload, when a packaging flow supplies one.
            try {
                // The string is decoded only when it is non-empty and does not start with two
                // underscores; otherwise, or if decoding fails, control drops to step 2.
                if (!string.IsNullOrEmpty("__APP_ICON_B64__") && !"__APP_ICON_B64__".StartsWith("__")) {
                    byte[] logoBytes = Convert.FromBase64String("__APP_ICON_B64__");
                    // The stream is deliberately left open, because GDI+ needs the source stream
                    // to stay alive for the lifetime of an Image created with Image.FromStream.
                    MemoryStream ms = new MemoryStream(logoBytes);
                    return Image.FromStream(ms);
                }
            } catch {}

            // 2. Icon embedded in the EXE.
            try {
                IntPtr[] iconHandles = new IntPtr[1];
                uint[] iconIds = new uint[1];
                // Asks for one icon, index 0, scaled to 128x128. The return value is the number of
                // icons extracted, so 0 means nothing usable was found.
                uint extracted = PrivateExtractIconsW(Application.ExecutablePath, 0, 128, 128, iconHandles, iconIds, 1, 0);
                if (extracted > 0 && iconHandles[0] != IntPtr.Zero) {
                    try {
                        // The extra new Bitmap copy is the value returned, because both the Icon
                        // and its ToBitmap result are disposed when the using blocks end.
                        // Icon.FromHandle does not take ownership of the handle, so the finally
                        // block frees the HICON with DestroyIcon.
                        using (Icon ic = Icon.FromHandle(iconHandles[0]))
                        using (Bitmap icBmp = ic.ToBitmap()) { return new Bitmap(icBmp); }
                    } finally {
                        DestroyIcon(iconHandles[0]);
                    }
                }
            } catch {}

            // 3. Last-resort GDI+ fallback.
            string nameKey = "editmax".ToLowerInvariant();
            string nameKeyPriority = "EditMax AI".ToLowerInvariant();
            // Every coordinate below is hard-coded for this 104x104 canvas. Resizing the bitmap
            // would need all the points, line ends and font sizes to change with it.
            Bitmap bmp = new Bitmap(104, 104);
            using (Graphics g = Graphics.FromImage(bmp)) {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                RectangleF rect = new RectangleF(0, 0, 104, 104);

                // Both keys are lower-cased and tested in order, so the first matching substring
                // wins. With the current keys none of the listed substrings match, so the final
                // else branch draws the picture.
                if (nameKey.Contains("telegram") || nameKeyPriority.Contains("telegram")) {
                    using (LinearGradientBrush grad = new LinearGradientBrush(rect, Color.FromArgb(0, 136, 204), Color.FromArgb(34, 178, 238), LinearGradientMode.ForwardDiagonal)) {
                        g.FillRectangle(grad, rect);
                    }
                    // The four points form a filled quadrilateral. The next polygon draws a
                    // lighter triangle over its lower-left part.
                    PointF[] points = {
                        new PointF(20, 51), new PointF(80, 25), new PointF(68, 79), new PointF(47, 61)
                    };
                    using (SolidBrush white = new SolidBrush(Color.White)) g.FillPolygon(white, points);
                    PointF[] tail = { new PointF(40, 55), new PointF(45, 75), new PointF(54, 64) };
                    using (SolidBrush blue = new SolidBrush(Color.FromArgb(200, 232, 250))) g.FillPolygon(blue, tail);
                } else if (nameKey.Contains("youtube") || nameKeyPriority.Contains("youtube")) {
                    using (LinearGradientBrush grad = new LinearGradientBrush(rect, Color.FromArgb(230, 0, 35), Color.FromArgb(180, 0, 24), LinearGradientMode.ForwardDiagonal)) {
                        g.FillRectangle(grad, rect);
                    }
                    PointF[] playBtn = { new PointF(40, 30), new PointF(40, 74), new PointF(74, 52) };
                    using (SolidBrush white = new SolidBrush(Color.White)) g.FillPolygon(white, playBtn);
                } else if (nameKey.Contains("facebook") || nameKeyPriority.Contains("facebook")) {
                    using (LinearGradientBrush grad = new LinearGradientBrush(rect, Color.FromArgb(24, 119, 242), Color.FromArgb(12, 88, 202), LinearGradientMode.ForwardDiagonal)) {
                        g.FillRectangle(grad, rect);
                    }
                    using (Font f = new Font("Segoe UI", 54, FontStyle.Bold, GraphicsUnit.Pixel)) {
                        using (SolidBrush white = new SolidBrush(Color.White)) g.DrawString("f", f, white, new PointF(31, 16));
                    }
                } else if (nameKey.Contains("zalo") || nameKeyPriority.Contains("zalo")) {
                    using (LinearGradientBrush grad = new LinearGradientBrush(rect, Color.FromArgb(0, 104, 255), Color.FromArgb(0, 150, 255), LinearGradientMode.ForwardDiagonal)) {
                        g.FillRectangle(grad, rect);
                    }
                    using (Font f = new Font("Segoe UI", 32, FontStyle.Bold, GraphicsUnit.Pixel)) {
                        using (SolidBrush white = new SolidBrush(Color.White)) g.DrawString("Z", f, white, new PointF(34, 28));
                    }
                } else if (nameKey.Contains("downmax") || nameKeyPriority.Contains("downmax")) {
                    using (LinearGradientBrush grad = new LinearGradientBrush(rect, Color.FromArgb(6, 148, 162), Color.FromArgb(16, 185, 129), LinearGradientMode.ForwardDiagonal)) {
                        g.FillRectangle(grad, rect);
                    }
                    // Round caps on the 8-pixel pen let the vertical stroke and the two diagonals,
                    // which all end near (52, 66), join without square corners. A separate
                    // horizontal line is drawn at y = 78.
                    using (Pen wPen = new Pen(Color.White, 8)) {
                        wPen.StartCap = LineCap.Round;
                        wPen.EndCap = LineCap.Round;
                        g.DrawLine(wPen, 52, 24, 52, 64);
                        g.DrawLine(wPen, 36, 50, 52, 66);
                        g.DrawLine(wPen, 68, 50, 52, 66);
                        g.DrawLine(wPen, 30, 78, 74, 78);
                    }
                } else {
                    using (LinearGradientBrush grad = new LinearGradientBrush(rect, Color.FromArgb(0, 88, 255), Color.FromArgb(0, 194, 255), LinearGradientMode.ForwardDiagonal)) {
                        g.FillRectangle(grad, rect);
                    }
                    // Takes the first character of the display name and upper-cases it with the
                    // invariant culture, falling back to "A" only if the name is empty. For the
                    // current name this draws "E" at 42 px.
                    string firstLetter = (!string.IsNullOrEmpty("EditMax AI")) ? "EditMax AI".Substring(0, 1).ToUpperInvariant() : "A";
                    using (Font f = new Font("Segoe UI", 42, FontStyle.Bold, GraphicsUnit.Pixel)) {
                        using (SolidBrush white = new SolidBrush(Color.White)) g.DrawString(firstLetter, f, white, new PointF(28, 22));
                    }
                }
            }
            // The Graphics object is already disposed here, but the bitmap is not; it goes back to
            // the caller, who must dispose it.
            return bmp;
        }
    }
}
