/*
 * Resolves assemblies the runtime cannot find by serving them from compressed resources embedded
 * in the executing assembly. The static constructor fills two lookup tables keyed by lowercase
 * simple name: one for assembly images and one for optional debug symbols. Attach hooks
 * ResolveAssembly into the current domain's AssemblyResolve event once. Each resolve first checks
 * a cache of names already known to be missing, then assemblies already loaded, then the embedded
 * tables. Names that no table supplies are added to the cache under a lock, so later requests for
 * them return null at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;

namespace Costura
{
    internal static class AssemblyLoader
    {
        /// <summary>
        /// Guards nullCache, since AssemblyResolve can be raised on several threads at once.
        /// </summary>
        private static object nullCacheLock;

        /// <summary>
        /// Full requested names, as given in ResolveEventArgs.Name, that no embedded resource
        /// matched; only the keys are ever read.
        /// </summary>
        private static Dictionary<string, bool> nullCache;

        /// <summary>
        /// Maps a lowercase simple name to the resource name of its compressed image; for
        /// satellites the lookup key gets a culture prefix in ReadFromEmbeddedResources.
        /// </summary>
        private static Dictionary<string, string> assemblyNames;

        /// <summary>
        /// Same keys as assemblyNames, but only for entries that also embed a symbol file; a
        /// missing key just means the image loads without symbols.
        /// </summary>
        private static Dictionary<string, string> symbolNames;

        /// <summary>
        /// Set to 1 by the first Attach; it is an int so Interlocked.Exchange can swap it
        /// atomically.
        /// </summary>
        private static int isAttached;

        static AssemblyLoader()
        {
            nullCacheLock = new object();
            nullCache = new Dictionary<string, bool>();
            assemblyNames = new Dictionary<string, string>();
            symbolNames = new Dictionary<string, string>();
            assemblyNames.Add("cachemanager.core", "costura.cachemanager.core.dll.compressed");
            assemblyNames.Add("cachemanager.systemruntimecaching", "costura.cachemanager.systemruntimecaching.dll.compressed");
            assemblyNames.Add("costura", "costura.costura.dll.compressed");
            assemblyNames.Add("fluentassertions", "costura.fluentassertions.dll.compressed");
            symbolNames.Add("fluentassertions", "costura.fluentassertions.pdb.compressed");
            assemblyNames.Add("litedb", "costura.litedb.dll.compressed");
            assemblyNames.Add("newtonsoft.json", "costura.newtonsoft.json.dll.compressed");
            assemblyNames.Add("nlog", "costura.nlog.dll.compressed");
            assemblyNames.Add("nodatime", "costura.nodatime.dll.compressed");
            symbolNames.Add("nodatime", "costura.nodatime.pdb.compressed");
            assemblyNames.Add("ixvatro.client.domain", "costura.ixvatro.client.domain.dll.compressed");
            symbolNames.Add("ixvatro.client.domain", "costura.ixvatro.client.domain.pdb.compressed");
            assemblyNames.Add("ixvatro.component", "costura.ixvatro.component.dll.compressed");
            symbolNames.Add("ixvatro.component", "costura.ixvatro.component.pdb.compressed");
            assemblyNames.Add("restsharp", "costura.restsharp.dll.compressed");
            assemblyNames.Add("system.extended", "costura.system.extended.dll.compressed");
            assemblyNames.Add("system.runtime.compilerservices.unsafe", "costura.system.runtime.compilerservices.unsafe.dll.compressed");
            assemblyNames.Add("telerik.wincontrols", "costura.telerik.wincontrols.dll.compressed");
            assemblyNames.Add("telerik.wincontrols.gridview", "costura.telerik.wincontrols.gridview.dll.compressed");
            assemblyNames.Add("telerik.wincontrols.pdfviewer", "costura.telerik.wincontrols.pdfviewer.dll.compressed");
            assemblyNames.Add("telerik.wincontrols.richtexteditor", "costura.telerik.wincontrols.richtexteditor.dll.compressed");
            assemblyNames.Add("telerik.wincontrols.themes.visualstudio2012light", "costura.telerik.wincontrols.themes.visualstudio2012light.dll.compressed");
            assemblyNames.Add("telerik.wincontrols.ui", "costura.telerik.wincontrols.ui.dll.compressed");
            assemblyNames.Add("telerik.windows.documents.core", "costura.telerik.windows.documents.core.dll.compressed");
            assemblyNames.Add("telerik.windows.documents.fixed", "costura.telerik.windows.documents.fixed.dll.compressed");
            assemblyNames.Add("telerik.windows.zip", "costura.telerik.windows.zip.dll.compressed");
            assemblyNames.Add("telerikcommon", "costura.telerikcommon.dll.compressed");
        }

        public static void Attach()
        {
            // Exchange returns the old value, so only the first caller sees 0 and subscribes;
            // later or concurrent calls return without adding a second handler.
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }

        /// <summary>
        /// Treats a null culture like the empty name of the neutral culture, so the two compare
        /// equal in ReadExistingAssembly.
        /// </summary>
        private static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }
            return culture.Name;
        }

        private static Assembly ReadExistingAssembly(AssemblyName name)
        {
            // Matches on simple name and culture only, ignoring version and public key token, so
            // an already loaded assembly of any version satisfies the request.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                AssemblyName assemblyName = assembly.GetName();
                if (string.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase) && string.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }
            return null;
        }

        private static void CopyTo(Stream source, Stream destination)
        {
            // Copies in 81920-byte chunks; the loop ends when Read returns 0 at end of stream.
            byte[] buffer = new byte[81920];
            int count;
            while ((count = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, count);
            }
        }

        private static Stream LoadStream(string fullName)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            // Only names ending in .compressed are inflated; every name in the two tables does, so
            // the plain branch below is reached only for other names.
            if (fullName.EndsWith(".compressed"))
            {
                using (Stream stream = executingAssembly.GetManifestResourceStream(fullName))
                {
                    using (DeflateStream deflateStream = new DeflateStream(stream, CompressionMode.Decompress))
                    {
                        // The whole image is inflated into memory and rewound to 0, because the
                        // resource and deflate streams are disposed when these blocks exit while
                        // the returned copy stays readable.
                        MemoryStream memoryStream = new MemoryStream();
                        CopyTo(deflateStream, memoryStream);
                        memoryStream.Position = 0L;
                        return memoryStream;
                    }
                }
            }
            return executingAssembly.GetManifestResourceStream(fullName);
        }

        private static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string fullName;
            // A name absent from the table yields null, which callers take as not embedded.
            if (!resourceNames.TryGetValue(name, out fullName))
            {
                return null;
            }
            return LoadStream(fullName);
        }

        private static byte[] ReadStream(Stream stream)
        {
            // Sizes the buffer from Length, which the in-memory stream returned for compressed
            // entries supports.
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, data.Length);
            return data;
        }

        private static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            // Example: a neutral request for Newtonsoft.Json looks up the key newtonsoft.json; a
            // request with culture fr-FR for the same name looks up fr-FR.newtonsoft.json, with
            // the culture part not lowercased.
            string name = requestedAssemblyName.Name.ToLowerInvariant();
            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                name = requestedAssemblyName.CultureInfo.Name + "." + name;
            }
            byte[] rawAssembly;
            using (Stream stream = LoadStream(assemblyNames, name))
            {
                if (stream == null)
                {
                    return null;
                }
                rawAssembly = ReadStream(stream);
            }
            // Symbols are optional: when the symbol table lacks the name, LoadStream returns null
            // and the image is loaded alone below.
            using (Stream symbolStream = LoadStream(symbolNames, name))
            {
                if (symbolStream != null)
                {
                    byte[] rawSymbolStore = ReadStream(symbolStream);
                    return Assembly.Load(rawAssembly, rawSymbolStore);
                }
            }
            return Assembly.Load(rawAssembly);
        }

        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            lock (nullCacheLock)
            {
                // Keyed by the full display name, so a request for another version of the same
                // simple name is not stopped here.
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }
            // Loaded assemblies are checked before embedded copies, so a match already in the
            // domain is returned instead of loading the embedded image again.
            AssemblyName assemblyName = new AssemblyName(e.Name);
            Assembly assembly = ReadExistingAssembly(assemblyName);
            if (assembly != null)
            {
                return assembly;
            }
            assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, assemblyName);
            if (assembly == null)
            {
                lock (nullCacheLock)
                {
                    // Recording the miss makes every later request for this exact name return null
                    // at the top, without searching again.
                    nullCache[e.Name] = true;
                }
                // Only retargetable references get a second try through the normal loader; other
                // misses return null and the runtime handles the failure.
                if ((assemblyName.Flags & AssemblyNameFlags.Retargetable) != AssemblyNameFlags.None)
                {
                    assembly = Assembly.Load(assemblyName);
                }
            }
            return assembly;
        }
    }
}
