using System;
using System.Security.Cryptography;
using System.Text;

namespace Drasanex.Security {
    /// <summary>
    /// The SHA algorithms.
    /// </summary>
    public enum ShaType {
        Sha1
    }

    /// <summary>
    /// The text forms of binary data.
    /// </summary>
    public enum BinaryFormatType {
        /// <summary>Lower-case hexadecimal, two digits a byte.</summary>
        Hex
    }

    /// <summary>
    /// Computes SHA hashes as text.
    /// </summary>
    public static class ShaHash {
        /// <summary>
        /// Returns the hash of the data in the given text form.
        /// </summary>
        public static string Hash(ShaType shaType, BinaryFormatType formatType, byte[] data) {
            ArgumentValidation.CheckNull("data", data);
            byte[] hash;
            using (HashAlgorithm algorithm = CreateAlgorithm(shaType)) {
                hash = algorithm.ComputeHash(data);
            }
            return Format(formatType, hash);
        }

        private static HashAlgorithm CreateAlgorithm(ShaType shaType) {
            switch (shaType) {
                case ShaType.Sha1:
                    return SHA1.Create();
                default:
                    throw new ArgumentOutOfRangeException("shaType", shaType, null);
            }
        }

        private static string Format(BinaryFormatType formatType, byte[] bytes) {
            switch (formatType) {
                case BinaryFormatType.Hex:
                    var text = new StringBuilder(bytes.Length * 2);
                    foreach (byte b in bytes) {
                        text.Append(b.ToString("x2"));
                    }
                    return text.ToString();
                default:
                    throw new ArgumentOutOfRangeException("formatType", formatType, null);
            }
        }
    }
}
