/*
 * Holds what is needed to rebuild a bitmap: pixel size, DPI, pixel format, palette, stride and raw
 * pixel bytes. They are kept in plain fields so the struct can be marked serializable and turned
 * into a string by BitmapInfoConverter. The pixel format is stored as its string form and the
 * palette as a list of colors. The Format and Palette properties convert between these and the WPF
 * types on every access.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AlroVex.SI.UI.Classes {
    /// <summary>
    /// Serializable BitmapInfo replacement class.
    /// </summary>
    /// <validated>29-02-2020</validated>
    [Serializable()]
    [TypeConverter(typeof(BitmapInfoConverter))]
    public struct BitmapInfo {
        private int m_pixelWidth;
        private int m_pixelHeight;
        private double m_dpiX;
        private double m_dpiY;
        private string m_pixelFormat;
        private List<System.Windows.Media.Color> m_palette;
        private int m_rawStride;
        private byte[] m_bytes;

        internal int PixelWidth {
            get {
                return m_pixelWidth;
            }
            set {
                m_pixelWidth = value;
            }
        }

        internal int PixelHeight {
            get {
                return m_pixelHeight;
            }
            set {
                m_pixelHeight = value;
            }
        }

        internal double DpiX {
            get {
                return m_dpiX;
            }
            set {
                m_dpiX = value;
            }
        }

        internal double DpiY {
            get {
                return m_dpiY;
            }
            set {
                m_dpiY = value;
            }
        }

        internal System.Windows.Media.PixelFormat Format {
            get {
                // Parses the stored format string again on each read, so callers get a fresh
                // PixelFormat value rather than a cached one.
                return (System.Windows.Media.PixelFormat)new System.Windows.Media.PixelFormatConverter().ConvertFrom(m_pixelFormat);
            }
            set {
                m_pixelFormat = value.ToString();
            }
        }

        internal System.Windows.Media.Imaging.BitmapPalette Palette {
            get {
                // A null list means no palette. The converter writes that as a color count of 0.
                return m_palette == null ? null : new BitmapPalette(m_palette);
            }
            set {
                if (value == null) {
                    m_palette = null;
                    return;
                }
                // The setter copies the colors into a new list, so the struct does not keep a
                // reference to the caller's palette object.
                m_palette = new List<System.Windows.Media.Color>(value.Colors);
            }
        }

        internal int RawStride {
            get {
                return m_rawStride;
            }
            set {
                m_rawStride = value;
            }
        }

        /// <summary>
        /// The array is stored and returned by reference, so changing its contents afterwards
        /// changes this bitmap's data.
        /// </summary>
        internal byte[] Bytes {
            get {
                return m_bytes;
            }
            set {
                m_bytes = value;
            }
        }
    }
}
