namespace Caching
{
    /// <summary>
    /// Two interleaved multiply-by-33 XOR hashes; the saved checksum depends on this exact
    /// algorithm, so any change invalidates every existing history file.
    /// </summary>
    internal static class HashExtensions
    {
        internal static int ComputeHash(this string toHash)
        {
            int hash1 = 5381;
            int hash2 = hash1;

            // Even characters feed hash1 and odd ones hash2; a '\0' ends hashing early. Arithmetic
            // wraps silently in the default unchecked context.
            for (int i = 0; i < toHash.Length && toHash[i] != '\0'; i += 2)
            {
                hash1 = ((hash1 << 5) + hash1) ^ toHash[i];
                if (i == toHash.Length - 1 || toHash[i + 1] == '\0')
                    break;
                hash2 = ((hash2 << 5) + hash2) ^ toHash[i + 1];
            }

            return hash1 + (hash2 * 1566083941);
        }
    }
}
