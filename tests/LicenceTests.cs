/*
 * Covers licence issuing through ValidateServerLicenseParam and ValidateClientLicenseParam, along
 * with the facade's mail, ad hoc query and validation helpers. Most tests build a product and
 * serials with TestData, send a complete request through Issue or Request, and read the first
 * response's ErrorCode, message and licence bytes. Each refusal is reached by changing one thing
 * in an otherwise valid request. The maintenance test changes a process-wide app setting and
 * restores it in finally.
 */
using System;
using System.Data;
using System.Text;
using Solderel.Lms.Business.BAL;
using Solderel.Lms.Business.DataContracts;
using Xunit;
using static Solderel.Lms.Tests.TestData;

namespace Solderel.Lms.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void ServerLicence_ForTwoSerials_HoldsHwidAndMergedParameters()
        {
            var product = Product();
            // The two serials grant the same parameters with different values, so the merge can be
            // seen. The licence is expected to hold Branch=5, User=Unlimited rather than 10, and
            // Reader=12, the sum of 4 and 8.
            var first = Serial(product.Id, "Branch=2", "User=10", "Reader=4");
            var second = Serial(product.Id, "Branch=5", "User=Unlimited", "Reader=8");

            LicenseResponse response = Issue(first.Serial + "," + second.Serial, product.Code, "HW-A", Unique("Acme"));

            Assert.Equal(0, response.ErrorCode);
            // Test.lic is the file name in the LicenseProject row that Product inserts for version
            // 5.0, which is the version Request sends. Issuing is expected to log one SWLicense
            // row per serial.
            Assert.Equal("Test.lic", response.LicenseFileName);
            string licence = Encoding.UTF8.GetString(response.LicenseData);
            Assert.Contains("HWID=HW-A\n", licence);
            Assert.Contains("Branch=5\n", licence);
            Assert.Contains("User=Unlimited\n", licence);
            Assert.Contains("Reader=12\n", licence);
            Assert.Equal("2", Facade.GetTable("select count(*) from SWLicense where SerialID in (" + first.Id + ", " + second.Id + ")").Rows[0][0].ToString());
        }

        [Fact]
        public void AnotherHwid_IsRefused_UntilTheSerialAllowsReissue()
        {
            var product = Product();
            var serial = Serial(product.Id, "Branch=1");
            string company = Unique("Acme");
            Assert.Equal(0, Issue(serial.Serial, product.Code, "HW-A", company).ErrorCode);

            // Once a serial is licensed to HW-A, a request from another HWID is refused with -8.
            Assert.Equal(-8, Issue(serial.Serial, product.Code, "HW-B", company).ErrorCode);

            // Status 1 on the serial lets the same request from HW-B succeed, and the new licence
            // names HW-B.
            Assert.Equal("1", Facade.UpdateStatusSoftwareSerial((ulong)serial.Id, 1, 1, "new server"));
            LicenseResponse moved = Issue(serial.Serial, product.Code, "HW-B", company);
            Assert.Equal(0, moved.ErrorCode);
            Assert.Contains("HWID=HW-B\n", Encoding.UTF8.GetString(moved.LicenseData));
        }

        [Fact]
        public void Activation_OfNewCustomer_MailsASixDigitCode()
        {
            var product = Product();
            LicenseInfo request = Request(Serial(product.Id).Serial, product.Code, "HW-A", Unique("Acme"));
            // With ActivationStatus 1, the response is expected to carry ErrorCode 1 and a
            // six-digit ActivationCode whose first digit is 1 to 9, with no licence bytes.
            request.ActivationStatus = 1;

            LicenseResponse response = Facade.ValidateServerLicenseParam(request)[0];

            Assert.Equal(1, response.ErrorCode);
            Assert.Matches("^[1-9][0-9]{5}$", response.ActivationCode);
            Assert.Null(response.LicenseData);
        }

        [Theory]
        [InlineData("SerialNos", -1)]
        [InlineData("HWID", -2)]
        [InlineData("CompanyEmail", -3)]
        [InlineData("CompanyName", -4)]
        [InlineData("Version", -5)]
        [InlineData("CompanyAddress", -6)]
        [InlineData("SIName", -15)]
        [InlineData("SIEmail", -15)]
        public void EmptyField_GivesItsCode(string field, int code)
        {
            var product = Product();
            LicenseInfo request = Request(Serial(product.Id).Serial, product.Code, "HW-A", Unique("Acme"));
            // Reflection sets the property named by the case to a single space, which counts as
            // empty. SIName and SIEmail share -15, and ActivationCode is expected to be an empty
            // string, not null.
            typeof(LicenseInfo).GetProperty(field).SetValue(request, " ");

            LicenseResponse response = Facade.ValidateServerLicenseParam(request)[0];

            Assert.Equal(code, response.ErrorCode);
            Assert.Equal("", response.ActivationCode);
        }

        [Fact]
        public void Refusals_GiveTheirCodes()
        {
            var product = Product();
            string company = Unique("Acme");
            // A serial never stored gives -7, and a real serial sent with another product's code
            // gives -9.
            Assert.Equal(-7, Issue(Unique("NONE"), product.Code, "HW-A", company).ErrorCode);
            Assert.Equal(-9, Issue(Serial(product.Id).Serial, Unique("OTHER"), "HW-A", company).ErrorCode);

            var disabled = Serial(product.Id);
            // Status 2 on a serial makes it refused with -10.
            Facade.UpdateStatusSoftwareSerial((ulong)disabled.Id, 2, 1, "stolen");
            Assert.Equal(-10, Issue(disabled.Serial, product.Code, "HW-A", company).ErrorCode);

            var noProject = Product(withProject: false);
            // A product with no licence project, or whose project file is missing, gives -11,
            // while an empty project file name gives -12.
            Assert.Equal(-11, Issue(Serial(noProject.Id).Serial, noProject.Code, "HW-A", company).ErrorCode);
            var missingFile = Product(projectFile: "Missing.lpf");
            Assert.Equal(-11, Issue(Serial(missingFile.Id).Serial, missingFile.Code, "HW-A", company).ErrorCode);
            var noFileNames = Product(projectFile: "");
            Assert.Equal(-12, Issue(Serial(noFileNames.Id).Serial, noFileNames.Code, "HW-A", company).ErrorCode);

            Assert.Equal(0, Issue(Serial(product.Id).Serial, product.Code, "HW-A", company).ErrorCode);
            // A new serial and a new HWID keep the other checks out, so -14 comes from the company
            // name alone. The name is matched here despite the lower case and the leading space.
            LicenseResponse twice = Issue(Serial(product.Id).Serial, product.Code, "HW-B", " " + company.ToLowerInvariant());
            Assert.Equal(-14, twice.ErrorCode);
            Assert.Equal("Company name already registered", twice.ErrorMessage);
        }

        [Fact]
        public void ClientLicence_NeedsARegisteredCompany()
        {
            var product = Product();
            string company = Unique("Acme");
            Assert.Equal(0, Issue(Serial(product.Id, "Branch=3").Serial, product.Code, "HW-A", company).ErrorCode);

            // A client licence is issued only for a company that already holds a server licence,
            // and it carries the client's HWID. A company that holds none gives -16.
            LicenseResponse client = Facade.ValidateClientLicenseParam(Request(Serial(product.Id, "Branch=1").Serial, product.Code, "PC-1", company))[0];
            Assert.Equal(0, client.ErrorCode);
            Assert.Contains("HWID=PC-1\n", Encoding.UTF8.GetString(client.LicenseData));

            LicenseResponse unknown = Facade.ValidateClientLicenseParam(Request(Serial(product.Id).Serial, product.Code, "PC-2", Unique("Nobody")))[0];
            Assert.Equal(-16, unknown.ErrorCode);
        }

        [Fact]
        public void Maintenance_AnswersEveryClientRequest()
        {
            // ServiceMode 0 puts the service into maintenance. Even a request with a made-up
            // serial and product then gets the maintenance message and no licence bytes.
            SetAppSetting("ServiceMode", "0");
            try
            {
                Assert.Equal(0, Facade.CheckServiceStatus()[0].ServiceMode);
                LicenseInfo request = Request(Unique("S"), "P", "HW-A", "Acme");
                request.ModifiedBy = -1;
                foreach (LicenseResponse response in new[] { Facade.ValidateServerLicenseParam(request)[0], Facade.ValidateClientLicenseParam(request)[0] })
                {
                    Assert.StartsWith("Due to maintenance", response.ErrorMessage);
                    Assert.Null(response.LicenseData);
                }
            }
            finally
            {
                // The setting is restored in finally because it lives in the process's app
                // settings, which every later test reads.
                SetAppSetting("ServiceMode", "1");
            }
        }

        [Fact]
        public void SendMail_DeliversToTheMailServer()
        {
            // SendMail is expected to return "Success" when the configured mail server accepts the
            // message.
            Assert.Equal("Success", Facade.SendMail("to@lms.test", "cc@lms.test", "Subject", "<b>Body</b>", ""));
        }

        [Fact]
        public void AdHocQueries_ReadAndWrite()
        {
            var product = Product();
            Assert.Equal("1", Facade.Update("update Software set Description = 'changed' where ID = " + product.Id));

            DataTable table = Facade.GetTable("select ProductCode, Description from Software where ID = " + product.Id);
            Assert.Equal(product.Code, table.Rows[0]["ProductCode"]);
            Assert.Equal("changed", table.Rows[0]["Description"]);

            // Two statements in one call yield two tables. The second table holds the six
            // parameter mappings that Product inserts.
            DataSet set = Facade.GetDataSet("select * from Software where ID = " + product.Id + "; select * from LicenseParamMapping where SoftwareID = " + product.Id);
            Assert.Equal(2, set.Tables.Count);
            Assert.Equal(6, set.Tables[1].Rows.Count);
            Assert.ThrowsAny<Exception>(() => Facade.GetTable("select * from NoSuchTable"));
        }

        [Fact]
        public void NameValidation_ChecksEachRuleAsked()
        {
            // The five flags turn on, in order: the blank check, alphanumeric only, alphanumeric
            // with space and underscore, a check that rejects the apostrophe, and rejection of the
            // "--select--" placeholder. Each message names the field passed, and Replace trims the
            // text and doubles each single quote.
            Assert.Equal("Please enter a valid Name", Facade.NameValidation(" ", "Name", true, false, false, false, false));
            Assert.Equal("Invalid character in Code. Only alphanumeric is allowed.", Facade.NameValidation("a b", "Code", false, true, false, false, false));
            Assert.Equal("Invalid character in Name. Only alphanumeric, space and under score(_) is allowed.", Facade.NameValidation("a-b", "Name", false, false, true, false, false));
            Assert.Equal("Invalid character in Name", Facade.NameValidation("O'Neil", "Name", false, false, false, true, false));
            Assert.Equal("Please enter a valid Model", Facade.NameValidation("--select--", "Model", false, false, false, false, true));
            Assert.Equal("", Facade.NameValidation("Model_1 A", "Model", true, false, true, true, true));
            Assert.Equal("O''Neil", Facade.Replace(" O'Neil "));
        }

        [Fact]
        public void PasswordValidation_NeedsLengthLetterNumberAndSymbol()
        {
            // Each case breaks one rule, so each message comes alone and keeps its trailing space.
            // "abc12#" meets all four rules and gives an empty string.
            Assert.Equal("Password must have minimum 6 character. ", Facade.PasswordValidation("a1#"));
            Assert.Equal("Password must contain at least one letter. ", Facade.PasswordValidation("123456#"));
            Assert.Equal("Password must contain at least one number. ", Facade.PasswordValidation("abcdef#"));
            Assert.Equal("Password must contain at least one special character. ", Facade.PasswordValidation("abc123"));
            Assert.Equal("", Facade.PasswordValidation("abc12#"));
        }

        [Fact]
        public void ErrorMessage_NamesEachCode()
        {
            ErrorMessage messages = new ErrorMessage();
            Assert.Equal("Invalid Email ID", messages.Messages(-1));
            Assert.Equal("Invalid Company Name", messages.Messages(-2));
            Assert.Equal("Invalid parameter", messages.Messages(-3));
            // Codes without a message of their own fall back to "Unknown Error (Code: n)".
            Assert.Equal("Unknown Error (Code: 7)", messages.Messages(7));
        }
    }
}
