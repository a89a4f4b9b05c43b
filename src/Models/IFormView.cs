using System.Windows.Forms;

namespace LicenseManager.Models
{
	/// <summary>
	/// The view of a scope node shown beside the scope tree.
	/// </summary>
	public interface IFormView
	{
		TreeNode ScopeNode { get; set; }
	}
}
