/*
 * Encrypts and decrypts strings with Rijndael using a 256-bit key and a 256-bit block, carrying
 * ciphertext as Base64 text. The key and IV are derived once in the constructor, and the same
 * encryptor and decryptor serve every later call. Either method returns an empty string when any
 * step in its pipeline throws.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public sealed class Encryption {
   private ICryptoTransform encryptor;
   private ICryptoTransform decryptor;
   private RijndaelManaged algorithm;
   public Encryption(string Key, string InitializationVector) {
      byte[] keyData = new byte[32];
      byte[] ivData = new byte[32];
      // Copies at most 32 characters: a shorter key leaves the remaining bytes zero, and a longer
      // one is cut at 32. Convert.ToByte throws for any character above 255, and the constructor
      // does not catch it.
      int num = keyData.Length > Key.Length
                ? Key.Length
                : keyData.Length;
      for (int index = 0; index < num; ++index) {
         keyData[index] = Convert.ToByte(Key[index]);
      }

      num = ivData.Length > InitializationVector.Length
            ? InitializationVector.Length
            : ivData.Length;
      for (int index = 0; index < num; ++index) {
         ivData[index] = Convert.ToByte(InitializationVector[index]);
      }

      this.algorithm = new RijndaelManaged();
      // A 256-bit block means the IV must be 32 bytes, which matches ivData.
      this.algorithm.BlockSize = 256;
      this.algorithm.KeySize = 256;
      this.encryptor = this.algorithm.CreateEncryptor(keyData, ivData);
      this.decryptor = this.algorithm.CreateDecryptor(keyData, ivData);
   }

   public string Encrypt(string UnEncryptedSource) {
      using (MemoryStream memoryStream = new MemoryStream())
      using (CryptoStream cryptoStream
             = new CryptoStream((Stream)memoryStream,
                                this.encryptor,
                                CryptoStreamMode.Write)) {
         try {
            byte[] bytes = Encoding.UTF8.GetBytes(UnEncryptedSource);
            cryptoStream.Write(bytes, 0, bytes.Length);
            // FlushFinalBlock writes the padded last block; the memory stream is incomplete until
            // it runs.
            cryptoStream.FlushFinalBlock();
            byte[] array = memoryStream.ToArray();
            return Convert.ToBase64String(array);
         } catch {
            return string.Empty;
         }
      }
   }

   public string Decrypt(string EncryptedSource) {
      using (MemoryStream memoryStream = new MemoryStream())
      using (CryptoStream cryptoStream = new CryptoStream((Stream)memoryStream,
                                                          this.decryptor,
                                                          CryptoStreamMode.Write)) {
         try {
            // Input that is not valid Base64, or that fails to decrypt, ends in the catch below
            // and yields an empty string.
            byte[] buffer = Convert.FromBase64String(EncryptedSource);
            cryptoStream.Write(buffer, 0, buffer.Length);
            cryptoStream.FlushFinalBlock();
            var array = memoryStream.ToArray();
            return Encoding.UTF8.GetString(array);
         } catch {
            return string.Empty;
         }
      }
   }
}
