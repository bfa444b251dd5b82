/*
 * Builds the demat request letter data for the RTA, either as a zipped ListContainer or as a
 * report dictionary. Both entry points get a DataTable from dalDematRequestRTA and turn its rows
 * into modDematRequestRTA objects through FillDematRequestRTA. That method numbers rows with
 * ApplyIndex, which keeps its counters in instance fields, so numbering depends on row order and
 * carries over between fills on the same object. When client account printing is requested,
 * account opening details from bllAccountOpening are added to the container as a second
 * collection.
 */
using Model;
using Model.MainReports.Letters;
using Model.Settings;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
namespace BusinessLogicLayer.MainReports.Letters
{
    public sealed class bllDematRequestRTA
    {
        /// <summary>
        /// Grouping state for ApplyIndex: the BOID of the previous row and the number it received.
        /// _OldIndex starts at 0 and is never reset here.
        /// </summary>
        private int _OldIndex;
        private string _OldBOID;

        private Model.User.modUsers _CurModUser;

        /// <summary>
        /// The number handed to the next new BOID; after each new BOID it is one ahead of
        /// _OldIndex.
        /// </summary>
        private int _CurrentIndex = 1;

        public Model.User.modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }
        
        public bllDematRequestRTA(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Returns a zipped ListContainer whose first collection is the letter rows, if any. When
        /// PRINTCLIENTACCOUNT is set and rows exist, a second collection holds account opening
        /// details for the same clients.
        /// </summary>
        public modZipClass getDematRequestRTA(DematRequestRTAParam vDematRequestRTAParam)
        {
            ListContainer lstContainer = new ListContainer();
            List<modDematRequestRTA> lstDematRequestRTA = new List<modDematRequestRTA>();
            DataTable dtDematRequestRTA = null;
            dtDematRequestRTA = new DataAccessLayer.MainReports.Letters.dalDematRequestRTA(CurModUser).getDematRequestRTA(vDematRequestRTAParam);
            dtDematRequestRTA.TableName = "tblClientDetails";
            if (dtDematRequestRTA.Rows.Count > 0)
            {
                lstDematRequestRTA = FillDematRequestRTA(dtDematRequestRTA);
                lstContainer.AddCollection(lstDematRequestRTA);
            }

            // With no letter rows, the list stays empty, so this block adds nothing and the
            // container holds no collections.
            if (vDematRequestRTAParam.PRINTCLIENTACCOUNT)
            {
                AccountOpeningParam vAccountOpeningParam = new AccountOpeningParam();
                ListContainer lstResultContainer = new ListContainer();
                List<Model.MainReports.Letters.modAccountOpening> lstAccountOpeningDetails = new List<Model.MainReports.Letters.modAccountOpening>();
                Model.Settings.modZipClass objResultZip = null;

                if (lstDematRequestRTA != null && lstDematRequestRTA.Count > 0)
                {
                    // Quoted, comma-joined distinct BOIDs for the account opening filter; BOIDs X,
                    // X, Y give 'X','Y'.
                    string cclientboids = string.Join(",", lstDematRequestRTA.Select(x => string.Format("'{0}'", x.CCLIENTBOID)).Distinct().ToArray());
                    vAccountOpeningParam.UDSClients = cclientboids;
                    objResultZip = new bllAccountOpening(CurModUser).getAccountOpeningDetails(vAccountOpeningParam, false, true);
                    lstResultContainer = Serialization.Client.UnZipFile<ListContainer>(objResultZip);
                    // Takes the first collection from the unzipped container returned by
                    // bllAccountOpening.
                    lstAccountOpeningDetails = lstResultContainer.GetSourceOfType<List<Model.MainReports.Letters.modAccountOpening>>(Convert.ToInt32(0));
                    lstContainer.AddCollection(lstAccountOpeningDetails);
                }
            }
            // Reported only after the account opening step, which is skipped anyway when there are
            // no rows.
            if (dtDematRequestRTA != null && dtDematRequestRTA.Rows.Count == 0) ExceptionFormating.SendMessage("Demat Request RTA Details Does Not Exist.");
            return bllBase.ZipWithSerialization(lstContainer);
        }

        /// <summary>
        /// Report variant: the list goes under the key "DematRequestRTA" and stays empty when the
        /// query returns no rows. "Record not found" is reported through ExceptionFormating for
        /// both a null and an empty list.
        /// </summary>
        public Dictionary<string, object> getDematRequestRTAXtraReport(Model.MainReports.Letters.DematRequestRTAParam vDematRequestRTAParam)
        {
            Dictionary<string, object> objReport = new Dictionary<string, object>();
            System.Collections.Generic.List<modDematRequestRTA> mDematRequestRTA = new System.Collections.Generic.List<modDematRequestRTA>();
            System.Data.DataTable dtDematRequestRTA = new DataAccessLayer.MainReports.Letters.dalDematRequestRTA(CurModUser).getDematRequestRTA(vDematRequestRTAParam);
            dtDematRequestRTA.TableName = "tblDematRequestRTA";
            if (dtDematRequestRTA.Rows.Count > 0)
            {
                mDematRequestRTA = FillDematRequestRTA(dtDematRequestRTA);
            }
            if (mDematRequestRTA == null || mDematRequestRTA.Count == 0) ExceptionFormating.SendMessage("Record not found");
            objReport.Add("DematRequestRTA", mDematRequestRTA);
            return objReport;
        }

        /// <summary>
        /// Gives consecutive rows with the same BOID the same number and starts a new number when
        /// the BOID changes. BOIDs A, A, B, A give 1, 1, 2, 3, because only the previous BOID is
        /// compared.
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

        /// <summary>
        /// Maps each row to a modDematRequestRTA in table order and returns null for an empty
        /// table. ToList runs the projection right away, so ApplyIndex and the row counter see the
        /// rows in order.
        /// </summary>
        List<modDematRequestRTA> FillDematRequestRTA(DataTable vDataTable)
        {
            List<modDematRequestRTA> lstStatementofAccounts = null;
            if (vDataTable.Rows.Count == 0) return null;
            // Captured by the lambda and incremented before use, so ROWINDEX runs 1, 2, 3 across
            // the rows.
            int rindex = 0;
            lstStatementofAccounts = vDataTable.Rows.Cast<DataRow>().Select(dr =>
            {
                return new modDematRequestRTA()
                {
                    ROWINDEX = Convert.ToInt64(rindex += 1),
                    INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                    CRTACODE = dr.GetString("CRTACODE"),
                    CCONTACTPERSON = dr.GetString("CCONTACTPERSON"),
                    CRTANAME = dr.GetString("CRTANAME"),
                    CADDRESS1 = dr.GetString("CADDRESS1"),
                    CADDRESS2 = dr.GetString("CADDRESS2"),
                    CADDRESS3 = dr.GetString("CADDRESS3"),
                    CCITY = dr.GetString("CCITY"),
                    CPINCODE = dr.GetString("CPINCODE"),                   
                    CSTATE = dr.GetString("CSTATE"),
                    CISINCODE = dr.GetString("CISINCODE"),                    
                    CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                    CDRFNUMBER = dr.GetString("CDRFNUMBER"),
                    NTOTALQUANTITY = dr.GetInt32("NTOTALQUANTITY"),
                    NNOOFCERTIFICATES = dr.GetInt32("NNOOFCERTIFICATES"),
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                    CDRFNUMBER1 = dr.GetString("DRFNUMBER1"),
                    CSECONDHOLDERNAME = dr.GetString("CSECONDHOLDERNAME"),
                    CTHIRDHOLDERNAME = dr.GetString("CTHIRDHOLDERNAME"),
                    REFNO = dr.GetString("REFNO"),
                    CINTERNALDOCUMENTID = dr.GetString("CINTERNALDOCUMENTID"),
                    CADDRESS = string.Format("{0},{1},{2},{3},{4}", dr.GetString("CADDRESS1"), dr.GetString("CADDRESS2"), dr.GetString("CADDRESS3"), dr.GetString("CCITY"), dr.GetString("CPINCODE")),
                    CDESIGNATION = dr.GetString("Cdesignation"),
                    CTYPE = dr.GetString("Ccustomerstatus"),
                    CSUBTYPE = dr.GetString("ccustomersubstatus"),
                    CFIRSTHOLDERNAME = dr.GetString("Cclientname"),
                    CFIRSTHOLDERPAN = dr.GetString("Citpannumber"),
                    CSECONDHOLDERPAN = dr.GetString("Cshitpannumber"),
                    CTHIRDHOLDERPAN = dr.GetString("Cthitpannumber"),
                    CCLIENTADDRESS1 = dr.GetString("Cclientaddress1"),
                    CCLIENTADDRESS2 = dr.GetString("Cclientaddress2"),
                    CCLIENTADDRESS3 = dr.GetString("Cclientaddress3"),
                    CCLIENTADDRESS4 = dr.GetString("Cclientaddress4"),
                    CCLIENTPINCODE = dr.GetString("Cclientpincode"),
                    CCLIENTADDRESS = string.Format("{0},{1},{2},{3},{4}", dr.GetString("Cclientaddress1"), dr.GetString("Cclientaddress2"), dr.GetString("Cclientaddress3"), dr.GetString("Cclientaddress4"), dr.GetString("Cclientpincode")),
                    CCLIENTPHONENO = dr.GetString("Cclienttelephoneno"),
                    CCLIENTEMAIL = dr.GetString("Cemailaddress"),
                    CBANKNAME = dr.GetString("Cbankname"),
                    CACCOUNTNO = dr.GetString("Cbankaccountnumber"),
                    CIFSC = dr.GetString("cifsccode"),
                    CMICR = dr.GetString("Cbankmicrcode"),
                    DDRNDate = dr.GetDateTime("Dentrydate"),
                    CITPANNUMBER = dr.GetString("Citpannumber"),
                    DDATEOFBIRTH = dr.GetDateTime("ddateofbirth"),
                };
            }).ToList();

            // For branch logins, the audit text is the method name, the list's full type name and
            // the row count, each on its own line.
            if (CurModUser.IsBranchLogin)
            {
                string objAuditResult = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstStatementofAccounts.GetType().FullName, lstStatementofAccounts.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, objAuditResult);
            }

            return lstStatementofAccounts;
        }
    }
}
