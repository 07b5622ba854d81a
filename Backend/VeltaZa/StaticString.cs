/*
 * Holds two strings derived from an RSA key: Property from the public exponent and modulus, and
 * Method from the private exponent and modulus. Each string is Base64 text of the raw bytes, not a
 * digest.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace VeltaZa;

internal struct StaticString
{
    private string property;
    private string _method;

    public StaticString(string property, string method)
    {
        Property = property;
        Method = method;
    }

    public string Property
    {
        readonly get => property;
        set => property = value;
    }

    public string Method
    {
        readonly get => _method;
        set => _method = value;
    }
    
    public static StaticString From(RSAParameters rsaParameters)
    {
        // Public-only parameters have no D, so the second call throws when it reads the length.
        return new StaticString(HashString(rsaParameters.Exponent, rsaParameters.Modulus), HashString(rsaParameters.D, rsaParameters.Modulus));
    }

    private static string HashString(byte[] exp, byte[] mod)
    {
        // A single length byte lets the exponent be split from the modulus; lengths over 255 wrap.
        // For example, a 3-byte exponent and a 256-byte modulus give 260 bytes, which become 348
        // Base64 characters.
        var nist = new List<byte> { (byte)exp.Length };
        nist.AddRange(exp);
        nist.AddRange(mod);
        var hash = Convert.ToBase64String(nist.ToArray());
        return hash;
    }
}
