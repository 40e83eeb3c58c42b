/*
 * Checks the token string produced for each SecurityTokenCreator type against digests computed for
 * the password abc.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;
using Creator = SecurityTokenCreator.SecurityTokenCreator;

public class SecurityTokenCreatorTests
{
    private static string Sha1Hex(byte[] data)
    {
        return BitConverter.ToString(SHA1.Create().ComputeHash(data)).Replace("-", "");
    }

    [Fact]
    public void CreatesEachTokenType()
    {
        var creator = new Creator();

        Assert.Equal("IC:abc", creator.CreateToken(Creator.SecurityTokenType.PW_InClear, "abc", null));
        Assert.Equal("H1:A9993E364706816ABA3E25717850C26C9CD0D89D", creator.CreateToken(Creator.SecurityTokenType.PW_SHA1, "abc", null));
        // The parameters are concatenated after the digest with no separator between them.
        Assert.Equal("H1PPX:0E3BBD26F46012CCEC4776D171F314A00C022D98:xyz", creator.CreateToken(Creator.SecurityTokenType.PW_SHA1_Params, "abc", new[] { "xy", "z" }));

        var salted = creator.CreateToken(Creator.SecurityTokenType.PW_SHA1_Salt, "abc", null).Split(':');
        Assert.Equal("H1PS", salted[0]);
        // The third field holds eight salt bytes written as sixteen hex digits.
        var salt = Enumerable.Range(0, 8).Select(i => Convert.ToByte(salted[2].Substring(i * 2, 2), 16)).ToArray();
        // The digest covers the UTF-8 password bytes followed by the salt, in uppercase hex
        // without dashes.
        Assert.Equal(Sha1Hex(Encoding.UTF8.GetBytes("abc").Concat(salt).ToArray()), salted[1]);
        // A second call yields a different salt.
        Assert.NotEqual(salted[2], creator.CreateToken(Creator.SecurityTokenType.PW_SHA1_Salt, "abc", null).Split(':')[2]);
    }
}
