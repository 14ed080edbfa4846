using System;

namespace com.garravan.Client.Encryption.Cryptography {
    /// <summary>
    /// This class is used to create key blobs; the blob is a binary representation between 8 and 40 bytes long that contains
    /// all information needed by a license client to decrypt and read the license.
    /// </summary>
    internal class AesBlob {
        #region Private attributes

        /// <summary>
        /// A four-byte integer that encodes the license version.
        /// </summary>
        private int _version;

        /// <summary>
        /// The strength of the encryption key as a number of bits (compressed to two bytes).
        /// </summary>
        private short _keyStrength;

        /// <summary>
        /// How the key was encrypted, as an EncryptionType enumeration value (compressed to one byte).
        /// </summary>
        private EncryptionType _encryptionType;

        /// <summary>
        /// The GarraVan customer ID that identifies the owner of the license that is encrypting this blob.
        /// </summary>
        private int _customerId;

        #endregion

        #region Properties

        /// <summary>
        /// A four-byte integer that encodes the license version.
        /// </summary>
        internal int Version {
            get {
                return _version;
            }
            set {
                _version = value;
            }
        }

        /// <summary>
        /// The strength of the encryption key as a number of bits (compressed to two bytes).
        /// </summary>
        internal short KeyStrength {
            get {
                return _keyStrength;
            }
            set {
                _keyStrength = value;
            }
        }

        /// <summary>
        /// How the key was encrypted, as an EncryptionType enumeration value (compressed to one byte).
        /// </summary>
        internal EncryptionType EncryptionType {
            get {
                return _encryptionType;
            }
            set {
                _encryptionType = value;
            }
        }

        /// <summary>
        /// The GarraVan customer ID that identifies the owner of the license that is encrypting this blob.
        /// </summary>
        internal int CustomerId {
            get {
                return _customerId;
            }
            set {
                _customerId = value;
            }
        }

        /// <summary>
        /// Returns the length of the encrypted blob.
        /// </summary>
        /// <returns>The length of the encrypted blob, in bytes.</returns>
        internal static int Length {
            get {
                // Must equal the byte count written by ToByteArray and read by the byte-array
                // constructor.
                return 11;
            }
        }

        #endregion

        /// <summary>
        /// Creates an empty blob.
        /// </summary>
        internal AesBlob() { }

        /// <summary>
        /// Loads a blob from the given parameters.
        /// </summary>
        /// <param name="version">A four-byte integer that encodes the license version.</param>
        /// <param name="keyStrength">The strength of the encryption key in number of bits.</param>
        /// <param name="encryptionType">How the key was encrypted, as an EncryptionType enumeration value.</param>
        /// <param name="customerId">The GarraVan customer ID that that identifies the owner of the product for which this server key was issued.</param>
        internal AesBlob(int version, short keyStrength, EncryptionType encryptionType, int customerId) {
            _version = version;
            _keyStrength = keyStrength;
            _encryptionType = encryptionType;
            _customerId = customerId;
        }

        /// <summary>
        /// Loads a blob from the given bytes extracted from a license document.
        /// </summary>
        /// <param name="bytes">The bytes extracted from a license document.</param>
        internal AesBlob(byte[] bytes)
            : this(bytes, 0) { }

        /// <summary>
        /// Loads a blob from the given bytes extracted from a license document, starting at the given offset.
        /// </summary>
        /// <param name="bytes">The bytes extracted from a license document.</param>
        /// <param name="offset">The location where the blob starts in the array.</param>
        internal AesBlob(byte[] bytes, int offset) {
            // Fields are read little-endian at fixed offsets 0-3 version, 4-5 key strength, 6
            // encryption type, 7-10 customer ID; the array needs at least offset + 11 bytes or
            // indexing throws.
            _version = (bytes[offset + 3] << 24) | (bytes[offset + 2] << 16) | (bytes[offset + 1] << 8) | bytes[offset];
            // The cast keeps only the low 16 bits, so a stored 256 comes back as 256 but values
            // above 32767 come back negative.
            _keyStrength = (short)((bytes[offset + 5] << 8) | bytes[offset + 4]);
            // Only one byte is stored, so an EncryptionType value above 255 cannot round-trip.
            _encryptionType = (EncryptionType)bytes[offset + 6];
            // Bytes 7..10 combine into a signed int, so a high byte of 0x80 or more yields a
            // negative customer ID.
            _customerId = (bytes[offset + 10] << 24) | (bytes[offset + 9] << 16) | (bytes[offset + 8] << 8) | bytes[offset + 7];
        }

        /// <summary>
        /// Returns the contents of the blob as a byte array.
        /// </summary>
        /// <returns>The contents of the blob as a byte array.</returns>
        internal byte[] ToByteArray() {
            byte[] returnBlob;

            // The blob is always 11 bytes: 4 + 2 + 1 + 4, matching the offsets used by the
            // byte-array constructor.
            returnBlob = new byte[AesBlob.Length];

            try {
                // BitConverter writes in the machine's byte order; the reader assumes
                // little-endian, so the two agree only on little-endian hosts. For example,
                // version 1 is written as 01 00 00 00.
                Array.Copy(BitConverter.GetBytes(_version), 0, returnBlob, 0, 4);
                Array.Copy(BitConverter.GetBytes(_keyStrength), 0, returnBlob, 4, 2);
                // The enum is narrowed to a byte first and GetBytes on a byte yields a two-byte
                // array; only its first byte is copied.
                Array.Copy(BitConverter.GetBytes((short)(byte)_encryptionType), 0, returnBlob, 6, 1);
                Array.Copy(BitConverter.GetBytes(_customerId), 0, returnBlob, 7, 4);
            } catch(Exception) {
                returnBlob = null;
            }

            return returnBlob;
        }
    }
}
