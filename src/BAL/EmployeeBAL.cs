/*
 * Passes employee lookups to the data adapter, reshapes the adapter's employee table into an ID,
 * EmpID, Name, Privilege and Status table, and checks and prepares input before an add or update.
 * Failures are rethrown as a new Exception carrying a label plus the original message.
 */
using System;
using System.Text;
using Solderel.Lms.Data;
using Solderel.Lms.Business.DataContracts;
namespace Solderel.Lms.Business.BAL
{
    class EmployeeBAL
    {
        /// <summary>
        /// Methd For checking the validity of employee id
        /// </summary>
        /// <param name="employeeID"></param>
        internal System.Data.DataTable GetEmployeeDetails(string employeeID)
        {
            try
            {
                return Solderel.Lms.Data.DalAdapter.GetEmployeeDetails( employeeID);
            }
            catch (Exception ex)
            {
                throw new Exception("EmployeeBAL.ValidateEmployee: " + ex.Message);
            }
        }

        internal System.Data.DataTable GetAllEmployee()
        {
            try
            {
                System.Data.DataTable result = new System.Data.DataTable();
                // The source must carry ID, EmpID, Name, PrivilegeName and ExpiryDate columns,
                // since each row is read by those names below.
                System.Data.DataTable source = Solderel.Lms.Data.DalAdapter.GetEmployeeDetails("");
                // Untyped columns hold strings, and the rows below fill them by position in this
                // order.
                result.Columns.Add("ID");
                result.Columns.Add("EmpID");
                result.Columns.Add("Name");
                result.Columns.Add("Privilege");
                result.Columns.Add("Status");
                foreach (System.Data.DataRow row in source.Rows)
                {
                    System.Data.DataRow newrow = result.NewRow();
                    newrow[0] = row["ID"].ToString();
                    newrow[1] = row["EmpID"].ToString();
                    newrow[2] = row["Name"].ToString();
                    newrow[3] = row["PrivilegeName"].ToString();
                    // A row is Active only when its expiry is strictly later than now; an expiry
                    // equal to or before now gives Inactive.
                    if (Convert.ToDateTime(row["ExpiryDate"]) > DateTime.Now)
                    {
                        newrow[4] = "Active";
                    }
                    else {
                        newrow[4] = "Inactive";
                    }
                    result.Rows.Add(newrow);
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("EmployeeBAL.ValidateEmployee: " + ex.Message);
            }
        }


        /// <summary>
        /// Method to Add or Updatte Employee Details
        /// </summary>
        /// <param name="employeeID">Employee id in Solderel.LMS System ,if 0 then add</param>
        /// <param name="empID">Employee id provided by solderel</param>
        /// <param name="name">Name of employee</param>
        /// <param name="privilegeID">Privilege si of employee</param>
        /// <param name="email">E Mail of Employee</param>
        /// <param name="expiryDate">Authentication Exipiry Date</param>
        /// <param name="modifiedBy">Modified by </param>
        /// <returns></returns>
        internal int AddModEmployee(int employeeID, string empID, string name,
                    int privilegeID, string email,
                    DateTime? expiryDate,
                   int modifiedBy)
        {
            try
            {
                // Stays 0 if the adapter's reply is not an integer, so 0 is also the result for an
                // unreadable reply.
                int resultSet = 0;
                DateTime Expdate = new DateTime();
                String password = string.Empty;
                // A blank empID gives -2 and a blank name gives -3, checked in that order, so a
                // call with both blank returns -2; a null empID or name throws on Trim and is
                // rethrown wrapped.
                if (empID.Trim().Equals(""))
                {
                    return -2;
                }
                if (name.Trim().Equals(""))
                {
                    return -3;
                }
                // A missing expiry defaults to ten years after the current time.
                if (!expiryDate.HasValue)
                {
                    Expdate = DateTime.Now.AddYears(10);
                }
                else
                {
                    Expdate = expiryDate.Value;
                }
                //id 0 then new user
                if (employeeID == 0)
                {
                    // Only a new employee gets a password: the Base64 text of the MD5 hash of the
                    // trimmed empID's UTF-8 bytes, 24 characters for the 16-byte hash; updates
                    // pass an empty string.
                    System.Security.Cryptography.MD5CryptoServiceProvider md5Hash = new System.Security.Cryptography.MD5CryptoServiceProvider();
                    password = System.Convert.ToBase64String(md5Hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(empID.Trim())));
                }
                // Trimmed values are sent, so a null email throws on Trim and is rethrown wrapped.
                string strResult = Solderel.Lms.Data.DalAdapter.AddModEmployee(employeeID, empID.Trim(), name.Trim(),password,
                    privilegeID, email.Trim(),Expdate , modifiedBy);
                int.TryParse(strResult.Trim(), out resultSet);
                return resultSet;
            }
            catch (Exception ex)
            {
                throw new Exception("EmployeeBAL.AddModEmployee: " + ex.Message);
            }
        }
    }
}
