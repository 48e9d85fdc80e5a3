using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using Solderel.Lms.Business;
using Solderel.Lms.Business.DataContracts;
using Xunit;

// The tests share one database and the process's app settings.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Solderel.Lms.Tests
{
    /// <summary>
    /// Each test's own data, made through ServiceFacade on the database that start-services.sh lays.
    /// </summary>
    internal static class TestData
    {
        internal static readonly ServiceFacade Facade = new ServiceFacade();

        internal static string Unique(string prefix)
        {
            return prefix + "-" + Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant();
        }

        /// <summary>
        /// A product mapped to Company, Version, Serial, Branch, User and Reader, with a licence project for version 5.0
        /// </summary>
        internal static (int Id, string Code) Product(bool withProject = true, string projectFile = "Sample.lpf")
        {
            string code = Unique("P");
            int id = int.Parse(Facade.AppUpdateProduct(0, "Product " + code, code, true, ""));
            Facade.Update("insert into LicenseParamMapping (SoftwareID, ParamID) select " + id + ", ID from LicenseParam" +
                          " where Name in ('Company', 'Version', 'Serial', 'Branch', 'User', 'Reader')");
            if (withProject)
            {
                Facade.Update("insert into LicenseProject values (" + id + ", '5.0', '" + projectFile + "', 'Test.lic')");
            }
            return (id, code);
        }

        /// <summary>
        /// A serial of the product granting each Name=Value
        /// </summary>
        internal static (long Id, string Serial) Serial(int softwareId, params string[] grants)
        {
            string serial = Unique("S");
            long id = long.Parse(Facade.AppUpdateSoftwareSerial(0, serial, softwareId, 0, "", "SO-1", DateTime.Today, "Order", "INV-1",
                DateTime.Today, 0, "SI", 1, 12));
            foreach (string grant in grants)
            {
                string[] nameValue = grant.Split('=');
                Facade.Update("insert into SWSerialParam select " + id + ", ID, '" + nameValue[1] + "' from LicenseParam where Name = '" + nameValue[0] + "'");
            }
            return (id, serial);
        }

        /// <summary>
        /// A complete licence request
        /// </summary>
        internal static LicenseInfo Request(string serials, string productCode, string hwid, string company)
        {
            return new LicenseInfo
            {
                SerialNos = serials, ProductCode = productCode, HWID = hwid, Version = "5.0",
                CompanyName = company, CompanyEmail = "it@" + company.ToLowerInvariant() + ".test", CompanyAddress = "1 Main St",
                CompanyContact = "Ann", CompanyPhone1 = "111", CompanyPhone2 = "",
                SIName = "Integrator", SIEmail = "si@integrator.test", SIContact = "Bob", SIPhone1 = "222", SIPhone2 = ""
            };
        }

        /// <summary>
        /// Issues a server licence and returns its response
        /// </summary>
        internal static LicenseResponse Issue(string serials, string productCode, string hwid, string company)
        {
            return Facade.ValidateServerLicenseParam(Request(serials, productCode, hwid, company))[0];
        }

        internal static void SetAppSetting(string key, string value)
        {
            NameValueCollection settings = ConfigurationManager.AppSettings;
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
            settings[key] = value;
        }
    }
}
