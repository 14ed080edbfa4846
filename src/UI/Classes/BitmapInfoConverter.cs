/*
 * Turns a BitmapInfo into a Base64 string and back by writing and reading its fields with a binary
 * writer and reader. The fields go in a fixed order: width and height as Int32, the two DPI values
 * as doubles, then the length-prefixed pixel format string. Next come a color count followed by
 * four bytes per color, then the stride, then a byte count followed by the pixel bytes. For
 * example, a 2x2 bitmap with no palette, a stride of 8 and 16 bytes takes 4+4+8+8 bytes, then the
 * format string, then 4+4+4+16 bytes before encoding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AlroVex.SI.UI.Classes {

    /// <summary>
    /// Converter to allow WPF to save a rendered bitmap into a resource dictionary.
    /// </summary>
    /// <validated>29-02-2020</validated>
    internal class BitmapInfoConverter: TypeConverter {

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            return sourceType == typeof(string);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            if (destinationType == typeof(string)) {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        /// <summary>
        /// Reads fields in exactly the order ConvertTo writes them. Any change to one method must
        /// be mirrored in the other, or every later field is misread.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            var Stream = new MemoryStream(System.Convert.FromBase64String((string)value));
            using (var Reader = new BinaryReader(Stream)) {
                var Info = new BitmapInfo();
                Info.PixelWidth = Reader.ReadInt32();
                Info.PixelHeight = Reader.ReadInt32();
                Info.DpiX = Reader.ReadDouble();
                Info.DpiY = Reader.ReadDouble();
                Info.Format = (PixelFormat)new PixelFormatConverter().ConvertFrom(Reader.ReadString());
                var ColorCount = Reader.ReadInt32();
                // A count of 0 leaves Palette null. An empty but non-null palette therefore reads
                // back as null.
                if (ColorCount > 0) {
                    var Colors = new List<Color>(ColorCount);
                    for (int i = 0; i < ColorCount; i++) {
                        // C# evaluates the arguments left to right, so the four bytes are taken as
                        // A, R, G, B, matching the write order.
                        Colors.Add(Color.FromArgb(Reader.ReadByte(), Reader.ReadByte(), Reader.ReadByte(), Reader.ReadByte()));
                    }
                    Info.Palette = new BitmapPalette(Colors);
                }
                Info.RawStride = Reader.ReadInt32();
                var ByteCount = Reader.ReadInt32();
                // A count of -1 marks null bytes and leaves Bytes null. A count of 0 gives an
                // empty array.
                if (ByteCount >= 0) {
                    Info.Bytes = Reader.ReadBytes(ByteCount);
                }
                return Info;
            }
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if (destinationType == typeof(string) && value is BitmapInfo Info) {
                var Stream = new MemoryStream();
                // The writer is disposed before ToArray is called. MemoryStream.ToArray still
                // returns the data after the stream is closed.
                using (var Writer = new BinaryWriter(Stream)) {
                    Writer.Write(Info.PixelWidth);
                    Writer.Write(Info.PixelHeight);
                    Writer.Write(Info.DpiX);
                    Writer.Write(Info.DpiY);
                    Writer.Write(Info.Format.ToString());
                    var Palette = Info.Palette;
                    if (Palette == null) {
                        Writer.Write(0);
                    } else {
                        Writer.Write(Palette.Colors.Count);
                        foreach (var PaletteColor in Palette.Colors) {
                            // Color components are bytes, so each Write call emits exactly one
                            // byte.
                            Writer.Write(PaletteColor.A);
                            Writer.Write(PaletteColor.R);
                            Writer.Write(PaletteColor.G);
                            Writer.Write(PaletteColor.B);
                        }
                    }
                    Writer.Write(Info.RawStride);
                    if (Info.Bytes == null) {
                        // Writes -1 so that ConvertFrom can tell null bytes apart from an empty
                        // array.
                        Writer.Write(-1);
                    } else {
                        Writer.Write(Info.Bytes.Length);
                        Writer.Write(Info.Bytes);
                    }
                }
                return System.Convert.ToBase64String(Stream.ToArray());
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
