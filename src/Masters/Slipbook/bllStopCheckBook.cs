/*
 * Handles the stopping of cheque or slip books for a client. Each method builds its own
 * dalStopCheckBook from the stored user and shapes the returned DataTable into model lists.
 * getStopBooks returns a positional container that holds the client's stop-book rows first and the
 * client's cheque ranges from getChequeAccClient second. getDISReason returns reason items for a
 * combo box. ValidateClient passes straight through to the data layer, and SaveStopCheque does the
 * same after an error check and removes the two-character status prefix. Branch logins log the
 * method name, list type and count of each list that is loaded.
 */
using System;
using System.Collections.Generic;
using DataAccessLayer;
using Model;
using System.Data;
using System.Linq;

namespace BusinessLogicLayer.Masters.Slipbook
{
    public class bllStopCheckBook
    {
        #region Global Variable
        Model.User.modUsers oModUser;
        public Model.User.modUsers _ModUser
        {
            get { return oModUser; }
            set { oModUser = value; }
        }
        public bllStopCheckBook(Model.User.modUsers _objModUser)
        {
            _ModUser = _objModUser;
        }
        #endregion
        /// <summary>
        /// Returns the data layer's answer for the client code without change.
        /// </summary>
        public string ValidateClient(string _ClientCode)
        {
            DataAccessLayer.Masters.Slipbook.dalStopCheckBook objdalStopCheckBook = new DataAccessLayer.Masters.Slipbook.dalStopCheckBook(_ModUser);
            return objdalStopCheckBook.ValidetClient(_ClientCode);
        }
        public Model.Settings.modZipClass getStopBooks(string _ClientID)
        {
            // AllowIndexing is not set, so the two lists are added without keys and a reader must
            // take them by position: stop books first, cheques second.
            Model.ListContainer ListOfRecords = new Model.ListContainer();
            DataAccessLayer.Masters.Slipbook.dalStopCheckBook objdalStopCheckBook = new DataAccessLayer.Masters.Slipbook.dalStopCheckBook(_ModUser);
            DataTable dt = objdalStopCheckBook.getStopBooks(_ClientID);
            List<Model.Masters.Slipbook.modStopCheckBook> objmodStopCheckBok = null;
            objmodStopCheckBok = (from dr in dt.Rows.Cast<System.Data.DataRow>()
                                  select new Model.Masters.Slipbook.modStopCheckBook
                                  {
                                      CSLIPBOOK = dr.GetString("CSLIPBOOK"),
                                      NSTARTCHEQUENO = dr.GetDouble("NSTARTCHEQUENO"),
                                      NENDCHEQUENO = dr.GetDouble("NENDCHEQUENO"),
                                      cSTARTCHEQUENO = dr.GetString("CSTARTCHEQUENO").Length == 10 ? dr.GetString("CSTARTCHEQUENO").PadLeft(12) : dr.GetString("CSTARTCHEQUENO"),
                                      cENDCHEQUENO = dr.GetString("CENDCHEQUENO").Length == 10 ? dr.GetString("CENDCHEQUENO").PadLeft(12) : dr.GetString("CENDCHEQUENO"),
                                      DSTOPDATE = dr.GetNullableDateTime("DSTOPDATE"),
                                      CREMARKS = dr.GetString("CREMARKS"),
                                      CSLIPBOOKTAG = dr.GetString("CSLIPBOOKTAG"),
                                      CSTATUS = dr.GetString("CSTATUS"),
                                      ClientID = dr.GetString("cclientboid"),
                                      pfxSTARTCHEQUENO = dr.GetString("CSERIALNOPFX"),
                                      pfxENDCHEQUENO = dr.GetString("CSERIALNOPFX"),
                                      CSLIPSTATUS = dr.GetString("SlipStatus"),
                                      CDISFORMAT = dr.GetString("CDISFORMAT"),
                                      IsSaved = true

                                  }).ToList();
            ListOfRecords.Add(objmodStopCheckBok);
            // getChequeAccClient returns null when the client has no cheque rows, so the second
            // entry of the container can be null.
            List<Model.Masters.Slipbook.modCheques> objmodCheques = getChequeAccClient(_ClientID);
            ListOfRecords.Add(objmodCheques);
            if (_ModUser.IsBranchLogin)
            {
                string dataToAppend = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, objmodStopCheckBok.GetType().FullName, objmodStopCheckBok.Count);
                bllHelper.WriteBranchHitLog(_ModUser.LoginName, dataToAppend);
            }
            return bllBase.ZipWithSerialization(ListOfRecords);
        }

        public List<Model.Masters.Slipbook.modCheques> getChequeAccClient(string _ClientID)
        {
            DataAccessLayer.Masters.Slipbook.dalStopCheckBook objdalClient = new DataAccessLayer.Masters.Slipbook.dalStopCheckBook(_ModUser);
            DataTable dt = objdalClient.getCheckNumber(_ClientID);
            List<Model.Masters.Slipbook.modCheques> _objmodCheques = null;
            // Returns null for an empty table before any logging. Otherwise each row becomes a
            // cheque range with its total count, tag, prefix and display format.
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            _objmodCheques = (from dr in dt.Rows.Cast<System.Data.DataRow>()
                              select new Model.Masters.Slipbook.modCheques
                              {
                                  CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                  NSTARTCHEQUENO = dr.GetDouble("NSTARTCHEQUENO"),
                                  NENDCHEQUENO = dr.GetDouble("NENDCHEQUENO"),
                                  NTOTALCHEQUES = dr.GetInt32("NTOTALCHEQUES"),
                                  CBOOKTAG = dr.GetString("CSLIPBOOKTAG"),
                                  CPREFIX = dr.GetString("CSERIALNOPFX"),
                                  CDISFORMAT = dr.GetString("CDISFORMAT"),
                              }).ToList();
            if (_ModUser.IsBranchLogin)
            {
                string dataToAppend = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _objmodCheques.GetType().FullName, _objmodCheques.Count);
                bllHelper.WriteBranchHitLog(_ModUser.LoginName, dataToAppend);
            }
            return _objmodCheques;
        }


        public string SaveStopCheque(Model.Masters.Slipbook.modStopCheckBook objmodStopCheckBook)
        {
            DataAccessLayer.Masters.Slipbook.dalStopCheckBook objdalStopCheckBook = new DataAccessLayer.Masters.Slipbook.dalStopCheckBook(_ModUser);
            string vResult = objdalStopCheckBook.SaveStopCheque(objmodStopCheckBook);
            // Same status handling as the inward save: HasError checks the string, SendException
            // receives it on error, and the first two characters are dropped from what is
            // returned.
            if (Model.ExceptionFormating.HasError(vResult))
                Model.ExceptionFormating.SendException(vResult);
            return vResult.Substring(2);
        }

        public Model.Settings.modZipClass getDISReason()
        {
            List<Model.Helper.FillAllComboBox> ltDISReason = null;
            DataTable dt = new DataAccessLayer.Masters.Slipbook.dalStopCheckBook(_ModUser).getDISReason();
            if (dt == null || dt.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("DIS Reason details not found.");
            ltDISReason = (from dr in dt.Rows.Cast<System.Data.DataRow>()
                           select new Model.Helper.FillAllComboBox
                           {
                               // The display text joins the code and the description with a
                               // hyphen, so code 5 with the description "Lost" shows "5-Lost",
                               // while the bare code is the value.
                               DISPLAYMEMBER = string.Format("{0}-{1}", dr.GetInt32("nreasoncode"), dr.GetString("creasondescription")),
                               VALUEMEMBER = dr.GetInt32("nreasoncode")
                           }).ToList();
            if (_ModUser.IsBranchLogin)
            {
                string dataToAppend = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, ltDISReason.GetType().FullName, ltDISReason.Count);
                bllHelper.WriteBranchHitLog(_ModUser.LoginName, dataToAppend);
            }
            // The list is serialized directly rather than wrapped in a ListContainer, as
            // getStopBooks does.
            return Serialization.Server.Serialize(ltDISReason);
        }
    }
}
