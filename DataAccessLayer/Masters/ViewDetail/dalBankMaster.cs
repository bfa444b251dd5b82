using System.Data;
using Model;
using Model.User;

namespace DataAccessLayer.Masters.ViewDetail
{
    public class dalBankMaster : dalBase
    {
        public dalBankMaster(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The bank branches when the package asks for the bank master; otherwise no rows.
        /// </summary>
        public DataTable getAllBankDetail(Package package)
        {
            if (!package.BankMaster)
                return new DataTable("BankMaster");
            return GetDataTable("BankMaster", @"SELECT CBANKID, CBANKIFSC, CBANKMICR, CBANKNAME, CBRANCHNAME, CBANKADDRESS1, CBANKADDRESS2, CBANKADDRESS3,
                CBANKADDRESS4, CBANKPINCODE, NSTATUS FROM BankMaster ORDER BY CBANKNAME, CBRANCHNAME, CBANKID");
        }
    }
}
