/*
 * Builds password tokens of the form ID:payload, where the ID comes from a fixed table keyed by
 * token type. CreateToken dispatches on the type to one creator. Each creator looks up its ID
 * through Find_TokenID and returns an empty string when none is found. The hashed forms encode
 * SHA-1 of UTF-8 bytes as 40 uppercase hex digits. The salted and parameter forms append a second
 * colon-separated field.
 */
using System.Security.Cryptography;
using System.Text;

namespace SecurityTokenCreator
{
    public class SecurityTokenCreator
    {
        /// <summary>
        /// Values are explicit, so each member's number stays fixed if the list is reordered.
        /// </summary>
        public enum SecurityTokenType
        {
            PW_InClear = 0,
            PW_SHA1 = 1,
            PW_SHA1_Salt = 2,
            PW_SHA1_Params = 3
        };

        private static readonly string InClear_ID = "IC";
        private static readonly string SHA1_ID = "H1";
        private static readonly string SHA1SALT8_ID = "H1PS";
        private static readonly string SHA1PARMSX_ID = "H1PPX";

        private static readonly string ID_TOKEN_SEP = ":";
        private static readonly string TOKEN_PARMS_SEP = ":";

        private struct SecurityTokenTypeInfo
        {
            public SecurityTokenType TokenType;
            public string TokenTypeString;

            public SecurityTokenTypeInfo(SecurityTokenType TokenType1, string TokenTypeString1)
            {
                this.TokenType = TokenType1;
                this.TokenTypeString = TokenTypeString1;
            }
        };
        /// <summary>
        /// Each enum member appears once; Find_TokenID takes the first match, so a duplicate entry
        /// would be ignored.
        /// </summary>
        private static readonly SecurityTokenTypeInfo[] SecurityTokens =
        {
            new SecurityTokenTypeInfo(SecurityTokenType.PW_InClear, InClear_ID),
            new SecurityTokenTypeInfo(SecurityTokenType.PW_SHA1, SHA1_ID),
            new SecurityTokenTypeInfo(SecurityTokenType.PW_SHA1_Salt, SHA1SALT8_ID),
            new SecurityTokenTypeInfo(SecurityTokenType.PW_SHA1_Params, SHA1PARMSX_ID),
        };

        public SecurityTokenCreator()
        {
        }

        /// <summary>
        /// Linear search of SecurityTokens; an unlisted type yields the empty string, which each
        /// creator treats as failure.
        /// </summary>
        private string Find_TokenID(SecurityTokenType TokenType)
        {
            string ret = "";
            foreach(SecurityTokenTypeInfo tokenInfo in SecurityTokens)
            {
                if (TokenType == tokenInfo.TokenType)
                {
                    ret = tokenInfo.TokenTypeString;
                    break;
                }
            }

            return ret;
        }

        /* Actual Creators */
        private string CreateTokenPasswordInClear(string password)
        {
            string ret = "";
            string tokenID = Find_TokenID(SecurityTokenType.PW_InClear);
            if(tokenID != "")
            {
                // For example, password abc gives IC:abc; the password is copied unchanged.
                ret = tokenID + ID_TOKEN_SEP + password;
            }

            return ret;
        }

        private string CreateTokenPasswordHashedSHA1(string password)
        {
            string ret = "";
            string tokenID = Find_TokenID(SecurityTokenType.PW_SHA1);
            if(tokenID != "")
            {
                HashAlgorithm hashAlg = new SHA1CryptoServiceProvider();
                UTF8Encoding Encoder = new UTF8Encoding();
                byte[] passBytes = Encoder.GetBytes(password);
                // The hash covers only the UTF-8 bytes of the password, so equal passwords always
                // give equal tokens.
                byte[] hashBytes = hashAlg.ComputeHash(passBytes);
                hashAlg.Dispose();

                if (hashBytes.Length == 20)
                {
                    // BitConverter gives pairs like 0A-1B; dropping the dashes leaves 40 uppercase
                    // hex digits for the 20-byte hash.
                    string hashStr = System.BitConverter.ToString(hashBytes);
                    hashStr = hashStr.Replace("-", "");
                    ret = tokenID + ID_TOKEN_SEP + hashStr;
                }
            }

            return ret;
        }

        private string CreateTokenPasswordHashedSHA1Salt(string password)
        {
            string ret = "";
            string tokenID = Find_TokenID(SecurityTokenType.PW_SHA1_Salt);
            if (tokenID != "")
            {
                HashAlgorithm hashAlg = new SHA1CryptoServiceProvider();
                UTF8Encoding Encoder = new UTF8Encoding();
                byte[] passBytes = Encoder.GetBytes(password);

                RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
                byte[] saltBytes = new byte[8];
                // A fresh 8-byte random salt per call means the same password yields a different
                // token each time.
                rng.GetBytes(saltBytes);
                rng.Dispose();

                byte[] concat = new byte[passBytes.Length + saltBytes.Length];
                passBytes.CopyTo(concat, 0);
                // Salt bytes follow the password bytes, so a verifier must hash the password and
                // then the salt, in that order.
                saltBytes.CopyTo(concat, passBytes.Length);

                byte[] hashBytes = hashAlg.ComputeHash(concat);
                hashAlg.Dispose();
                if (hashBytes.Length == 20)
                {
                    string hashStr = System.BitConverter.ToString(hashBytes);
                    hashStr = hashStr.Replace("-", "");
                    string saltStr = System.BitConverter.ToString(saltBytes);
                    saltStr = saltStr.Replace("-", "");
                    // The result is H1PS, a colon, 40 hex digits of hash, a colon, then 16 hex
                    // digits of salt.
                    ret = tokenID + ID_TOKEN_SEP + hashStr + TOKEN_PARMS_SEP + saltStr;
                }
            }

            return ret;
        }

        private string CreateTokenPasswordHashedSHA1Params(string password, string[] parameters)
        {
            string ret = "";
            string tokenID = Find_TokenID(SecurityTokenType.PW_SHA1_Params);

            if (tokenID != "")
            {
                HashAlgorithm hashAlg = new SHA1CryptoServiceProvider();
                UTF8Encoding Encoder = new UTF8Encoding();
                byte[] passBytes = Encoder.GetBytes(password);

                // Concatenate parameters
                string concat = "";
                // Parameters are joined with no separator, so {ab, c} and {a, bc} produce the same
                // concatenation and the same token.
                foreach(string param in parameters)
                {
                    concat += param;
                }

                // Encode concatenation to bytes
                UTF8Encoding ParmsEncoder = new UTF8Encoding();
                // An empty parameters array leaves concat empty, so the hash equals the plain
                // SHA-1 form and the token ends in a colon.
                byte[] parmsBytes = ParmsEncoder.GetBytes(concat);

                byte[] fullConcat = new byte[passBytes.Length + parmsBytes.Length];
                passBytes.CopyTo(fullConcat, 0);
                parmsBytes.CopyTo(fullConcat, passBytes.Length);

                byte[] hashBytes = hashAlg.ComputeHash(fullConcat);
                hashAlg.Dispose();

                if (hashBytes.Length == 20)
                {
                    string hashStr = System.BitConverter.ToString(hashBytes);
                    hashStr = hashStr.Replace("-", "");

                    // The parameters are appended as plain text, not hex; for password p and
                    // parameters {x, y} the token is H1PPX, a colon, 40 hex digits, a colon, then
                    // xy.
                    ret = tokenID + ID_TOKEN_SEP + hashStr + TOKEN_PARMS_SEP + concat;
                }
            }

            return ret;
        }

        /// <summary>
        /// Parameters are used only for PW_SHA1_Params and are ignored by the other types.
        /// </summary>
        public string CreateToken(SecurityTokenType TokenType, string password, string[] parameters)
        {
            string ret = "";

            switch (TokenType)
            {
                case SecurityTokenType.PW_InClear:
                    ret = CreateTokenPasswordInClear(password);
                    break;
                case SecurityTokenType.PW_SHA1:
                    ret = CreateTokenPasswordHashedSHA1(password);
                    break;
                case SecurityTokenType.PW_SHA1_Salt:
                    ret = CreateTokenPasswordHashedSHA1Salt(password);
                    break;
                case SecurityTokenType.PW_SHA1_Params:
                    ret = CreateTokenPasswordHashedSHA1Params(password, parameters);
                    break;
                // Reached only for a value cast outside the four defined members, returning the
                // empty string like a failed lookup.
                default:
                    ret = "";
                    break;
            }

            return ret;
        }


    }
}
