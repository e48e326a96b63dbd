/*
 * Encrypts strings with DES under a password and decrypts them back, exchanging the result as
 * Base64 text. Encrypt draws a random 8-byte IV and uses it as the PBKDF2 salt to derive an 8-byte
 * key. It then outputs the IV followed by the ciphertext. The decrypt methods read the IV back
 * from the first 8 bytes to rebuild the same key. The two decrypt methods differ only in iteration
 * count, so each opens only data whose key was derived with its own count.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class DESEncryption : IEncryption
{
    /// <summary>
    /// Key-derivation iteration count. Encrypt and TryDecrypt must agree on it, or decryption
    /// derives a different key and fails.
    /// </summary>
    private const int Iterations = 10;

    public string Encrypt(string plainText, string password)
    {
        if (plainText == null) throw new ArgumentNullException("plainText");
        if (string.IsNullOrEmpty(password)) throw new ArgumentNullException("password");

        // DESの初期化ベクター（IV）と鍵を生成
        var des = new DESCryptoServiceProvider();
        // The IV doubles as the salt for key derivation, so each call gets a fresh key even for
        // the same password.
        des.GenerateIV();
        var pdb = new Rfc2898DeriveBytes(password, des.IV, Iterations);
        var key = pdb.GetBytes(8); // DESの鍵は8バイト（64ビット）である必要があります

        using (var ms = new MemoryStream())
        using (var cs = new CryptoStream(ms, des.CreateEncryptor(key, des.IV), CryptoStreamMode.Write))
        {
            // IVをデータの先頭に書き込み
            ms.Write(des.IV, 0, des.IV.Length);

            // 暗号化
            var input = Encoding.UTF8.GetBytes(plainText);
            // The IV was already written straight into ms, so the output layout is IV(8) +
            // ciphertext. For "abc" that is 8 + 8 padded bytes = 16 bytes, or 24 Base64
            // characters.
            cs.Write(input, 0, input.Length);
            // Emits the final padded block; without it ms.ToArray() would lack the last block.
            cs.FlushFinalBlock();

            // Base64でエンコードされた暗号化されたデータを返す
            return Convert.ToBase64String(ms.ToArray());
        }
    }

    public bool TryDecrypt(string cipherText, string password, out string plainText)
    {
        if (string.IsNullOrEmpty(cipherText) || string.IsNullOrEmpty(password))
        {
            plainText = string.Empty;
            return false;
        }

        try
        {
            // Base64デコードしてデータを取得
            var bytes = Convert.FromBase64String(cipherText);

            using (var ms = new MemoryStream(bytes))
            {
                // DES複合化プロバイダーを生成
                var des = new DESCryptoServiceProvider();

                // データから初期化ベクター（IV）を取得
                var iv = new byte[8];
                // Consumes the IV prefix so the CryptoStream below starts at the first ciphertext
                // byte.
                ms.Read(iv, 0, iv.Length);

                // パスワードと初期化ベクターから鍵を生成
                var pdb = new Rfc2898DeriveBytes(password, iv, Iterations);
                var key = pdb.GetBytes(8);

                using (var cs = new CryptoStream(ms, des.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                using (var sr = new StreamReader(cs))
                {
                    // 複合化
                    plainText = sr.ReadToEnd();
                    return true;
                }
            }
        }
        catch (Exception e)
        {
            // Any failure, such as bad Base64 or padding that does not check out under another
            // password, ends here: it is printed and reported as false with empty output.
            System.Console.WriteLine(e);
            plainText = string.Empty;
            return false;
        }
    }


    public bool TryDecrypt_old_version_convert(string cipherText, string password, out string plainText)
    {
        if (string.IsNullOrEmpty(cipherText) || string.IsNullOrEmpty(password))
        {
            plainText = string.Empty;
            return false;
        }

        try
        {
            // Base64デコードしてデータを取得
            var bytes = Convert.FromBase64String(cipherText);

            using (var ms = new MemoryStream(bytes))
            {
                // DES複合化プロバイダーを生成
                var des = new DESCryptoServiceProvider();

                // データから初期化ベクター（IV）を取得
                var iv = new byte[8];
                ms.Read(iv, 0, iv.Length);
                // Uses 1000 iterations rather than Iterations, so this method opens only data
                // keyed with that count, which Encrypt here never produces.
                var pdb = new Rfc2898DeriveBytes(password, iv, 1000);
                var key = pdb.GetBytes(8);

                using (var cs = new CryptoStream(ms, des.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                using (var sr = new StreamReader(cs))
                {
                    // 複合化
                    plainText = sr.ReadToEnd();
                    return true;
                }
            }
        }
        catch (Exception e)
        {
            System.Console.WriteLine(e);
            plainText = string.Empty;
            return false;
        }
    }
}
