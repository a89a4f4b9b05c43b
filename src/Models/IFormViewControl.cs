namespace LicenseManager.Models
{
	/// <summary>
	/// A control that shows a form view.
	/// </summary>
	public interface IFormViewControl
	{
		void Initialize(IFormView view);
	}
}
