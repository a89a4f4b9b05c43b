/*
 * Builds a product's tree node from key=value lines in each manifest resource whose name ends with
 * product.info, case ignored, taking its caption from Name and its activator type from Activator.
 * Expanding it loads one LicencesScopeNode child; refreshing rebuilds that child.
 */
namespace LicenseManager
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using Models;

	/// <summary>
	/// Represents an installed product scope node.
	/// </summary>
	public class ProductScopeNode : TreeNode, IScopeNode
	{
		public ProductScopeNode(Assembly assembly)
		{
			this.ProductInfo = new Hashtable();

			foreach (var resourceName in assembly.GetManifestResourceNames())
			{
				if (!resourceName.EndsWith("product.info", StringComparison.OrdinalIgnoreCase))
					continue;

				using (var reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
				{
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						int index = line.IndexOf('=');
						// Lines with no '=' or starting with one are skipped, and later keys
						// overwrite earlier ones; "Name = Foo" stores "Foo" under "Name".
						if (index > 0)
							this.ProductInfo[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
					}
				}
			}

			this.Name = (string) this.ProductInfo["Name"];
			this.Text = (string) this.ProductInfo["Name"];

			this.activatorType = assembly.GetType((string) this.ProductInfo["Activator"]);

			this.ProductFormView = new ProductFormView(this);
		}

		private readonly Type activatorType;

		private bool isLoaded;

		// IScopeNode utilities -----------------------------------------------

		public Hashtable ProductInfo { get; private set; }

		public ProductFormView ProductFormView { get; set; }

		private void Load()
		{
			this.Nodes.Clear();

			var node = new LicencesScopeNode(this.activatorType);
			this.Nodes.Add(node);
			// Expanding the new child at once loads its licenses, so they show without a second
			// expand.
			node.OnExpand();
		}

		public void OnExpand()
		{
			if (!this.isLoaded)
			{
				this.Load();

				this.isLoaded = true;
			}
		}

		public void OnRefresh()
		{
			this.Load();
		}
	}
}
