/*
 * Deletes cash and bank entries in bulk by passing a modBulkCashBankEntriesDelete to
 * dalCashBankEntriesDelete for the current user. It raises the data layer's message as an
 * exception when ExceptionFormating.HasError flags it, and otherwise returns the message
 * unchanged.
 */
using Model.User;
using Model.Utility.Addon;
using DataAccessLayer.Utility.Addon;
using Model.MainReports;


namespace BusinessLogicLayer.Utility.Addon
{
    public class bllBulkCashBankEntriesDelete
    {

        public modUsers CurModUser { get; set; }

        public bllBulkCashBankEntriesDelete(modUsers oUser)
        {
            CurModUser = oUser;
        }


        public string DeleteCashBankEntries(modBulkCashBankEntriesDelete vmodBulkCashBankEntriesDelete)
        {
            string lmessage = string.Empty;
            // The empty-string starting value is always replaced by the data layer's return value.
            lmessage = new dalCashBankEntriesDelete(CurModUser).deleteCashBankentries(vmodBulkCashBankEntriesDelete);
            if (Model.ExceptionFormating.HasError(lmessage)) Model.ExceptionFormating.SendException(lmessage);
            // The message keeps its full text; no prefix is stripped here.
            return lmessage;
        }

    }
}
