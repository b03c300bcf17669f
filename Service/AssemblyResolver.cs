/*
 * Supplies assemblies to the runtime from the executing assembly's embedded resources when normal
 * binding fails. Register hooks ResolveAssembly onto the current AppDomain's AssemblyResolve
 * event. Each request first checks a cache of names that failed before, then scans assemblies
 * already loaded in the domain, then looks the name up in the resource maps that the static
 * constructor fills. A mapped resource may be deflate-compressed, and a second map can supply
 * symbol data that is loaded together with the image. Names that can't be found are recorded, and
 * a lock guards that shared record because the event can fire on several threads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;

internal static class AssemblyResolver
{
    /// <summary>
    /// Lock object for _resolveFailureFlags; the two name maps are written only in the static
    /// constructor and are only read afterwards.
    /// </summary>
    private static readonly object _loadSyncRoot;

    /// <summary>
    /// Full display names that failed to resolve; only the presence of a key is checked, and the
    /// stored value is always true.
    /// </summary>
    private static readonly Dictionary<string, bool> _resolveFailureFlags;

    /// <summary>
    /// Maps a lowercase assembly name, with a culture prefix when the culture is set, to the
    /// manifest resource that holds the assembly image.
    /// </summary>
    private static readonly Dictionary<string, string> _resAsmNames;

    /// <summary>
    /// Uses the same keys as _resAsmNames and maps them to resources holding symbol data; the
    /// static constructor adds only one entry.
    /// </summary>
    private static readonly Dictionary<string, string> _resAesAsmNames;

    /// <summary>
    /// Stays 0 until Register runs; it is flipped to 1 atomically so the handler is attached once.
    /// </summary>
    private static int initialized = 0;

    /// <summary>
    /// Handler for AssemblyResolve. Returning null lets the runtime report the load failure as
    /// usual.
    /// </summary>
    public static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
    {
        lock (_loadSyncRoot)
        {
            // A name that failed earlier skips both the domain scan and the resource lookup.
            if (_resolveFailureFlags.ContainsKey(args.Name))
            {
                return null;
            }
        }

        AssemblyName asmName = new AssemblyName(args.Name);
        // The match uses only the simple name and the culture, ignoring version and public key
        // token, so any loaded version satisfies the request.
        Assembly assembly = ResolveLoadedAssembly(asmName);
        if (assembly != null)
        {
            return assembly;
        }

        assembly = ResolveAssemblyFromResources(_resAsmNames, _resAesAsmNames, asmName);
        if (assembly != null)
        {
            return assembly;
        }

        lock (_loadSyncRoot)
        {
            // Because the failure is recorded here, the retargetable fallback below runs only on
            // the first request for a name; later requests return null at the cache check.
            _resolveFailureFlags[args.Name] = true;
        }

        // This is an equality test, not a flag test, so it holds only when Retargetable is the
        // sole flag set.
        if (asmName.Flags == AssemblyNameFlags.Retargetable)
        {
            return Assembly.Load(asmName);
        }

        return assembly;
    }

    /// <summary>
    /// Maps a null culture to an empty string so that it compares equal to the invariant culture,
    /// whose name is empty.
    /// </summary>
    private static string GetCultureName(CultureInfo cultureInfo)
    {
        if (object.Equals(cultureInfo, default(CultureInfo)))
        {
            return "";
        }

        return cultureInfo.Name;
    }

    private static Assembly ResolveLoadedAssembly(AssemblyName requestedName)
    {
        // The result is a snapshot of the loaded assemblies, and the first match in array order
        // wins.
        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
        for (int i = 0; i < assemblies.Length; i++)
        {
            Assembly assembly = assemblies[i];
            AssemblyName assemblyName = assembly.GetName();
            if (!string.Equals(assemblyName.Name, requestedName.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                continue;
            }

            if (string.Equals(GetCultureName(assemblyName.CultureInfo), GetCultureName(requestedName.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
            {
                return assembly;
            }
        }

        return null;
    }

    private static void CopyData(Stream inputStream, Stream destinationStream)
    {
        // Chunk buffer; the loop ends when Read returns 0 at the end of the stream.
        byte[] array = new byte[81920];
        int num;
        while ((num = inputStream.Read(array, 0, array.Length)) != 0)
        {
            destinationStream.Write(array, 0, num);
        }
    }

    /// <summary>
    /// Resources whose names end in a particular suffix are inflated completely into memory, so the
    /// manifest stream and the DeflateStream can be disposed before returning. The caller owns the
    /// returned stream, which is null when no resource has that name.
    /// </summary>
    private static Stream GetStreamFromResource(string resourceName)
    {
        Assembly executingAssembly = Assembly.GetExecutingAssembly();
        if (resourceName.EndsWith(ResourceStrings.GetString(221)))
        {
            using (Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(resourceName))
            using (DeflateStream inputStream = new DeflateStream(manifestResourceStream, CompressionMode.Decompress))
            {
                MemoryStream memoryStream = new MemoryStream();
                CopyData(inputStream, memoryStream);
                memoryStream.Position = 0L;
                return memoryStream;
            }
        }

        return executingAssembly.GetManifestResourceStream(resourceName);
    }

    private static Stream ResolveResStream(Dictionary<string, string> resNames, string requestedName)
    {
        // Returns null for unmapped names, which is how ResolveAssemblyFromResources detects an
        // assembly that isn't embedded.
        if (resNames.TryGetValue(requestedName, out string value))
        {
            return GetStreamFromResource(value);
        }

        return null;
    }

    private static byte[] ReadByteData(Stream stream)
    {
        // The buffer is sized from stream.Length, so the stream must support Length; both
        // MemoryStream and manifest resource streams do.
        byte[] array = new byte[stream.Length];
        stream.Read(array, 0, array.Length);
        return array;
    }

    private static Assembly ResolveAssemblyFromResources(Dictionary<string, string> asmNames, Dictionary<string, string> aesAsmNames, AssemblyName asmName)
    {
        // Keys are lowercase, so a request for "Foo.Bar" looks up "foo.bar". A non-empty culture
        // name is combined with that name through a format string, and a neutral culture keeps the
        // plain name.
        string name = asmName.Name.ToLowerInvariant();
        if (asmName.CultureInfo != null)
        {
            name = ((!string.IsNullOrEmpty(asmName.CultureInfo.Name)) ? string.Format(ResourceStrings.GetString(209), asmName.CultureInfo.Name, name) : name);
        }

        Stream stream = ResolveResStream(asmNames, name);
        if (stream == null)
        {
            return null;
        }

        byte[] asmContents;
        try
        {
            asmContents = ReadByteData(stream);
        }
        finally
        {
            // The image stream is disposed even if reading it throws.
            stream?.Dispose();
        }

        // The symbol lookup uses the same key. When a symbol resource exists, the image and
        // symbols are loaded together; otherwise only the image is loaded.
        Stream stream2 = ResolveResStream(aesAsmNames, name);
        try
        {
            if (stream2 != null)
            {
                byte[] rawSymbolStore = ReadByteData(stream2);
                return Assembly.Load(asmContents, rawSymbolStore);
            }
        }
        finally
        {
            stream2?.Dispose();
        }

        return Assembly.Load(asmContents);
    }

    /// <summary>
    /// Fills both maps before any resolution can happen. Dictionary.Add throws on a duplicate key,
    /// so every key must be distinct.
    /// </summary>
    static AssemblyResolver()
    {
        _loadSyncRoot = new object();
        _resolveFailureFlags = new Dictionary<string, bool>();
        _resAsmNames = new Dictionary<string, string>();
        _resAesAsmNames = new Dictionary<string, string>();
        initialized = 0;
        _resAsmNames.Add(ResourceStrings.GetString(297), ResourceStrings.GetString(289));
        _resAesAsmNames.Add(ResourceStrings.GetString(297), ResourceStrings.GetString(262));
        _resAsmNames.Add(ResourceStrings.GetString(359), ResourceStrings.GetString(332));
        _resAsmNames.Add(ResourceStrings.GetString(418), ResourceStrings.GetString(395));
        _resAsmNames.Add(ResourceStrings.GetString(505), ResourceStrings.GetString(454));
        _resAsmNames.Add(ResourceStrings.GetString(15924), ResourceStrings.GetString(15901));
        _resAsmNames.Add(ResourceStrings.GetString(15987), ResourceStrings.GetString(15960));
        _resAsmNames.Add(ResourceStrings.GetString(16014), ResourceStrings.GetString(16126));
        _resAsmNames.Add(ResourceStrings.GetString(16183), ResourceStrings.GetString(16144));
        _resAsmNames.Add(ResourceStrings.GetString(16218), ResourceStrings.GetString(16260));
        _resAsmNames.Add(ResourceStrings.GetString(16351), ResourceStrings.GetString(15412));
        _resAsmNames.Add(ResourceStrings.GetString(15482), ResourceStrings.GetString(15530));
        _resAsmNames.Add(ResourceStrings.GetString(15587), ResourceStrings.GetString(15575));
        _resAsmNames.Add(ResourceStrings.GetString(15632), ResourceStrings.GetString(15688));
        _resAsmNames.Add(ResourceStrings.GetString(15753), ResourceStrings.GetString(15849));
        _resAsmNames.Add(ResourceStrings.GetString(15830), ResourceStrings.GetString(14905));
        _resAsmNames.Add(ResourceStrings.GetString(14953), ResourceStrings.GetString(14966));
        _resAsmNames.Add(ResourceStrings.GetString(15012), ResourceStrings.GetString(15011));
        _resAsmNames.Add(ResourceStrings.GetString(14983), ResourceStrings.GetString(15084));
        _resAsmNames.Add(ResourceStrings.GetString(15042), ResourceStrings.GetString(15163));
        _resAsmNames.Add(ResourceStrings.GetString(15225), ResourceStrings.GetString(15199));
        _resAsmNames.Add(ResourceStrings.GetString(15242), ResourceStrings.GetString(15332));
        _resAsmNames.Add(ResourceStrings.GetString(14383), ResourceStrings.GetString(14343));
        _resAsmNames.Add(ResourceStrings.GetString(14404), ResourceStrings.GetString(14501));
        _resAsmNames.Add(ResourceStrings.GetString(14483), ResourceStrings.GetString(14582));
        _resAsmNames.Add(ResourceStrings.GetString(14626), ResourceStrings.GetString(14596));
        _resAsmNames.Add(ResourceStrings.GetString(14711), ResourceStrings.GetString(14665));
        _resAsmNames.Add(ResourceStrings.GetString(14760), ResourceStrings.GetString(14732));
    }

    public static void Register()
    {
        // Exchange returns the previous value, so only the first caller subscribes; repeated calls
        // would otherwise attach the handler more than once.
        if (Interlocked.Exchange(ref initialized, 1) == 1)
        {
            return;
        }

        AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
    }
}
