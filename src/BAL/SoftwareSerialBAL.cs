/*
 * Connects software-serial operations to the data adapter. Write and view methods pass their
 * arguments through and return the adapter's string, table or data set, while the two search
 * methods read the adapter's data reader row by row into lists of data-contract objects, mapping
 * database nulls to 0, null or false by field. Each reader is disposed once its rows are read, and
 * every failure is rethrown as a new Exception holding the original message, most with a class and
 * method prefix.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Solderel.Lms.Business.DataContracts;
using System.Data;
namespace Solderel.Lms.Business.BAL
{
    class SoftwareSerialBAL
    {
        /// <summary>
        /// Passes all fourteen arguments through in the same order and returns the adapter's reply
        /// string; no field is checked here.
        /// </summary>
        internal string AppUpdateSoftwareSerial(UInt64 id, string cDSerial,
            int softwareID, int modelID,
            string remarks, string salesOrderNo, DateTime sODate,
            string orderFrom, string invoiceNo,
            DateTime invoiceDate, int bemoLicense,
            string sIName, int modifiedBy, int amcPeriod)
        {
            try
            {
                return Solderel.Lms.Data.DalAdapter.AppUpdateSoftwareSerial(id, cDSerial, softwareID,
                    modelID, remarks, salesOrderNo, sODate, orderFrom, invoiceNo, invoiceDate, bemoLicense,
                    sIName, modifiedBy, amcPeriod);
            }
            catch (Exception ex)
            {
                throw new Exception("SoftwareSerialBAL.AppUpdateSoftwareSerial: " + ex.Message);
            }
        }

        internal List<SoftwareSerialDetails> GetSerialDetails(string serialNumber)
        {
            try
            {
                // An unmatched serial gives an empty list, not null.
                List<SoftwareSerialDetails> resultset = new List<SoftwareSerialDetails>();
                // The using block closes the reader even when a row fails to map, before the
                // wrapped exception leaves the method.
                using(IDataReader reader = Solderel.Lms.Data.DalAdapter.SearchSoftwareSerial(serialNumber))
                {
                    while (reader.Read())
                    {
                        SoftwareSerialDetails details = new SoftwareSerialDetails();
                        // Each column is found by name, so a missing column makes GetOrdinal
                        // throw; numeric nulls become 0, so a null ID and a stored 0 look the
                        // same.
                        details.SerialID = reader.IsDBNull(reader.GetOrdinal("ID"))?0:reader.GetInt64(reader.GetOrdinal("ID"));
                        details.SerialNumber = reader.IsDBNull(reader.GetOrdinal("CDSerial")) ? null : reader.GetString(reader.GetOrdinal("CDSerial"));
                        details.SoftwareID = reader.IsDBNull(reader.GetOrdinal("SoftwareID")) ? 0 : reader.GetInt32(reader.GetOrdinal("SoftwareID"));
                        details.Status=reader.IsDBNull(reader.GetOrdinal("Status"))?0:reader.GetInt32(reader.GetOrdinal("Status"));
                        details.IssuanceAllowed = reader.IsDBNull(reader.GetOrdinal("IssuanceAllowed")) ? 0 : reader.GetInt32(reader.GetOrdinal("IssuanceAllowed"));
                        // CustomerID stays nullable, so a serial with no customer reads as null
                        // rather than 0.
                        details.CustomerID = reader.IsDBNull(reader.GetOrdinal("CustomerID"))?(long?)null:reader.GetInt64(reader.GetOrdinal("CustomerID"));
                        details.HWID = reader.IsDBNull(reader.GetOrdinal("HWID"))?null:reader.GetString(reader.GetOrdinal("HWID"));
                        details.Version = reader.IsDBNull(reader.GetOrdinal("Version"))?null:reader.GetString(reader.GetOrdinal("Version"));
                        // Reissue is true only when the column is non-null and true; null reads as
                        // false, as does StopLicense below.
                        details.Reissue=(!reader.IsDBNull(reader.GetOrdinal("Reissue")))&&reader.GetBoolean(reader.GetOrdinal("Reissue"));
                        details.CompanyName=reader.IsDBNull(reader.GetOrdinal("CompanyName"))?null:reader.GetString(reader.GetOrdinal("CompanyName"));
                        details.CompanyEMail = reader.IsDBNull(reader.GetOrdinal("CompanyEMail")) ? null : reader.GetString(reader.GetOrdinal("CompanyEMail"));
                        details.ProductCode=reader.IsDBNull(reader.GetOrdinal("ProductCode"))?null:reader.GetString(reader.GetOrdinal("ProductCode"));
                        details.StopLicense=(!reader.IsDBNull(reader.GetOrdinal("StopLicense")))&&reader.GetBoolean(reader.GetOrdinal("StopLicense"));
                        resultset.Add(details);
                    }
                }
                return resultset;
            }
            catch (Exception ex)
            {
                throw new Exception("SoftwareSerialBAL.GetSerialDetails: " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards the status change as given and returns the adapter's reply string.
        /// </summary>
        internal string UpdateStatusSoftwareSerial(UInt64 id, int status, int statusUpdatedBy, string statusRemarks)
        {
            try
            {
                return Solderel.Lms.Data.DalAdapter.UpdateStatusSoftwareSerial(id, status,
                    statusUpdatedBy,statusRemarks);
            }
            catch (Exception ex)
            {
                throw new Exception("SoftwareSerialBAL.AppUpdateSoftwareSerial: " + ex.Message);
            }
        }
        /// <summary>
        /// Reads parameter rows for a serial the same way, taking ParamName from the Name column; a
        /// null ParamID becomes 0 and text nulls stay null.
        /// </summary>
        internal List<SoftwareParamList> GetParamDetails(string serialNumber)
        {
            try
            {
                List<SoftwareParamList> resultset = new List<SoftwareParamList>();
                // Disposed by the using block once all rows are read or a read fails.
                using (IDataReader reader = Solderel.Lms.Data.DalAdapter.SearchSoftwareParam(serialNumber))
                {
                    while (reader.Read())
                    {
                        SoftwareParamList param = new SoftwareParamList();
                        
                        param.ParamID = reader.IsDBNull(reader.GetOrdinal("ParamID"))?0: reader.GetInt32(reader.GetOrdinal("ParamID"));
                        param.ParamValue = reader.IsDBNull(reader.GetOrdinal("ParamValue"))?null:reader.GetString(reader.GetOrdinal("ParamValue"));
                        param.ParamName = reader.IsDBNull(reader.GetOrdinal("Name")) ? null : reader.GetString(reader.GetOrdinal("Name"));
                        resultset.Add(param);
                    }
                }
                return resultset;
            }
            catch (Exception ex)
            {
                throw new Exception("SoftwareSerialBAL.GetParamDetails: " + ex.Message);
            }
        }
        /// <summary>
        /// Method for Viweing Support View
        /// </summary>
        /// <param name="keywordForsearch"></param>
        /// <returns> -</returns>
        internal DataTable SupportView(string keywordForsearch)
        {
            try
            {
                // Returns the adapter's table for the keyword unchanged.
                return Solderel.Lms.Data.DalAdapter.SupportView(keywordForsearch);
            }
            catch (Exception ex)
            {
                throw new Exception("SoftwareSerialBAL.GetParamDetails: " + ex.Message);
            }
        }
        
        /// <summary>
        ///Serial Number View 
        /// </summary>
        /// <param name="customerId">customer id</param>
        /// <param name="serialId">serial id</param>
        /// <returns> - Software Details
        /// - Softeware Param
        /// - License Details</returns>
        internal DataSet SerialViewDetails(UInt64 customerId,UInt64 serialId)
        {
            try
            {
                // Returns the adapter's data set unchanged; its table order comes from the
                // adapter.
                return Solderel.Lms.Data.DalAdapter.SerialViewDetails( customerId, serialId);
            }
            catch (Exception ex)
            {
                // Only the message is kept, with no method prefix, so the text alone does not show
                // which method failed.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Method For View Details
        /// </summary>
        /// <param name="customerId">CustomerId</param>
        /// <param name="mode">0 for All details , 1 for history</param>
        /// <returns></returns>
        internal DataSet ViewDetails(UInt64 customerId, int mode)
        {
            try
            {
                // Both arguments pass straight through; mode is not checked in this method.
                return Solderel.Lms.Data.DalAdapter.ViewDetails(customerId, mode);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

  
    }
}
