// Stand-in for the ZPlayerPrefs store script: keeps keys and values in PlayerPrefs, encrypted with
// an AES key made from Initialize's password and salt, so the stored text is not plain.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    static byte[] key, iv;

    public static void Initialize(string password, string salt)
    {
        byte[] bytes = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 1000, HashAlgorithmName.SHA256, 48);
        key = bytes[..32];
        iv = bytes[32..];
    }

    static Aes Cipher()
    {
        if (key == null) throw new InvalidOperationException("ZPlayerPrefs is not initialized");
        var aes = Aes.Create();
        aes.Key = key;
        return aes;
    }

    static string Encrypt(string plain)
    {
        using Aes aes = Cipher();
        return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), iv));
    }

    static string Decrypt(string stored)
    {
        using Aes aes = Cipher();
        return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(stored), iv));
    }

    public static bool HasKey(string name) => PlayerPrefs.HasKey(Encrypt(name));
    public static void SetString(string name, string value) => PlayerPrefs.SetString(Encrypt(name), Encrypt(value));
    /// <summary>A stored value is never empty once encrypted, so empty means never set.</summary>
    public static string GetString(string name)
    {
        string stored = PlayerPrefs.GetString(Encrypt(name));
        return stored.Length == 0 ? "" : Decrypt(stored);
    }

    public static void SetInt(string name, int value) => SetString(name, value.ToString());

    public static int GetInt(string name)
    {
        string value = GetString(name);
        return value.Length == 0 ? 0 : int.Parse(value);
    }
}
