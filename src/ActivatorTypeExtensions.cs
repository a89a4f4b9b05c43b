namespace LicenseManager
{
	using System;
	using System.Collections;
	using System.Reflection;

	/// <summary>
	/// Calls the public static methods of a product's activator type by
	/// reflection; an activator's exception arrives wrapped in a
	/// <see cref="TargetInvocationException"/>.
	/// </summary>
	public static class ActivatorTypeExtensions
	{
		/// <summary>
		/// Binds only public static methods, so the target is null; a method name the type lacks
		/// fails with MissingMethodException.
		/// </summary>
		private static object Invoke(Type activatorType, string methodName, params object[] args)
		{
			return activatorType.InvokeMember(methodName,
				BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod, null, null, args);
		}

		public static object[] GetLicenses(this Type activatorType)
		{
			// The casts here and below throw InvalidCastException when an activator returns
			// another type; a null return passes through as null.
			return (object[]) Invoke(activatorType, "GetLicenses");
		}

		public static object GetActiveLicense(this Type activatorType)
		{
			return Invoke(activatorType, "GetActiveLicense");
		}

		public static string GetLicenseStatus(this Type activatorType, object license)
		{
			return (string) Invoke(activatorType, "GetLicenseStatus", license);
		}

		/// <summary>
		/// Gets the organization, user name and serial number of a license.
		/// </summary>
		public static string[] GetLicenseNameOrgSn(this Type activatorType, object license)
		{
			return (string[]) Invoke(activatorType, "GetLicenseNameOrgSn", license);
		}

		public static Hashtable GetLicenseRegistrationInfo(this Type activatorType, object license)
		{
			return (Hashtable) Invoke(activatorType, "GetLicenseRegistrationInfo", license);
		}

		public static Hashtable GetLicenseLimits(this Type activatorType, object license)
		{
			return (Hashtable) Invoke(activatorType, "GetLicenseLimits", license);
		}
	}
}
