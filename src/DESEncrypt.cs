using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// DES (CBC, PKCS7) for the web protocol: request bodies and the "data" of answers go through
/// Encrypt/Decrypt, the GangSDK requests and answers ("json") through GangsdkEncrypt/
/// GangsdkDecrypt. Text is UTF-8, cipher text is Base64. The 8-byte keys are settings shared with
/// the servers (the IV is the key); the real ones are not part of this code.
/// </summary>
public sealed class DESEncrypt
{
    public const string Key = "YOUR_KEY";
    public const string GangsdkKey = "YOUR_GSK";

    public static string Encrypt(string text)
    {
        return Encrypt(text, Key);
    }

    /// <summary>
    /// Returns an empty string for text that is not valid cipher text (callers test for that,
    /// e.g. the record codes read from the clipboard).
    /// </summary>
    public static string Decrypt(string text)
    {
        return Decrypt(text, Key);
    }

    public static string GangsdkEncrypt(string text)
    {
        return Encrypt(text, GangsdkKey);
    }

    public static string GangsdkDecrypt(string text)
    {
        return Decrypt(text, GangsdkKey);
    }

    private static string Encrypt(string text, string key)
    {
        if (text == null)
        {
            text = "";
        }
        using (DES des = DES.Create())
        using (MemoryStream ms = new MemoryStream())
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(keyBytes, keyBytes), CryptoStreamMode.Write))
            {
                byte[] input = Encoding.UTF8.GetBytes(text);
                cs.Write(input, 0, input.Length);
                cs.FlushFinalBlock();
            }
            return Convert.ToBase64String(ms.ToArray());
        }
    }

    private static string Decrypt(string text, string key)
    {
        if (string.IsNullOrEmpty(text))
        {
            return "";
        }
        try
        {
            byte[] input = Convert.FromBase64String(text);
            using (DES des = DES.Create())
            using (MemoryStream ms = new MemoryStream())
            {
                byte[] keyBytes = Encoding.UTF8.GetBytes(key);
                using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(keyBytes, keyBytes), CryptoStreamMode.Write))
                {
                    cs.Write(input, 0, input.Length);
                    cs.FlushFinalBlock();
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
        catch (Exception)
        {
            return "";
        }
    }
}
