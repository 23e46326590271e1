/*
 * Encrypts and decrypts strings with TripleDES, converting text as UTF-8 and ciphertext as Base64.
 * Both directions ask the OnKeyGen handler for a key string, hash it with MD5 into the 16-byte key
 * TripleDES uses, and set the same fixed IV, so DecryptData reverses EncryptData. Without a
 * handler both return an empty string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quariza.UAMS.BusinessLogic
{
    #region Class InfoCryptor

    internal sealed class InfoCryptor
    {
        public string DecryptData(string encryptedBase64Value)
        {
            string key;
            if (OnKeyGen != null)
            {
                // The seed is always 1 here; what it means is up to the handler.
                key = OnKeyGen(1);
            }
            else
            {
                return "";
            }

            byte[] encryptedData;
            byte[] plainBytes;
            TripleDES tripleDESalg = TripleDES.Create();
            tripleDESalg.IV = new byte[8];
            // MD5 yields 16 bytes, which TripleDES accepts as a two-part key.
            tripleDESalg.Key = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(key));
            encryptedData = Convert.FromBase64String(encryptedBase64Value);

            CryptoStream cs;
            MemoryStream ms = new MemoryStream(encryptedBase64Value.Length);
            cs = new CryptoStream(ms, tripleDESalg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(encryptedData, 0, encryptedData.Length);
            // FlushFinalBlock processes the last block and its padding; without it the output
            // would be incomplete.
            cs.FlushFinalBlock();
            plainBytes = new byte[ms.Length];
            // The bytes are read before cs.Close, which also closes the MemoryStream.
            ms.Position = 0;
            ms.Read(plainBytes, 0, (int)ms.Length);
            cs.Close();
            return Encoding.UTF8.GetString(plainBytes);
        }

        public string EncryptData(string data)
        {
            string key;
            if (OnKeyGen != null)
            {
                key = OnKeyGen(1);
            }
            else
            {
                return "";
            }

            byte[] originalData;
            byte[] encryptedData;
            TripleDES tripleDESalg = TripleDES.Create();
            tripleDESalg.IV = new byte[8];
            tripleDESalg.Key = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(key));
            CryptoStream cs;
            // The capacity is only an initial size; the stream grows as needed.
            MemoryStream ms = new MemoryStream(data.Length * 2);
            cs = new CryptoStream(ms, tripleDESalg.CreateEncryptor(), CryptoStreamMode.Write);
            originalData = Encoding.UTF8.GetBytes(data);
            cs.Write(originalData, 0, originalData.Length);
            cs.FlushFinalBlock();
            encryptedData = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(encryptedData, 0, (int)ms.Length);
            cs.Close();
            return Convert.ToBase64String(encryptedData);
        }

        public delegate string KeyGenDelegate(int seed);

        #region Event Declarations
        public event KeyGenDelegate OnKeyGen;

        #endregion
    }
    #endregion
}
