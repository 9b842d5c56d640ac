/*
 * Provides two borderless WinForms windows that work beside a WPF window passed in at
 * construction. The first is a maximized overlay with a cross cursor; its red background is also
 * its transparency key. The second is a small square preview that magnifies the screen around a
 * point. The preview derives its side length and per-pixel block size from dpi and an optional
 * registry Scale value, and Show, Rescale or RescaleMove place it. FastPreview_Move stores a
 * capture and a point and rebuilds the magnified bitmap, which OnPaint draws with outlines. Most
 * methods write errors to the shared Startup log instead of raising them, while the path helpers
 * log and then rethrow.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SysaRen
{
    /// <summary>
    /// Maximized overlay window. The red back colour equals the transparency key, so its own
    /// surface is see-through while the cross cursor still shows over it.
    /// </summary>
    public class FullScreenWindow : Form
    {
        private TsDotNetLib.Log _log;
        private System.Windows.Window parentPage;
        public FullScreenWindow(System.Windows.Window pPage)
        {
            // Both windows share the one logger held by Startup, so every error from this file
            // lands in the same log.
            _log = Startup._log;
            Text = "FSysaRen";
            parentPage = pPage;

            // Font-based autoscaling with an 8x16 base, so WinForms rescales any child layout to
            // the system font.
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;

            Margin = new Padding(4, 4, 4, 4);

            BackColor = Color.Red;
            TransparencyKey = Color.Red;
            WindowState = FormWindowState.Maximized;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;

            this.Cursor = System.Windows.Forms.Cursors.Cross;
            Activated += OnActivated;
        }
        
        /// <summary>
        /// Each time the overlay is activated, the WPF window's Topmost is set and then cleared.
        /// This lifts that window above the others in the z-order without leaving it pinned on top.
        /// A null parent is skipped.
        /// </summary>
        private void OnActivated(object sender, EventArgs e)
        {
            try
            {
                if (parentPage != null)
                {
                    parentPage.Topmost = true;
                    parentPage.Topmost = false;
                }
            }
            catch (Exception ex)
            {
                TsDotNetLib.Log.LogWrite(_log, TsDotNetLib.LogType.ERROR, System.Reflection.MethodBase.GetCurrentMethod().Name, "ex = " + ex.ToString());
            }
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // ORs one extended window style bit into the base parameters, so the styles
                // WinForms already chose stay set. CreateParams is read when the handle is
                // created, so the bit applies from the first show.
                cp.ExStyle |= 0x00000080;
                return cp;
            }
        }
    }

    /// <summary>
    /// Square magnifier window. Each source pixel is drawn as a _scale by _scale block, and the
    /// pixel under the point sits in the centre block.
    /// </summary>
    public class FastPreviewWindow : Form
    {
        private TsDotNetLib.Log _log;
        private double _dpi;
        /// <summary>
        /// Side length in pixels. It starts at 96 and the constructor multiplies it by dpi exactly
        /// once, so it must not be scaled again elsewhere.
        /// </summary>
        private int FastPixel_lenth = 96;
        private System.Windows.Window parentPage;
        private Bitmap _bitmap;
        private Bitmap _bitmap_screenCapture;
        private System.Drawing.Point _mouseposition;
        /// <summary>
        /// Width in preview pixels of one magnified screen pixel, fixed in the constructor.
        /// </summary>
        private int _scale;
        private int imageWidth_Heigh;
        private int dealt_center;
        /// <summary>
        /// Shift applied to the block grid so the centre block lands in the middle of the square.
        /// It is recomputed on every draw and read by OnPaint.
        /// </summary>
        private int _fix_center;
        private int _panel_Width;
        private int _panel_Height;

        public FastPreviewWindow(System.Windows.Window pPage, double dpi, int panel_Width, int panel_Height)
        {
            _log = Startup._log;
            _dpi = dpi;
            _panel_Width = panel_Width;
            _panel_Height = panel_Height;

            FastPixel_lenth = (int)Math.Round(FastPixel_lenth * dpi);

            Width = FastPixel_lenth;
            Height = FastPixel_lenth;

            Text = "PSysaRen";
            parentPage = pPage;

            BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;

            Cursor = System.Windows.Forms.Cursors.Default;

            // Reads the optional Scale value read-only from a key under HKLM and closes the key
            // after use.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\OEM\\ConceptD Palette\\ColorPicker", false);
            if (key != null)
            {
                if (key.GetValue("Scale") != null)
                {
                    // The default of 36 is used when the key or its Scale value is absent. A Scale
                    // value in the registry replaces it.
                    _scale = (int)key.GetValue("Scale", null);
                }
                else
                {
                    _scale = 36;
                }
                key.Close();
            }
            else
            {
                _scale = 36;
            }

            // Converts the setting into a dpi-scaled block size, truncated toward zero. For
            // example, 36 at dpi 1.0 gives (int)14.4 = 14, and at dpi 1.5 gives (int)21.6 = 21.
            _scale = (int)(_scale / 2.5 * _dpi);
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x00000080;
                return cp;
            }
        }

        /// <summary>
        /// Turns WPF device-independent coordinates into screen pixels and adds a fixed offset of
        /// 35.5 by 38 units, also scaled by dpi. For example, wpfX 100 at dpi 1.25 gives (int)(125
        /// + 44.375) = 169.
        /// </summary>
        public void RescaleMove(double wpfX, double wpfY)
        {
            try
            {
                int x = (int)(wpfX * _dpi + 35.5 * _dpi);
                int y = (int)(wpfY * _dpi + 38 * _dpi);
                Location = new Point(x, y);
                Visible = true;
            }
            catch (Exception ex)
            {
                TsDotNetLib.Log.LogWrite(_log, TsDotNetLib.LogType.ERROR, System.Reflection.MethodBase.GetCurrentMethod().Name, "ex = " + ex.ToString());
            }
        }

        /// <summary>
        /// Queues the work on the WPF window's dispatcher with BeginInvoke, so it returns before
        /// the form appears. Rescale runs after base.Show, so the size and position are applied
        /// once the form is shown.
        /// </summary>
        public void Show()
        {
            try
            {
                parentPage.Dispatcher.BeginInvoke(new Action(() =>
                {
                    base.Show();
                    Rescale();
                })
                );
            }
            catch (Exception ex)
            {
                TsDotNetLib.Log.LogWrite(_log, TsDotNetLib.LogType.ERROR, System.Reflection.MethodBase.GetCurrentMethod().Name, "ex = " + ex.ToString());
            }
        }

        /// <summary>
        /// Resets the size and moves the window to a fixed spot given in a 1920x1280 layout. For
        /// example, a 1920x1280 panel at dpi 1 gives x = (int)(1062 + 35.5) = 1097 and y =
        /// (int)(125.5 + 38) = 163.
        /// </summary>
        public void Rescale()
        {
            try
            {
                Width = FastPixel_lenth;
                Height = FastPixel_lenth;

                int x;
                int y;
                TransformToPixels(1062, 125.5, 35.5, 38, _dpi, out x, out y, _panel_Width, _panel_Height);

                Location = new Point(x, y);
                Visible = true;
            }
            catch (Exception ex)
            {
                TsDotNetLib.Log.LogWrite(_log, TsDotNetLib.LogType.ERROR, System.Reflection.MethodBase.GetCurrentMethod().Name, "ex = " + ex.ToString());
            }
        }

        public void TransformToPixels(double unitX, double unitY, double offsetX, double offsetY, double dpi, out int pixelX, out int pixelY, int panel_Width, int panel_Height)
        {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                // Scales the layout coordinate by panel size over 1920 or 1280, then adds the
                // dpi-scaled offset, and truncates the sum to an int.
                pixelX = (int)(unitX / 1920 * panel_Width + offsetX * dpi);
                pixelY = (int)(unitY / 1280 * panel_Height + offsetY * dpi);
            }
        }

        /// <summary>
        /// Keeps the capture and point for later draws. The capture bitmap is referenced, not
        /// disposed, here.
        /// </summary>
        public void FastPreview_Move(System.Drawing.Bitmap screenCapture, System.Drawing.Point mouseposition)
        {
            try
            {
                _bitmap_screenCapture = screenCapture;
                _mouseposition = mouseposition;

                DrawMagnifiedImage();
            }
            catch (Exception ex)
            {
                TsDotNetLib.Log.LogWrite(_log, TsDotNetLib.LogType.ERROR, System.Reflection.MethodBase.GetCurrentMethod().Name, "ex = " + ex.ToString());
            }
        }

        public void DrawMagnifiedImage()
        {
            // A fresh bitmap is built on every call. If the draw fails, _bitmap keeps showing the
            // previous frame.
            FastPixel fast_image = new FastPixel(new Bitmap(FastPixel_lenth, FastPixel_lenth));
            FastPixel screen_capture = new FastPixel(_bitmap_screenCapture);

            try
            {
                // Number of source pixels per row and column. At dpi 1 with _scale 14, 96 / 14 =
                // 6, and dealt_center = 3, so source columns mouse.X-3 to mouse.X+2 are shown.
                imageWidth_Heigh = FastPixel_lenth / _scale;

                dealt_center = imageWidth_Heigh / 2;

                //位移誤差
                int dealt_up = (FastPixel_lenth) - (_scale * imageWidth_Heigh);
                // With the numbers above, dealt_up = 96 - 84 = 12 and _fix_center = 7 - (48 - 42)
                // = 1. The mouse pixel's block then covers 41..54, centred on 48.
                _fix_center = (_scale / 2) - (FastPixel_lenth / 2 - (dealt_center * _scale));

                fast_image.Lock();
                screen_capture.Lock();

                for (int i = 0; i < imageWidth_Heigh; i++)
                {
                    for (int j1 = 0; j1 < imageWidth_Heigh; j1++)
                    {
                        // Each block is drawn wider than _scale, 27 pixels in the example. The
                        // part past _scale samples the next screen pixel. The last column of
                        // blocks therefore fills the 12 leftover pixels up to 95, and in the other
                        // columns those pixels are overwritten by the following block.
                        for (int x1 = 0; x1 < _scale + dealt_up + _fix_center; x1++)
                        {
                            for (int y1 = 0; y1 < _scale + dealt_up + _fix_center; y1++)
                            {
                                int drawPixel_x, drawPixel_y;

                                drawPixel_x = i * _scale + x1 - _fix_center;
                                drawPixel_y = j1 * _scale + y1 - _fix_center;

                                // The shift by _fix_center pushes the first pixel of the first
                                // blocks to -1, and those negative positions are skipped.
                                if (drawPixel_x >= 0 && drawPixel_y >= 0)
                                {

                                    int sampleX, sampleY;
                                    sampleX = _mouseposition.X - dealt_center + i;
                                    sampleY = _mouseposition.Y - dealt_center + j1;

                                    // Screen positions outside the capture, including the
                                    // neighbouring pixel read below, are drawn white.
                                    if (sampleX < 0 | sampleY < 0 | sampleX + (x1 >= _scale ? 1 : 0) >= screen_capture.Width() | sampleY + (y1 >= _scale ? 1 : 0) >= screen_capture.Height())
                                    {
                                        fast_image.SetPixel(drawPixel_x, drawPixel_y, Color.White);
                                    }
                                    else
                                    {
                                        // Picks the neighbour pixel for whichever overflow part
                                        // this is: right, below, or diagonal. Ordinary pixels copy
                                        // the sampled pixel itself.
                                        if (x1 >= _scale && y1 >= _scale)
                                        {
                                            fast_image.SetPixel(drawPixel_x, drawPixel_y, screen_capture.GetPixel(sampleX + 1, sampleY + 1));
                                        }
                                        else if (x1 >= _scale)
                                        {
                                            fast_image.SetPixel(drawPixel_x, drawPixel_y, screen_capture.GetPixel(sampleX + 1, sampleY));
                                        }
                                        else if (y1 >= _scale)
                                        {
                                            fast_image.SetPixel(drawPixel_x, drawPixel_y, screen_capture.GetPixel(sampleX, sampleY + 1));
                                        }
                                        else
                                        {
                                            fast_image.SetPixel(drawPixel_x, drawPixel_y, screen_capture.GetPixel(sampleX, sampleY));
                                        }
                                    }

                                    //border
                                    if (drawPixel_x == 0 || drawPixel_x == 1 || drawPixel_x == fast_image.Width() - 1 || drawPixel_x == fast_image.Width() - 2
                                    || drawPixel_y == 0 || drawPixel_y == 1 || drawPixel_y == fast_image.Height() - 1 || drawPixel_y == fast_image.Height() - 2)
                                    {
                                        // The outer two pixels on every side are overwritten with
                                        // light grey after sampling, so the frame is drawn over
                                        // the image.
                                        fast_image.SetPixel(drawPixel_x, drawPixel_y, System.Drawing.Color.FromArgb(255, 241, 241, 241));
                                    }
                                }
                            }
                        }
                    }
                }

                // Both bitmaps are unlocked before _bitmap is swapped, so the stored bitmap is not
                // left locked.
                fast_image.Unlock(true);
                screen_capture.Unlock(true);

                // Only the newest bitmap is painted, so the one it replaces is released.
                Bitmap previous = _bitmap;
                _bitmap = fast_image.Bitmap();
                previous?.Dispose();

            }
            catch (Exception ex)
            {
                // On failure both bitmaps are unlocked and the new bitmap is disposed. _bitmap is
                // left untouched, so the previous frame stays.
                fast_image.Unlock(true);
                screen_capture.Unlock(true);
                fast_image.Bitmap().Dispose();

                TsDotNetLib.Log.LogWrite(_log, TsDotNetLib.LogType.ERROR, System.Reflection.MethodBase.GetCurrentMethod().Name, "ex = " + ex.ToString());
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // Outlines the centre block using the same offsets as the draw. In the example,
                // that block is a 14x14 square at (41,41). The second rectangle extends 2 pixels
                // past it on every side for a white halo around the black line.
                RectangleF m_rect_1 = new RectangleF(dealt_center * _scale - _fix_center, dealt_center * _scale - _fix_center, _scale, _scale);
                RectangleF m_rect_2 = new RectangleF(dealt_center * _scale - 2 - _fix_center, dealt_center * _scale - 2 - _fix_center, _scale + 4, _scale + 4);
                Pen _pen = new Pen(Color.Black, 2);
                Pen _pen2 = new Pen(Color.White, 2);
                GraphicsPath path = GenerateRoundedRectangle(m_rect_1, 1);
                GraphicsPath path2 = GenerateRoundedRectangle(m_rect_2, 1);

                // The caller's smoothing mode is saved so that antialiasing, switched on only for
                // the outlines, can be restored afterwards.
                SmoothingMode current_SmoothingMode = e.Graphics.SmoothingMode;

                // White rounded frame inset 2 pixels. Its 4-pixel pen covers the grey border drawn
                // into the bitmap.
                RectangleF m_rect = new RectangleF(2, 2, FastPixel_lenth - 4.5f, FastPixel_lenth - 4.5f);
                Pen _pen3 = new Pen(Color.White, 4);
                GraphicsPath path3 = GenerateRoundedRectangle(m_rect, 2);

                // Before the first successful draw there is no bitmap, and nothing is painted.
                if (_bitmap != null)
                {
                    e.Graphics.DrawImage(_bitmap, 0, 0);

                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    e.Graphics.DrawPath(_pen, path);
                    e.Graphics.DrawPath(_pen2, path2);

                    e.Graphics.DrawPath(_pen3, path3);
                    e.Graphics.SmoothingMode = current_SmoothingMode;
                }

                // Pens and paths are created on every paint and disposed here, including when
                // nothing was drawn.
                _pen2.Dispose();
                _pen.Dispose();
                path.Dispose();
                path2.Dispose();
                _pen3.Dispose();
                path3.Dispose();
            }
            catch (Exception ex)
            {
                TsDotNetLib.Log.LogWrite(_log, TsDotNetLib.LogType.ERROR, System.Reflection.MethodBase.GetCurrentMethod().Name, "ex = " + ex.ToString());
            }
        }

        private System.Drawing.Drawing2D.GraphicsPath GenerateRoundedRectangle(RectangleF rectangle, float radius)
        {
            float diameter;
            GraphicsPath path;

            try
            {
                path = new GraphicsPath();

                // A zero or negative radius gives a plain rectangle.
                if (radius <= 0.0F)
                {
                    path.AddRectangle(rectangle);
                    path.CloseFigure();
                    return path;
                }

                // A radius of at least half the shorter side would make the corner arcs overlap,
                // so a capsule is built instead.
                if (radius >= (Math.Min(rectangle.Width, rectangle.Height)) / 2.0)
                    return GenerateCapsule(rectangle);

                diameter = radius * 2.0F;
                SizeF sizeF = new SizeF(diameter, diameter);
                RectangleF arc = new RectangleF(rectangle.Location, sizeF);
                // The corners are added clockwise from the top-left, with start angles 180, 270, 0
                // and 90 and each sweeping 90 degrees. CloseFigure joins them with straight edges.
                path.AddArc(arc, 180, 90);
                arc.X = rectangle.Right - diameter;
                path.AddArc(arc, 270, 90);
                arc.Y = rectangle.Bottom - diameter;
                path.AddArc(arc, 0, 90);
                arc.X = rectangle.Left;
                path.AddArc(arc, 90, 90);
                path.CloseFigure();

                return path;
            }
            catch (Exception ex)
            {
                TsDotNetLib.Log.LogWrite(_log, TsDotNetLib.LogType.ERROR, System.Reflection.MethodBase.GetCurrentMethod().Name, "ex = " + ex.ToString());
                // Logs the error and then rethrows it as a new Exception carrying the original
                // text, so callers such as OnPaint see the failure.
                throw new Exception(ex.ToString());

            }
        }

        private GraphicsPath GenerateCapsule(RectangleF baseRect)
        {
            try
            {
                float diameter;
                RectangleF arc;
                GraphicsPath path = new GraphicsPath();
                try
                {
                    // A wider rectangle gets half-circle ends on the left and right, a taller one
                    // gets them on the top and bottom, and a square becomes a circle.
                    if (baseRect.Width > baseRect.Height)
                    {
                        diameter = baseRect.Height;
                        SizeF sizeF = new SizeF(diameter, diameter);
                        arc = new RectangleF(baseRect.Location, sizeF);
                        path.AddArc(arc, 90, 180);
                        arc.X = baseRect.Right - diameter;
                        path.AddArc(arc, 270, 180);
                    }
                    else if (baseRect.Width < baseRect.Height)
                    {
                        diameter = baseRect.Width;
                        SizeF sizeF = new SizeF(diameter, diameter);
                        arc = new RectangleF(baseRect.Location, sizeF);
                        path.AddArc(arc, 180, 180);
                        arc.Y = baseRect.Bottom - diameter;
                        path.AddArc(arc, 0, 180);
                    }
                    else
                    {
                        path.AddEllipse(baseRect);
                    }
                }
                catch
                {//EX: bad parameter value
                    // If adding the arcs throws, the path falls back to an ellipse over the whole
                    // rectangle. The finally block then closes the figure in either case.
                    path.AddEllipse(baseRect);
                }
                finally
                {
                    path.CloseFigure();
                }
                return path;
            }
            catch (Exception ex)
            {
                TsDotNetLib.Log.LogWrite(_log, TsDotNetLib.LogType.ERROR, System.Reflection.MethodBase.GetCurrentMethod().Name, "ex = " + ex.ToString());
                throw new Exception(ex.ToString());
            }
        }
    }
}
