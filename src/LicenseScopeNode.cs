/*
 * Wraps a license object as a tree node whose name and label come from the license's string form
 * and whose icon depends on whether it is active. The constructor rejects null arguments, stores
 * them, and then builds a form view pointing back at this node, so the view reaches the license
 * through it.
 */
namespace LicenseManager
{
    using System;
    using System.Windows.Forms;
    using Models;

	public class LicenseScopeNode : TreeNode, IScopeNode
	{
		internal LicenseScopeNode(Type activatorType, object license, bool isActiveLicense)
		{
		    if (activatorType == null)
		    {
		        throw new ArgumentNullException("activatorType");
		    }

		    if (license == null)
		    {
		        throw new ArgumentNullException("license");
		    }

			this.ActivatorType = activatorType;

			this.License = license;

			this.IsActiveLicense = isActiveLicense;

			this.Name = this.License.ToString();
			this.Text = this.License.ToString();

			// Active licenses use image 6, others image 8, both when selected and unselected.
			this.SelectedImageIndex = (isActiveLicense) ? 6 : 8;
			this.ImageIndex = (isActiveLicense) ? 6 : 8;

			this.ActivatorType.GetLicenseNameOrgSn(this.License);

			this.LicenseFormView = new LicenceFormView(this);
		}

		// IScopeNode utilities -----------------------------------------------

		internal System.Type ActivatorType { get; set; }

		internal object License { get; private set; }

		public bool IsActiveLicense { get; private set; }

		public void OnExpand() { }

		public void OnRefresh() { }

		public LicenceFormView LicenseFormView { get; set; }
	}
}
