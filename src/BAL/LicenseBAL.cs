using System;
using System.Data;
using Solderel.Lms.Business.DataContracts;
namespace Solderel.Lms.Business.BAL
{
    /// <summary>
    /// Customer and license writes plus license listing, all forwarded to DalAdapter.
    /// </summary>
    class LicenseBAL
    {
        /// <summary>
        /// Insert or Update the customer details
        /// </summary>
        /// <param name="softwareID"></param>
        /// <param name="customerID">0 to create new customer</param>
        /// <param name="email"></param>
        /// <param name="name"></param>
        /// <param name="address"></param>
        /// <param name="contact"></param>
        /// <param name="phone1"></param>
        /// <param name="phone2"></param>
        /// <param name="modifiedBy"></param>
        /// <param name="licParamList"></param>
        /// <returns></returns>
        internal string UpdateCustomer(int softwareID, long customerID, string email, string name, 
            string address,
            string contact, string phone1, string phone2, 
            int modifiedBy,DataTable licParamList)
        {
            try
            {
                // licParamList is handed over as given. Its columns are whatever the data layer
                // expects, and nothing is checked here.
                return Solderel.Lms.Data.DalAdapter.UpdateCustomer(softwareID, customerID, email, name,
                    address, contact, phone1, phone2, modifiedBy, licParamList);
            }
            catch (Exception ex)
            {
                throw new Exception("LicenseBAL.UpdateCustomer: " + ex.Message);
            }
        }
        /// <summary>
        /// Method For Updating License
        /// </summary>
        /// <param name="serialID">0 to create new license</param>
        /// <param name="softwareID"></param>
        /// <param name="customerID"></param>
        /// <param name="email"></param>
        /// <param name="name"></param>
        /// <param name="contact"></param>
        /// <param name="phone1"></param>
        /// <param name="phone2"></param>
        /// <param name="modifiedBy"></param>
        /// <param name="version"></param>
        /// <param name="hWID"></param>
        /// <returns></returns>
        internal string UpdateLicense(long serialID, int softwareID, long customerID, string email, string name, 
            string contact, string phone1, string phone2,
            int modifiedBy, string version, string hWID)
        {
            
            try
            {
                // serialID, version and hWID are not checked. Null or empty values reach the data
                // layer unchanged.
                return Solderel.Lms.Data.DalAdapter.UpdateLicense(serialID, softwareID, customerID, email, name,
                    contact, phone1, phone2,
                    modifiedBy, version, hWID);
            }
            catch (Exception ex)
            {
                throw new Exception("LicenseBAL.UpdateLicense: " + ex.Message);
            }
        }
        /// <summary>
        /// Method for listing software licenses in a date range
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        internal DataTable GetSwLicense(DateTime startDate, DateTime endDate)
        {
            try
            {
                // Both bounds are required here, unlike AMCBAL.GetAllAMC, whose end date may be
                // null.
                return Solderel.Lms.Data.DalAdapter.GetSwLicense(startDate, endDate);
            }
            catch (Exception ex)
            {
                throw new Exception("LicenseDAO.GetSwLicense: " + ex.Message);
            }
        }
    }
}
