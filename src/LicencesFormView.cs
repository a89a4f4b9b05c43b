using System.Windows.Forms;
using LicenseManager.Models;

namespace LicenseManager
{
	public class LicencesFormView : IFormView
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

		public LicencesFormView(TreeNode scopeNode)
		{
			this.ScopeNode = scopeNode;
		}
	}
}
