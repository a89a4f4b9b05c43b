namespace LicenseManager
{
	using System;
	using System.Windows.Forms;
	using Models;

	/// <summary>
	/// Represents the node shown when the activator cannot give the licenses.
	/// </summary>
	public class NoLicenseScopeNode : TreeNode, IScopeNode
	{
		public NoLicenseScopeNode(Exception error)
		{
			this.Error = error;

			this.Name = "No license";
			this.Text = "No license";

			this.NoLicenseFormView = new NoLicenseFormView(this);
		}

		// IScopeNode utilities -----------------------------------------------

		public Exception Error { get; private set; }

		public void OnExpand() { }

		public void OnRefresh() { }

		public NoLicenseFormView NoLicenseFormView { get; set; }
	}
}
