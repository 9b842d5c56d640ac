using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SysaRen
{
    /// <summary>
    /// Fast pixel access over a Bitmap. Lock copies the bitmap's pixels into a buffer, GetPixel and
    /// SetPixel work on that buffer, and Unlock(true) writes it back before releasing the bits. A
    /// coordinate outside the bitmap throws.
    /// </summary>
    public class FastPixel
    {
        private readonly Bitmap _bitmap;
        private readonly int _width;
        private readonly int _height;
        private BitmapData _bitmapData;
        private int[] _pixels;

        public FastPixel(Bitmap bitmap)
        {
            _bitmap = bitmap;
            _width = bitmap.Width;
            _height = bitmap.Height;
        }

        public void Lock()
        {
            _bitmapData = _bitmap.LockBits(new Rectangle(0, 0, _width, _height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            _pixels = new int[_width * _height];
            for (int y = 0; y < _height; y++)
            {
                Marshal.Copy(_bitmapData.Scan0 + y * _bitmapData.Stride, _pixels, y * _width, _width);
            }
        }

        /// <summary>
        /// Releases the bits taken by Lock, first writing the buffer back when setPixels is true.
        /// Does nothing when the bitmap is not locked.
        /// </summary>
        public void Unlock(bool setPixels)
        {
            if (_bitmapData == null)
                return;

            if (setPixels)
            {
                for (int y = 0; y < _height; y++)
                {
                    Marshal.Copy(_pixels, y * _width, _bitmapData.Scan0 + y * _bitmapData.Stride, _width);
                }
            }
            _bitmap.UnlockBits(_bitmapData);
            _bitmapData = null;
        }

        public Color GetPixel(int x, int y)
        {
            return Color.FromArgb(_pixels[Index(x, y)]);
        }

        public void SetPixel(int x, int y, Color color)
        {
            _pixels[Index(x, y)] = color.ToArgb();
        }

        public int Width()
        {
            return _width;
        }

        public int Height()
        {
            return _height;
        }

        public Bitmap Bitmap()
        {
            return _bitmap;
        }

        private int Index(int x, int y)
        {
            if (x < 0 || x >= _width || y < 0 || y >= _height)
                throw new ArgumentOutOfRangeException(x < 0 || x >= _width ? "x" : "y", "(" + x + ", " + y + ") lies outside the " + _width + "x" + _height + " bitmap.");
            return y * _width + x;
        }
    }
}
