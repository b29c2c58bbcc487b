/*
 * Encrypts and decrypts byte arrays with AES in CBC mode with PKCS7 padding. Each instance is
 * keyed by the UTF-8 bytes of a key string it holds. EncryptAes draws a fresh random 16-character
 * IV string and returns it beside the ciphertext. A caller must keep both and pass the same IV
 * string, under the same key, to DecryptAes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class CryptUtil {

  /// <summary>
  /// IV length in characters. Every PasswordChars character is ASCII, so 16 characters encode to 16
  /// UTF-8 bytes, which matches the 128-bit block size.
  /// </summary>
  private static readonly int EncryptPasswordCount = 16;

  private static readonly string PasswordChars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

  private static readonly int PasswordCharsLength = PasswordChars.Length;

  private string encryptKey = "ENCRYPT_KEY_PLACEHOLDER_32_BYTES";

  public CryptUtil(string key) {
    encryptKey = key;
  }

  public void SetKey(string key) {
    encryptKey = key;
  }

  public void EncryptAes(byte[] src, out string iv, out byte[] dst) {
    iv = CreatePassword(EncryptPasswordCount);
    dst = null;
    using (RijndaelManaged encryptor = new RijndaelManaged()) {
      encryptor.Padding = PaddingMode.PKCS7;
      encryptor.Mode = CipherMode.CBC;
      encryptor.KeySize = 256;
      encryptor.BlockSize = 128;

      // The UTF-8 byte length of the key string must be a valid AES key length (16, 24 or 32
      // bytes), or CreateEncryptor throws.
      byte[] key = Encoding.UTF8.GetBytes(encryptKey);
      byte[] vector = Encoding.UTF8.GetBytes(iv);
      using (ICryptoTransform xfrm = encryptor.CreateEncryptor(key, vector)) {
        using (MemoryStream outputStream = new MemoryStream()) {
          using (CryptoStream cryptStream = new CryptoStream(outputStream, xfrm, CryptoStreamMode.Write)) {
            cryptStream.Write(src, 0, src.Length);
            // FlushFinalBlock writes the padded last block before the stream is read. Without it
            // the output would lack that block. Output length rounds up past the input length to a
            // multiple of 16: 20 bytes give 32, and 16 bytes also give 32.
            cryptStream.FlushFinalBlock();
            dst = outputStream.ToArray();
          }
        }
      }
    }
  }

  public void DecryptAes(byte[] src, string iv, out byte[] dst) {
    // dst keeps the ciphertext length and total is not used to trim it. The bytes past the
    // decrypted plaintext (as many as the 1 to 16 padding bytes) stay zero.
    dst = new byte[src.Length];
    using (RijndaelManaged encryptor = new RijndaelManaged()) {
      encryptor.Padding = PaddingMode.PKCS7;
      encryptor.Mode = CipherMode.CBC;
      encryptor.KeySize = 256;
      encryptor.BlockSize = 128;

      byte[] key = Encoding.UTF8.GetBytes(encryptKey);
      byte[] vector = Encoding.UTF8.GetBytes(iv);
      using (ICryptoTransform xfrm = encryptor.CreateDecryptor(key, vector)) {
        using (MemoryStream inputStream = new MemoryStream(src)) {
          using (CryptoStream cryptStream = new CryptoStream(inputStream, xfrm, CryptoStreamMode.Read)) {
            int total = 0, read;
            while ((read = cryptStream.Read(dst, total, dst.Length - total)) > 0) {
              total += read;
            }
          }
        }
      }
    }
  }

  public static string CreatePassword(int count) {
    StringBuilder retVal = new StringBuilder(count);
    using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider()) {
      byte[] buf = new byte[4];
      for (int i = count - 1; i >= 0; i--) {
        rng.GetBytes(buf);
        // Each character comes from four random bytes read as an unsigned int, taken modulo 62. A
        // count of 0 yields an empty string.
        char c = PasswordChars[(int)(BitConverter.ToUInt32(buf, 0) % (uint)PasswordCharsLength)];
        retVal.Append(c);
      }
    }
    return retVal.ToString();
  }
}
