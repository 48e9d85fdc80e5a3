using System;
using System.Configuration;
using System.Data;
using Npgsql;

namespace Solderel.Lms.Data
{
    /// <summary>
    /// Data layer of the licence management back end: PostgreSQL through Npgsql, with the connection
    /// string "Solderel.Lms" of the host program's config. Schema: src/Data/Schema.sql.
    /// </summary>
    public static class DalAdapter
    {
        #region Helpers
        private static NpgsqlConnection Open()
        {
            NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["Solderel.Lms"].ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Command whose values are bound as the parameters @p0, @p1, ... (null as DBNull)
        /// </summary>
        private static NpgsqlCommand Command(NpgsqlConnection connection, string query, params object[] values)
        {
            NpgsqlCommand command = new NpgsqlCommand(query, connection);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
            }
            return command;
        }

        /// <summary>
        /// One table per result set of the query
        /// </summary>
        private static DataSet Fill(string query, params object[] values)
        {
            using (NpgsqlConnection connection = Open())
            {
                DataSet result = new DataSet();
                new NpgsqlDataAdapter(Command(connection, query, values)).Fill(result);
                return result;
            }
        }

        private static object Scalar(string query, params object[] values)
        {
            using (NpgsqlConnection connection = Open())
            {
                return Command(connection, query, values).ExecuteScalar();
            }
        }

        private static int Execute(string query, params object[] values)
        {
            using (NpgsqlConnection connection = Open())
            {
                return Command(connection, query, values).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Open reader whose connection closes when it is disposed
        /// </summary>
        private static IDataReader Reader(string query, params object[] values)
        {
            NpgsqlConnection connection = Open();
            try
            {
                return Command(connection, query, values).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Add or update: "-1" when duplicateQuery counts another row holding the unique value; else inserts
        /// when values[0] (the id) is 0 and updates that row otherwise. Returns the row's ID.
        /// </summary>
        private static string AddOrUpdate(string duplicateQuery, string insertQuery, string updateQuery, params object[] values)
        {
            using (NpgsqlConnection connection = Open())
            {
                if (Convert.ToInt64(Command(connection, duplicateQuery, values).ExecuteScalar()) > 0)
                {
                    return "-1";
                }
                if (Convert.ToInt64(values[0]) == 0)
                {
                    return Command(connection, insertQuery, values).ExecuteScalar().ToString();
                }
                Command(connection, updateQuery, values).ExecuteNonQuery();
                return values[0].ToString();
            }
        }
        #endregion

        #region Generic
        /// <summary>
        /// Rows of a select statement
        /// </summary>
        /// <param name="query">select statement</param>
        public static DataTable GetTable(string query)
        {
            try
            {
                return Fill(query).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.GetTable: " + ex.Message);
            }
        }

        /// <summary>
        /// One table per result set of the query
        /// </summary>
        /// <param name="query">one or more select statements</param>
        public static DataSet GetDataSet(string query)
        {
            try
            {
                return Fill(query);
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.GetDataSet: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs an insert, update or delete statement
        /// </summary>
        /// <param name="query">statement</param>
        /// <returns>rows affected</returns>
        public static string Update(string query)
        {
            try
            {
                return Execute(query).ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.Update: " + ex.Message);
            }
        }
        #endregion

        #region Licence issuing
        /// <summary>
        /// The serial with its customer and product code; Reissue is status 1, StopLicense status 2
        /// </summary>
        /// <param name="serialNumber">CDSerial, case and surrounding spaces ignored</param>
        public static IDataReader SearchSoftwareSerial(string serialNumber)
        {
            try
            {
                return Reader("select s.ID, s.CDSerial, s.SoftwareID, s.Status, s.IssuanceAllowed, s.CustomerID, s.HWID, s.Version," +
                              " s.Status = 1 as Reissue, c.CompanyName, c.CompanyEMail, p.ProductCode, s.Status = 2 as StopLicense" +
                              " from SWSerial s left join SWCustomer c on c.CustomerID = s.CustomerID left join Software p on p.ID = s.SoftwareID" +
                              " where lower(trim(s.CDSerial)) = lower(trim(@p0))", serialNumber);
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.SearchSoftwareSerial: " + ex.Message);
            }
        }

        /// <summary>
        /// What the serial grants: ParamID, ParamValue, Name
        /// </summary>
        /// <param name="serialNumber">CDSerial, case and surrounding spaces ignored</param>
        public static IDataReader SearchSoftwareParam(string serialNumber)
        {
            try
            {
                return Reader("select sp.ParamID, sp.ParamValue, lp.Name from SWSerialParam sp join SWSerial s on s.ID = sp.SerialID" +
                              " join LicenseParam lp on lp.ID = sp.ParamID where lower(trim(s.CDSerial)) = lower(trim(@p0)) order by sp.ParamID", serialNumber);
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.SearchSoftwareParam: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds (customerID 0) or updates a customer, then makes its parameters for softwareID those of licParamList
        /// </summary>
        /// <param name="licParamList">columns SoftwareID, ParamID, ParamValue</param>
        /// <returns>"0#" + CustomerID; "1#-14" when the software already has a new customer's company name</returns>
        public static string UpdateCustomer(int softwareID, long customerID, string email, string name, string address,
            string contact, string phone1, string phone2, int modifiedBy, DataTable licParamList)
        {
            try
            {
                using (NpgsqlConnection connection = Open())
                using (NpgsqlTransaction transaction = connection.BeginTransaction())
                {
                    object[] values = { customerID, softwareID, email, name, address, contact, phone1, phone2, modifiedBy };
                    if (customerID == 0)
                    {
                        if (Convert.ToInt64(Command(connection, "select count(*) from SWCustomer where SoftwareID = @p1" +
                                                                " and lower(trim(CompanyName)) = lower(trim(@p3))", values).ExecuteScalar()) > 0)
                        {
                            return "1#-14";
                        }
                        customerID = Convert.ToInt64(Command(connection, "insert into SWCustomer (SoftwareID, CompanyEMail, CompanyName, Address, Contact," +
                                                                         " Phone1, Phone2, ModifiedBy) values (@p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8) returning CustomerID", values).ExecuteScalar());
                    }
                    else
                    {
                        Command(connection, "update SWCustomer set CompanyEMail = @p2, CompanyName = @p3, Address = @p4, Contact = @p5, Phone1 = @p6," +
                                            " Phone2 = @p7, ModifiedBy = @p8, ModifiedOn = now() where CustomerID = @p0", values).ExecuteNonQuery();
                    }

                    Command(connection, "delete from SWCustomerParam where CustomerID = @p0 and SoftwareID = @p1", customerID, softwareID).ExecuteNonQuery();
                    foreach (DataRow row in licParamList.Rows)
                    {
                        Command(connection, "insert into SWCustomerParam (CustomerID, SoftwareID, ParamID, ParamValue) values (@p0, @p1, @p2, @p3)",
                            customerID, Convert.ToInt32(row["SoftwareID"]), Convert.ToInt32(row["ParamID"]), row["ParamValue"].ToString()).ExecuteNonQuery();
                    }
                    transaction.Commit();
                    return "0#" + customerID;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.UpdateCustomer: " + ex.Message);
            }
        }

        /// <summary>
        /// Gives the serial its customer, HWID and version, and logs the licence issued
        /// </summary>
        /// <param name="email">SI's email; name, contact and phones are the SI's too</param>
        /// <returns>"0"; "-7" when no serial has that ID</returns>
        public static string UpdateLicense(long serialID, int softwareID, long customerID, string email, string name,
            string contact, string phone1, string phone2, int modifiedBy, string version, string hWID)
        {
            try
            {
                int added = Execute("with s as (update SWSerial set CustomerID = @p2, HWID = @p10, Version = @p9, ModifiedBy = @p8, ModifiedOn = now()" +
                                    " where ID = @p0 returning ID) insert into SWLicense (SerialID, SoftwareID, CustomerID, SIEmail, SIName, SIContact," +
                                    " SIPhone1, SIPhone2, Version, HWID, ModifiedBy) select ID, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p9, @p10, @p8 from s",
                                    serialID, softwareID, customerID, email, name, contact, phone1, phone2, modifiedBy, version, hWID);
                return added == 0 ? "-7" : "0";
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.UpdateLicense: " + ex.Message);
            }
        }
        #endregion

        #region Admin screens
        /// <summary>
        /// Employees with their PrivilegeName
        /// </summary>
        /// <param name="employeeID">EmpID; "" for all</param>
        public static DataTable GetEmployeeDetails(string employeeID)
        {
            try
            {
                return Fill("select e.*, p.PrivilegeName from Employee e left join Privilege p on p.ID = e.PrivilegeID" +
                            " where @p0 = '' or e.EmpID = @p0 order by e.ID", employeeID).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.GetEmployeeDetails: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds (employeeID 0) or updates an employee; an empty password keeps the stored one
        /// </summary>
        /// <returns>the employee's ID; "-1" when another employee holds empID</returns>
        public static string AddModEmployee(int employeeID, string empID, string name, string password, int privilegeID,
            string email, DateTime expiryDate, int modifiedBy)
        {
            try
            {
                return AddOrUpdate("select count(*) from Employee where EmpID = @p1 and ID <> @p0",
                    "insert into Employee (EmpID, Name, Password, PrivilegeID, Email, ExpiryDate, ModifiedBy)" +
                    " values (@p1, @p2, @p3, @p4, @p5, @p6, @p7) returning ID",
                    "update Employee set EmpID = @p1, Name = @p2, Password = coalesce(nullif(@p3, ''), Password), PrivilegeID = @p4," +
                    " Email = @p5, ExpiryDate = @p6, ModifiedBy = @p7, ModifiedOn = now() where ID = @p0",
                    employeeID, empID, name, password, privilegeID, email, expiryDate, modifiedBy);
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.AddModEmployee: " + ex.Message);
            }
        }

        /// <summary>
        /// Permission of a privilege on a page
        /// </summary>
        /// <returns>the Permission; "0" when none is set</returns>
        public static string GetPrivilegeDetails(int privilegeID, int pageID)
        {
            try
            {
                object permission = Scalar("select Permission from PrivilegeDetails where PrivilegeID = @p0 and PageID = @p1", privilegeID, pageID);
                return permission == null ? "0" : permission.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.GetPrivilegeDetails: " + ex.Message);
            }
        }

        /// <summary>
        /// Products
        /// </summary>
        /// <param name="id">0 for all</param>
        public static DataTable GetAllProductList(int id)
        {
            try
            {
                return Fill("select * from Software where @p0 = 0 or ID = @p0 order by ID", id).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.GetAllProductList: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds (productId 0) or updates a product
        /// </summary>
        /// <returns>the product's ID; "-1" when another product holds productCode</returns>
        public static string AppUpdateProduct(int productId, string productName, string productCode, bool isActive, string description)
        {
            try
            {
                return AddOrUpdate("select count(*) from Software where ProductCode = @p2 and ID <> @p0",
                    "insert into Software (ProductName, ProductCode, IsActive, Description) values (@p1, @p2, @p3, @p4) returning ID",
                    "update Software set ProductName = @p1, ProductCode = @p2, IsActive = @p3, Description = @p4 where ID = @p0",
                    productId, productName, productCode, isActive, description);
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.AppUpdateProduct: " + ex.Message);
            }
        }

        /// <summary>
        /// Models with their ProductName
        /// </summary>
        /// <param name="id">0 for all</param>
        public static DataTable GetAllModelList(int id)
        {
            try
            {
                return Fill("select m.*, s.ProductName from Model m left join Software s on s.ID = m.SoftwareID" +
                            " where @p0 = 0 or m.ID = @p0 order by m.ID", id).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.GetAllModelList: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds (id 0) or updates a model
        /// </summary>
        /// <returns>the model's ID; "-1" when another model of the product holds modelName</returns>
        public static string AddUpdateModel(int id, int softwareId, string modelName, string description)
        {
            try
            {
                return AddOrUpdate("select count(*) from Model where SoftwareID = @p1 and ModelName = @p2 and ID <> @p0",
                    "insert into Model (SoftwareID, ModelName, Description) values (@p1, @p2, @p3) returning ID",
                    "update Model set SoftwareID = @p1, ModelName = @p2, Description = @p3 where ID = @p0",
                    id, softwareId, modelName, description);
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.AddUpdateModel: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds (id 0) or updates a software serial
        /// </summary>
        /// <returns>the serial's ID; "-1" when another serial holds cDSerial</returns>
        public static string AppUpdateSoftwareSerial(UInt64 id, string cDSerial, int softwareID, int modelID, string remarks,
            string salesOrderNo, DateTime sODate, string orderFrom, string invoiceNo, DateTime invoiceDate, int bemoLicense,
            string sIName, int modifiedBy, int amcPeriod)
        {
            try
            {
                return AddOrUpdate("select count(*) from SWSerial where lower(trim(CDSerial)) = lower(trim(@p1)) and ID <> @p0",
                    "insert into SWSerial (CDSerial, SoftwareID, ModelID, Remarks, SalesOrderNo, SODate, OrderFrom, InvoiceNo, InvoiceDate," +
                    " BemoLicense, SIName, ModifiedBy, AMCPeriod) values (trim(@p1), @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13) returning ID",
                    "update SWSerial set CDSerial = trim(@p1), SoftwareID = @p2, ModelID = @p3, Remarks = @p4, SalesOrderNo = @p5, SODate = @p6," +
                    " OrderFrom = @p7, InvoiceNo = @p8, InvoiceDate = @p9, BemoLicense = @p10, SIName = @p11, ModifiedBy = @p12," +
                    " AMCPeriod = @p13, ModifiedOn = now() where ID = @p0",
                    (long)id, cDSerial, softwareID, modelID, remarks, salesOrderNo, sODate, orderFrom, invoiceNo, invoiceDate,
                    bemoLicense, sIName, modifiedBy, amcPeriod);
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.AppUpdateSoftwareSerial: " + ex.Message);
            }
        }

        /// <summary>
        /// Sets a serial's status: 0 active, 1 reissue allowed, 2 disabled
        /// </summary>
        /// <returns>rows changed: "1", or "0" when there is no such serial</returns>
        public static string UpdateStatusSoftwareSerial(UInt64 id, int status, int statusUpdatedBy, string statusRemarks)
        {
            try
            {
                return Execute("update SWSerial set Status = @p1, StatusUpdatedBy = @p2, StatusRemarks = @p3 where ID = @p0",
                    (long)id, status, statusUpdatedBy, statusRemarks).ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.UpdateStatusSoftwareSerial: " + ex.Message);
            }
        }
        #endregion

        #region Support, customers, licences and AMC
        /// <summary>
        /// Serials whose CDSerial, CompanyName, CompanyEMail or HWID contains the keyword
        /// </summary>
        /// <param name="keyword">"" for all</param>
        public static DataTable SupportView(string keyword)
        {
            try
            {
                return Fill("select s.ID, s.CDSerial, p.ProductName, m.ModelName, s.Status, s.CustomerID, c.CompanyName, c.CompanyEMail, s.HWID, s.Version" +
                            " from SWSerial s left join Software p on p.ID = s.SoftwareID left join Model m on m.ID = s.ModelID" +
                            " left join SWCustomer c on c.CustomerID = s.CustomerID" +
                            " where @p0 = '' or strpos(lower(s.CDSerial), lower(@p0)) > 0 or strpos(lower(c.CompanyName), lower(@p0)) > 0" +
                            " or strpos(lower(c.CompanyEMail), lower(@p0)) > 0 or strpos(lower(s.HWID), lower(@p0)) > 0 order by s.ID",
                            keyword.Trim()).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.SupportView: " + ex.Message);
            }
        }

        /// <summary>
        /// Tables [0] the serial with its product and model, [1] its parameters, [2] its licences, newest first
        /// </summary>
        /// <param name="customerId">0 for the licences of every customer</param>
        public static DataSet SerialViewDetails(UInt64 customerId, UInt64 serialId)
        {
            try
            {
                return Fill("select s.*, p.ProductName, p.ProductCode, m.ModelName from SWSerial s left join Software p on p.ID = s.SoftwareID" +
                            " left join Model m on m.ID = s.ModelID where s.ID = @p1;" +
                            " select lp.Name, sp.ParamValue from SWSerialParam sp join LicenseParam lp on lp.ID = sp.ParamID where sp.SerialID = @p1 order by lp.ID;" +
                            " select * from SWLicense where SerialID = @p1 and (@p0 = 0 or CustomerID = @p0) order by IssuedOn desc, ID desc",
                            (long)customerId, (long)serialId);
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.SerialViewDetails: " + ex.Message);
            }
        }

        /// <summary>
        /// A customer's details
        /// </summary>
        /// <param name="mode">0: [0] the customer, [1] its parameters, [2] its serials; 1: [0] its licences, newest first</param>
        public static DataSet ViewDetails(UInt64 customerId, int mode)
        {
            try
            {
                if (mode == 1)
                {
                    return Fill("select l.*, s.CDSerial from SWLicense l left join SWSerial s on s.ID = l.SerialID" +
                                " where l.CustomerID = @p0 order by l.IssuedOn desc, l.ID desc", (long)customerId);
                }
                return Fill("select * from SWCustomer where CustomerID = @p0;" +
                            " select lp.Name, cp.ParamValue from SWCustomerParam cp join LicenseParam lp on lp.ID = cp.ParamID where cp.CustomerID = @p0 order by lp.ID;" +
                            " select s.*, p.ProductName from SWSerial s left join Software p on p.ID = s.SoftwareID where s.CustomerID = @p0 order by s.ID",
                            (long)customerId);
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.ViewDetails: " + ex.Message);
            }
        }

        /// <summary>
        /// Licences issued from startDate's day to the end of endDate's day
        /// </summary>
        public static DataTable GetSwLicense(DateTime startDate, DateTime endDate)
        {
            try
            {
                return Fill("select l.*, s.CDSerial, c.CompanyName, p.ProductName from SWLicense l left join SWSerial s on s.ID = l.SerialID" +
                            " left join SWCustomer c on c.CustomerID = l.CustomerID left join Software p on p.ID = l.SoftwareID" +
                            " where l.IssuedOn >= @p0 and l.IssuedOn < @p1 order by l.IssuedOn, l.ID",
                            startDate.Date, endDate.Date.AddDays(1)).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.GetSwLicense: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds an AMC to a serial, expiring validityMonth months after lastRenewDate
        /// </summary>
        /// <returns>"1"; "0" when no serial has that ID</returns>
        public static string AddModifyAMCMaster(long serialID, DateTime lastRenewDate, int validityMonth, int updateBy,
            string proposalNo, string invoiceNo, string remarks)
        {
            try
            {
                return Execute("insert into AMC (SerialID, LastRenewDate, ValidityMonth, ExpiryDate, UpdateBy, ProposalNo, InvoiceNo, Remarks)" +
                               " select ID, @p1, @p2, @p3, @p4, @p5, @p6, @p7 from SWSerial where ID = @p0",
                               serialID, lastRenewDate, validityMonth, lastRenewDate.AddMonths(validityMonth), updateBy, proposalNo, invoiceNo, remarks).ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.AddModifyAMCMaster: " + ex.Message);
            }
        }

        /// <summary>
        /// Each serial's latest AMC, where it expires from startDate's day to the end of endDate's day
        /// </summary>
        /// <param name="endDate">null for no upper bound</param>
        public static DataTable GetAllAMC(DateTime startDate, DateTime? endDate)
        {
            try
            {
                return Fill("select a.*, s.CDSerial, p.ProductName, c.CompanyName" +
                            " from (select distinct on (SerialID) * from AMC order by SerialID, ID desc) a join SWSerial s on s.ID = a.SerialID" +
                            " left join Software p on p.ID = s.SoftwareID left join SWCustomer c on c.CustomerID = s.CustomerID" +
                            " where a.ExpiryDate >= @p0 and (@p1::timestamp is null or a.ExpiryDate < @p1) order by a.ExpiryDate, a.ID",
                            startDate.Date, endDate.HasValue ? endDate.Value.Date.AddDays(1) : (object)null).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.GetAllAMC: " + ex.Message);
            }
        }

        /// <summary>
        /// Tables [0] Message: the AMC's state from the latest ExpiryDate, [1] the serial's order and invoice, [2] its AMCs, newest first
        /// </summary>
        public static DataSet AMCViewDetails(long serialId)
        {
            try
            {
                return Fill("select case when max(ExpiryDate) is null then 'No AMC'" +
                            " when max(ExpiryDate) >= current_date then 'AMC valid till ' || to_char(max(ExpiryDate), 'YYYY-MM-DD')" +
                            " else 'AMC expired on ' || to_char(max(ExpiryDate), 'YYYY-MM-DD') end as Message from AMC where SerialID = @p0;" +
                            " select SalesOrderNo, SODate, OrderFrom, InvoiceNo, InvoiceDate, AMCPeriod from SWSerial where ID = @p0;" +
                            " select * from AMC where SerialID = @p0 order by ID desc", serialId);
            }
            catch (Exception ex)
            {
                throw new Exception("DalAdapter.AMCViewDetails: " + ex.Message);
            }
        }
        #endregion
    }
}
