/*
 * Gives a form view for a tree node, from which it reads the license object held by that node.
 */
namespace LicenseManager
{
	public class LicenceFormView : Models.IFormView
	{
		public LicenceFormView(System.Windows.Forms.TreeNode scopeNode)
		{
			this.ScopeNode = scopeNode;
		}

		// IFormView utilities -----------------------------------------------

		public System.Windows.Forms.TreeNode ScopeNode { get; set; }

		private object GetLicenseStateObject()
		{
			// Throws InvalidCastException unless the node is a LicenseScopeNode.
			var scope = (LicenseScopeNode) this.ScopeNode;
			
			return scope.License;
		}
	}
}
