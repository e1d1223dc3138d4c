/*
 * Encrypts and decrypts strings with AES in ECB mode with PKCS7 padding and carries the ciphertext
 * as Base64. Both sides must use the same key string.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class AESEncrypt
{
    /// <summary> 
    /// AES加密算法 
    /// </summary> 
    /// <param name="toEncrypt">明文字符串</param> 
    /// <param name="key">密钥</param> 
    /// <returns>返回加密后的Base64密文字符串</returns> 
    public static string Encrypt(string toEncrypt, string key)
    {
        // The UTF-8 bytes of the key become the AES key directly, so there must be 16, 24 or 32 of
        // them, or setting Key throws.
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes(key);
        byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.Key = keyArray;
        rijndael.Mode = CipherMode.ECB;
        rijndael.Padding = PaddingMode.PKCS7;

        ICryptoTransform cryptoTransform = rijndael.CreateEncryptor();
        // PKCS7 always adds padding: a 5-byte string becomes one 16-byte block, which is 24 Base64
        // characters, and a 16-byte string becomes 32 bytes.
        byte[] resultArray = cryptoTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    /// <summary> 
    /// AES解密 
    /// </summary> 
    /// <param name="toDecrypt">Base64密文字符串</param> 
    /// <param name="key">密钥</param> 
    /// <returns>返回解密后的字符串</returns> 
    public static string Decrypt(string toDecrypt, string key)
    {
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes(key);
        // Input that is not valid Base64 throws here, and a wrong key usually fails the padding
        // check in TransformFinalBlock.
        byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);

        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.Key = keyArray;
        rijndael.Mode = CipherMode.ECB;
        rijndael.Padding = PaddingMode.PKCS7;

        ICryptoTransform cryptoTransform = rijndael.CreateDecryptor();
        byte[] resultArray = cryptoTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);

        return UTF8Encoding.UTF8.GetString(resultArray);
    }
}
