/*
 * Stores a client's scanned signature in two data-access steps for the current user.
 * SetClientSignature runs first, and SaveClientSignature runs only if the first step's message has
 * no error. Any error message is passed to ExceptionFormating.SendException.
 */
using DAL_STATIC_DATA = DataAccessLayer.StaticData;
using MODEL_HELPER = Model.Helper;
using MODEL_USERS = Model.User;

namespace BusinessLogicLayer.StaticData
{
    public class bllSaveScannedDocuments
    {
        public MODEL_USERS.modUsers CurModUser { get; set; }
        public bllSaveScannedDocuments(MODEL_USERS.modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        /// <summary>
        /// Returns the last message produced: the first step's message when it reports an error,
        /// otherwise the second step's message.
        /// </summary>
        public string SetClientSignature(MODEL_HELPER.modScanControl vScanControl)
        {
            string returnMessage = string.Empty;
            DAL_STATIC_DATA.dalSaveScannedDocuments objdalSaveScannedDocuments = new DAL_STATIC_DATA.dalSaveScannedDocuments(this.CurModUser);
            returnMessage = objdalSaveScannedDocuments.SetClientSignature(vScanControl);
            if (Model.ExceptionFormating.HasError(returnMessage))
            {
                Model.ExceptionFormating.SendException(returnMessage);
            }

            else
            {
                returnMessage = string.Empty;
                // The second step uses a new data-access object built with the same user.
                objdalSaveScannedDocuments = new DAL_STATIC_DATA.dalSaveScannedDocuments(this.CurModUser);
                returnMessage = objdalSaveScannedDocuments.SaveClientSignature(vScanControl);
                if (Model.ExceptionFormating.HasError(returnMessage))
                {
                    Model.ExceptionFormating.SendException(returnMessage);
                }
            }
            return returnMessage;
        }
    }
}
