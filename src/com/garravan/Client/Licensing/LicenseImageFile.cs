using System;
using System.IO;
using System.Text;
using AlroVex;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// A licence alias hidden in an uncompressed bitmap: a 4-byte length and the licence text are
    /// stored in the lowest bit of the pixel bytes, from the start of the pixel data on.
    /// </summary>
    internal class LicenseImageFile : LicenseFileContainer
    {
        private const int LengthBytes = 4;

        internal LicenseImageFile(string path, string encryptionKeyId)
            : base(path, encryptionKeyId)
        {
            SetMinimumFileSize(54);
        }

        /// <summary>
        /// A file is supported when it has the .bmp extension and starts with "BM".
        /// </summary>
        internal static bool IsSupportedFile(string path)
        {
            try
            {
                if (!string.Equals(Path.GetExtension(path), ".bmp", StringComparison.OrdinalIgnoreCase) || !File.Exists(path))
                    return false;

                byte[] magic = new byte[2];
                using (FileStream stream = File.OpenRead(path))
                {
                    if (stream.Read(magic, 0, 2) != 2)
                        return false;
                }
                return magic[0] == (byte)'B' && magic[1] == (byte)'M';
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal string GetLicenseData()
        {
            return GetPayloadText();
        }

        internal bool Save(string license)
        {
            return WriteText(license);
        }

        internal override bool Load()
        {
            if (!ReadImage())
                return false;

            byte[] lengthBytes = new byte[LengthBytes];
            if (!ExtractBits(fileData, imageInfo.GetDataOffset(), ref lengthBytes, 0, LengthBytes))
                return false;

            payloadLength = BitConverter.ToInt32(lengthBytes, 0);
            if (payloadLength <= 0 || imageInfo.GetDataOffset() + (LengthBytes + payloadLength) * GetBitsPerByte() > fileData.Length)
            {
                lastError = new LicenseError(9200);
                return false;
            }

            payloadData = new byte[payloadLength];
            return ExtractBits(fileData, imageInfo.GetDataOffset() + LengthBytes * GetBitsPerByte(), ref payloadData, 0, payloadLength);
        }

        internal override bool Save()
        {
            try
            {
                File.WriteAllBytes(filePath, fileData);
            }
            catch (Exception ex)
            {
                lastError = new LicenseError(9216, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hides the payload in the loaded image. The image must hold 8 pixel bytes per stored
        /// byte, or 9024 is reported.
        /// </summary>
        internal override bool Create()
        {
            if (payloadData == null)
            {
                lastError = new LicenseError(9001);
                return false;
            }

            if (imageInfo.GetDataOffset() + (LengthBytes + payloadData.Length) * GetBitsPerByte() > fileData.Length)
            {
                lastError = new LicenseError(9024);
                return false;
            }

            payloadLength = payloadData.Length;
            byte[] lengthBytes = BitConverter.GetBytes(payloadLength);
            return EmbedBits(lengthBytes, 0, ref fileData, imageInfo.GetDataOffset(), LengthBytes)
                && EmbedBits(payloadData, 0, ref fileData, imageInfo.GetDataOffset() + LengthBytes * GetBitsPerByte(), payloadData.Length);
        }

        internal override bool Verify()
        {
            return Load() && payloadLength > 0;
        }

        internal override bool WriteData(byte[] data)
        {
            if (!ReadImage())
                return false;

            payloadData = data;
            return Create() && Save();
        }

        internal override bool WriteText(string text)
        {
            return WriteData(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        /// <summary>
        /// Clears the stored length, so the image no longer carries a licence.
        /// </summary>
        internal override bool Remove()
        {
            if (!ReadImage())
                return false;

            byte[] lengthBytes = new byte[LengthBytes];
            return EmbedBits(lengthBytes, 0, ref fileData, imageInfo.GetDataOffset(), LengthBytes) && Save();
        }

        /// <summary>
        /// Reads the file and its bitmap header; only uncompressed bitmaps are accepted (9025).
        /// </summary>
        private bool ReadImage()
        {
            if (!isLoaded && !ReadFile())
                return false;

            try
            {
                imageInfo.SetDataOffset(BitConverter.ToInt32(fileData, 0x0A));
                imageInfo.SetWidth(BitConverter.ToInt32(fileData, 0x12));
                imageInfo.SetHeight(BitConverter.ToInt32(fileData, 0x16));
                imageInfo.SetBitsPerPixel(BitConverter.ToInt16(fileData, 0x1C));
                int compression = BitConverter.ToInt32(fileData, 0x1E);
                if (compression != 0 || imageInfo.GetImageSize() <= 0 || imageInfo.GetDataOffset() >= fileData.Length)
                {
                    lastError = new LicenseError(9025);
                    return false;
                }
            }
            catch (Exception ex)
            {
                lastError = new LicenseError(9025, ex);
                return false;
            }
            return true;
        }
    }
}
