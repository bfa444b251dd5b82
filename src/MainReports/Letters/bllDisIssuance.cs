/*
 * Produces DIS issuance letter data and lists of unused slips. The issuance paths get a DataTable
 * from dalDisIssuance, sort it by BOID and pass it to FillDisIssuance, which builds one entry per
 * client and attaches that client's slip books. With IsDeliveryInst set, getUnusedDISList also
 * reads a pipe-delimited result from the output folder, and each client gets the unused slips that
 * match its BOID. ApplyIndex numbers clients with instance counters, so results depend on row
 * order.
 */
using Model;
using Model.MainReports.Letters;
using Model.Settings;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;

namespace BusinessLogicLayer.MainReports.Letters
{
    public sealed class bllDisIssuance
    {
        /// <summary>
        /// State for ApplyIndex: the previous BOID, its number, and the next number to hand out.
        /// The counters are not reset between calls on one instance.
        /// </summary>
        private int _OldIndex;
        private string _OldBOID;
        private Model.User.modUsers _CurModUser;
        private int _CurrentIndex = 1;

        public Model.User.modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        public bllDisIssuance(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Returns a zipped ListContainer of client entries and reports a message when the query
        /// returns no rows. With IsDeliveryInst set, each client can also carry its unused slips.
        /// </summary>
        public modZipClass getDisIssuanceDetails(DisIssuanceParam vDisIssuanceParam)
        {
            ListContainer lstContainer = new ListContainer();
            List<modDisIssuance> mDisIssuance = new List<modDisIssuance>();
            System.Data.DataTable dtDisIssuance = new DataAccessLayer.MainReports.Letters.dalDisIssuance(CurModUser).getDisIssuanceDetails(vDisIssuanceParam);
            dtDisIssuance.TableName = "tblDisIssuance";
            if (dtDisIssuance != null && dtDisIssuance.Rows.Count == 0) ExceptionFormating.SendMessage("Dis-Issuance Details Does Not Exist.");
            if (dtDisIssuance.Rows.Count > 0)
            {
                // Sorting by BOID puts each client's rows next to each other. The neighbour
                // removal and ApplyIndex in FillDisIssuance only merge adjacent rows.
                dtDisIssuance.DefaultView.Sort = "CCLIENTBOID";
                mDisIssuance = FillDisIssuance(dtDisIssuance.DefaultView.ToTable());                
            }

            if (vDisIssuanceParam.IsDeliveryInst)
            {
                List<modClientDis> UnusedDIs = getUnusedDISList(vDisIssuanceParam.FromClientCode, vDisIssuanceParam.ToClientCode, null, null, null);
                // Only the previous BOID is cleared; _OldIndex and _CurrentIndex keep their
                // values.
                _OldBOID = string.Empty;
                if (UnusedDIs != null && UnusedDIs.Count > 0)
                {
                    // Each client gets the unused slips whose BOID matches. When no unused slips
                    // come back at all, UNUSEDDIS is left unassigned.
                    for (int i = 0; i < mDisIssuance.Count; i++)
                    {
                        mDisIssuance[i].UNUSEDDIS = new List<modClientDis>();
                        mDisIssuance[i].UNUSEDDIS.AddRange(UnusedDIs.Where(x => x.CCLIENTBOID == mDisIssuance[i].CCLIENTBOID).ToList());
                    }
                }
                // This branch adds the list with Add, while the other branch uses AddCollection.
                lstContainer.Add(mDisIssuance);
            }
            else lstContainer.AddCollection(mDisIssuance);
            return bllBase.ZipWithSerialization(lstContainer);
        }

        /// <summary>
        /// Passes the filters on to getUnusedDISList in its own parameter order and returns the
        /// zipped list. For no matches, it reports a message and the zipped list is empty.
        /// </summary>
        public modZipClass getUnUsedSlip(string DISFormat, string FromClient = null, string Toclient = null, string vInstructionType = null, string FromDate = null, string ToDate = null)
        {
            List<modClientDis> UnusedDIs = new List<modClientDis>();
            UnusedDIs = getUnusedDISList(FromClient, Toclient, FromDate, ToDate, vInstructionType, DISFormat);
            if (UnusedDIs.Count == 0) ExceptionFormating.SendMessage("Un-Used Slip Details Not Found.");
            return bllBase.ZipWithSerialization(UnusedDIs);
        }

        /// <summary>
        /// Same flow as getDisIssuanceDetails, but it returns a dictionary with the list under
        /// "DisIssuance" in both branches and leaves the table unnamed.
        /// </summary>
        public Dictionary<string, object> getDisIssuanceXtraReport(DisIssuanceParam vDisIssuanceParam)
        {
            Dictionary<string, object> objReport = new Dictionary<string, object>();
            System.Collections.Generic.List<modDisIssuance> mDisIssuance = new System.Collections.Generic.List<modDisIssuance>();
            System.Data.DataTable dtDisIssuance = new DataAccessLayer.MainReports.Letters.dalDisIssuance(CurModUser).getDisIssuanceDetails(vDisIssuanceParam);
            if (dtDisIssuance != null && dtDisIssuance.Rows.Count == 0) ExceptionFormating.SendMessage("Dis-Issuance Details Does Not Exist.");
            if (dtDisIssuance.Rows.Count > 0)
            {
                dtDisIssuance.DefaultView.Sort = "CCLIENTBOID";
                mDisIssuance = FillDisIssuance(dtDisIssuance.DefaultView.ToTable());
            }

            if (vDisIssuanceParam.IsDeliveryInst)
            {
                List<modClientDis> UnusedDIs = getUnusedDISList(vDisIssuanceParam.FromClientCode, vDisIssuanceParam.ToClientCode, null, null, null);
                if (UnusedDIs != null && UnusedDIs.Count > 0)
                {
                    mDisIssuance.ForEach(x =>
                    {
                        x.UNUSEDDIS = UnusedDIs.Where(p => p.CCLIENTBOID == x.CCLIENTBOID).ToList();
                    });
                }
                objReport.Add("DisIssuance", mDisIssuance);
            }
            else objReport.Add("DisIssuance", mDisIssuance);

            return objReport;
        }

        /// <summary>
        /// Consecutive equal BOIDs share a number and a changed BOID takes the next one. Sorted
        /// input A, A, B gives 1, 1, 2.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID)
            {
                return _OldIndex;
            }
            else
            {
                _OldBOID = currentBOID;
                _OldIndex += 1;
                return _CurrentIndex++;
            }
        }

        private bool CheckIndex()
        {
            if (_CurrentIndex == _OldIndex)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// One entry per client, with its slip books attached. The cheque columns and the book type
        /// are dropped before the distinct copy so rows that differ only by book collapse to one
        /// client row.
        /// </summary>
        List<modDisIssuance> FillDisIssuance(System.Data.DataTable vDataTable)
        {
            List<modDisIssuance> mDisIssuance = null;
            if (vDataTable.Rows.Count == 0) return null;
            // The column names are compared in lower case, so these four are dropped whatever
            // their casing. The distinct copy then has no per-book values.
            var columnNames = vDataTable.GetColumnNames().ToList();
            columnNames.RemoveAll(x => x.ToLower() == "ntotalcheques" || x.ToLower() == "nstartchequeno" || x.ToLower() == "nendchequeno" || x.ToLower() == "booktype");
            var dtData = vDataTable.DefaultView.ToTable(true, columnNames.ToArray());
            // Rows that still differ in a kept column survive the distinct copy; the loop below
            // keeps the first of each run of equal BOIDs.
            mDisIssuance = dtData.Rows.Cast<DataRow>().Select(dr =>
            {
                return new modDisIssuance()
                {
                    INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                    CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                    CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                    CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                    CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                    CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                    CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
                    CCLIENTFAXNO = dr.GetString("CCLIENTFAXNO"),
                    CEMAILADDRESS = dr.GetString("CEMAILADDRESS"),
                    CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                    CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                    CSECONDHOLDERNAME = dr.GetString("CSECONDHOLDERNAME"),
                    CTHIRDHOLDERNAME = dr.GetString("CTHIRDHOLDERNAME"),
                    CCLIENTMOBILENO = bllHelper.MaskMobileNumber(dr.GetString("Cclientmobileno"), 1, 2),
                }; 
            }).ToList();

            // Removes every following neighbour with the same BOID. Example: A, A, A becomes A.
            for (int dd = 0; dd < mDisIssuance.Count; dd++)
            {
                while (mDisIssuance.Count > dd + 1 && mDisIssuance[dd].CCLIENTBOID == mDisIssuance[dd + 1].CCLIENTBOID)
                {
                    mDisIssuance.RemoveAt(dd + 1);
                }
            }

            // For each client, the full table, which still has the cheque columns, is scanned for
            // rows with that BOID; this costs one pass per client.
            for (int i = 0; i < mDisIssuance.Count; i++)
            {
                // Serial numbers restart for every client, so a client with three books gets 1, 2,
                // 3.
                int j = 1;
                // ToList runs inside the loop, so the lambda's i and j are read while they still
                // refer to this client.
                mDisIssuance[i].SlipDetails = vDataTable.Rows.Cast<DataRow>().Where(dr => dr.GetString("CCLIENTBOID") == mDisIssuance[i].CCLIENTBOID).Select(dr => new modClientSlip
                {
                    NSRNO = j++,
                    NBOOKSIZE = dr.GetInt32("ntotalcheques"),
                    NSTARTCHEQUENO = dr.GetInt64("nstartchequeno"),
                    NENDCHEQUENO = dr.GetInt64("nendchequeno"),
                    CBOOKTYPE = dr.GetString("BOOKTYPE"),
                }).ToList();
            }

            // For branch logins, the audit text is the method name, the list type and the client
            // count, one per line.
            if (CurModUser.IsBranchLogin)
            {
                string objAuditResult = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, mDisIssuance.GetType().FullName, mDisIssuance.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, objAuditResult);
            }

            return mDisIssuance;
        }

        /// <summary>
        /// Asks the data layer for unused slips under a fresh GUID name, then reads that name from
        /// the user's output folder and parses one modClientDis per line. A blank instruction type
        /// is passed on as an empty string, and DISFormat defaults to "N".
        /// </summary>
        public List<modClientDis> getUnusedDISList(string FromClient = null, string Toclient = null, string FromDate = null, string ToDate = null, string vInstructionType = null, string DISFormat = "N")
        {
            DataAccessLayer.MainReports.Letters.dalDisIssuance dl_DisIssuance = new DataAccessLayer.MainReports.Letters.dalDisIssuance(CurModUser);
            List<modClientDis> UnusedDIs = new List<modClientDis>();
            string resultFilename = Guid.NewGuid().ToString();
            dl_DisIssuance.getUnusedDIS(FromClient, Toclient, FromDate, ToDate, resultFilename, DISFormat, String.IsNullOrWhiteSpace(vInstructionType) ? string.Empty : vInstructionType);
            string contents = string.Empty;
            contents = bllHelper.DownloadFile(Path.Combine(CurModUser.COUTPUTFOLDERPATH, resultFilename));
            // Empty content splits into one empty element, so the loop below runs zero times.
            string[] lines = contents.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            if (lines != null && lines.Count() > 0)
            {
                // The last element is not parsed; when the content ends with a newline, that
                // element is the empty text after it.
                for (int i = 0; i < lines.Length - 1; i++)
                {
                    // Each line must have at least nine pipe-separated cells: BOID, name, slip
                    // from, slip to, instruction type, issue date, book size, book tag, DIS
                    // format.
                    string[] cells = lines[i].Split('|');
                    modClientDis objUnUsedDIS = new modClientDis();
                    objUnUsedDIS.CCLIENTBOID = ((!string.IsNullOrEmpty(cells[0])) ? cells[0].ToString().Trim() : string.Empty);
                    objUnUsedDIS.CCLIENTNAME = ((!string.IsNullOrEmpty(cells[1])) ? cells[1].ToString().Trim() : string.Empty);
                    objUnUsedDIS.NSLIPNUMBERFROM = (string.IsNullOrEmpty(cells[2]) ? (long?)null : Convert.ToInt64(cells[2]));
                    objUnUsedDIS.NTOSLIPNO = (string.IsNullOrEmpty(cells[3]) ? (long?)null : Convert.ToInt64(cells[3]));
                    objUnUsedDIS.CINSTRUCTIONTYPE = ((!string.IsNullOrEmpty(cells[4])) ? cells[4].ToString().Trim() : string.Empty);
                    // Parsed with Convert.ToDateTime and rewritten as day/month/year text.
                    objUnUsedDIS.DISSUEDATE = ((!string.IsNullOrEmpty(cells[5])) ? Convert.ToDateTime(cells[5]).ToString("dd/MM/yyyy") : string.Empty);
                    objUnUsedDIS.NBOOKSIZE = ((!string.IsNullOrEmpty(cells[6])) ? Convert.ToInt32(cells[6]) : 0);
                    // Inclusive count of slips, so 101 to 150 gives 50 leaves.
                    objUnUsedDIS.NLEAVES = Convert.ToInt32(objUnUsedDIS.NTOSLIPNO - objUnUsedDIS.NSLIPNUMBERFROM) + 1;
                    objUnUsedDIS.CSLIPBOOKTAG = ((!string.IsNullOrEmpty(cells[7])) ? cells[7].ToString().Trim() : string.Empty);
                    objUnUsedDIS.CDISFORMAT = ((!string.IsNullOrEmpty(cells[8])) ? cells[8].ToString().Trim() : string.Empty); 
                    objUnUsedDIS.Metadata = true;
                    UnusedDIs.Add(objUnUsedDIS);
                }

                if (CurModUser.IsBranchLogin)
                {
                    string objAuditResult = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, UnusedDIs.GetType().FullName, UnusedDIs.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, objAuditResult);
                }
            }
            return UnusedDIs;
        }
    }
}
