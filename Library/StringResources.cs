/*
 * Reads an embedded resource of length-prefixed strings once, into a dictionary keyed by each
 * string's stream offset, and answers GetString lookups from it. The resource name comes from
 * Decode(0). The static constructor assigns the decoder before creating Instance, because the
 * instance constructor calls it.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
internal sealed class StringResources
{
    private delegate string StringDecoder(int key);
    private sealed class StringTable
    {
        private static readonly StringDecoder decoder;
        public static readonly StringTable Instance;
        private Dictionary<int, string> strings;
        public string Get(int id)
        {
            // An id that no string was stored under throws KeyNotFoundException.
            return this.strings[id];
        }
        static StringTable()
        {
            decoder = new StringDecoder(StringResources.Decode);
            Instance = new StringTable();
        }
        private StringTable()
        {
            MemoryStream stream = aj.og(IntrospectionExtensions.GetTypeInfo(typeof(StringTable)).Assembly.GetManifestResourceStream(StringTable.decoder(0)));
            this.strings = new Dictionary<int, string>();
            long length = stream.Length;
            BinaryReader binaryReader = new BinaryReader(stream);
            while (stream.Position < length)
            {
                // The key is (offset + 48) ^ 29108, so the string at offset 0 gets key 29060.
                // ReadString moves the position forward, so no two strings get the same key.
                this.strings.Add(((int)stream.Position + 48) ^ 29108, binaryReader.ReadString());
            }
        }
    }
    public static string GetString(int id)
    {
        return StringResources.StringTable.Instance.Get(id);
    }
    public static string Decode(int key)
    {
        char[] array = "(1?;".ToCharArray();
        int num = array.Length;
        while (true)
        {
            if ((num = num - 1) < 0)
            {
                break;
            }
            // Every character is XORed with 41 ^ key, so a key of 0 XORs each one with 41.
            array[num] ^= (char)(41 ^ key);
        }
        return new string(array);
    }
}
