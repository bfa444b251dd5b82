/*
 * Reads and saves slip book inward records. Each method that touches data creates a new
 * dalSlipbookInward for the stored user and shapes the returned DataTable into model objects,
 * which are packed through the bllBase zip helpers. getSlipbookDetails runs three queries in a
 * fixed order: the header found by book type, start slip and prefix supplies the end slip and
 * prefix that bound the book list and totals queries. The Fill methods are public, return null for
 * an empty table, and some also write a branch hit log for branch logins.
 */
using System;
using BusinessLogicLayer;
using System.Collections.Generic;
using System.Linq;
using DataAccessLayer;
using System.Data;
using System.Reflection;
using Model;

namespace BusinessLogicLayer.Masters.Slipbook
{
    public class bllSlipbookInward
    {
        /// <summary>
        /// Backing field for CurModUser. The same user is handed to every dalSlipbookInward this
        /// class creates, and its IsBranchLogin and LoginName drive the branch hit log.
        /// </summary>
        Model.User.modUsers oCurModUser;
        public Model.User.modUsers CurModUser
        {
            get { return oCurModUser; }
            set { oCurModUser = value; }
        }

        public bllSlipbookInward(Model.User.modUsers curModUser)
        {
            CurModUser = curModUser;
        }

        public Model.Settings.modZipClass getAllSlipBookRecords()
        {
            DataAccessLayer.Masters.Slipbook.dalSlipbookInward objdalSlipbookInward = new DataAccessLayer.Masters.Slipbook.dalSlipbookInward(CurModUser);
            System.Data.DataTable dt = objdalSlipbookInward.getAllSlipBookRecords();

            // Returns null when the data layer gives no table. An empty table makes
            // FillAllSlipbookRecords return null, and that null list is passed on to
            // ZipWithSerialization.
            if (dt == null)
                return null;
            return bllBase.ZipWithSerialization(FillAllSlipbookRecords(dt));
        }

        public Model.Settings.modZipClass getSlipbookDetails(string BookType, long? StartSlipNo, string vPerFix)
        {
            Model.Masters.Slipbook.modSlipbookInward modSlipbookInwardEntity = null;
            // AllowIndexing lets the entries be stored under the names SlipBookList and
            // SlipDetails. When the header query finds no row, the container stays empty and is
            // still zipped and returned.
            Model.ListContainer ListOfRecords = new Model.ListContainer() { AllowIndexing = true };
            List<Model.Masters.Slipbook.modSlipbookInward> _LtmodsilpbookInWard;
            DataAccessLayer.Masters.Slipbook.dalSlipbookInward objdalSlipbookInward = new DataAccessLayer.Masters.Slipbook.dalSlipbookInward(CurModUser);

            System.Data.DataTable dt = objdalSlipbookInward.getSelectedSilpDetails(BookType, StartSlipNo, vPerFix);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The header row supplies the end slip number and prefix that bound the next two
                // queries, so this call must come first. The null entity passed in is replaced by
                // the newly mapped one.
                modSlipbookInwardEntity = FillSelectedSlipbookRecords(dt, modSlipbookInwardEntity);

                // Lists the books from StartSlipNo up to the header's end slip under the header's
                // prefix. An empty result gives a null list, which is still stored under
                // SlipBookList.
                dt = objdalSlipbookInward.getSelectedSlipBookList(BookType, StartSlipNo, modSlipbookInwardEntity.NENDSLIPNO, modSlipbookInwardEntity.CSLIPPERFIX);
                _LtmodsilpbookInWard = FillSlipbookInwardList(dt);
                ListOfRecords.Add("SlipBookList", _LtmodsilpbookInWard);

                // The totals query uses the same start and end slips but no prefix. Its counts are
                // written onto the header entity; if it returns no rows, FillSlipBookTotal returns
                // null and that null is stored as SlipDetails.
                dt = objdalSlipbookInward.getSlipBookTotal(BookType, StartSlipNo, modSlipbookInwardEntity.NENDSLIPNO);
                modSlipbookInwardEntity = FillSlipBookTotal(dt, modSlipbookInwardEntity);
                ListOfRecords.Add("SlipDetails", modSlipbookInwardEntity);

            }
            return bllBase.ZipListContainer(ListOfRecords);
        }

        /// <summary>
        /// The data layer returns a status string that HasError inspects and SendException receives
        /// when an error is flagged. The first two characters are cut off before the rest is
        /// returned, so the string must be at least two characters long.
        /// </summary>
        public string InsertUpdateSlipbookInward(Model.Masters.Slipbook.modSlipbookInward modSlipbookInward)
        {
            Model.ListContainer ListOfRecords = new Model.ListContainer() { AllowIndexing = true };
            DataAccessLayer.Masters.Slipbook.dalSlipbookInward objdalSlipbookInward = new DataAccessLayer.Masters.Slipbook.dalSlipbookInward(CurModUser);
            var vResult = objdalSlipbookInward.InsertUpdateSlipbookInward(modSlipbookInward);
            if (Model.ExceptionFormating.HasError(vResult))
                Model.ExceptionFormating.SendException(vResult);
            return vResult.Substring(2);
        }

        /// <summary>
        /// Maps only the first row of the table, and the argument is overwritten by the new object.
        /// The prefix is read from column CSERIALNOPFX into CSLIPPERFIX.
        /// </summary>
        public Model.Masters.Slipbook.modSlipbookInward FillSelectedSlipbookRecords(System.Data.DataTable vDataTable, Model.Masters.Slipbook.modSlipbookInward modSlipbookInward)
        {
            if (vDataTable.Rows.Count == 0)
                return null;
            modSlipbookInward = (from dr in vDataTable.Rows.Cast<System.Data.DataRow>()
                                 select new Model.Masters.Slipbook.modSlipbookInward
                                 {
                                     NTRANSACTIONNO = dr.GetInt64("ntransactionno"),
                                     CSLIPBOOKTAG = dr.GetString("cslipbooktag"),
                                     DINWARDDATE = dr.GetDateTime("dinwarddate"),
                                     NSTARTSLIPNO = dr.GetInt64("nstartslipno"),
                                     NENDSLIPNO = dr.GetInt64("nendslipno"),
                                     NSTARTBOOKNO = dr.GetInt64("nstartbookno"),
                                     NNOOFSLIPSPERBOOK = dr.GetInt32("nnoofslipsperbook"),
                                     NENDBOOKNO = dr.GetInt64("nendbookno"),
                                     CSLIPPERFIX = dr.GetString("CSERIALNOPFX"),
                                     CDISFORMAT = dr.GetString("CDISFORMAT"),
                                 }
                      ).ToList().ElementAt(0);
            return modSlipbookInward;
        }

        public List<Model.Masters.Slipbook.modSlipBase> FillAllSlipbookRecords(System.Data.DataTable vDataTable)
        {
            List<Model.Masters.Slipbook.modSlipBase> _LtmodsilpbookInWard = null;

            if (vDataTable.Rows.Count == 0)
                return null;
            // Builds the lighter modSlipBase for each row through a parallel query, so the order
            // of the list is not tied to the row order of the table.
            _LtmodsilpbookInWard = (from dr in vDataTable.Rows.Cast<System.Data.DataRow>().AsParallel()
                                    select new Model.Masters.Slipbook.modSlipBase
                                    {
                                        NTRANSACTIONNO = dr.GetInt64("ntransactionno"),
                                        CSLIPBOOKTAG = dr.GetString("cslipbooktag"),
                                        DINWARDDATE = dr.GetDateTime("dinwarddate"),
                                        NSTARTSLIPNO = dr.GetInt64("nstartslipno"),
                                        NENDSLIPNO = dr.GetInt64("nendslipno"),
                                        NSTARTBOOKNO = dr.GetInt64("nstartbookno"),
                                        NNOOFSLIPSPERBOOK = dr.GetInt32("nnoofslipsperbook"),
                                        NENDBOOKNO = dr.GetInt64("nendbookno"),
                                        CSERIALNOPFX = dr.GetString("CSERIALNOPFX"),
                                    }).AsParallel().ToList();
            // For branch logins, logs three newline-separated lines under the login name: the
            // method name, the list's full type name and the row count. For a 25-row table the
            // last line is 25.
            if (CurModUser.IsBranchLogin)
            {
                string dataToAppend = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _LtmodsilpbookInWard.GetType().FullName, _LtmodsilpbookInWard.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, dataToAppend);
            }
            return _LtmodsilpbookInWard;
        }

        public List<Model.Masters.Slipbook.modSlipbookInward> FillSlipbookInwardList(System.Data.DataTable vDataTable)
        {
            List<Model.Masters.Slipbook.modSlipbookInward> _LtmodsilpbookInWard = null;

            if (vDataTable.Rows.Count == 0)
                return null;
            // NBOOKNUMBER fills NSTARTBOOKNO. Slip numbers are read as strings and left-padded
            // with spaces to 12 characters, so "1234567890" becomes "  1234567890", while values
            // of 12 or more characters stay as they are. DISSUEDON is read as nullable, so rows
            // without an issue date are kept.
            _LtmodsilpbookInWard = (from dr in vDataTable.Rows.Cast<System.Data.DataRow>()
                                    select new Model.Masters.Slipbook.modSlipbookInward
                                    {
                                        NSTARTBOOKNO = dr.GetInt64("NBOOKNUMBER"),
                                        CSTARTSLIPNO = dr.GetString("NSTARTSLIPNO").PadLeft(12),
                                        CENDSLIPNO = dr.GetString("NENDSLIPNO").PadLeft(12),
                                        NNOOFSLIPSPERBOOK = dr.GetInt32("NOOFSLIPS"),
                                        Alloted = dr.GetString("ALLOTED"),
                                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                        CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                        DISSUEDON = dr.GetNullableDateTime("DISSUEDON"),
                                        CSTATUS = dr.GetString("CSTATUS"),
                                    }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                string dataToAppend = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _LtmodsilpbookInWard.GetType().FullName, _LtmodsilpbookInWard.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, dataToAppend);
            }
            return _LtmodsilpbookInWard;
        }

        public Model.Masters.Slipbook.modSlipbookInward FillSlipBookTotal(System.Data.DataTable vDataTable, Model.Masters.Slipbook.modSlipbookInward modSlipbookInward)
        {
            if (vDataTable.Rows.Count == 0)
                return null;
            // Copies Total, Altotal and Dtotal onto the passed entity as the received, allotted
            // and destroyed counts. With several rows, the last row's values are the ones kept.
            foreach (System.Data.DataRow dr in vDataTable.Rows)
            {
                modSlipbookInward.NRECEVIED = dr.GetInt64("Total");
                modSlipbookInward.NALLOTED = dr.GetInt64("Altotal");
                modSlipbookInward.NDESTROYED = dr.GetInt64("Dtotal");
            }
            return modSlipbookInward;
        }

        public List<Model.Masters.Slipbook.modSlipbookInward> FillClient(System.Data.DataTable vDataTable)
        {
            List<Model.Masters.Slipbook.modSlipbookInward> _LtmodsilpbookInWard = null;

            if (vDataTable.Rows.Count == 0)
                return null;
            // Unlike FillSlipbookInwardList, DISSUEDON is read here as a non-nullable date, and
            // only the client id, name and issue date are filled.
            _LtmodsilpbookInWard = (from dr in vDataTable.Rows.Cast<System.Data.DataRow>()
                                    select new Model.Masters.Slipbook.modSlipbookInward
                                    {
                                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                        CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                        DISSUEDON = dr.GetDateTime("DISSUEDON")
                                    }).ToList();
            return _LtmodsilpbookInWard;
        }
    }
}
