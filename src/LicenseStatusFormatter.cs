/*
 * Turns a license's status, read through the activator type, into text and a color: green only
 * when the text is exactly "Valid", red otherwise.
 */
namespace LicenseManager
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Formats the status of a license.
	/// </summary>
	public static class LicenseStatusFormatter
	{
		public static string GetStatusText(Type activatorType, object license)
		{
			return activatorType.GetLicenseStatus(license);
		}

		public static Color GetStatusColor(Type activatorType, object license)
		{
			return GetStatusText(activatorType, license) == "Valid" ? Color.Green : Color.Red;
		}
	}
}
