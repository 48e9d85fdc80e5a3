/*
 * Gives callers one object for validation, raw queries, and employee, product, privilege, model,
 * serial, license, AMC and mail operations. Each public method forwards its arguments to one
 * business object held in a field and returns that object's result unchanged. Only AddModEmployee
 * alters arguments, by trimming strings first. Every method is wrapped so that a failure surfaces
 * as a new plain Exception with the original message. The business objects are created with each
 * facade instance and shared by all of its calls, so the facade holds no other state and needs no
 * call order.
 */
namespace Solderel.Lms.Business
{
    using Solderel.Lms.Business.BAL;
    using Solderel.Lms.Business.DataContracts;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlTypes;

    public class ServiceFacade
    {
        #region Objects
        /// <summary>
        /// Each facade owns its own instances, created at construction and never reassigned, so all
        /// methods of one facade share them.
        /// </summary>
        private CommonValidation commonValidationBAL = new CommonValidation();
        private DynamicBAL dynamicBAL = new DynamicBAL();
        private EmployeeBAL employeeBal = new EmployeeBAL();
        private ProductBAL productBal = new ProductBAL();
        private PrivilegeBAL objPrivilegeBAL = new PrivilegeBAL();
        private ModelBAL modelBal = new ModelBAL();
        private SoftwareSerialBAL softwareSerialBal = new SoftwareSerialBAL();
        private LicenseProcessValidation licenseProcess = new LicenseProcessValidation();
        private AMCBAL objAMC = new AMCBAL();
        private LicenseBAL licBal = new LicenseBAL();
        //--------------GENERALIZED-FUNTIONS-------------
        //____________________________________________________Common__________________________
        public string NameValidation(string stringToValidate, string contolToValidate, bool checkForEmptyString, bool checkForAlphanumeric, bool checkForAlphanumericWithSpace, bool checkForCharecter, bool checkForInvalidName)
        {
            try
            {
                // Returns an empty string when every requested check passes, otherwise the first
                // failing message; with all flags false any input, even null, returns empty.
                return commonValidationBAL.NameValidation(stringToValidate, contolToValidate, checkForEmptyString, checkForAlphanumeric, checkForAlphanumericWithSpace,
                     checkForCharecter, checkForInvalidName);
            }
            catch (Exception e)
            {
                // new Exception(e.Message) keeps only the text: the inner exception, original type
                // and stack trace are not carried, so callers can tell failures apart only by
                // message. The same pattern repeats in every method below.
                throw new Exception(e.Message);
            }
        }

        public string Replace(string input)
        {
            try
            {
                // A null input comes back as null and an empty one as empty; any other text comes
                // back trimmed with its single quotes doubled.
                return commonValidationBAL.Replace(input);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public string PasswordValidation(string password)
        {
            try
            {
                // Returns an empty string for an acceptable password. A null password fails at
                // Trim and comes back as an exception whose message starts with "Error in password
                // validation:".
                return commonValidationBAL.PasswordValidation(password);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
   
        public DataTable GetTable(string query)
        {
            try
            {
                // The query text reaches DynamicBAL exactly as given, with no escaping added.
                // Replace is the facade's helper for doubling single quotes in values placed
                // inside quoted literals.
                return dynamicBAL.GetTable(query);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public DataSet GetDataSet(string query)
        {
            try
            {
                return dynamicBAL.GetDataSet(query);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public string Update(string query)
        {
            try
            {
                // Returns whatever string DynamicBAL.Update produces; the facade does not
                // interpret it.
                return dynamicBAL.Update(query);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        // USER MANAGEMENT FUNCTIONS

        public DataTable GetEmployeeDetails(string employeeID)
        {
            try
            {
                return employeeBal.GetEmployeeDetails(employeeID);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public int AddModEmployee(int employeeID, string empID, string name, int privilegeID, string email, DateTime? expiryDate, int modifiedBy)
        {
            try
            {
                // empID, name and email are trimmed before the call. A null in any of them
                // therefore throws inside the try and surfaces as a plain Exception.
                return employeeBal.AddModEmployee(employeeID, empID.Trim(), name.Trim(), privilegeID, email.Trim(), expiryDate, modifiedBy);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public DataTable GetAllEmployee()
        {
            try
            {
                return employeeBal.GetAllEmployee();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        // Product management functions..............................

        public DataTable GetAllProductList(int id)
        {
            try
            {
                return productBal.GetAllProductList(id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public int GetPrivilegeDetails(int privilegeID, int pageID)
        {
            try
            {
                // Returns the int that PrivilegeBAL computes for the privilege and page pair,
                // unchanged.
                return objPrivilegeBAL.GetPrivilegeDetails(privilegeID, pageID);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public string AppUpdateProduct(int productId, string productName, string productCode, bool isActive, string description)
        {
            try
            {
                // productName, productCode and description are forwarded untrimmed, unlike the
                // strings in AddModEmployee.
                return productBal.AppUpdateProduct(productId, productName, productCode, isActive, description);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public bool CheckServiceConnection()
        {
            try
            {
                // Returns true whenever the call reaches the facade. No business object or
                // database is touched, so it shows only that the service answers.
                return true;
            }
            
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        //For Model----------------
        public DataTable GetAllModelList(int id)
        {
            try
            {
                return modelBal.GetAllModelList(id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public string AddUpdateModel(int id, int softwareId, string modelName, string description)
        {
            try
            {
                // id and softwareId travel as given; the returned string comes straight from
                // ModelBAL.
                return modelBal.AddUpdateModel(id, softwareId, modelName, description);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        // ------ SOFTWARE SERIAL MANAGEMENT FUNCTIONS--------

        public string AppUpdateSoftwareSerial(ulong id, string cDSerial, int softwareID, int modelID, string remarks, string salesOrderNo, DateTime sODate, string orderFrom, string invoiceNo, DateTime invoiceDate, int bemoLicense, string sIName, int modifiedBy, int amcPeriod)
        {
            try
            {
                // All fourteen arguments are forwarded in the same order, including both dates,
                // which are non-nullable here; id is an unsigned 64-bit value.
                return softwareSerialBal.AppUpdateSoftwareSerial(id, cDSerial, softwareID, modelID, remarks, salesOrderNo, sODate, orderFrom, invoiceNo, invoiceDate, bemoLicense, sIName, modifiedBy, amcPeriod);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public string UpdateStatusSoftwareSerial(ulong id, int status, int statusUpdatedBy, string statusRemarks)
        {
            try
            {
                // status is an int forwarded untouched; the facade adds no check on its range.
                return softwareSerialBal.UpdateStatusSoftwareSerial(id, status, statusUpdatedBy, statusRemarks);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        
        public List<LicenseResponse> ValidateServerLicenseParam(LicenseInfo param)
        {
            try
            {
                // Server and client validation share one LicenseProcessValidation instance; both
                // return the list it builds for the given LicenseInfo.
                return licenseProcess.ValidateServerLicenseParam(param);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public List<LicenseResponse> ValidateClientLicenseParam(LicenseInfo param)
        {
            try
            {
                return licenseProcess.ValidateClientLicenseParam(param);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public string SendMail(string mailTo, string cc, string subject, string body, string attachment)
        {
            try
            {
                // Forwards to the lowercase sendMail of the license process object; cc and
                // attachment are passed through as strings without checks.
                return licenseProcess.sendMail(mailTo, cc, subject, body, attachment);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public List<ServiceStatus> CheckServiceStatus()
        {
            try
            {
                // Returns the status list that the license process object builds; unlike
                // CheckServiceConnection, this reaches a business object.
                return licenseProcess.CheckServiceStatus();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public DataTable SupportView(string keywordForsearch)
        {
            try
            {
                return softwareSerialBal.SupportView(keywordForsearch);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public DataSet SerialViewDetails(UInt64 customerId, UInt64 serialId)
        {
            try
            {
                // Customer and serial ids are unsigned here, while UpdateCustomer, UpdateLicense
                // and the AMC methods take signed Int64 ids, so callers convert between the two.
                return softwareSerialBal.SerialViewDetails(customerId, serialId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public DataSet ViewDetails(UInt64 customerId, int mode)
        {
            try
            {
                // mode is forwarded untouched; the selection it makes is decided by
                // SoftwareSerialBAL.
                return softwareSerialBal.ViewDetails(customerId, mode);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        //---------------------------------AMC--------------------------------------

        public DataTable GetAllAMC(DateTime startDate, DateTime? endDate)
        {
            try
            {
                // endDate may be null and is passed on as null; GetSwLicense further down requires
                // both dates.
                return objAMC.GetAllAMC(startDate, endDate);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        //---------------CustomerLicenseManagement-----------------
        public string UpdateCustomer(int softwareID, Int64 customerID, string email, string name, string address, string contact, string phone1, string phone2, int modifiedBy, DataTable licParamList)
        {
            try
            {
                // The caller's DataTable reference is passed on to LicenseBAL without being copied
                // by the facade.
                return licBal.UpdateCustomer(softwareID, customerID, email, name, address, contact, phone1, phone2, modifiedBy, licParamList);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public string UpdateLicense(Int64 serialID, int softwareID, Int64 customerID, string email, string name, string contact, string phone1, string phone2, int modifiedBy, string version, string hWID)
        {
            try
            {
                // Eleven arguments are forwarded in order. Unlike UpdateCustomer there is no
                // address, and version and hWID are plain strings with no format check here.
                return licBal.UpdateLicense(serialID, softwareID, customerID, email, name, contact, phone1, phone2, modifiedBy, version, hWID);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public string AddModifyAMCMaster(Int64 serialID, DateTime lastRenewDate, int validityMonth, int updateBy, string proposalNo, string invoiceNo, string remarks)
        {
            try
            {
                // lastRenewDate and validityMonth are forwarded as given; the facade does no date
                // arithmetic.
                return objAMC.AddModifyAMCMaster(serialID, lastRenewDate, validityMonth, updateBy, proposalNo, invoiceNo, remarks);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public DataSet AMCViewDetails(Int64 serialId)
        {
            try
            {
                return objAMC.AMCViewDetails(serialId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public DataTable GetSwLicense(DateTime startDate, DateTime endDate)
        {
            try
            {
                // Both dates are required here, unlike GetAllAMC; the facade does not check that
                // startDate precedes endDate.
                return licBal.GetSwLicense(startDate, endDate);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion 
    }
}
