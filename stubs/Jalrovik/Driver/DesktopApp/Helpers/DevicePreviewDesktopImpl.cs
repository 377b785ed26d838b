using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Jalrovik.Driver.DesktopApp.Helpers
{
    /// <summary>
    /// Stands in for the native 3D device-preview renderer (not rebuilt here), which draws the printer with its
    /// installed options and highlights the chosen source or destination. This stand-in draws nothing: it hands
    /// DevicePreview a blank (transparent) PNG picture of the asked size, in the same call order
    /// (Initialize, Generate3DDevicePreview, Get3DDevicePreviewMemory, Get3DDevicePreviewData, Destroy).
    /// </summary>
    public class DevicePreviewDesktopImpl
    {
        #region Fields
        private byte[] _Picture;
        #endregion

        #region Methods
        public void Initialize()
        {
            _Picture = null;
        }

        /// <summary>
        /// Makes the picture for width x height; returns the highlighted item (none: 0)
        /// </summary>
        public UInt32 Generate3DDevicePreview(Int32 width, Int32 height, Int32 vendor, Int32 group, UInt32 deviceInstalled, UInt16 select3DColor,
                                              UInt32 prevSelected, UInt32 selected, bool fromSource, bool kmTypeA, bool staple, int trayAToMailbox)
        {
            _Picture = null;
            if (width > 0 && height > 0)
            {
                int stride = width * 4;
                BitmapSource blank = BitmapSource.Create(width, height, 96, 96, PixelFormats.Pbgra32, null, new byte[stride * height], stride);
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(blank));
                using (MemoryStream stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    _Picture = stream.ToArray();
                }
            }
            return 0;
        }

        /// <summary>
        /// Size in bytes of the picture made by Generate3DDevicePreview (0 when there is none)
        /// </summary>
        public void Get3DDevicePreviewMemory(Int32 width, Int32 height, ref UInt32 memorySize)
        {
            memorySize = _Picture == null ? 0 : (UInt32)_Picture.Length;
        }

        /// <summary>
        /// Copies the picture into memory, which holds memorySize bytes
        /// </summary>
        public void Get3DDevicePreviewData(Int32 width, Int32 height, IntPtr memory, ref UInt32 memorySize)
        {
            if (_Picture == null)
            {
                memorySize = 0;
                return;
            }
            int length = (int)Math.Min(memorySize, (UInt32)_Picture.Length);
            Marshal.Copy(_Picture, 0, memory, length);
            memorySize = (UInt32)length;
        }

        public void Destroy()
        {
            _Picture = null;
        }
        #endregion
    }
}
