/*
 * Provides RSA key import, key-pair generation, SHA-256 signing and verification, and a
 * fingerprint hash built from ids supplied by a gh_eval_bej. CollectFingerprint reads two id
 * arrays, keeps ids longer than four characters, sorts them, cuts each to a short prefix and
 * stores the lists under "C" and "M". JoinFingerprint then keeps one prefix per key, and
 * GetFingerprintHash turns that string into an uppercase hex SHA-256 digest. GetPrimaryId works on
 * its own, returning the first non-empty id from five sources tried in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

internal class LicenseCrypto
{
    private const int IdPrefixLength = 4;

    public static RSAParameters ImportPublicKey(string publicKey)
    {
        using (RSA rSA = RSA.Create())
        {
            // The key is Base64-encoded DER SubjectPublicKeyInfo, and the export holds only the
            // modulus and exponent.
            rSA.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKey), out var _);
            return rSA.ExportParameters(includePrivateParameters: false);
        }
    }

    public static RSAParameters ImportPrivateKey(string privateKey)
    {
        using (RSA rSA = RSA.Create())
        {
            // The key is Base64-encoded DER PKCS#8, and the export includes the private
            // parameters.
            rSA.ImportPkcs8PrivateKey(Convert.FromBase64String(privateKey), out var _);
            return rSA.ExportParameters(includePrivateParameters: true);
        }
    }

    public static RSAParameters GenerateKeyPair()
    {
        using RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider(2048);
        return rSACryptoServiceProvider.ExportParameters(includePrivateParameters: true);
    }

    public static byte[] Sign(byte[] data, RSAParameters key)
    {
        using RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider(2048);
        // Importing the parameters replaces the 2048-bit key created by the constructor.
        rSACryptoServiceProvider.ImportParameters(key);
        return rSACryptoServiceProvider.SignData(data, "SHA256");
    }

    public static bool Verify(byte[] data, byte[] signature, RSAParameters key)
    {
        using RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider(2048);
        rSACryptoServiceProvider.ImportParameters(key);
        return rSACryptoServiceProvider.VerifyData(data, "SHA256", signature);
    }

    public static string GetFingerprintHash(gh_eval_bej info)
    {
        return ComputeSha256(JoinFingerprint(CollectFingerprint(info)));
    }

    public static string JoinFingerprint(Dictionary<string, string[]> fingerprint)
    {
        // Each entry gives its key followed by only the first, lowest-sorted prefix. For example,
        // "C" with {"ABCD","WXYZ"} gives "CABCD". First() is not reached with an empty array
        // because CollectFingerprint never stores one.
        return string.Join("-", fingerprint.Select((KeyValuePair<string, string[]> entry) => entry.Key + entry.Value.First()));
    }

    public static Dictionary<string, string[]> CollectFingerprint(gh_eval_bej info)
    {
        Dictionary<string, string[]> dictionary = new Dictionary<string, string[]>();
        string[] cpuIds = info.eval_j();
        if (cpuIds != null && cpuIds.Length > 0)
        {
            string[] cpuPrefixes = NormalizeIds(cpuIds);
            if (cpuPrefixes != null && cpuPrefixes.Length > 0)
            {
                dictionary.Add(FingerprintKeys.Cpu, cpuPrefixes);
            }
        }
        string[] macIds = info.eval_f();
        if (macIds == null || macIds.Length <= 0)
        {
            return dictionary;
        }
        string firstMac = macIds.First();
        // Unlike the "C" branch, this one looks at the first raw id. If that id is null or four
        // characters or fewer, "M" is left out even when later ids are long enough.
        if (firstMac == null || firstMac.Length <= IdPrefixLength)
        {
            return dictionary;
        }
        string[] macPrefixes = NormalizeIds(macIds);
        if (macPrefixes != null && macPrefixes.Length > 0)
        {
            dictionary.Add(FingerprintKeys.Mac, macPrefixes);
        }
        return dictionary;
    }

    private static string[] NormalizeIds(string[] ids)
    {
        // Sorting runs on the whole ids before they are shortened, so which prefix comes first
        // depends on the full string.
        return (from id in ids.Where((string id) => id.Length > IdPrefixLength)
            orderby id
            select ShortenId(id)).ToArray();
    }

    private static string ShortenId(string id)
    {
        // Separators are removed after the cut, so a prefix can be shorter than four characters.
        // For example, "AB:CD-1" becomes "AB:C" and then "ABC".
        return id.Substring(0, IdPrefixLength).Replace(",", "").Replace(":", "")
            .Replace(";", "");
    }

    public string GetPrimaryId()
    {
        gh_eval_bej info = gh_eval_bek.n();
        // Only the first element of each source is checked. A source whose first element is null
        // or empty is skipped even if later elements have values.
        Func<string[]>[] sources = { info.eval_j, info.eval_f, info.eval_i, info.eval_h, info.eval_g };
        foreach (Func<string[]> source in sources)
        {
            string[] ids = source();
            if (ids == null || ids.Length <= 0)
            {
                continue;
            }
            string id = ids.First();
            if (id != null && id.Length > 0)
            {
                return id;
            }
        }
        return null;
    }

    private static string Hash(string text)
    {
        return ComputeSha256(text);
    }

    private static string ComputeSha256(string text)
    {
        using SHA256 sHA = SHA256.Create();
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        byte[] array = sHA.ComputeHash(bytes);
        StringBuilder stringBuilder = new StringBuilder();
        foreach (byte b in array)
        {
            // "X2" writes two uppercase hex digits per byte, so the 32-byte digest always becomes
            // 64 characters.
            stringBuilder.Append(b.ToString("X2"));
        }
        return stringBuilder.ToString();
    }

    private static class FingerprintKeys
    {
        public const string Cpu = "C";
        public const string Mac = "M";
    }
}
