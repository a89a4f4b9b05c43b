/*
 * Fills a product's licenses node from its activator type: one LicenseScopeNode per license,
 * flagged when it equals the active license, or a lone NoLicenseScopeNode holding the exception if
 * any lookup throws. OnExpand loads only once; OnRefresh reloads each time.
 */
namespace LicenseManager
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using Models;

	/// <summary>
	/// Represents the licenses scope node of a product.
	/// </summary>
	public class LicencesScopeNode : TreeNode, IScopeNode
	{
		public LicencesScopeNode(Type activatorType)
		{
			this.activatorType = activatorType;

			this.Name = "Licenses";
			this.Text = "Licenses";

			this.LicencesFormView = new LicencesFormView(this);
		}

		private readonly Type activatorType;

		private bool isLoaded;

		// IScopeNode utilities -----------------------------------------------

		public LicencesFormView LicencesFormView { get; set; }

		private void Load()
		{
			var nodes = new List<TreeNode>();

			try
			{
				object activeLicense = this.activatorType.GetActiveLicense();

				foreach (object license in this.activatorType.GetLicenses())
				{
					nodes.Add(new LicenseScopeNode(this.activatorType, license, Equals(license, activeLicense)));
				}
			}
			catch (Exception ex)
			{
				// Discards nodes built before the throw, so the error node never sits beside a
				// partial list.
				nodes.Clear();
				nodes.Add(new NoLicenseScopeNode(ex));
			}

			this.Nodes.Clear();
			this.Nodes.AddRange(nodes.ToArray());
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
