using System.Text;

/// <summary>
/// Cyclic byte XOR with the key's UTF-8 bytes; applying it twice gives the data back.
/// </summary>
public static class SimpleEncryption
{
    public static byte[] XOREncrypt(byte[] data, string key)
    {
        byte[] k = Encoding.UTF8.GetBytes(key);
        byte[] result = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            result[i] = (byte)(data[i] ^ k[i % k.Length]);
        }
        return result;
    }

    public static byte[] XORDecrypt(byte[] data, string key)
    {
        return XOREncrypt(data, key);
    }
}
