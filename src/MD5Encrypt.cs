/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the 16-byte digest as 32 lowercase hex
 * characters.
 */
using UnityEngine;

using System.Text;
using System.Security.Cryptography;

public sealed class MD5Encrypt {
    public static string Encrypt(string myString) {
        MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();

        byte[] data = System.Text.Encoding.UTF8.GetBytes(myString);

        byte[] result = md5Hasher.ComputeHash(data);

        StringBuilder strBuilder = new StringBuilder();

        for (int i = 0 ; i < result.Length ; i++) {
            // "x2" pads each byte to two digits, so 0x0A becomes "0a".
            strBuilder.Append(result[i].ToString("x2"));
        }

        return strBuilder.ToString();
    }
}
