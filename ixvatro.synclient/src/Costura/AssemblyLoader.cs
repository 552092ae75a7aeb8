using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;

namespace Costura
{
    /// <summary>
    /// Resolves assemblies embedded in this executable as resources, most of them
    /// deflate-compressed, when normal probing fails.
    /// </summary>
    internal static class AssemblyLoader
    {
        /// <summary>
        /// Names that could not be resolved are cached, so repeat requests return null without
        /// searching again.
        /// </summary>
        private static object nullCacheLock;

        private static Dictionary<string, bool> nullCache;

        private static Dictionary<string, string> assemblyNames;

        private static Dictionary<string, string> symbolNames;

        private static int isAttached;

        /// <summary>
        /// Keys are lower-case simple names, prefixed with the culture name for satellite
        /// assemblies. symbolNames lists only the assemblies that ship a pdb.
        /// </summary>
        static AssemblyLoader()
        {
            AssemblyLoader.nullCacheLock = new object();
            AssemblyLoader.nullCache = new Dictionary<string, bool>();
            AssemblyLoader.assemblyNames = new Dictionary<string, string>();
            AssemblyLoader.symbolNames = new Dictionary<string, string>();
            AssemblyLoader.assemblyNames.Add("cachemanager.core", "costura.cachemanager.core.dll.compressed");
            AssemblyLoader.assemblyNames.Add("cachemanager.systemruntimecaching", "costura.cachemanager.systemruntimecaching.dll.compressed");
            AssemblyLoader.assemblyNames.Add("costura", "costura.costura.dll.compressed");
            AssemblyLoader.assemblyNames.Add("fluentassertions", "costura.fluentassertions.dll.compressed");
            AssemblyLoader.symbolNames.Add("fluentassertions", "costura.fluentassertions.pdb.compressed");
            AssemblyLoader.assemblyNames.Add("litedb", "costura.litedb.dll.compressed");
            AssemblyLoader.assemblyNames.Add("newtonsoft.json", "costura.newtonsoft.json.dll.compressed");
            AssemblyLoader.assemblyNames.Add("nlog", "costura.nlog.dll.compressed");
            AssemblyLoader.assemblyNames.Add("nodatime", "costura.nodatime.dll.compressed");
            AssemblyLoader.symbolNames.Add("nodatime", "costura.nodatime.pdb.compressed");
            AssemblyLoader.assemblyNames.Add("ixvatro.client.domain", "costura.ixvatro.client.domain.dll.compressed");
            AssemblyLoader.symbolNames.Add("ixvatro.client.domain", "costura.ixvatro.client.domain.pdb.compressed");
            AssemblyLoader.assemblyNames.Add("ixvatro.component", "costura.ixvatro.component.dll.compressed");
            AssemblyLoader.symbolNames.Add("ixvatro.component", "costura.ixvatro.component.pdb.compressed");
            AssemblyLoader.assemblyNames.Add("restsharp", "costura.restsharp.dll.compressed");
            AssemblyLoader.assemblyNames.Add("system.extended", "costura.system.extended.dll.compressed");
            AssemblyLoader.assemblyNames.Add("system.runtime.compilerservices.unsafe", "costura.system.runtime.compilerservices.unsafe.dll.compressed");
            AssemblyLoader.assemblyNames.Add("telerik.wincontrols", "costura.telerik.wincontrols.dll.compressed");
            AssemblyLoader.assemblyNames.Add("telerik.wincontrols.gridview", "costura.telerik.wincontrols.gridview.dll.compressed");
            AssemblyLoader.assemblyNames.Add("telerik.wincontrols.pdfviewer", "costura.telerik.wincontrols.pdfviewer.dll.compressed");
            AssemblyLoader.assemblyNames.Add("telerik.wincontrols.richtexteditor", "costura.telerik.wincontrols.richtexteditor.dll.compressed");
            AssemblyLoader.assemblyNames.Add("telerik.wincontrols.themes.visualstudio2012light", "costura.telerik.wincontrols.themes.visualstudio2012light.dll.compressed");
            AssemblyLoader.assemblyNames.Add("telerik.wincontrols.ui", "costura.telerik.wincontrols.ui.dll.compressed");
            AssemblyLoader.assemblyNames.Add("telerik.windows.documents.core", "costura.telerik.windows.documents.core.dll.compressed");
            AssemblyLoader.assemblyNames.Add("telerik.windows.documents.fixed", "costura.telerik.windows.documents.fixed.dll.compressed");
            AssemblyLoader.assemblyNames.Add("telerik.windows.zip", "costura.telerik.windows.zip.dll.compressed");
            AssemblyLoader.assemblyNames.Add("telerikcommon", "costura.telerikcommon.dll.compressed");
        }

        public static void Attach()
        {
            // The exchange lets only the first caller subscribe, even if calls race, so the
            // handler is never added twice.
            if (Interlocked.Exchange(ref AssemblyLoader.isAttached, 1) == 1)
            {
                return;
            }
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyLoader.ResolveAssembly);
        }

        private static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                // A null culture maps to "", so it compares equal to the neutral culture's name.
                return "";
            }
            return culture.Name;
        }

        private static Assembly ReadExistingAssembly(AssemblyName name)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < assemblies.Length; i++)
            {
                Assembly assembly = assemblies[i];
                AssemblyName assemblyName = assembly.GetName();
                // Only name and culture are compared. Any loaded version satisfies the request.
                if (string.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase) && string.Equals(AssemblyLoader.CultureToString(assemblyName.CultureInfo), AssemblyLoader.CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }
            return null;
        }

        private static void CopyTo(Stream source, Stream destination)
        {
            // 81920 bytes matches the default buffer of Stream.CopyTo.
            byte[] array = new byte[81920];
            int count;
            while ((count = source.Read(array, 0, array.Length)) != 0)
            {
                destination.Write(array, 0, count);
            }
        }

        private static Stream LoadStream(string fullName)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            // Compressed resources are inflated into a rewound MemoryStream, because ReadStream
            // needs a Length, which DeflateStream cannot report.
            if (fullName.EndsWith(".compressed"))
            {
                Stream result;
                using (Stream stream = executingAssembly.GetManifestResourceStream(fullName))
                {
                    using (DeflateStream deflateStream = new DeflateStream(stream, CompressionMode.Decompress))
                    {
                        MemoryStream memoryStream = new MemoryStream();
                        AssemblyLoader.CopyTo(deflateStream, memoryStream);
                        memoryStream.Position = 0L;
                        result = memoryStream;
                    }
                }
                return result;
            }
            return executingAssembly.GetManifestResourceStream(fullName);
        }

        private static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string fullName;
            if (!resourceNames.TryGetValue(name, out fullName))
            {
                return null;
            }
            return AssemblyLoader.LoadStream(fullName);
        }

        private static byte[] ReadStream(Stream stream)
        {
            byte[] array = new byte[stream.Length];
            // Relies on one Read filling the whole array, which holds for a MemoryStream.
            stream.Read(array, 0, array.Length);
            return array;
        }

        private static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            // For example, "NLog" becomes "nlog", and with culture "de" it becomes "de.nlog".
            string text = requestedAssemblyName.Name.ToLowerInvariant();
            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                text = requestedAssemblyName.CultureInfo.Name + "." + text;
            }
            byte[] array;
            using (Stream stream = AssemblyLoader.LoadStream(assemblyNames, text))
            {
                if (stream == null)
                {
                    return null;
                }
                array = AssemblyLoader.ReadStream(stream);
            }
            using (Stream stream2 = AssemblyLoader.LoadStream(symbolNames, text))
            {
                if (stream2 != null)
                {
                    byte[] rawSymbolStore = AssemblyLoader.ReadStream(stream2);
                    // When a pdb is embedded it is loaded along with the assembly, so stack traces
                    // can carry symbol information.
                    return Assembly.Load(array, rawSymbolStore);
                }
            }
            return Assembly.Load(array);
        }

        /// <summary>
        /// Order: negative cache, then assemblies already loaded, then embedded resources, then the
        /// miss is recorded.
        /// </summary>
        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            object obj = AssemblyLoader.nullCacheLock;
            bool flag = false;
            Assembly result;
            try
            {
                Monitor.Enter(obj, ref flag);
                if (AssemblyLoader.nullCache.ContainsKey(e.Name))
                {
                    result = null;
                    return result;
                }
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(obj);
                }
            }
            AssemblyName assemblyName = new AssemblyName(e.Name);
            Assembly assembly = AssemblyLoader.ReadExistingAssembly(assemblyName);
            if (assembly != null)
            {
                result = assembly;
            }
            else
            {
                assembly = AssemblyLoader.ReadFromEmbeddedResources(AssemblyLoader.assemblyNames, AssemblyLoader.symbolNames, assemblyName);
                if (assembly == null)
                {
                    obj = AssemblyLoader.nullCacheLock;
                    flag = false;
                    try
                    {
                        Monitor.Enter(obj, ref flag);
                        AssemblyLoader.nullCache[e.Name] = true;
                    }
                    finally
                    {
                        if (flag)
                        {
                            Monitor.Exit(obj);
                        }
                    }
                    // Retargetable names fall back to a normal load by name after the miss is
                    // cached.
                    if ((assemblyName.Flags & AssemblyNameFlags.Retargetable) != AssemblyNameFlags.None)
                    {
                        assembly = Assembly.Load(assemblyName);
                    }
                }
                result = assembly;
            }
            return result;
        }
    }
}
