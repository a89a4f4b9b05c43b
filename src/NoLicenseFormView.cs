using System.Windows.Forms;
using LicenseManager.Models;
using LicenseManager.Properties;

namespace LicenseManager
{
	public class NoLicenseFormView : IFormView
	{
		private TreeNode _scopeNode;
		/// <summary>
		/// ScopeNode that was selected by user in the scope list
		/// </summary>
		public TreeNode ScopeNode
		{
			get { return _scopeNode; }
			set { _scopeNode = value; }
		}


		public NoLicenseFormView(TreeNode scopeNode)
		{
			this.ScopeNode = scopeNode;
		}
	}
}
