/*
 * Reads and saves the identity documents recorded for a client holder. getDocumentReceived fetches
 * rows for a BO id and selected holder through dalDocumentReceived, converts them with
 * FillmodDocumentReceived and returns them serialized without zipping. setDocumentReceived hands
 * one modDocumentReceived to the data layer and returns its result string minus the first two
 * characters. Both use the user set in the constructor. The class does not derive from bllBase, so
 * it calls bllBase.SerializationWithoutZip as a static helper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using Model.Settings;
using Model.Masters.SetupAccounts.BoAccounts;
using DataAccessLayer.Masters.SetupAcccounts.BoAccounts;
using Model.User;

namespace BusinessLogicLayer.Masters.SetupAccounts.BoAccounts
{
    public class bllDocumentReceived
    {
        #region Properties

        /// <summary>
        /// User passed to each dalDocumentReceived this class creates.
        /// </summary>
        private Model.User.modUsers _currentUserValue;

        public Model.User.modUsers _CurrentUser
        {
            get { return _currentUserValue; }
            set { _currentUserValue = value; }
        }

        #endregion

        #region Constructor

        public bllDocumentReceived(Model.User.modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }

        #endregion

        #region Methods

        /// <summary>
        /// vBoid and vSelectedHolder go unchanged to the data layer, which selects the rows for
        /// that holder.
        /// </summary>
        public Model.Settings.modZipClass getDocumentReceived(string vBoid, string vSelectedHolder)
        {
            List<Model.Masters.SetupAccounts.BoAccounts.modDocumentReceived> _Retlst = null;
            DataTable _Dtbl = new DataAccessLayer.Masters.SetupAcccounts.BoAccounts.dalDocumentReceived(_CurrentUser).getDocumentReceived(vBoid, vSelectedHolder);

            // A null table and an empty table give different messages, and both use SendMessage
            // rather than the SendException used by setDocumentReceived.
            if (_Dtbl == null)
                ExceptionFormating.SendMessage("Document Details Not Found");

            if (_Dtbl.Rows.Count == 0)
                ExceptionFormating.SendMessage("Client Holder Details Not Found");
            else
            {
                // _Retlst is assigned only here; when this branch is not taken it keeps its null,
                // and that null is what reaches the serializer.
                _Retlst = FillmodDocumentReceived(_Dtbl);
            }

            return bllBase.SerializationWithoutZip(_Retlst);
        }


        public string setDocumentReceived(Model.Masters.SetupAccounts.BoAccounts.modDocumentReceived vDocumentReceived)
        {
            DataAccessLayer.Masters.SetupAcccounts.BoAccounts.dalDocumentReceived _dalDocumentReceived = new DataAccessLayer.Masters.SetupAcccounts.BoAccounts.dalDocumentReceived(_CurrentUser);

            string _Result = _dalDocumentReceived.setDocumentReceived(vDocumentReceived);

            // HasError judges failure from the returned string alone, and an error string is
            // passed on as the exception text.
            if (ExceptionFormating.HasError(_Result))
                ExceptionFormating.SendException(_Result);

            // The first two characters of a successful result are dropped before it is returned; a
            // result shorter than two characters would make Substring throw
            // ArgumentOutOfRangeException.
            return _Result.Substring(2);
        }


        #endregion


        #region"Fill"

        /// <summary>
        /// Maps each row to one modDocumentReceived whose properties are named after their columns.
        /// Text columns are read with GetString and date columns with GetNullableDateTime, so
        /// missing dates stay null. For a table with no rows it returns null, not an empty list;
        /// getDocumentReceived only calls it once rows exist.
        /// </summary>
        private List<Model.Masters.SetupAccounts.BoAccounts.modDocumentReceived> FillmodDocumentReceived(DataTable vDataTable)
        {
            List<Model.Masters.SetupAccounts.BoAccounts.modDocumentReceived> lst = null;

            if (vDataTable.Rows.Count == 0)
                return null;

            lst = (from DataRow dr in vDataTable.Rows
                   select new Model.Masters.SetupAccounts.BoAccounts.modDocumentReceived
                   {
                       CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                       CDPINTERNALREFERENCENO = dr.GetString("CDPINTERNALREFERENCENO"),
                       CPANNUMBERGIVEN = dr.GetString("CPANNUMBERGIVEN"),
                       CPASSPORTGIVEN = dr.GetString("CPASSPORTGIVEN"),
                       CDRIVINGLICENCEGIVEN = dr.GetString("CDRIVINGLICENCEGIVEN"),
                       CVOTERSIDGIVEN = dr.GetString("CVOTERSIDGIVEN"),
                       CMAPINCARDGIVEN = dr.GetString("CMAPINCARDGIVEN"),
                       CSIGNATUREGIVEN = dr.GetString("CSIGNATUREGIVEN"),
                       CPANCARDNUMBER = dr.GetString("CPANCARDNUMBER"),
                       DPANCARDRECDATE = dr.GetNullableDateTime("DPANCARDRECDATE"),
                       CPASSPORTNUMBER = dr.GetString("CPASSPORTNUMBER"),
                       DPASSPORTISSUEDATE = dr.GetNullableDateTime("DPASSPORTISSUEDATE"),
                       DPASSPORTEXPIRYDATE = dr.GetNullableDateTime("DPASSPORTEXPIRYDATE"),
                       CPASSPORTADDRESS1 = dr.GetString("CPASSPORTADDRESS1"),
                       CPASSPORTADDRESS2 = dr.GetString("CPASSPORTADDRESS2"),
                       CPASSPORTADDRESS3 = dr.GetString("CPASSPORTADDRESS3"),
                       CPASSPORTCITY = dr.GetString("CPASSPORTCITY"),
                       CPASSPORTSTATE = dr.GetString("CPASSPORTSTATE"),
                       CPASSPORTCOUNTRY = dr.GetString("CPASSPORTCOUNTRY"),
                       CPASSPINCODE = dr.GetString("CPASSPINCODE"),
                       CPASSPORTTELNUMBER = dr.GetString("CPASSPORTTELNUMBER"),
                       CPASSPORTFAXNUMBER = dr.GetString("CPASSPORTFAXNUMBER"),
                       CPASSPORTEMAIL = dr.GetString("CPASSPORTEMAIL"),
                       DPASSPORTRECDATE = dr.GetNullableDateTime("DPASSPORTRECDATE"),
                       CDRIVINGLICENCENUMBER = dr.GetString("CDRIVINGLICENCENUMBER"),
                       DDRIVINGLICENCEIDATE = dr.GetNullableDateTime("DDRIVINGLICENCEIDATE"),
                       DDRIVINGLICENCEEXPDATE = dr.GetNullableDateTime("DDRIVINGLICENCEEXPDATE"),
                       CDRIVINGLICENCEADDRESS1 = dr.GetString("CDRIVINGLICENCEADDRESS1"),
                       CDRIVINGLICENCEADDRESS2 = dr.GetString("CDRIVINGLICENCEADDRESS2"),
                       CDRIVINGLICENCEADDRESS3 = dr.GetString("CDRIVINGLICENCEADDRESS3"),
                       CDRIVINGLICENCECITY = dr.GetString("CDRIVINGLICENCECITY"),
                       CDRIVINGLICENCESTATE = dr.GetString("CDRIVINGLICENCESTATE"),
                       CDRIVINGLICENCECOUNTRY = dr.GetString("CDRIVINGLICENCECOUNTRY"),
                       CDRIVINGLICENCEPINCODE = dr.GetString("CDRIVINGLICENCEPINCODE"),
                       CDRIVINGLICENCETELNUMBER = dr.GetString("CDRIVINGLICENCETELNUMBER"),
                       CDRIVINGLICENCEFAXNUMBER = dr.GetString("CDRIVINGLICENCEFAXNUMBER"),
                       CDRIVINGLICENCEEMAIL = dr.GetString("CDRIVINGLICENCEEMAIL"),
                       DDRIVINGLICENCERECDATE = dr.GetNullableDateTime("DDRIVINGLICENCERECDATE"),
                       CVOTERIDCARDNUMBER = dr.GetString("CVOTERIDCARDNUMBER"),
                       DVOTERIDCARDIDATE = dr.GetNullableDateTime("DVOTERIDCARDIDATE"),
                       DVOTERIDCARDEXPDATE = dr.GetNullableDateTime("DVOTERIDCARDEXPDATE"),
                       CVOTERIDCARDADDRESS1 = dr.GetString("CVOTERIDCARDADDRESS1"),
                       CVOTERIDCARDADDRESS2 = dr.GetString("CVOTERIDCARDADDRESS2"),
                       CVOTERIDCARDADDRESS3 = dr.GetString("CVOTERIDCARDADDRESS3"),
                       CVOTERIDCARDCITY = dr.GetString("CVOTERIDCARDCITY"),
                       CVOTERIDCARDSTATE = dr.GetString("CVOTERIDCARDSTATE"),
                       CVOTERIDCARDPINCODE = dr.GetString("CVOTERIDCARDPINCODE"),
                       CVOTERIDCARDTELNUMBER = dr.GetString("CVOTERIDCARDTELNUMBER"),
                       DVOTERIDCARDRECDATE = dr.GetNullableDateTime("DVOTERIDCARDRECDATE"),
                       CMAPINCARDNUMBER = dr.GetString("CMAPINCARDNUMBER"),
                       DMAPINCARDRECDATE = dr.GetNullableDateTime("DMAPINCARDRECDATE"),
                       DSIGRECDATE = dr.GetNullableDateTime("DSIGRECDATE"),
                       CREMARKS = dr.GetString("CREMARKS"),
                       CHOLDERFLAG = dr.GetString("CHOLDERFLAG")
                   }).ToList();
            // lst holds one entry per table row, in the table's row order.
            return lst;

        }
        #endregion


    }
}
