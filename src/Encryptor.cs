using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts one line of text at a time with AES, keyed by the password, into a single base64 line.
/// </summary>
public class Encryptor
{
    private const int saltSize = 16;
    private const int iterations = 10000;

    public string EncryptString(string text, string password)
    {
        byte[] salt = RandomNumberGenerator.GetBytes(saltSize);
        using (Aes aes = createAes(password, salt))
        {
            aes.GenerateIV();
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
            using (MemoryStream stream = new MemoryStream())
            {
                // Salt, then IV, then the cipher text, so that decryption can rebuild the key.
                stream.Write(salt);
                stream.Write(aes.IV);
                stream.Write(cipher);
                return Convert.ToBase64String(stream.ToArray());
            }
        }
    }

    public string DecryptString(string line, string password)
    {
        byte[] data = Convert.FromBase64String(line);
        byte[] salt = data.AsSpan(0, saltSize).ToArray();
        using (Aes aes = createAes(password, salt))
        {
            int ivSize = aes.BlockSize / 8;
            byte[] iv = data.AsSpan(saltSize, ivSize).ToArray();
            byte[] plain = aes.DecryptCbc(data.AsSpan(saltSize + ivSize).ToArray(), iv);
            return Encoding.UTF8.GetString(plain);
        }
    }

    private static Aes createAes(string password, byte[] salt)
    {
        Aes aes = Aes.Create();
        aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, salt, iterations, HashAlgorithmName.SHA256, 32);
        return aes;
    }
}
