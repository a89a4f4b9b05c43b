/*
 * Builds the tree node that lists installed products. Expanding or refreshing it scans the global
 * assembly cache on a background task and keeps only assemblies whose simple name has a fixed
 * prefix and which embed both a runtime.lic and a product.info manifest resource. It adds a
 * ProductScopeNode for each one it keeps. The static helpers turn each unmanaged IAssemblyName
 * from the enumerator into a managed AssemblyName by reading its name, version, culture and public
 * key token. IsLoaded decides whether expansion reloads, OnRefresh always reloads, and each reload
 * clears the existing children first.
 */
namespace LicenseManager
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Gac;
    using Models;

    //**************************************************************************

    /// <summary>
    /// Represents the installed products scope node.
    /// </summary>
    public class InstalledProductsScopeNode : TreeNode, IScopeNode
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="InstalledProductsScopeNode"/> class.
        /// </summary>
        public InstalledProductsScopeNode()
        {
            Name = Properties.Resources
                .InstalledProductsScopeNode_DisplayName;
            
            this.Text = Properties.Resources
                .InstalledProductsScopeNode_DisplayName;

            // The form view is created once per node and is handed this node in its constructor.
            InstalledProductsFormView = new InstalledProductsFormView(this);
        }

        //**********************************************************************
        // State
        //**********************************************************************

        private bool isLoaded;
        /// <summary>
        /// OnExpand sets this to true as soon as the first load starts, not when it finishes;
        /// OnRefresh neither reads nor changes it.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                return this.isLoaded;
            }
            set
            {
                this.isLoaded = value;
            }
        }

        private InstalledProductsFormView installedProductsFormView;
        public InstalledProductsFormView InstalledProductsFormView {
            get
            {
                return this.installedProductsFormView;
            }
            set
            {
                this.installedProductsFormView = value;
            }
        }

        //**********************************************************************
        // Methods
        //**********************************************************************

        private static AssemblyName ConstructAssemblyName(IAssemblyName assemblyName)
        {
            // Each getter below reads one identity part from the unmanaged name; an exception from
            // any of them faults the RefreshWork task, and RefreshStart's await rethrows it.
            AssemblyName result = new AssemblyName();

            result.Name = GetAssemblyName(assemblyName);
            result.Version = GetAssemblyVersion(assemblyName);
            result.CultureInfo = GetAssemblyCulture(assemblyName);
            result.SetPublicKeyToken(GetAssemblyPublicKeyToken(assemblyName));
            
            return result;
        }
        
        private static string GetAssemblyName(IAssemblyName assemblyName)
        {
            // GetName takes the buffer capacity through size, and the StringBuilder is created
            // with the same capacity so the two agree.
            int size = 255;

            var builder = new System.Text.StringBuilder(size);
            assemblyName.GetName(ref size, builder);

            return builder.ToString();
        }

        private static Version GetAssemblyVersion(IAssemblyName assemblyName)
        {
            uint hi;
            uint lo;

            assemblyName.GetVersion(out hi, out lo);

            // GetVersion packs major and minor into hi and build and revision into lo, 16 bits
            // each: for hi = 0x00040002 and lo = 0x00030001 the result is 4.2.3.1.
            return new Version(
                (int) (hi >> 16),
                (int) hi & 0xFFFF,
                (int) (lo >> 16),
                (int) lo & 0xFFFF);
        }

        private static byte[] GetAssemblyPublicKeyToken(IAssemblyName assemblyName)
        {
            // A public key token is 8 bytes, so the unmanaged buffer and the result array are both
            // that size.
            const int size = 0x08;

            byte[] result = new byte[size];
            int length = size;
            
            var pointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(length);
            // GetProperty writes up to length bytes at pointer and updates length; the loop below
            // copies all 8 bytes whatever length it reports.
            assemblyName.GetProperty(1 /* ASM_NAME_PUBLIC_KEY_TOKEN */, pointer, ref length);

            for (int i = 0; i < size; i++)
            {
                result[i] = System.Runtime.InteropServices.Marshal
                    .ReadByte(pointer, i);
            }

            // The buffer is freed only after the copy, because ReadByte reads from it.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pointer);

            return result;
        }

        /// <summary>
        /// Unlike the token, the key has no fixed size, so a 512-byte buffer is offered and only
        /// the length GetProperty reports back is copied.
        /// </summary>
        private static byte[] GetAssemblyPublicKey(IAssemblyName assemblyName)
        {
            const int size = 512;

            var pointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            
            int length = size;

            assemblyName.GetProperty(0 /* ASM_NAME_PUBLIC_KEY */, pointer, ref length);

            var result = new byte[length];

            for (int i = 0; i < length; i++)
            {
                result[i] = System.Runtime.InteropServices.Marshal
                    .ReadByte(pointer, i);
            }

            System.Runtime.InteropServices.Marshal.FreeHGlobal(pointer);

            return result;
        }

        private static System.Globalization.CultureInfo GetAssemblyCulture(IAssemblyName assemblyName)
        {
            const int size = 0xFF;

            var pointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);

            int length = size;

            assemblyName.GetProperty(8 /* ASM_NAME_CULTURE */, pointer, ref length);

            // The culture comes back as a null-terminated string, which PtrToStringAuto reads up
            // to its terminator before the buffer is freed.
            var data = System.Runtime.InteropServices.Marshal.PtrToStringAuto(pointer);

            System.Runtime.InteropServices.Marshal.FreeHGlobal(pointer);

            return new System.Globalization.CultureInfo(data);
        }

		/// <summary>
		/// Runs on the UI thread. Children are cleared first so a refresh replaces them rather than
		/// appending. The await runs the scan on a background task and resumes on the captured
		/// WinForms context, so nodes are added on the UI thread. Because this is async void,
		/// callers regain control at the await, before any node exists.
		/// </summary>
		private async void RefreshStart()
		{
            this.Nodes.Clear();

            var list = await RefreshWork();

            foreach (var node in list)
			{
                // Each product node's IScopeNode.OnExpand runs right after the node is attached,
                // without waiting for the user to open it.
                this.Nodes.Add(node);
                (node as IScopeNode).OnExpand();
			}
		}

        private Task<List<TreeNode>> RefreshWork()
        {
            // StartNew runs the whole scan on a thread-pool thread, and the list it builds reaches
            // the UI thread only through the task result.
            var task = Task.Factory.StartNew(() =>
            {
                var result = new List<TreeNode>();

                IAssemblyEnum assemblyEnum;
                // No name filter is passed, so the selection is left to the prefix and resource
                // checks below.
                GacApi.CreateAssemblyEnum(out assemblyEnum, IntPtr.Zero, null, CreateAssemblyName.None, IntPtr.Zero);

                int hr;

                while (true)
                {
                    IAssemblyName name;
                    hr = assemblyEnum.GetNextAssembly(System.IntPtr.Zero, out name, 0);
                    // GetNextAssembly returns 0 while it yields an assembly; any other HRESULT,
                    // including the end-of-list one, stops the scan.
                    if (hr != 0) break;

                    var assemblyName = ConstructAssemblyName(name);
                    // Only assemblies whose simple name begins with this prefix are inspected; the
                    // others are never loaded.
                    if (assemblyName.Name.StartsWith("Prirador"))
                    {
                        bool valid = IsLicensedProduct(assemblyName);
                        if (valid)
                        {
                            // The assembly is loaded into the current AppDomain so that
                            // ProductScopeNode can read it.
                            Assembly assembly = System.Reflection.Assembly.Load(assemblyName);
                            if (assembly == null) break;

                            ProductScopeNode node = new ProductScopeNode(assembly);
                            if (node == null) break;

                            result.Add(node);
                        }
                    }
                }

                return result;
            });

            return task;
        }

        /// <summary>
        /// Loads the assembly and scans its manifest resource names, comparing the endings
        /// case-insensitively. The result is true only if some name ends with runtime.lic and some
        /// name ends with product.info. For example, Foo.runtime.LIC plus Foo.product.info gives
        /// true, while Foo.runtime.lic alone gives false.
        /// </summary>
        static bool IsLicensedProduct(AssemblyName assemblyName)
        {
            Assembly assembly = System.Reflection.Assembly.Load(assemblyName);
            string[] resourceNames = assembly.GetManifestResourceNames();

            bool foundLicense = false;
            bool foundProduct = false;
            foreach (var resourceName in resourceNames)
            {
                if (resourceName.EndsWith("runtime.lic", StringComparison.OrdinalIgnoreCase))
                    foundLicense = true;
                if (resourceName.EndsWith("product.info", StringComparison.OrdinalIgnoreCase))
                    foundProduct = true;
            }

            if (foundLicense) return foundProduct;

            return false;
        }

        /// <summary>
        /// IsLoaded is set once RefreshStart returns at its first await, so a second expansion
        /// during a slow scan does not start another scan.
        /// </summary>
        public void OnExpand()
        {
            if (!this.IsLoaded)
            {
                this.RefreshStart();

                this.IsLoaded = true;
            }
        }

        /// <summary>
        /// Reloads regardless of IsLoaded and leaves the flag unchanged.
        /// </summary>
        public void OnRefresh()
        {
            this.RefreshStart();
        }
    }
}
