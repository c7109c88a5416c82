/*
 * Derives machine-bound license strings. The device identifier that Unity reports is encrypted
 * with Rijndael in CBC mode under a key stretched from fixed constants. The result is then reduced
 * to an uppercase hexadecimal MD5 digest. The system key reuses the serial, appends an expiration
 * date and repeats the same encrypt-then-hash step, so both outputs are deterministic for a given
 * device and date.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Holodeck.License
{
    public static class LicenseBase
    {
        private const string _passwordHash = "PASSWORD_HASH_PLACEHOLDER";
        private const string _saltKey      = "SALT_KEY_PLACEHOLDER";
        private const string _viKey        = "IV_PLACEHOLDER16";

        public static string CreateSystemKey( string expirationDate )
        {
            // For serial S and date D the plaintext is "S_D", and the result is always 32 hex
            // characters.
            return Md5( Encrypt( GetSerial() + "_" + expirationDate ) );
        }

        public static string GetSerial()
        {
            return Md5( Encrypt( SystemInfo.deviceUniqueIdentifier ) );
        }

        private static string Md5( string input )
        {
            MD5   md5  = MD5.Create();
            // ASCII fits the Base64 text that Encrypt returns; any non-ASCII character would
            // become '?'.
            byte[] bytesInput = Encoding.ASCII.GetBytes( input );
            byte[] bytesHash= md5.ComputeHash( bytesInput );

            StringBuilder sb = new StringBuilder();

            foreach ( byte b in bytesHash )
            {
                // X2 writes each byte as two uppercase hex digits, so the 16 digest bytes give 32
                // characters.
                sb.Append( b.ToString( "X2" ) );
            }

            return sb.ToString();
        }

        private static string Encrypt(string plainText )
        {
            byte[] plainTextBytes    = Encoding.UTF8.GetBytes( plainText );
            // PBKDF2 stretches the constant password with the ASCII salt into a 32-byte key, which
            // is identical on every call and machine.
            byte[] keyBytes          = new Rfc2898DeriveBytes( _passwordHash, Encoding.ASCII.GetBytes( _saltKey ) ).GetBytes( 32 );
            RijndaelManaged symmetricKey  = new RijndaelManaged() {
                Mode    = CipherMode.CBC,
                Padding = PaddingMode.Zeros
            };
            ICryptoTransform encryptor    = symmetricKey.CreateEncryptor( keyBytes, Encoding.ASCII.GetBytes( _viKey ) );
            byte[] cipherTextBytes;

            using ( MemoryStream memoryStream = new MemoryStream() )
            {
                using ( CryptoStream cryptoStream = new CryptoStream( memoryStream, encryptor, CryptoStreamMode.Write ) )
                {
                    cryptoStream.Write( plainTextBytes, 0, plainTextBytes.Length );
                    cryptoStream.FlushFinalBlock();
                    // Read after FlushFinalBlock so the final padded block is included in the
                    // output.
                    cipherTextBytes = memoryStream.ToArray();
                    cryptoStream.Close();
                }
                memoryStream.Close();
            }

            // Base64 turns arbitrary cipher bytes into ASCII text that Md5 can encode without
            // loss.
            return Convert.ToBase64String( cipherTextBytes );
        }
    }
}
