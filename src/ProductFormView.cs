using System.Windows.Forms;
using LicenseManager.Models;

namespace LicenseManager
{
	public class ProductFormView : IFormView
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

		public ProductFormView(TreeNode scopeNode)
		{
			this.ScopeNode = scopeNode;
		}

		private object GetProductInfo()
		{			
			return (ScopeNode as ProductScopeNode).ProductInfo;
		}
	}
}
