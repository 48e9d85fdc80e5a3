/*
 * Forwards model list and add or update calls to the data adapter unchanged, rethrowing failures
 * as a new Exception whose message is prefixed with the method name.
 */
using System;
using System.Data;
namespace Solderel.Lms.Business.BAL
{
    class ModelBAL
    {
        internal DataTable GetAllModelList(int id)
        {
            try
            {
                return Solderel.Lms.Data.DalAdapter.GetAllModelList(id);
            }
            catch (Exception ex)
            {
                throw new Exception("ModelBAL.GetAllModelList: " + ex.Message);
            }
        }
        /// <summary>
        /// Returns the adapter's reply string as is; no input is checked here.
        /// </summary>
        internal string AddUpdateModel(int id, int softwareId, string modelName, string description)
        {
            try
            {
                return Solderel.Lms.Data.DalAdapter.AddUpdateModel(id, softwareId, modelName, description);
            }
            catch (Exception ex)
            {
                throw new Exception("ModelBAL.AddUpdateModel: " + ex.Message);
            }

        }
    }
}
