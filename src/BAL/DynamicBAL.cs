using System;
using System.Data;
namespace Solderel.Lms.Business.BAL
{
    /// <summary>
    /// Pass-through for query text built by the caller. The text reaches DalAdapter unchanged.
    /// </summary>
    class DynamicBAL
    {
        /// <summary>
        /// To execute select statement and return resultset in datatable
        /// </summary>
        /// <param name="query">select statement containing query</param>
        /// <returns>datatable containing result</returns>
        internal DataTable GetTable(string query)
        {
            try
            {
                return Solderel.Lms.Data.DalAdapter.GetTable(query);
            }
            catch (Exception ex)
            {
                // Only the message survives the rewrap, under the prefix shown.
                throw new Exception("DynamicBAL.getTable: " + ex.Message);
            }
        }
        /// <summary>
        /// To execute select statement and return resultset in DataSet
        /// </summary>
        /// <param name="query">select statement containing query</param>
        /// <returns>dataset containing result</returns>
        internal DataSet GetDataSet(string query)
        {
            try
            {
                return Solderel.Lms.Data.DalAdapter.GetDataSet(query);
            }
            catch (Exception ex)
            {
                throw new Exception("DynamicBAL.getDataSet: " + ex.Message);
            }
        }

        /// <summary>
        /// To execute Update Statement
        /// </summary>
        /// <param name="query"></param>
        /// <returns>No of rows modified</returns>
        internal string Update(string query)
        {
            try
            {
                // The row count comes back as a string, so callers must parse it themselves.
                return Solderel.Lms.Data.DalAdapter.Update(query);
            }
            catch (Exception ex)
            {
                throw new Exception("DynamicBAL.update: " + ex.Message);
            }
        }
    }

}
