/*
 * Looks up the permission a privilege has for a page through the data adapter.
 */
using System;
using Solderel.Lms.Business.DataContracts;
namespace Solderel.Lms.Business.BAL
{
    class PrivilegeBAL
    {
        internal int GetPrivilegeDetails(int privilegeID, int pageID)
        {
            try
            {
                int Permission = 0;
                // A null or non-integer reply leaves Permission at 0.
                int.TryParse(Solderel.Lms.Data.DalAdapter.GetPrivilegeDetails(privilegeID, pageID), out Permission);
                return Permission;
            }
            catch (Exception ex)
            {
                throw new Exception("PrivilegeBAL.GetPrivilegeDetails : " + ex.Message);
            }
        }
    }
}
