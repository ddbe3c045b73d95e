/*
 * Wraps RijndaelManaged in two separate schemes. Encrypt, Decrypt and getDecryptStream use ECB
 * with PKCS7 and take the key string's UTF-8 bytes as the key unchanged. AESEncrypt and AESDecrypt
 * use CBC with a 16-byte key cut or zero-filled from the key string, plus an IV from the iv
 * string. Data made by one scheme can only be read back by its own counterpart with the same key
 * text. Decrypt passes the byte work to DecryptBytes, which logs decryption errors through MyLog
 * and returns null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Holds only static methods; none of them uses the MonoBehaviour life cycle.
/// </summary>
public class AESEncryption : MonoBehaviour {
	//AES加密
	public static byte[] Encrypt(byte[] toEncryptArray, string key) {
        // The key string's UTF-8 bytes become the key as is, so the string must encode to 16, 24
        // or 32 bytes or setting Key throws.
        byte[] keyArray = Encoding.UTF8.GetBytes(key);

        SymmetricAlgorithm aesEncryption = new RijndaelManaged();
        aesEncryption.Key = keyArray;
        // ECB takes no IV, and PKCS7 pads every input up to the next multiple of 16 bytes, so 20
        // bytes encrypt to 32 and 16 bytes also encrypt to 32.
        aesEncryption.Mode = CipherMode.ECB;
        aesEncryption.Padding = PaddingMode.PKCS7;

        ICryptoTransform crypto = aesEncryption.CreateEncryptor();
        byte[] secretData = crypto.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        crypto.Dispose();
        return secretData;
	}

	/// <summary>
	/// Follows the same key rule as Encrypt and returns null when decryption fails, so callers must
	/// check the result.
	/// </summary>
	public static byte[] Decrypt(byte[] toDecryptArray, string key) {
        byte[] keyArray = Encoding.UTF8.GetBytes(key);
        return DecryptBytes(toDecryptArray, keyArray);
	}

    private static byte[] DecryptBytes(byte[] cipherText, byte[] Key)
    {
        
        // Check arguments.
        if (cipherText == null || cipherText.Length <= 0)
        throw new ArgumentNullException("cipherText");
        if (Key == null || Key.Length <= 0)
        throw new ArgumentNullException("Key");


        // The initial capacity of 102400 bytes only avoids early regrowth; output of any size
        // still fits.
        List<byte> bytes = new List<byte>(1024 * 100);
        // Create an RijndaelManaged object
        // with the specified key.

        using (RijndaelManaged rijAlg = new RijndaelManaged())
        {
            rijAlg.Key = Key;
            rijAlg.Mode = CipherMode.ECB;
            rijAlg.Padding = PaddingMode.PKCS7;
            // BlockSize is in bits, so the read buffer below is 128 * 10 = 1280 bytes.
            rijAlg.BlockSize = 128;

            // Create a decrytor to perform the stream transform.
            ICryptoTransform decryptor = rijAlg.CreateDecryptor();

            try
            {
                // Create the streams used for decryption.
                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    // CryptoStream strips the PKCS7 padding at the end of the stream, so the
                    // collected bytes are the plaintext alone.
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        byte[] buffer = new byte[rijAlg.BlockSize*10];
                        int count;
                        // Reads up to 1280 bytes at a time until Read returns 0, appending each
                        // byte to the list.
                        while((count = csDecrypt.Read(buffer, 0, rijAlg.BlockSize*10)) > 0)
                        {
                            for(int i = 0; i < count; i++)
                            {
                                bytes.Add(buffer[i]);
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // A wrong key or damaged padding surfaces here; the error is logged and null is
                // returned instead of a partial result.
                MyLog.log.ErrorFormat("解密的时候发生了错误！message={0}, tracktrace={1}", e.Message, e.StackTrace);
                return null;
            }
            
            //成功解密
            return bytes.ToArray();
        }

    }


    /// <summary>
    /// Opens the file and returns a stream that decrypts as it is read, with the same ECB/PKCS7
    /// setup as Encrypt; the caller owns the stream and must dispose it to close the file.
    /// </summary>
    public static Stream getDecryptStream(string filepath, string key)
    {
        byte[] keyArray = Encoding.UTF8.GetBytes(key);

        SymmetricAlgorithm aesEncryption = new RijndaelManaged();
        aesEncryption.Key = keyArray;
        aesEncryption.Mode = CipherMode.ECB;
        aesEncryption.Padding = PaddingMode.PKCS7;

        ICryptoTransform crypto = aesEncryption.CreateDecryptor();
        // FileMode.Open throws if the file does not exist.
        FileStream fs = new FileStream(filepath, FileMode.Open);
        CryptoStream csstream = new CryptoStream(fs, crypto, CryptoStreamMode.Read);
        return csstream;
    }



    #region 加解密文本

    /// <summary>
    /// aes加密
    /// </summary>
    /// <param name="plainText"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static byte[] AESEncrypt(byte[] plainText, string key, string iv)
    {
        SymmetricAlgorithm des = new RijndaelManaged();
        des.Mode = CipherMode.CBC;      //cbc模式、
        des.Padding = PaddingMode.PKCS7;     //padding模式
        des.KeySize = 128;      //秘钥块大小
        des.BlockSize = 128;
        // For example, "abc" gives 3 key bytes followed by 13 zeros, so keys that differ only
        // after their first 16 UTF-8 bytes encrypt alike.
        byte[] bytesKey = Encoding.UTF8.GetBytes(key);       //秘钥字符串，长度最好是8位，太长会被截断、
        byte[] newKey = new byte[16];         //创建一个新的byte数组、填充0操作
        int len = bytesKey.Length;
        if (len > newKey.Length)
        {
            len = newKey.Length;
        }
        Array.Copy(bytesKey, newKey, len);
        des.Key = newKey;
        // The IV is the raw UTF-8 of iv and must be exactly 16 bytes to match the 128-bit block,
        // or setting IV throws.
        byte[] bytesIV = Encoding.UTF8.GetBytes(iv);
        des.IV = bytesIV;
        // Output length is the input rounded up to the next multiple of 16 by PKCS7; AESDecrypt
        // with the same key and iv reverses it.
        return des.CreateEncryptor().TransformFinalBlock(plainText, 0, plainText.Length);
    }


    /// <summary>
    /// AES解密
    /// </summary>
    /// <param name="encryptedData"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static byte[] AESDecrypt(byte[] encryptedData, string key, string iv)
    {
        SymmetricAlgorithm des = new RijndaelManaged();
        des.Mode = CipherMode.CBC;
        des.Padding = PaddingMode.PKCS7;
        des.KeySize = 128;
        des.BlockSize = 128;
        byte[] bytesKey = Encoding.UTF8.GetBytes(key);       //秘钥字符串，长度最好是8位，太长会被截断、
        byte[] newKey = new byte[16];         //创建一个新的byte数组、填充0操作
        int len = bytesKey.Length;
        if (len > newKey.Length)
        {
            len = newKey.Length;
        }
        Array.Copy(bytesKey, newKey, len);
        des.Key = newKey;
        byte[] bytesIV = Encoding.UTF8.GetBytes(iv);
        des.IV = bytesIV;
        // TransformFinalBlock also removes the padding, so the input must be whole 16-byte blocks
        // made with the same key and iv, or it throws.
        return des.CreateDecryptor().TransformFinalBlock(encryptedData, 0, encryptedData.Length);
    }

    #endregion

    /// <summary>
    /// 十六进制字符串转字符
    /// </summary>
    /// <returns>The convert str.</returns>
    /// <param name="hs">Bytes.</param>
    /// <param name="encode">Encode.</param>
	public static string HexToString(string hs, Encoding encode)
    {
        //以字符为单位，一个字符占两个字节  
        string instr = "";
        // Each pair of hex digits becomes one byte, so "414243" gives three bytes that decode as
        // "ABC" in ASCII or UTF-8; an odd final digit is ignored and a non-hex pair throws
        // FormatException.
        byte[] resultbytes = new byte[hs.Length / 2];    //字符串长度的一半为实际值的字节长度  
        for (int i = 0; i < hs.Length / 2; i++)
        {
            instr = hs.Substring(i * 2, 2);       //获取两个字节所在的字符串  
            resultbytes[i] = Convert.ToByte(instr, 16);    //将十六进制字符串转实际的byte  
        }
        return encode.GetString(resultbytes);       //将byte数组根据编码格式返回对应的字符串  
    }
}
