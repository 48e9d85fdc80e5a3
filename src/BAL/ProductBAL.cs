/*
 * Forwards product listing and add or update calls to the data adapter, rethrowing any failure as
 * a new Exception whose message starts with the class and method name.
 */
using System;
using System.Data;
namespace Solderel.Lms.Business.BAL
{
    class ProductBAL
    {
        internal DataTable GetAllProductList(int id)
        {
            try
            {
                return Solderel.Lms.Data.DalAdapter.GetAllProductList(id);
            }
            catch (Exception ex)
            {
                throw new Exception("ProductBAL.GetAllProductList: " + ex.Message);
            }
        }
        /// <summary>
        /// All five arguments pass through untouched, and the adapter's reply string is returned as
        /// is.
        /// </summary>
        internal string AppUpdateProduct(int productId, string productName,
                        string productCode, bool isActive, string description)
        {
            try
            {
                return Solderel.Lms.Data.DalAdapter.AppUpdateProduct(productId, productName,
                    productCode, isActive, description);
            }
            catch (Exception ex)
            {
                throw new Exception("ProductBAL.AppUpdateProduct: " + ex.Message);
            }

        }
    }
}
