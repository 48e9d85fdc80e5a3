using System;
using System.Data;
namespace Solderel.Lms.Business.BAL
{
    /// <summary>
    /// Business layer for AMC records. Each method forwards to DalAdapter and rewraps any failure.
    /// </summary>
    class AMCBAL
    {
        /// <summary>
        /// Method for Viewing AMC Details
        /// </summary>
        /// <param name="startDate">StartDate of Range</param>
        /// <param name="endDate">EndDate of Range</param>
        /// <returns>DataTable containing list of AMC</returns>
        internal DataTable GetAllAMC(DateTime startDate, DateTime? endDate)
        {
            try
            {
                // A null endDate is passed through unchanged. No default range end is applied at
                // this layer.
                return Solderel.Lms.Data.DalAdapter.GetAllAMC(startDate, endDate);
            }
            catch (Exception ex)
            {
                // The new exception carries only the message text, prefixed with class and method,
                // and no inner exception or original stack trace.
                throw new Exception("AMCBAL.GetAllAMC: " + ex.Message);
            }
        }

        /// <summary>
        /// Method for Modifying AMC Details
        /// </summary>
        /// <param name="serialID">Software Serial ID</param>
        /// <param name="lastRenewDate">Last Renew Date </param>
        /// <param name="validityMonth">No of Months to Extend</param>
        /// <param name="updateBy">Updated By (User id)</param>
        /// <param name="proposalNo">Proposal Number</param>
        /// <param name="invoiceNo">Invoice Number</param>
        /// <param name="remarks">Remarks</param>
        /// <returns>0 on failure; else 1 </returns>
        internal string AddModifyAMCMaster(long serialID, DateTime lastRenewDate, int validityMonth, int updateBy, string proposalNo, string invoiceNo, string remarks)
        {
            try
            {
                // None of the arguments are checked here. The data layer's string result is
                // returned as is, not converted to a number.
                return Solderel.Lms.Data.DalAdapter.AddModifyAMCMaster(serialID, lastRenewDate, validityMonth, updateBy, proposalNo, invoiceNo, remarks);
            }
            catch (Exception ex)
            {
                throw new Exception("AMCBAL.AddModifyAMCMaster: " + ex.Message);
            }
        }
        /// <summary>
        /// Method for View AMC Details by revision
        /// </summary>
        /// <param name="serialId">Software serial Id</param>
        /// <returns>Dataset : table index 0 ,data - AMC Messages
        /// table index 1 - AMC References
        /// table index 2 - AMC History</returns>
        internal DataSet AMCViewDetails(long serialId)
        {
            try
            {
                // The data layer decides the table order, and callers read the tables by index.
                return Solderel.Lms.Data.DalAdapter.AMCViewDetails(serialId);
            }
            catch (Exception ex)
            {
                throw new Exception("AMCBAL.AMCViewDetails: " + ex.Message);
            }
        }
    }
}
