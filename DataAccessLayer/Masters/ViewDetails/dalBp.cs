/*
 * Lists every business partner in BPMaster with its type, role, address, contact and associated
 * ids, and its status description, in id order; the left join keeps partners whose status has no
 * description.
 */
using System.Data;
using Model.User;

namespace DataAccessLayer.Masters.ViewDetails
{
    public class dalBp : dalBase
    {
        public dalBp(modUsers oUser) : base(oUser) { }

        public DataTable getBPId()
        {
            return GetDataTable("BPMaster", @"SELECT B.CBPID, B.CBPTYPE, B.CBPNAME, B.CBPROLE, S.CDPSTATUSDESCRIPTION, B.CBPTYPE1, B.CBPADDRESS1, B.CBPADDRESS2,
                B.CBPADDRESS3, B.CBPADDRESS4, B.CBPZIPCODE, B.CBPPHONE, B.CBPFAX, B.CASSOCIATEDCCID, B.CASSOCIATEDDPID, B.CASSOCIATEDCCCMID
                FROM BPMaster B LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = B.CDPSTATUS ORDER BY B.CBPID");
        }
    }
}
