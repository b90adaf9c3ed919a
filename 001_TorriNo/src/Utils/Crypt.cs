using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TorriNo.Utils
{
    public static class Crypt
    {
        private const string initVector = "neprobouratelny8";
        private const int keysize = 256;

        public static string Encrypt(string plainText, string password)
        {
            // Convert strings into byte arrays.
            var initVectorBytes = Encoding.UTF8.GetBytes(initVector);
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            // Derive binary encryption key from passphrase.
            var DerivedPassword = new PasswordDeriveBytes(password, null);
            var keyBytes = DerivedPassword.GetBytes(keysize / 8);

            // Define encryptor object.
            var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC };
            var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

            // Define encryptor stream.
            using (var memoryStream = new MemoryStream())
            using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
            {
                // Start encryption process.
                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                cryptoStream.FlushFinalBlock();

                // Convert encrypted data to a byte array.
                var cipherTextBytes = memoryStream.ToArray();

                // Close streams.
                memoryStream.Close();
                cryptoStream.Close();

                // Convert encrypted data into a base64-encoded string.
                var cipherText = Convert.ToBase64String(cipherTextBytes);
                return cipherText;
            }
        }

        public static string Decrypt(string cipherText, string password)
        {
            // Convert strings into byte arrays.
            var initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            var cipherTextBytes = Convert.FromBase64String(cipherText);

            // Derive binary encryption key from passphrase
            var DerivedPassword = new PasswordDeriveBytes(password, null);
            var keyBytes = DerivedPassword.GetBytes(keysize / 8);

            // Define decryptor object.
            var symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            var decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

            // Define memory stream which will be used to hold encrypted data.
            using (var memoryStream = new MemoryStream(cipherTextBytes))
            using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
            {
                // Since at this point we don't know what the size of decrypted data will be,
                // allocate the buffer long enough to hold ciphertext; plaintext is never longer than ciphertext.
                var plainTextBytes = new byte[cipherTextBytes.Length];

                // Start decryption.
                var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);

                // Close both streams.
                memoryStream.Close();
                cryptoStream.Close();

                // Convert decrypted data into a string. 
                // Let us assume that the original plaintext string was UTF8-encoded.
                var plainText = Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);

                // Return decrypted string.   
                return plainText;
            }
        }
    }
}
