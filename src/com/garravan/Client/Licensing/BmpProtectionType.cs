/*
 * Embeds a byte message into the pixel area of an uncompressed bitmap and later finds and checks
 * it again. ReadFileInfo parses the bitmap header from _buffer, the whole file as loaded by the
 * base class, into _fileHeader. CalculateBlockInfo then derives _locationInFile from a SHA-1 hash,
 * so the writer and the reader land on the same spot for the same path and dimensions.
 * AddProtectedData writes a BlockInfo record followed by the message, and IsProtectedMessage reads
 * both back and compares a byte-sum checksum. Each public step reloads the header and recomputes
 * the location before it touches _buffer, because every later offset depends on those two values.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

using com.garravan.Client.Licensing;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// This class implements the protection type for bitmap files.
    /// </summary>
    class BmpProtectionType : ProtectionType
    {
        /// <summary>
        /// Create a new instance of the protection type.
        /// </summary>
        /// <param name="outputFile">The path and name of the file that will be created by Protect.</param>
        /// <param name="inputFile">The path and name of the file that will be protected.</param>
        internal BmpProtectionType(string outputFile, string inputFile)
            : base(outputFile, inputFile)
        {
            //Set default block sizes.
            SetBlockLength(51200);       //51,200 bytes.
            SetMinimalSpaceBlocks(1000);
            SetMinimalSpaceBytes(1000);
        }

        /// <summary>
        /// This method retrieves information about the bitmap file and saves it to _fileHeader.
        /// </summary>
        /// <returns>Returns true if the bitmap is an uncompressed bitmap (a type of file we can protect).</returns>
        internal override bool ReadFileInfo()
        {
            int compression = 0;

            //Make sure the input file has been loaded.
            if (!_fileLoaded && !LoadInputFile())
                return false;

            try
            {
                //Load the entire input bitmap into the memory stream
                using (MemoryStream inStream = new MemoryStream(_buffer))
                {
                    //Create a BinaryReader object for the memory stream
                    using (BinaryReader inReader = new BinaryReader(inStream))
                    {
                        inReader.BaseStream.Seek(0, SeekOrigin.Begin);

                        // Offsets follow the standard BMP layout: 0x0a holds the start of the
                        // pixel data, and 0x12 and 0x16 hold width and height in the info header.
                        inReader.BaseStream.Seek(0x0a, SeekOrigin.Begin);
                        _fileHeader.SetBitmapOffset(inReader.ReadInt32());

                        //Store the width and height of the image.
                        inReader.BaseStream.Seek(0x12, SeekOrigin.Begin);
                        // Width is read first, so the next four bytes at 0x16 become the height. A
                        // top-down bitmap stores a negative height and is rejected by the check
                        // below.
                        _fileHeader.SetWidth(inReader.ReadInt32());
                        _fileHeader.SetHeight(inReader.ReadInt32());

                        inReader.BaseStream.Seek(0x1c, SeekOrigin.Begin);
                        // Bits per pixel is a 16-bit field at 0x1c, so the 32-bit compression
                        // field read next sits at 0x1e.
                        _fileHeader.SetBitsPerPixel(inReader.ReadInt16());
                        compression = inReader.ReadInt32();
                    }
                }
            }
            catch (Exception ex)
            {
                _licenseError = new LicenseError(9025, ex);
                return false;
            }

            //Check that we have a valid, uncompressed bitmap file
            if (_fileHeader.GetWidth() <= 0 ||
                _fileHeader.GetHeight() <= 0 ||
                _fileHeader.GetBitsPerPixel() == 0 ||
                _fileHeader.GetBitmapOffset() >= _fileHeader.GetFileLength() ||
                _fileHeader.GetImageSize() <= 0 ||
                _fileHeader.GetImageSize() > _fileHeader.GetFileLength() ||
                compression != 0)
            {
                // A compression value other than zero means the pixels are not stored raw.
                // Overwriting bytes in that case could corrupt the encoded stream, so only zero is
                // accepted.
                _licenseError = new LicenseError(9025);
                return false;
            }

            return true;
        }

        /// <summary>
        /// This method determines the location in the image where the protected data block is placed.
        /// </summary>
        /// <returns>true if the location could be calculated.</returns>
        internal override bool CalculateBlockInfo()
        {
            byte[] header;

            // The location is hashed from the input path and header values, so the file must be
            // loaded and ReadFileInfo must have run first.
            if (!_fileLoaded || _fileHeader.GetBitmapOffset() <= 0 || string.IsNullOrEmpty(_inputFile))
            {
                _licenseError = new LicenseError(9214);
                return false;
            }

            // The buffer leaves room for the path bytes plus three 4-byte integers. The copy takes
            // as many bytes as the path has characters.
            header = new byte[_inputFile.Length + 12];
            Array.Copy(Encoding.UTF8.GetBytes(_inputFile), header, _inputFile.Length);

            try
            {
                // File length, width and height fill the first 12 bytes in BitConverter's byte
                // order. Any change to these values moves the block, so the file must keep the
                // same length and dimensions between protecting and checking.
                Array.Copy(BitConverter.GetBytes(_fileHeader.GetFileLength()), 0, header, 0, 4);
                Array.Copy(BitConverter.GetBytes(_fileHeader.GetWidth()), 0, header, 4, 4);
                Array.Copy(BitConverter.GetBytes(_fileHeader.GetHeight()), 0, header, 8, 4);
            }
            catch (Exception)
            {
                _licenseError = new LicenseError(9025);
                return false;
            }

            SHA1CryptoServiceProvider sha1C = new SHA1CryptoServiceProvider();
            byte[] checkSum = sha1C.ComputeHash(header);
            // The first four hash bytes are assembled little-endian, so bytes 78 56 34 12 (hex)
            // give 0x12345678. Casting each byte to uint before shifting keeps checkSum[3] << 24
            // from going negative.
            uint checkSumU32 = (uint)checkSum[3] << 24 | (uint)checkSum[2] << 16 | (uint)checkSum[1] << 8 | checkSum[0];
            // The remainder is always below GetLocationModulus(), which bounds how far into the
            // pixel data the block can start. The value is an offset from the bitmap offset, not
            // from the start of the file.
            _locationInFile = (int)(checkSumU32 % GetLocationModulus());
            return true;
        }

        /// <summary>
        /// This method reads the protected data block from the image and checks it against its checksum.
        /// </summary>
        /// <returns>true is the information retrieved is valid.</returns>
        internal override bool IsProtectedMessage()
        {
            int i;                      // For loop counting
            int length;                 // The number of bytes to sum up
            int counterRead;            // The sum of the bytes read
            byte[] blockInfo;           // The block info structure in a byte array.

            if (!_fileLoaded && !LoadInputFile())
                return false;
            // The header and location are recomputed here rather than reused, so this check works
            // on a freshly constructed object.
            if (!ReadFileInfo())
                return false;
            if (!CalculateBlockInfo())
                return false;

            //Check that the block info lies inside the file
            if (_locationInFile + _fileHeader.GetBitmapOffset() > _fileHeader.GetFileLength())
            {
                // Reached when the hashed start falls past the end of the file, which would make
                // any read at that position invalid.
                _licenseError = new LicenseError(9024);
                return false;
            }

            //Initialize the BlockInfo structure.
            blockInfo = new byte[BlockInfo.Length()];

            //Read in the BlockInfo structure into a byteArray.
            if (ReadBlock(_buffer, _fileHeader.GetBitmapOffset() + _locationInFile, ref blockInfo, 0, BlockInfo.Length()) == false)
            {
                // The record is read at the same absolute position AddProtectedData writes it to:
                // bitmap offset plus _locationInFile.
                _licenseError = new LicenseError(9200);
                return false;
            }
            //Set _fileAttributes based on the values read.
            _fileAttributes = new BlockInfo(blockInfo);

            //Check that the length of the protected data is valid
            if (_fileAttributes.GetDataLength() <= 0 ||
                _fileAttributes.GetDataLength() > _fileHeader.GetImageSize() - _locationInFile - BlockInfo.Length())
            {
                // The declared length must be positive and must fit in the image after the
                // location and the record. This stops a random or damaged record from driving a
                // huge allocation or an out-of-range read.
                _licenseError = new LicenseError(9200);
                return false;
            }

            //Check the block type
            if (_fileAttributes.GetBlockType() != BlockType.None && _fileAttributes.GetBlockType() != BlockType.Standard)
            {
                _licenseError = new LicenseError(9200);
                return false;
            }

            //Get the protected data from the image.
            _msgRead = new byte[_fileAttributes.GetDataLength()];
            // The message starts after BlockInfo.Length() times GetBlockCount() bytes. This must
            // match the offset AddProtectedData uses, or the reader will sum the wrong bytes.
            if (ReadBlock(_buffer, _fileHeader.GetBitmapOffset() + _locationInFile + BlockInfo.Length() * GetBlockCount(), ref _msgRead, 0, _fileAttributes.GetDataLength()) == false)
            {
                _licenseError = new LicenseError(9004);
                return false;
            }

            //Count up the bytes in the byte string.
            if (_fileAttributes.GetDataLength() >= GetBlockLength())
                length = GetBlockLength();
            else
                length = _fileAttributes.GetDataLength();
            // Only the first GetBlockLength() bytes are summed (51,200 as set in the constructor),
            // so a long message costs no more to check. For a message of bytes 1, 2, 3 the sum is
            // 6.
            counterRead = 0;
            for (i = 0; i < length; i++)
                counterRead += _msgRead[i];

            //Check the checksum
            if (_fileAttributes.GetChecksum() != counterRead)
            {
                // A mismatch means the pixels at this spot hold something other than the data
                // written by AddProtectedData.
                _licenseError = new LicenseError(9200);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the message to be included in the protected data block and adds it to the image.
        /// </summary>
        /// <param name="productBytes">the message to protect this file with.</param>
        /// <returns>Returns true if the protected data block was added.</returns>
        internal override bool SetAttributesWithMessage(byte[] productBytes)
        {
            // Stores the raw bytes as the message and then performs the same embedding as the
            // product overload.
            _msg = productBytes;
            return AddProtectedData();
        }

        /// <summary>
        /// Sets the product as the message to be included in the protected data block and adds it to the image.
        /// </summary>
        /// <param name="product">the product to protect this file for.</param>
        /// <returns>Returns true if the protected data block was added.</returns>
        internal override bool SetAttributesWithProduct(string product)
        {
            try
            {
                _msg = Encoding.UTF8.GetBytes(product);
            }
            catch (Exception ex)
            {
                _licenseError = new LicenseError(9001, ex);
                return false;
            }
            return AddProtectedData();
        }

        /// <summary>
        /// This method adds the protected data block to the image and writes the image out to disk.
        /// </summary>
        /// <returns>Returns true if the protected data block was added successfully.</returns>
        internal override bool AddProtectedData()
        {
            byte[] theBytes;
            int i, length;
            DateTime saveLastWriteTime;

            if (!_fileLoaded && !LoadInputFile())
                return false;

            //Check that an object was loaded into _msg
            if (_msg == null || string.IsNullOrEmpty(_inputFile))
            {
                _licenseError = new LicenseError(9001);
                return false;
            }

            // The header must be parsed before the size checks, since every one of them reads
            // _fileHeader.
            if (!ReadFileInfo())
                return false;

            //Check that the file is large enough
            if (_fileHeader.GetFileLength() < GetMinimumFileLength())
            {
                _licenseError = new LicenseError(9024);
                return false;
            }
            //Check that the image is large enough
            if ((BlockInfo.Length() + _msg.Length) * GetBlockCount() > _fileHeader.GetImageSize())
            {
                // Both the record and the message are multiplied by GetBlockCount() here, so the
                // image must have room for that many copies of each.
                _licenseError = new LicenseError(9024);
                return false;
            }

            if (!CalculateBlockInfo())
                return false;

            //Check that we have enough space to insert the protected data
            if (_locationInFile + _fileHeader.GetBitmapOffset() + BlockInfo.Length() + _msg.Length > _fileHeader.GetImageSize())
            {
                // The end of the message must stay inside the image. Without this check WriteBlock
                // could be asked to write beyond the pixel data.
                _licenseError = new LicenseError(9024);
                return false;
            }

            // The checksum starts at zero and is then built up over the same prefix that
            // IsProtectedMessage sums, so the two counts match.
            _fileAttributes = new BlockInfo(0, GetBlockType(), _options, _msg.Length);

            //Sum up the bytes of the message into the checksum.
            if (_msg.Length >= GetBlockLength())
                length = GetBlockLength();
            else
                length = _msg.Length;
            for (i = 0; i < length; i++)
                _fileAttributes.SetChecksum(_fileAttributes.GetChecksum() + _msg[i]);

            theBytes = _fileAttributes.toByteArray();
            if (theBytes == null)
            {
                _licenseError = new LicenseError(9006);
                return false;
            }

            //Put the block info into the image
            if (WriteBlock(theBytes, 0, ref _buffer, _fileHeader.GetBitmapOffset() + _locationInFile, theBytes.Length) == false)
            {
                // The record is written at the spot the hash chose; the message follows in the
                // next write.
                _licenseError = new LicenseError(9006);
                return false;
            }

            //Put the message into the image
            if (WriteBlock(_msg, 0, ref _buffer, _fileHeader.GetBitmapOffset() + _locationInFile + theBytes.Length * GetBlockCount(), _msg.Length) == false)
            {
                // The offset uses theBytes.Length while the reader uses BlockInfo.Length(). The
                // two stay in step only while toByteArray returns exactly BlockInfo.Length()
                // bytes.
                _licenseError = new LicenseError(9006);
                return false;
            }

            //Save the last write time of the file to later restore it
            saveLastWriteTime = DateTime.MinValue;
            // The output file's previous timestamp is kept so the rewrite does not show as a
            // change. A failure while reading it only leaves the MinValue marker in place.
            try
            {
                if (File.Exists(_outputFile))
                    saveLastWriteTime = File.GetLastWriteTime(_outputFile);
            }
            catch { }

            //Write the image out to disk
            try
            {
                File.WriteAllBytes(_outputFile, _buffer);
            }
            catch (Exception ex)
            {
                _licenseError = new LicenseError(9216, ex);
                return false;
            }

            //Set the file time back to its previous value
            if (saveLastWriteTime != DateTime.MinValue)
                File.SetLastWriteTime(_outputFile, saveLastWriteTime);

            // MinValue marks that no earlier output file existed, in which case the new file keeps
            // the time the system gave it.
            return true;
        }

        /// <summary>
        /// This method clears the block info in _buffer and writes this out to disk.
        /// </summary>
        /// <returns>Returns true if the file was written.</returns>
        internal override bool RemoveLicense()
        {
            byte[] emptyBlock;

            if (!_fileLoaded && !LoadInputFile())
                return false;
            if (!ReadFileInfo())
                return false;
            if (!CalculateBlockInfo())
                return false;

            //Check that the block info lies inside the file
            if (_locationInFile + _fileHeader.GetBitmapOffset() > _fileHeader.GetFileLength())
            {
                _licenseError = new LicenseError(9025);
                return false;
            }

            // Only the record is zeroed; the message bytes stay in the pixels. Unlike
            // AddProtectedData, this method does not restore the output file's last write time.
            emptyBlock = new byte[BlockInfo.Length()];
            if (WriteBlock(emptyBlock, 0, ref _buffer, _fileHeader.GetBitmapOffset() + _locationInFile, emptyBlock.Length) == false)
            {
                _licenseError = new LicenseError(9006);
                return false;
            }

            try
            {
                File.WriteAllBytes(_outputFile, _buffer);
            }
            catch (Exception ex)
            {
                _licenseError = new LicenseError(9216, ex);
                return false;
            }

            return true;
        }

        internal static bool fIsBmpFile(String fileName)
        {
            string magicNumber = string.Empty;
            try
            {
                string strExtension = Path.GetExtension(fileName);
                //The file must have a .bmp extension
                if (string.IsNullOrEmpty(strExtension) || !strExtension.Equals(".bmp", StringComparison.OrdinalIgnoreCase))
                    return false;

                // Disposing the BinaryReader also closes the stream underneath, so the file handle
                // is released even on early exit.
                using (BinaryReader reader = new BinaryReader((new StreamReader(fileName)).BaseStream))
                {
                    byte[] bytMagic = reader.ReadBytes(2);
                    magicNumber = Encoding.ASCII.GetString(bytMagic);
                }
            }
            catch (Exception)
            {
                return false;
            }

            // A file shorter than two bytes yields a shorter string and fails the comparison. Any
            // read error has already returned false above.
            return magicNumber.Equals("BM");
        }
    }
}
