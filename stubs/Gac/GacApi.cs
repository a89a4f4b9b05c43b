// Stand-in for the Global Assembly Cache API of the .NET Framework's fusion.dll,
// which Mono lacks. It holds only the members LicenseManager calls, and enumerates
// the assemblies in Mono's own GAC and in the GAC of each folder in MONO_GAC_PREFIX
// (layout gac/NAME/VERSION_CULTURE_TOKEN/NAME.dll).
namespace LicenseManager.Gac
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    public enum CreateAssemblyName
    {
        None = 0
    }

    public interface IAssemblyName
    {
        int GetProperty(int propertyId, IntPtr property, ref int propertySize);

        int GetName(ref int bufferSize, StringBuilder name);

        int GetVersion(out uint versionHigh, out uint versionLow);
    }

    public interface IAssemblyEnum
    {
        int GetNextAssembly(IntPtr reserved, out IAssemblyName name, int flags);
    }

    public static class GacApi
    {
        /// <summary>
        /// Unlike fusion.dll, which narrows the enumeration to the given name, this stub ignores
        /// the name and flags, lists every assembly found and always returns 0.
        /// </summary>
        public static int CreateAssemblyEnum(out IAssemblyEnum assemblyEnum, IntPtr reserved, IAssemblyName name, CreateAssemblyName flags, IntPtr reserved2)
        {
            // mscorlib lies in lib/mono/4.5, the GAC in lib/mono/gac
            var roots = new List<string> { Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(object).Assembly.Location)), "gac") };
            var prefixes = Environment.GetEnvironmentVariable("MONO_GAC_PREFIX");
            if (!string.IsNullOrEmpty(prefixes))
            {
                foreach (var prefix in prefixes.Split(Path.PathSeparator))
                    roots.Add(Path.Combine(prefix, "lib", "mono", "gac"));
            }

            var names = new List<IAssemblyName>();
            foreach (var root in roots)
            {
                if (!Directory.Exists(root)) continue;

                foreach (var nameFolder in Directory.GetDirectories(root))
                {
                    foreach (var versionFolder in Directory.GetDirectories(nameFolder))
                    {
                        string[] parts = Path.GetFileName(versionFolder).Split('_');
                        Version version;
                        if (parts.Length == 3 && Version.TryParse(parts[0], out version) && parts[2].Length == 16)
                            names.Add(new GacAssemblyName(Path.GetFileName(nameFolder), version, parts[1], parts[2]));
                    }
                }
            }

            assemblyEnum = new GacAssemblyEnum(names);
            return 0;
        }
    }

    internal class GacAssemblyEnum : IAssemblyEnum
    {
        private readonly List<IAssemblyName> names;
        private int index;

        public GacAssemblyEnum(List<IAssemblyName> names)
        {
            this.names = names;
        }

        public int GetNextAssembly(IntPtr reserved, out IAssemblyName name, int flags)
        {
            name = this.index < this.names.Count ? this.names[this.index++] : null;
            return name != null ? 0 : 1;
        }
    }

    internal class GacAssemblyName : IAssemblyName
    {
        private readonly string name;
        private readonly Version version;
        private readonly string culture;
        private readonly string publicKeyToken;

        public GacAssemblyName(string name, Version version, string culture, string publicKeyToken)
        {
            this.name = name;
            this.version = version;
            this.culture = culture;
            this.publicKeyToken = publicKeyToken;
        }

        /// <summary>
        /// Only the public key token and culture are served here; any other id gives 1 with size 0,
        /// whereas fusion answers further properties.
        /// </summary>
        public int GetProperty(int propertyId, IntPtr property, ref int propertySize)
        {
            byte[] data;
            if (propertyId == 1) // ASM_NAME_PUBLIC_KEY_TOKEN
            {
                data = new byte[8];
                for (int i = 0; i < data.Length; i++)
                    data[i] = Convert.ToByte(this.publicKeyToken.Substring(2 * i, 2), 16);
            }
            else if (propertyId == 8) // ASM_NAME_CULTURE, a string as Marshal.PtrToStringAuto reads it
            {
                var encoding = Marshal.SystemDefaultCharSize == 2 ? Encoding.Unicode : Encoding.UTF8;
                data = encoding.GetBytes(this.culture + "\0");
            }
            else
            {
                propertySize = 0;
                return 1;
            }

            if (data.Length > propertySize)
            {
                propertySize = data.Length;
                return 1;
            }

            Marshal.Copy(data, 0, property, data.Length);
            propertySize = data.Length;
            return 0;
        }

        /// <summary>
        /// Appends the name whatever bufferSize holds and always returns 0, whereas fusion fails
        /// when the buffer is too small.
        /// </summary>
        public int GetName(ref int bufferSize, StringBuilder name)
        {
            name.Append(this.name);
            bufferSize = this.name.Length + 1;
            return 0;
        }

        public int GetVersion(out uint versionHigh, out uint versionLow)
        {
            versionHigh = (uint) (this.version.Major << 16 | this.version.Minor);
            versionLow = (uint) (this.version.Build << 16 | this.version.Revision);
            return 0;
        }
    }
}
