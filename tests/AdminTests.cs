/*
 * Exercises the administration calls of the shared ServiceFacade: employees, privileges, products,
 * models and software serials. Each test makes its own rows, with Unique keeping keys apart, and
 * checks both the returned value and the stored row. An add passes ID 0 and gets the new ID back,
 * and an update gets back the ID it passed. A blank or duplicate key gets a negative code.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;
using static Solderel.Lms.Tests.TestData;

namespace Solderel.Lms.Tests
{
    public class AdminTests
    {
        [Fact]
        public void Users_AreAddedUpdatedAndListed()
        {
            // The Support privilege is inserted directly and its generated ID is read from the
            // first cell, so the new employee has a named privilege to join.
            int privilegeId = int.Parse(Facade.GetTable("insert into Privilege (PrivilegeName) values ('Support') returning ID").Rows[0][0].ToString());
            string empId = Unique("E");
            int id = Facade.AddModEmployee(0, empId, "Ann", privilegeId, "ann@lms.test", null, 1);
            Assert.True(id > 0);

            DataRow stored = Facade.GetEmployeeDetails(empId).Rows[0];
            // A new employee's stored password is expected to be the Base64 MD5 hash of the UTF-8
            // bytes of its EmpID.
            Assert.Equal(Convert.ToBase64String(MD5.HashData(Encoding.UTF8.GetBytes(empId))), stored["Password"]);
            Assert.Equal("Support", stored["PrivilegeName"]);

            // Updating with the existing ID returns that ID and keeps the stored password.
            // Yesterday's date is what makes this employee Inactive below, while Bob's date 30
            // days ahead makes him Active.
            Assert.Equal(id, Facade.AddModEmployee(id, empId, "Ann Lee", privilegeId, "ann@lms.test", DateTime.Now.AddDays(-1), 1));
            DataRow updated = Facade.GetEmployeeDetails(empId).Rows[0];
            Assert.Equal("Ann Lee", updated["Name"]);
            Assert.Equal(stored["Password"], updated["Password"]);

            string active = Unique("E");
            Facade.AddModEmployee(0, active, "Bob", privilegeId, "bob@lms.test", DateTime.Now.AddDays(30), 1);
            DataRow[] all = Facade.GetAllEmployee().Select();
            Assert.Equal("Inactive", all.Single(row => row["EmpID"].Equals(empId))["Status"]);
            Assert.Equal("Active", all.Single(row => row["EmpID"].Equals(active))["Status"]);
        }

        [Fact]
        public void Users_NeedAnEmpIdAndNameOfTheirOwn()
        {
            string empId = Unique("E");
            // A single space counts as blank. A blank EmpID gives -2, a blank name gives -3, and
            // reusing an EmpID already stored gives -1.
            Assert.Equal(-2, Facade.AddModEmployee(0, " ", "Ann", 0, "", null, 1));
            Assert.Equal(-3, Facade.AddModEmployee(0, empId, " ", 0, "", null, 1));
            Facade.AddModEmployee(0, empId, "Ann", 0, "", null, 1);
            Assert.Equal(-1, Facade.AddModEmployee(0, empId, "Other", 0, "", null, 1));
        }

        [Fact]
        public void Privilege_GivesItsPermissionOnAPage()
        {
            int privilegeId = int.Parse(Facade.GetTable("insert into Privilege (PrivilegeName) values ('Admin') returning ID").Rows[0][0].ToString());
            // With one row of 7 and 3 for the privilege, page 7 is expected to give 3, and page 8,
            // which has no row, gives 0.
            Facade.Update("insert into PrivilegeDetails values (" + privilegeId + ", 7, 3)");

            Assert.Equal(3, Facade.GetPrivilegeDetails(privilegeId, 7));
            Assert.Equal(0, Facade.GetPrivilegeDetails(privilegeId, 8));
        }

        [Fact]
        public void Products_AreAddedUpdatedAndListed_WithUniqueCodes()
        {
            string code = Unique("P");
            // Products return their IDs as strings, and a code already in use gives "-1". A
            // product ID narrows the list to that one product, while 0 lists them all.
            int id = int.Parse(Facade.AppUpdateProduct(0, "Access", code, true, "doors"));
            Assert.Equal(id.ToString(), Facade.AppUpdateProduct(id, "Access Pro", code, false, "doors"));

            DataRow row = Facade.GetAllProductList(id).Rows.Cast<DataRow>().Single();
            Assert.Equal("Access Pro", row["ProductName"]);
            Assert.Equal(false, row["IsActive"]);
            Assert.Contains(Facade.GetAllProductList(0).Select(), r => r["ProductCode"].Equals(code));
            Assert.Equal("-1", Facade.AppUpdateProduct(0, "Copy", code, true, ""));
        }

        [Fact]
        public void Models_AreAddedUpdatedAndListed_WithNamesUniqueInTheirProduct()
        {
            var product = Product();
            int id = int.Parse(Facade.AddUpdateModel(0, product.Id, "M1", "first"));
            Assert.Equal(id.ToString(), Facade.AddUpdateModel(id, product.Id, "M2", "second"));

            DataRow row = Facade.GetAllModelList(id).Rows.Cast<DataRow>().Single();
            Assert.Equal("M2", row["ModelName"]);
            Assert.Equal("Product " + product.Code, row["ProductName"]);
            Assert.Contains(Facade.GetAllModelList(0).Select(), r => r["ID"].Equals(id));

            // Model names need only be unique within their product. "M2" again in the same product
            // gives "-1", but in a fresh product it is accepted.
            Assert.Equal("-1", Facade.AddUpdateModel(0, product.Id, "M2", ""));
            Assert.NotEqual("-1", Facade.AddUpdateModel(0, Product().Id, "M2", ""));
        }

        [Fact]
        public void Serials_AreAddedUpdatedAndGivenAStatus()
        {
            var product = Product();
            string serial = Unique("S");
            ulong id = ulong.Parse(Facade.AppUpdateSoftwareSerial(0, serial, product.Id, 0, "new", "SO-1", DateTime.Today, "Shop", "INV-1", DateTime.Today, 0, "SI", 1, 12));
            Assert.Equal(id.ToString(), Facade.AppUpdateSoftwareSerial(id, serial, product.Id, 0, "sold", "SO-2", DateTime.Today, "Shop", "INV-2", DateTime.Today, 0, "SI", 1, 24));
            // The serial, lower-cased and padded with spaces, is still refused with "-1", so the
            // duplicate check ignores case and surrounding spaces.
            Assert.Equal("-1", Facade.AppUpdateSoftwareSerial(0, " " + serial.ToLowerInvariant() + " ", product.Id, 0, "", "", DateTime.Today, "", "", DateTime.Today, 0, "", 1, 0));

            DataRow row = Facade.GetTable("select * from SWSerial where ID = " + id).Rows[0];
            Assert.Equal("SO-2", row["SalesOrderNo"]);
            Assert.Equal(24, row["AMCPeriod"]);

            // Status 2 returns "1" and is stored. An ID one million past the new one matches no
            // serial and returns "0".
            Assert.Equal("1", Facade.UpdateStatusSoftwareSerial(id, 2, 5, "lost"));
            Assert.Equal(2, Facade.GetTable("select Status from SWSerial where ID = " + id).Rows[0][0]);
            Assert.Equal("0", Facade.UpdateStatusSoftwareSerial(id + 1000000, 2, 5, "none"));
        }
    }
}
