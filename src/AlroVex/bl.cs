/*
 * Hides license bytes in the lowest bit of carrier file bytes and reads them back. An abstract
 * base leaves loading, saving, creating, verifying, writing and removal to subclasses. Its helpers
 * let a subclass read the whole file into fileData with ReadFile, then move payload bytes between
 * buffers with EmbedBits or ExtractBits, using eight carrier bytes per payload byte. None of these
 * helpers throws on bad input; each sets lastError and returns false, so callers test the result
 * before calling GetLastError. ImageInfo records the file size and image dimensions, and ReadFile
 * checks that size against the container's minimum.
 */
using com.garravan.Client.Licensing;

using System;
using System.IO;
using System.Text;

namespace AlroVex
{
    /// <summary>
    /// Shared state for one license carrier: fileData holds the raw file, payloadData the decoded
    /// bytes, and isLoaded becomes true only after ReadFile succeeds.
    /// </summary>
    internal abstract class LicenseFileContainer
    {
        protected internal string filePath;

        protected internal string secondaryValue;

        protected internal int position;

        protected internal byte[] headerData;

        protected internal byte[] payloadData;

        protected internal byte[] fileData;

        protected internal int payloadLength;

        protected internal bool isLoaded;

        protected internal int count;

        /// <summary>
        /// ReadFile refuses files shorter than this. It stays zero until SetMinimumFileSize is
        /// called, so by default any existing file passes.
        /// </summary>
        private int minimumFileSize;

        private int offset;

        private int bitsPerByte;

        private short bitsPerCarrier;

        private int dataLength;

        protected internal LicenseError lastError;

        internal bk mode;

        internal ImageInfo imageInfo;

        internal bm options;

        internal abstract bool Load();

        internal abstract bool Save();

        internal abstract bool Create();

        internal abstract bool Verify();

        internal abstract bool WriteData(byte[] data);

        internal abstract bool WriteText(string text);

        internal abstract bool Remove();

        protected internal int GetMinimumFileSize()
        {
            return this.minimumFileSize;
        }

        protected internal void SetMinimumFileSize(int value)
        {
            this.minimumFileSize = value;
        }

        internal int GetOffset()
        {
            return this.offset;
        }

        internal void SetOffset(int value)
        {
            this.offset = value;
        }

        internal int GetBitsPerByte()
        {
            return this.bitsPerByte;
        }

        internal short GetBitsPerCarrier()
        {
            return this.bitsPerCarrier;
        }

        internal int GetDataLength()
        {
            return this.dataLength;
        }

        internal void SetDataLength(int value)
        {
            this.dataLength = value;
        }

        internal string GetPayloadText()
        {
            // With no payload decoded yet, this returns an empty string rather than null.
            if (payloadData == null)
            {
                return string.Empty;
            }

            // Only the default mode is decoded as UTF-8 text; any other mode value yields an empty
            // string.
            if (mode != default(bk))
            {
                return string.Empty;
            }

            return Encoding.UTF8.GetString(payloadData);
        }

        internal LicenseError GetLastError()
        {
            return this.lastError;
        }

        internal void SetLastError(LicenseError value)
        {
            this.lastError = value;
        }

        internal LicenseFileContainer(string path, string secondary)
        {
            filePath = string.Empty;
            secondaryValue = string.Empty;
            // One carrier bit per carrier byte and eight bits per payload byte means each payload
            // byte spans eight carrier bytes. GetBitsPerByte feeds the bounds checks in EmbedBits
            // and ExtractBits.
            bitsPerByte = 8;
            bitsPerCarrier = 1;
            lastError = new LicenseError(0);
            imageInfo = new ImageInfo();
            filePath = path;
            secondaryValue = secondary;
        }

        /// <summary>
        /// Writes each bit of source, most significant first, into the lowest bit of consecutive
        /// target bytes starting at targetOffset. For example, 0xA5 (binary 10100101) at
        /// targetOffset 0 makes the low bits of target[0] through target[7] read 1,0,1,0,0,1,0,1.
        /// </summary>
        protected virtual bool EmbedBits(byte[] source, int sourceOffset, ref byte[] target, int targetOffset, int byteCount)
        {
            if (source == null || target == null || sourceOffset + byteCount > source.Length)
            {
                this.lastError = new LicenseError(9015);
                return false;
            }

            // The carrier must hold byteCount times eight bytes past targetOffset. With byteCount
            // 4 and targetOffset 54, target needs at least 86 bytes.
            if (targetOffset + byteCount * this.GetBitsPerByte() > target.Length)
            {
                this.lastError = new LicenseError(9015);
                return false;
            }

            int targetIndex = targetOffset;
            for (int sourceIndex = 0; sourceIndex < source.Length; sourceIndex++)
            {
                if (targetIndex > target.Length)
                {
                    this.lastError = new LicenseError(9015);
                    return false;
                }

                for (int bit = 7; bit >= 0; bit--)
                {
                    if ((byte)(source[sourceIndex] & (byte)(int)Math.Pow(2d, (double)bit)) > 0)
                    {
                        // Setting only turns on bit 0, and clearing masks with 0xFE, so the upper
                        // seven bits of each carrier byte stay as they were.
                        target[targetIndex] |= 1;
                    }
                    else
                    {
                        target[targetIndex] = (byte)(target[targetIndex] & 0xFE);
                    }

                    targetIndex++;
                }
            }

            return true;
        }

        /// <summary>
        /// Reverse of EmbedBits: reads bit 0 of consecutive source bytes from sourceOffset and
        /// places them, most significant first, into target bytes from targetOffset. Bits are only
        /// ORed in and never cleared, so target bytes must start as zero for the result to match
        /// what was embedded.
        /// </summary>
        protected virtual bool ExtractBits(byte[] source, int sourceOffset, ref byte[] target, int targetOffset, int byteCount)
        {
            if (source == null || target == null)
            {
                this.lastError = new LicenseError(9015);
                return false;
            }

            // Needs byteCount times eight source bytes after sourceOffset, and byteCount free
            // bytes after targetOffset.
            if (sourceOffset + byteCount * this.GetBitsPerByte() > source.Length)
            {
                this.lastError = new LicenseError(9015);
                return false;
            }

            if (targetOffset + byteCount > target.Length)
            {
                this.lastError = new LicenseError(9015);
                return false;
            }

            int sourceIndex = sourceOffset;
            for (int targetIndex = targetOffset; targetIndex < target.Length; targetIndex++)
            {
                for (int bit = 7; bit >= 0; bit--)
                {
                    if ((byte)(source[sourceIndex] & 1) > 0)
                    {
                        target[targetIndex] = (byte)(target[targetIndex] | (byte)Math.Pow(2d, (double)bit));
                    }

                    sourceIndex++;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the whole carrier into fileData after checking three things: the path is set, the
        /// file exists, and its length reaches the minimum size. Each failure stores its own error
        /// code in lastError and leaves isLoaded unchanged.
        /// </summary>
        protected virtual bool ReadFile()
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                this.lastError = new LicenseError(9214);
                return false;
            }

            // The size goes into imageInfo before the minimum check, so it reflects the file even
            // when the read is refused.
            this.imageInfo.SetFileSize(new FileInfo(filePath).Length);
            if (this.imageInfo.GetFileSize() < this.GetMinimumFileSize())
            {
                this.lastError = new LicenseError(9024);
                return false;
            }

            fileData = new byte[this.imageInfo.GetFileSize()];
            try
            {
                fileData = File.ReadAllBytes(filePath);
            }
            catch (Exception ex)
            {
                this.lastError = new LicenseError(9215, ex);
                return false;
            }

            // Reached only after ReadAllBytes succeeds.
            isLoaded = true;
            return true;
        }
    }

    /// <summary>
    /// Dimensions and layout of a carrier image. The image size is recomputed whenever width,
    /// height or bits per pixel change.
    /// </summary>
    internal class ImageInfo
    {
        private int width;

        private int height;

        private int bitsPerPixel;

        private long fileSize;

        private int dataOffset;

        private int headerSize;

        private int imageSize;

        internal int GetWidth()
        {
            return this.width;
        }

        internal void SetWidth(int value)
        {
            this.width = value;
            this.UpdateImageSize();
        }

        internal int GetHeight()
        {
            return this.height;
        }

        internal void SetHeight(int value)
        {
            this.height = value;
            this.UpdateImageSize();
        }

        internal int GetBitsPerPixel()
        {
            return this.bitsPerPixel;
        }

        internal void SetBitsPerPixel(int value)
        {
            this.bitsPerPixel = value;
            this.UpdateImageSize();
        }

        internal long GetFileSize()
        {
            return this.fileSize;
        }

        internal void SetFileSize(long value)
        {
            this.fileSize = value;
        }

        internal int GetDataOffset()
        {
            return this.dataOffset;
        }

        internal void SetDataOffset(int value)
        {
            this.dataOffset = value;
        }

        internal int GetHeaderSize()
        {
            return this.headerSize;
        }

        internal void SetHeaderSize(int value)
        {
            this.headerSize = value;
        }

        internal int GetImageSize()
        {
            return this.imageSize;
        }

        /// <summary>
        /// Computes the pixel data size in bytes as width times height times bits per pixel,
        /// divided by eight. For 100 by 50 at 24 bits that is 120000 / 8 = 15000. Integer division
        /// drops partial bytes, so 3 by 1 at 1 bit gives 0. A zero or negative value in any
        /// dimension gives 0, so a partly filled ImageInfo reports no size.
        /// </summary>
        private void UpdateImageSize()
        {
            if (width <= 0 || height <= 0 || bitsPerPixel <= 0)
            {
                this.imageSize = 0;
                return;
            }

            this.imageSize = (width * height * bitsPerPixel) / 8;
        }

        public ImageInfo()
        {
        }
    }
}
