/*
 * Covers the support calls that look up and change customers, serials, licences and AMC records.
 * Licensed issues a server licence for a fresh product and serial, then reads back the customer ID
 * that issuing assigned. Most tests pass those IDs to the views and updates, while UpdateCustomer
 * and the AMC test make their own data. Views return DataSets whose tables are read by position.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using static Solderel.Lms.Tests.TestData;

namespace Solderel.Lms.Tests
{
    public class SupportTests
    {
        /// <summary>
        /// A product and a serial licensed to a new company, with the customer ID it was given
        /// </summary>
        private static (int SoftwareId, string ProductCode, long SerialId, string Serial, string Company, string Hwid, long CustomerId) Licensed()
        {
            var product = Product();
            var serial = Serial(product.Id, "Branch=2");
            string company = Unique("Acme"), hwid = Unique("HW");
            Assert.Equal(0, Issue(serial.Serial, product.Code, hwid, company).ErrorCode);
            // The customer ID is read from the serial's row, where issuing the licence has set it.
            long customerId = Convert.ToInt64(Facade.GetTable("select CustomerID from SWSerial where ID = " + serial.Id).Rows[0][0]);
            return (product.Id, product.Code, serial.Id, serial.Serial, company, hwid, customerId);
        }

        /// <summary>
        /// Builds a one-row SoftwareID, ParamID and ParamValue table in the shape UpdateCustomer
        /// takes. The ParamID is looked up by name, and Rows[0] throws if no LicenseParam has that
        /// name.
        /// </summary>
        private static DataTable ParamList(int softwareId, string name, string value)
        {
            DataTable table = new DataTable();
            table.Columns.Add("SoftwareID");
            table.Columns.Add("ParamID");
            table.Columns.Add("ParamValue");
            table.Rows.Add(softwareId, Facade.GetTable("select ID from LicenseParam where Name = '" + name + "'").Rows[0][0], value);
            return table;
        }

        [Fact]
        public void SupportView_FindsSerialsBySerialCompanyOrHwid()
        {
            var licensed = Licensed();
            var unlicensed = Serial(licensed.SoftwareId);

            // Searching by the lower-cased serial, by the company name from its third character
            // on, or by the HWID each finds exactly the licensed row.
            foreach (string keyword in new[] { licensed.Serial.ToLowerInvariant(), licensed.Company.Substring(2), licensed.Hwid })
            {
                DataRow row = Facade.SupportView(keyword).Rows.Cast<DataRow>().Single();
                Assert.Equal(licensed.Serial, row["CDSerial"]);
                Assert.Equal(licensed.Company, row["CompanyName"]);
            }
            // An empty keyword lists all serials, including ones never licensed, whose CustomerID
            // is DBNull.
            DataRow[] all = Facade.SupportView("").Select();
            Assert.Contains(all, row => row["CDSerial"].Equals(licensed.Serial));
            Assert.Contains(all, row => row["CDSerial"].Equals(unlicensed.Serial) && row["CustomerID"] is DBNull);
        }

        [Fact]
        public void SerialViewDetails_GivesSerialParametersAndLicences()
        {
            var licensed = Licensed();
            // A second issue to the same HWID gives the serial two licence rows.
            Issue(licensed.Serial, licensed.ProductCode, licensed.Hwid, licensed.Company);

            DataSet details = Facade.SerialViewDetails((ulong)licensed.CustomerId, (ulong)licensed.SerialId);

            // The tables come as the serial, its parameters, then its licences, with the licences
            // newest first by ID. An unknown customer ID gives no licence rows.
            Assert.Equal(licensed.Serial, details.Tables[0].Rows[0]["CDSerial"]);
            Assert.Equal("Branch", details.Tables[1].Rows[0]["Name"]);
            Assert.Equal("2", details.Tables[1].Rows[0]["ParamValue"]);
            Assert.Equal(2, details.Tables[2].Rows.Count);
            Assert.True((long)details.Tables[2].Rows[0]["ID"] > (long)details.Tables[2].Rows[1]["ID"]);
            Assert.Empty(Facade.SerialViewDetails((ulong)licensed.CustomerId + 1000000, (ulong)licensed.SerialId).Tables[2].Rows.Cast<DataRow>());
        }

        [Fact]
        public void ViewDetails_GivesAllDetailsOrTheHistory()
        {
            var licensed = Licensed();

            // Mode 0 returns the customer, parameters and serials in three tables. Mode 1 returns
            // only the licence history, one row per issue with its HWID.
            DataSet all = Facade.ViewDetails((ulong)licensed.CustomerId, 0);
            Assert.Equal(licensed.Company, all.Tables[0].Rows[0]["CompanyName"]);
            Assert.Contains(all.Tables[1].Select(), row => row["Name"].Equals("Branch") && row["ParamValue"].Equals("2"));
            Assert.Equal(licensed.Serial, all.Tables[2].Rows.Cast<DataRow>().Single()["CDSerial"]);

            DataSet history = Facade.ViewDetails((ulong)licensed.CustomerId, 1);
            Assert.Single(history.Tables);
            Assert.Equal(licensed.Hwid, history.Tables[0].Rows.Cast<DataRow>().Single()["HWID"]);
        }

        [Fact]
        public void UpdateCustomer_AddsThenUpdates_AndRefusesASecondOfTheSameCompany()
        {
            var product = Product();
            string company = Unique("Acme");

            // A new customer (ID 0) returns "0#" and its new ID, parsed from the third character
            // on. An update returns the same string and replaces the User value, leaving one row
            // with 9.
            string added = Facade.UpdateCustomer(product.Id, 0, "a@acme.test", company, "1 Main St", "Ann", "1", "2", 1, ParamList(product.Id, "User", "5"));
            Assert.StartsWith("0#", added);
            long customerId = long.Parse(added.Substring(2));

            Assert.Equal(added, Facade.UpdateCustomer(product.Id, customerId, "b@acme.test", company, "2 Main St", "Ann", "1", "2", 1, ParamList(product.Id, "User", "9")));
            DataSet stored = Facade.ViewDetails((ulong)customerId, 0);
            Assert.Equal("b@acme.test", stored.Tables[0].Rows[0]["CompanyEMail"]);
            Assert.Equal("9", stored.Tables[1].Rows.Cast<DataRow>().Single()["ParamValue"]);

            // A second customer whose company name is only upper-cased and given a trailing space
            // gives "1#-14".
            Assert.Equal("1#-14", Facade.UpdateCustomer(product.Id, 0, "c@acme.test", company.ToUpperInvariant() + " ", "", "", "", "", 1, ParamList(product.Id, "User", "1")));
        }

        [Fact]
        public void UpdateLicense_LogsALicence_OrGivesMinus7ForAnUnknownSerial()
        {
            var licensed = Licensed();

            // Logging a licence returns "0", moves the serial to the new HWID and adds a history
            // row after the one from Licensed. A serial ID one million past a real one gives "-7".
            Assert.Equal("0", Facade.UpdateLicense(licensed.SerialId, licensed.SoftwareId, licensed.CustomerId, "si@x.test", "SI", "", "", "", 1, "6.0", "HW-NEW"));
            Assert.Equal("HW-NEW", Facade.GetTable("select HWID from SWSerial where ID = " + licensed.SerialId).Rows[0][0]);
            Assert.Equal(2, Facade.ViewDetails((ulong)licensed.CustomerId, 1).Tables[0].Rows.Count);

            Assert.Equal("-7", Facade.UpdateLicense(licensed.SerialId + 1000000, licensed.SoftwareId, licensed.CustomerId, "", "", "", "", "", 1, "6.0", "HW"));
        }

        [Fact]
        public void GetSwLicense_IncludesTheEndDatesWholeDay()
        {
            var licensed = Licensed();

            // A range from today to today still finds a licence issued earlier today, so the end
            // date covers its whole day. Last week's range does not find it.
            Assert.Contains(Facade.GetSwLicense(DateTime.Today, DateTime.Today).Select(), row => row["CDSerial"].Equals(licensed.Serial) && row["CompanyName"].Equals(licensed.Company));
            Assert.DoesNotContain(Facade.GetSwLicense(DateTime.Today.AddDays(-7), DateTime.Today.AddDays(-1)).Select(), row => row["CDSerial"].Equals(licensed.Serial));
        }

        [Fact]
        public void Amc_IsAddedListedByExpiryAndViewed()
        {
            var product = Product();
            var current = Serial(product.Id);
            var lapsed = Serial(product.Id);
            var none = Serial(product.Id);
            // current had an AMC from 13 months ago and was renewed a month ago, lapsed had one
            // from 30 months ago, and none has none. An ID past any serial gives "0".
            DateTime renewed = DateTime.Today.AddMonths(-1);
            Assert.Equal("1", Facade.AddModifyAMCMaster(lapsed.Id, DateTime.Today.AddMonths(-30), 12, 1, "PR-0", "INV-0", ""));
            Assert.Equal("1", Facade.AddModifyAMCMaster(current.Id, DateTime.Today.AddMonths(-13), 12, 1, "PR-1", "INV-1", ""));
            Assert.Equal("1", Facade.AddModifyAMCMaster(current.Id, renewed, 12, 1, "PR-2", "INV-2", "renewed"));
            Assert.Equal("0", Facade.AddModifyAMCMaster(none.Id + 1000000, renewed, 12, 1, "", "", ""));

            // Twelve months from the renewal, current's AMC runs until 11 months from today, while
            // lapsed's ended 18 months ago, which is 30 minus 12.
            DateTime expiry = renewed.AddMonths(12);
            // GetAllAMC is expected to list AMCs whose expiry falls between its dates, with a null
            // end leaving the range open. current shows its latest proposal, PR-2, and drops out
            // when the range stops a day before expiry.
            Assert.Equal("PR-2", Facade.GetAllAMC(expiry, expiry).Select().Single(row => row["CDSerial"].Equals(current.Serial))["ProposalNo"]);
            Assert.Contains(Facade.GetAllAMC(DateTime.Today, null).Select(), row => row["CDSerial"].Equals(current.Serial));
            Assert.DoesNotContain(Facade.GetAllAMC(DateTime.Today, expiry.AddDays(-1)).Select(), row => row["CDSerial"].Equals(current.Serial));
            Assert.DoesNotContain(Facade.GetAllAMC(DateTime.Today, null).Select(), row => row["CDSerial"].Equals(lapsed.Serial));

            // The view holds a status message, the serial row with the SO-1 sales order that
            // Serial stores, and the AMC rows newest first.
            DataSet view = Facade.AMCViewDetails(current.Id);
            Assert.Equal("AMC valid till " + expiry.ToString("yyyy-MM-dd"), view.Tables[0].Rows[0]["Message"]);
            Assert.Equal("SO-1", view.Tables[1].Rows[0]["SalesOrderNo"]);
            Assert.Equal(new[] { "PR-2", "PR-1" }, view.Tables[2].Select().Select(row => row["ProposalNo"]));
            Assert.Equal("AMC expired on " + DateTime.Today.AddMonths(-18).ToString("yyyy-MM-dd"), Facade.AMCViewDetails(lapsed.Id).Tables[0].Rows[0]["Message"]);
            Assert.Equal("No AMC", Facade.AMCViewDetails(none.Id).Tables[0].Rows[0]["Message"]);
        }
    }
}
