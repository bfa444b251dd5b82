/*
 * Loads slip reconciliation rows and per-branch slip book rows through dalSlipReconciliation and
 * maps each DataTable row onto a model object. The result is returned either as a plain list or as
 * the single entry of a ListContainer packed with ZipWithSerialization. The class also passes
 * reconciliation updates to the data layer and strips a two-character prefix from the reply. Each
 * public method builds a new dalSlipReconciliation from CurModUser, so that user governs every
 * query. The fill methods write a branch hit log with the row count when the user is a branch
 * login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using Model.User;
using Model.Settings;
using Model.Transactions;
using System.Data;
using DataAccessLayer.Transactions;
using System.Reflection;



namespace BusinessLogicLayer.Transactions
{
    public sealed class bllSlipReconciliation
    {
        #region Property
        /// <summary>
        /// Login context handed to each data-layer object and read for IsBranchLogin and LoginName
        /// when logging. It is public and settable, so replacing it changes the user for every
        /// later call.
        /// </summary>
        public modUsers CurModUser { get; set; }
        #endregion

        //Constructor
        public bllSlipReconciliation(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Reads the reconciliation rows for the given parameters and returns them, sorted by slip
        /// number, as the single entry of a zipped ListContainer. When the table is null or empty,
        /// SendMessage is called with a not-found text and nothing is added to the container.
        /// </summary>
        public modZipClass getSlipReconciliationDetails(SlipReconciliationParam vSlipReconciliationParam)
        {
            ListContainer vListContainer = new ListContainer();
            DataTable vDT = new dalSlipReconciliation(CurModUser).getSlipReconciliationDetails(vSlipReconciliationParam);

            

            if (vDT == null) ExceptionFormating.SendMessage("Details for Slip Reconciliation not found");
            if (vDT.Rows.Count == 0) ExceptionFormating.SendMessage("Details for Slip Reconciliation not found");
            else
            {
                vListContainer.Add(FillSlipReconciliation(vDT));
            }

            // On the not-found path nothing was added before this call, so the zipped container
            // carries no list.
            return vListContainer.ZipWithSerialization();
        }

        /// <summary>
        /// Wraps the list from getSlipReconciliationZoomList as the single entry of a zipped
        /// ListContainer, for callers that expect the packed form.
        /// </summary>
        public modZipClass getSlipReconciliationZoom(SlipReconciliationParam vSlipReconciliationParam)
        {
            ListContainer vListContainer = new ListContainer();

            vListContainer.Add(getSlipReconciliationZoomList(vSlipReconciliationParam));

            return vListContainer.ZipWithSerialization();
        }

        /// <summary>
        /// Returns the per-branch slip book rows as plain objects. When the table is empty the fill
        /// is skipped and the list created at the start is returned, so the result is an empty list
        /// rather than null.
        /// </summary>
        public List<modSlipBookBranch> getSlipReconciliationZoomList(SlipReconciliationParam vSlipReconciliationParam)
        {
            List<modSlipBookBranch> vSlipBookBranchList = new List<modSlipBookBranch>();

            DataTable vDataTable = getSlipReconciliationZoomDetails(vSlipReconciliationParam);

            if (vDataTable == null) ExceptionFormating.SendMessage("Details for Slip Reconciliation of Branch not found");
            if (vDataTable.Rows.Count == 0) ExceptionFormating.SendMessage("Details for Slip Reconciliation of Branch not found");
            else
            {
                vSlipBookBranchList = FillSlipBookBranch(vDataTable);
            }

            return vSlipBookBranchList;
        }

        /// <summary>
        /// Returns the raw DataTable from the data layer with no checks, so null or empty results
        /// reach the caller unchanged. The list method above does the checking.
        /// </summary>
        public System.Data.DataTable getSlipReconciliationZoomDetails(SlipReconciliationParam vSlipReconciliationParam)
        {
            System.Data.DataTable vDT = new dalSlipReconciliation(CurModUser).getSlipReconciliationZoom(vSlipReconciliationParam);
            return vDT;
        }

        /// <summary>
        /// Sends the reconciliation update and passes the reply to ExceptionFormating.HasError,
        /// calling SendException when it reports an error. Otherwise the reply is returned without
        /// its first two characters, so "AB123" becomes "123". A reply shorter than two characters
        /// makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public string SetSlipReconciliation(SlipReconciliationParam vSlipReconciliationParam)
        {
            dalSlipReconciliation objdalSlipReconciliation = new dalSlipReconciliation(CurModUser);
            string result = objdalSlipReconciliation.SetSlipReconciliation(vSlipReconciliationParam);
            if (ExceptionFormating.HasError(result)) ExceptionFormating.SendException(result);

            return result.Substring(2);
        }

        #region Fill Methods
        /// <summary>
        /// Maps every row to a modSlipReconciliation and orders the list by cSLIPNO with the
        /// default string comparer. Slip numbers therefore sort as text, so "10" comes before "9"
        /// unless the values share a fixed width. Returns null for an empty table.
        /// </summary>
        private List<modSlipReconciliation> FillSlipReconciliation(System.Data.DataTable vDataTable)
        {
            List<modSlipReconciliation> vmodSlipReconciliationList = null;
            if (vDataTable.Rows.Count == 0) return null;
            else
            {
                // Select is true only when RECO is exactly "Y", so a row already marked reconciled
                // starts ticked. ENTRYMETHOD is read twice: as text into cENTRYMETHOD and as Int32
                // into NENTRYMETHOD. The NCONSIDERATION column feeds NCONSIDARATIONAMOUNT.
                vmodSlipReconciliationList = (from DataRow dr in vDataTable.Rows
                                              select new modSlipReconciliation
                                              {
                                                  // SLIPNO is read with GetStringWithoutTrim, while
                                                  // the other text columns use GetString. The OrderBy
                                                  // below sorts on this value as read.
                                                  cSLIPNO = dr.GetStringWithoutTrim("SLIPNO"),
                                                  cIT = dr.GetString("IT"),
                                                  cBRCODE = dr.GetString("BRCODE"),
                                                  cCMODE = dr.GetString("CMODE"),
                                                  dEXECDATE = dr.GetNullableDateTime("EXECDATE"),
                                                  cBOID = dr.GetString("BOID"),
                                                  cBONAME = dr.GetString("BONAME"),
                                                  cFMKTTYPE = dr.GetString("FMKTTYPE"),
                                                  cFROMSETT = dr.GetString("FROMSETT"),
                                                  cTMKTTYPE = dr.GetString("TMKTTYPE"),
                                                  cTOSETT = dr.GetString("TOSETT"),
                                                  cRECO = dr.GetString("RECO"),
                                                  Select = (dr.GetString("RECO") == "Y" ? true : false),
                                                  cSERIALNO = dr.GetString("SERIALNO"),
                                                  cENTRYMETHOD = dr.GetString("ENTRYMETHOD"),
                                                  cFILETYPE = dr.GetString("FILETYPE"),
                                                  cSLIPBOOKTAG = dr.GetString("SLIPBOOKTAG"),
                                                  dDDATEOFISSUE = dr.GetNullableDateTime("DDATEOFISSUE"),
                                                  nNBATCHNO = dr.GetInt64("NBATCHNO"),
                                                  CTRANSFERREASON = dr.GetString("CTRANSFERREASON"),
                                                  NCONSIDARATIONAMOUNT = dr.GetDouble("NCONSIDERATION"),
                                                  CISINCODE = dr.GetString("CISINCODE"),
                                                  CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                                  NQUANTITY = dr.GetDouble("NQUANTITY"),
                                                  CDPID = dr.GetString("DPID"),
                                                  COTHERCLIENTID = dr.GetString("OTHERCLIENTID"),
                                                  CSTATUS = dr.GetString("CSTATUS"),
                                                  CLDINSTREFNO = dr.GetString("CLDINSTREFNO"),
                                                  CBOINSTRUCTIONREF = dr.GetString("CBOINSTRUCTIONREF"),
                                                  DINSTDATETIME = dr.GetCompleteDateTime("DINSTDATETIME"),
                                                  NENTRYMETHOD = dr.GetInt32("ENTRYMETHOD"),
                                                  CMAKER = dr.GetString("CMAKER"),
                                                  CCHECKER = dr.GetString("CCHECKER"),
                                                  CRECHECKER = dr.GetString("CRECHECKER"),
                                                  CPOA = dr.GetString("CPOA"),
                                              }).OrderBy(P => P.cSLIPNO).ToList();

                // Only branch logins are logged. The entry holds the method name, the list's full
                // type name and the row count, each on its own line, so 12 rows give three lines
                // ending in 12.
                if (CurModUser.IsBranchLogin)
                {
                    string dblog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vmodSlipReconciliationList.GetType().FullName, vmodSlipReconciliationList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, dblog);
                }
                return vmodSlipReconciliationList;
            }
        }

        /// <summary>
        /// Maps every row to a modSlipBookBranch in table order, with no sorting; CSERIALNO is
        /// filled from the NSERIALNO column. Like the reconciliation fill, it returns null for an
        /// empty table and writes the same three-line branch log for branch logins.
        /// </summary>
        private List<modSlipBookBranch> FillSlipBookBranch(System.Data.DataTable vDataTable)
        {
            List<modSlipBookBranch> vSlipBookBranchList = null;
            if (vDataTable.Rows.Count == 0) return null;
            else
            {
                vSlipBookBranchList = (from DataRow dr in vDataTable.Rows
                                       select new modSlipBookBranch
                                       {
                                           CSERIALNO = dr.GetString("NSERIALNO"),
                                           CISINCODE = dr.GetString("CISINCODE"),
                                           CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                           NQUANTITY = dr.GetDouble("NQUANTITY"),
                                           CDPID = dr.GetString("DPID"),
                                           COTHERCLIENTID = dr.GetString("OTHERCLIENTID"),
                                           CSTATUS = dr.GetString("CSTATUS"),
                                           CLDINSTREFNO = dr.GetString("CLDINSTREFNO"),
                                           CBOINSTRUCTIONREF = dr.GetString("CBOINSTRUCTIONREF"),
                                           DINSTDATETIME = dr.GetCompleteDateTime("DINSTDATETIME"),
                                           NENTRYMETHOD = dr.GetInt32("NENTRYMETHOD"),
                                           CMAKER = dr.GetString("CMAKER"),
                                           CCHECKER = dr.GetString("CCHECKER"),
                                           CRECHECKER = dr.GetString("CRECHECKER"),
                                       }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    string dblog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vSlipBookBranchList.GetType().FullName, vSlipBookBranchList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, dblog);
                }
                return vSlipBookBranchList;
            }
        }
        #endregion
    }
}
