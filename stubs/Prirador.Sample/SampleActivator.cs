// Stand-in for the activator of an installed Prirador product, which can't be had here.
// It reads the product's licenses from its embedded runtime.lic, one a line:
// name|organization|user name|serial number|expiry date (yyyy-MM-dd)|limits as name=value pairs, comma-separated
namespace Prirador.Sample
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    public class SampleLicense
    {
        public string Name, Organization, UserName, SerialNumber;
        public DateTime Expires;
        public Hashtable Limits = new Hashtable();

        public override string ToString()
        {
            return Name;
        }
    }

    public static class SampleActivator
    {
        private static object[] licenses;

        public static object[] GetLicenses()
        {
            return licenses ?? (licenses = Parse(typeof(SampleActivator).Assembly.GetManifestResourceStream(
                typeof(SampleActivator).Assembly.GetManifestResourceNames().Single(n => n.EndsWith("runtime.lic")))));
        }

        private static object[] Parse(Stream stream)
        {
            var result = new List<object>();
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    string[] fields = line.Split('|');
                    if (fields.Length != 6)
                        throw new FormatException("Malformed license line: " + line);
                    var license = new SampleLicense
                    {
                        Name = fields[0], Organization = fields[1], UserName = fields[2], SerialNumber = fields[3],
                        Expires = DateTime.ParseExact(fields[4], "yyyy-MM-dd", CultureInfo.InvariantCulture)
                    };
                    foreach (string limit in fields[5].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] pair = limit.Split('=');
                        if (pair.Length != 2)
                            throw new FormatException("Malformed license limit: " + limit);
                        license.Limits[pair[0]] = pair[1];
                    }
                    result.Add(license);
                }
            }
            return result.ToArray();
        }

        public static object GetActiveLicense()
        {
            return GetLicenses().FirstOrDefault(l => GetLicenseStatus(l) == "Valid");
        }

        public static string GetLicenseStatus(object license)
        {
            return ((SampleLicense) license).Expires >= DateTime.Today ? "Valid" : "Expired";
        }

        public static string[] GetLicenseNameOrgSn(object license)
        {
            var l = (SampleLicense) license;
            return new[] { l.Organization, l.UserName, l.SerialNumber };
        }

        public static Hashtable GetLicenseRegistrationInfo(object license)
        {
            var l = (SampleLicense) license;
            return new Hashtable
            {
                { "Organization", l.Organization },
                { "User Name", l.UserName },
                { "Serial Number", l.SerialNumber },
                { "Expiry Date", l.Expires.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) }
            };
        }

        public static Hashtable GetLicenseLimits(object license)
        {
            var l = (SampleLicense) license;
            if (l.Limits.Count == 0)
                throw new InvalidOperationException("The license " + l.Name + " has no limits.");
            return l.Limits;
        }
    }
}
