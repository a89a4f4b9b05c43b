namespace LicenseManager.Models
{
	/// <summary>
	/// A node of the scope tree that loads its child nodes.
	/// </summary>
	public interface IScopeNode
	{
		void OnExpand();

		void OnRefresh();
	}
}
