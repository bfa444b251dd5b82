/*
 * Imports a cash and bank file in bulk through dalBulkCashBankImport, using the current user, a
 * file name, a CB series, a format number and an entry type. An error message is raised as an
 * exception, and any other message is returned as received.
 */
using Model.User;
using Model.Utility.Addon;
using DataAccessLayer.Utility.Addon;



namespace BusinessLogicLayer.Utility.Addon
{
    public class bllBulkCashBankImport
    {
        public modUsers CurModUser { get; set; }

        public bllBulkCashBankImport(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public string setBulkCashBankImport(string vFileName, string vCbSeries, int vFormat, string vEntryType)
        {
            string lmessage = string.Empty;
            lmessage = new dalBulkCashBankImport(CurModUser).setBulkCashBankImport(vFileName, vCbSeries, vFormat, vEntryType);
            if (Model.ExceptionFormating.HasError(lmessage)) Model.ExceptionFormating.SendException(lmessage);
            // The whole message is returned, with no two-character trim.
            return lmessage;
        }

    }
}
