/*
 * Builds combined bill reports from the data set that dalCombinedBill returns, with one entry per
 * client row, each carrying that client's fee lines, transaction lines and ledger lines. The get
 * methods store the request parameters and load the data set. They then either return the nested
 * client list with report notes, or pack the lists into a ListContainer and zip it. FillBill,
 * FillTrans and FillFinance pass values through private fields that hold the opening balance,
 * current bill and other charges of the client being filled. For each client the bill must
 * therefore be filled before the transactions and the ledger. These fields and the index counters
 * live on the instance and are shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace BusinessLogicLayer.MainReports
{
    public class bllCombinedBill
    {
        #region public property
        public Model.User.modUsers CurModUser { get; set; }
        #endregion
        #region private property
        /// <summary>
        /// _CurrentIndex is the next number to hand out, starting at 1; _OldBOID and _OldIndex
        /// remember the last client seen and the number it got.
        /// </summary>
        int _CurrentIndex = 1;
        string _OldBOID;
        int _OldIndex;
        /// <summary>
        /// Numbers clients in row order, giving consecutive rows with the same BOID the same
        /// number. Example: BOIDs A, A, B give 1, 1, 2. A is new, so it gets 1 and _CurrentIndex
        /// moves to 2; the second A returns _OldIndex, which is 1; B gets 2. A BOID that returns
        /// after a different one gets a new number. The fields are never reset, so numbering
        /// continues across calls on the same instance.
        /// </summary>
        int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID) return _OldIndex;
            _OldBOID = currentBOID;
            _OldIndex++;
            return _CurrentIndex++;
        }
        /// <summary>
        /// State of the client being filled: set by FillCombinedBillRecord and FillBill, read by
        /// FillTrans and FillFinance.
        /// </summary>
        Double _OpeningBalance;
        Double _CurrentBill;
        Double _OtherCharges;
        /// <summary>
        /// Parameters of the last get call; FillTrans reads its ReportType for every row, so it
        /// must be set before any transaction list is filled.
        /// </summary>
        Model.MainReports.modCombinedBillParam _CombinedBillParam;
        #endregion
        public bllCombinedBill(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }
        #region Combined Bill
        /// <summary>
        /// Returns the nested client list under the key CombinedBill and the report notes under the
        /// key GlobalBillNotes.
        /// </summary>
        public Dictionary<string, object> getCombinedBillRecord(Model.MainReports.modCombinedBillParam vCombinedBillParam)
        {
            Dictionary<string, object> results = new Dictionary<string, object>();
            // Stored before filling because FillTrans, reached through FillCombinedBillRecord,
            // reads it.
            _CombinedBillParam = vCombinedBillParam;
            DataAccessLayer.MainReports.dalCombinedBill objDalClient = new DataAccessLayer.MainReports.dalCombinedBill(CurModUser);
            DataSet ds = objDalClient.getCombinedBillRecord(vCombinedBillParam);
            if (ds == null) Model.ExceptionFormating.SendMessage("Error", "Record not found");
            // A data set without a clientdetails table, or with no rows in it, is reported as no
            // record for the given client.
            if (ds.Tables["clientdetails"] == null || ds.Tables["clientdetails"].Rows.Count == 0) Model.ExceptionFormating.SendMessage("Record not Found for given Client");
            results.Add("CombinedBill", FillCombinedBillRecord(ds));
            results.Add("GlobalBillNotes", new bllGlobalBillX(CurModUser).FillReportNotes(ds.Tables["reportnotes"], Model.Settings.ReportName.CombinedBill));
            return results;
        }
        /// <summary>
        /// Same load as getCombinedBillRecord, but the result is packed into a ListContainer and
        /// zipped by bllBase.ZipListContainer. Items go in this order: for Email, client headers,
        /// fee lines, transactions, ledger lines, then notes; for other report types, the nested
        /// client list, then notes.
        /// </summary>
        public Model.Settings.modZipClass getCombinedBillRecordFile(Model.MainReports.modCombinedBillParam vCombinedBillParam)
        {
            Model.ListContainer listC = new Model.ListContainer();
            _CombinedBillParam = vCombinedBillParam;
            DataAccessLayer.MainReports.dalCombinedBill objDalClient = new DataAccessLayer.MainReports.dalCombinedBill(CurModUser);
            DataSet ds = objDalClient.getCombinedBillRecord(vCombinedBillParam);
            if (ds == null) Model.ExceptionFormating.SendException("Error", "Record not found");
            if (ds.Tables["clientdetails"] == null || ds.Tables["clientdetails"].Rows.Count == 0) Model.ExceptionFormating.SendException("Record not Found for given Client");
            if (vCombinedBillParam.ReportType == Model.Settings.ReportType.Email)
            {
                // The lists are filled client by client, so that each client's totals use its own
                // opening balance, bill and charges, and then joined into one list each.
                listC.Add(FillCombinedBillClientRecord(ds));
                var clients = FillCombinedBillRecord(ds);
                // Clients whose list is null are skipped; that happens when the table is missing
                // or has no rows for that client. SelectMany keeps client order, then row order
                // within each client.
                listC.Add(clients.Where(c => c.CombinedBillDetails != null).SelectMany(c => c.CombinedBillDetails).ToList());
                listC.Add(clients.Where(c => c.CombinedBillTrans != null).SelectMany(c => c.CombinedBillTrans).ToList());
                listC.Add(clients.Where(c => c.CombinedBillFinancial != null).SelectMany(c => c.CombinedBillFinancial).ToList());
            }
            else
                listC.Add(FillCombinedBillRecord(ds));
            listC.Add(new bllGlobalBillX(CurModUser).FillReportNotes(ds.Tables["reportnotes"], Model.Settings.ReportName.CombinedBill));
            return bllBase.ZipListContainer(listC);
        }
        /// <summary>
        /// Fill Combined Bill Record from data
        /// </summary>
        public List<Model.MainReports.modClientDetailsX> FillCombinedBillRecord(DataSet ds)
        {
            var ClientDetailsList = new List<Model.MainReports.modClientDetailsX>();
            try
            {
                // Rows are walked in table order, and ApplyIndex numbers them in that same order.
                ds.Tables["clientdetails"].AsEnumerable().ToList().ForEach(p =>
                {
                    // Read before the initializer below so that FillBill and FillFinance see this
                    // client's opening balance. Other charges and current bill start at 0, so a
                    // client without fee rows does not take the previous client's.
                    _OpeningBalance = p.GetDouble("OPENING");
                    _OtherCharges = _CurrentBill = 0;
                    // The initializer runs in written order. CombinedBillDetails, whose FillBill
                    // sets _OtherCharges and _CurrentBill, is filled before CombinedBillTrans and
                    // CombinedBillFinancial, which read them; reordering these lines would give a
                    // client the previous client's values. Each list is null when getTable()
                    // returns false for its table.
                    ClientDetailsList.Add(new Model.MainReports.modClientDetailsX()
                    {
                        INDEX = ApplyIndex(p.GetString("CCLIENTBOID")),
                        MobileNo = p.GetString("CCLIENTMOBILENO"),
                        CCLIENTBOID = p.GetString("CCLIENTBOID"),
                        CCLIENTNAME = p.GetString("CCLIENTNAME"),
                        CCLIENTADDRESS1 = p.GetString("CCLIENTADDRESS1"),
                        CCLIENTADDRESS2 = p.GetString("CCLIENTADDRESS2"),
                        CCLIENTADDRESS3 = p.GetString("CCLIENTADDRESS3"),
                        CCLIENTADDRESS4 = p.GetString("CCLIENTADDRESS4"),
                        CCLIENTPINCODE = p.GetString("CCLIENTPINCODE"),
                        CCLIENTTELEPHONENO = p.GetString("CCLIENTTELEPHONENO"),
                        CCUSTOMERCATEGORY = p.GetString("CCUSTOMERCATEGORY"),
                        CDPSTATUSDESCRIPTION = p.GetString("CDPSTATUSDESCRIPTION"),
                        CBRANCHNAME = p.GetString("CBRANCHNAME"),
                        CLDCLIENTCODE = p.GetString("CLDCLIENTCODE"),
                        CFAMILYNAME = p.GetString("CFAMILYNAME"),
                        CCLIENTFAXNO = p.GetString("CCLIENTFAXNO"),
                        CITPANNUMBER = p.GetString("CITPANNUMBER"),
                        CUSTOMERSUBSTATUS = p.GetString("CUSTOMERSUBSTATUS"),
                        CCUSTOMERSTATUS = p.GetString("CCUSTOMERSTATUS"),
                        CEMAILADDRESS = p.GetString("CEMAILADDRESS"),
                        DDATEOFBIRTH = p.GetNullableDateTime("DDATEOFBIRTH"),
                        CombinedBillDetails = ds.Tables["billdetails"].getTable() ? FillCombinedBill(ds.Tables["billdetails"], p.GetString("CCLIENTBOID")) : null,
                        CombinedBillTrans = ds.Tables["transactionstatement"].getTable() ? FillCombinedTrans(ds.Tables["transactionstatement"], p.GetString("CCLIENTBOID")) : null,
                        CombinedBillFinancial = ds.Tables["financialdetails"].getTable() ? FillCombinedFinancial(ds.Tables["financialdetails"], p.GetString("CCLIENTBOID")) : null,
                    });
                });
            }
            catch (Exception) { throw; }
            return ClientDetailsList;
        }
        /// <summary>
        /// Fill Combined Bill Record from data
        /// </summary>
        public List<Model.MainReports.modClientDetailsX> FillCombinedBillClientRecord(DataSet ds)
        {
            var ClientDetailsList = new List<Model.MainReports.modClientDetailsX>();
            try
            {
                ds.Tables["clientdetails"].AsEnumerable().ToList().ForEach(p =>
                {
                    _OpeningBalance = p.GetDouble("OPENING");
                    ClientDetailsList.Add(new Model.MainReports.modClientDetailsX()
                    {
                        INDEX = ApplyIndex(p.GetString("CCLIENTBOID")),
                        MobileNo = p.GetString("CCLIENTMOBILENO"),
                        CCLIENTBOID = p.GetString("CCLIENTBOID"),
                        CCLIENTNAME = p.GetString("CCLIENTNAME"),
                        CCLIENTADDRESS1 = p.GetString("CCLIENTADDRESS1"),
                        CCLIENTADDRESS2 = p.GetString("CCLIENTADDRESS2"),
                        CCLIENTADDRESS3 = p.GetString("CCLIENTADDRESS3"),
                        CCLIENTADDRESS4 = p.GetString("CCLIENTADDRESS4"),
                        CCLIENTPINCODE = p.GetString("CCLIENTPINCODE"),
                        CCLIENTTELEPHONENO = p.GetString("CCLIENTTELEPHONENO"),
                        CCUSTOMERCATEGORY = p.GetString("CCUSTOMERCATEGORY"),
                        CDPSTATUSDESCRIPTION = p.GetString("CDPSTATUSDESCRIPTION"),
                        CBRANCHNAME = p.GetString("CBRANCHNAME"),
                        CLDCLIENTCODE = p.GetString("CLDCLIENTCODE"),
                        CFAMILYNAME = p.GetString("CFAMILYNAME"),
                        CCLIENTFAXNO = p.GetString("CCLIENTFAXNO"),
                        CITPANNUMBER = p.GetString("CITPANNUMBER"),
                        CUSTOMERSUBSTATUS = p.GetString("CUSTOMERSUBSTATUS"),
                        CCUSTOMERSTATUS = p.GetString("CCUSTOMERSTATUS"),
                        CEMAILADDRESS = p.GetString("CEMAILADDRESS"),
                        DDATEOFBIRTH = p.GetNullableDateTime("DDATEOFBIRTH"),
                    });
                });
            }
            catch (Exception) { throw; }
            return ClientDetailsList;
        }
        #region Not in used
        private string FillReportNotes(DataTable vDataTable)
        {
            return string.Empty;
        }
        #endregion
        /// <summary>
        /// Combined Bill Details
        /// </summary>
        public List<Model.MainReports.modCombinedBillDetails> FillCombinedBill(DataTable vDataTable, string vBoid = null)
        {
            DataTable tempDataTable;
            try
            {
                if (vDataTable.Rows.Count == 0) return null;
                if (vBoid == null) return FillBill(vDataTable);
                // CopyToDataTable throws on an empty sequence, so the Any check must come first.
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == vBoid))
                {
                    tempDataTable = vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == vBoid).CopyToDataTable();
                    return FillBill(tempDataTable);
                }
            }
            catch (Exception e)
            {
                Model.ExceptionFormating.SendException(e.ToString());
            }
            return null;
        }
        /// <summary>
        /// Combined Trans Details
        /// </summary>
        public List<Model.MainReports.modCombinedBillTrans> FillCombinedTrans(DataTable vDataTable, string vBoid = null)
        {
            DataTable tempDataTable;
            try
            {
                if (vDataTable.Rows.Count == 0) return null;
                if (vBoid == null) return FillTrans(vDataTable);
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == vBoid))
                {
                    tempDataTable = vDataTable.AsEnumerable().Where(p => p.Field<string>("CCLIENTBOID") == vBoid).CopyToDataTable();
                    return FillTrans(tempDataTable);
                }
            }
            catch (Exception) { throw; }
            return null;
        }

        /// <summary>
        /// Combined Financial Summary Details
        /// </summary>
        public List<Model.MainReports.modCombinedBillFinancial> FillCombinedFinancial(DataTable vDataTable, string vBoid = null)
        {
            DataTable tempDataTable;
            try
            {
                if (vDataTable.Rows.Count == 0) return null;
                if (vBoid == null) return FillFinance(vDataTable);
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CACCOUNTCODE") == vBoid))
                {
                    tempDataTable = vDataTable.AsEnumerable().Where(p => p.Field<string>("CACCOUNTCODE") == vBoid).CopyToDataTable();
                    return FillFinance(tempDataTable);
                }
            }
            catch (Exception) { throw; }
            return null;
        }
        #endregion
        #region private method for filling combined bill...
        /// <summary>
        /// Fill Bill details
        /// </summary>
        private List<Model.MainReports.modCombinedBillDetails> FillBill(DataTable dt)
        {
            var List = new List<Model.MainReports.modCombinedBillDetails>();
            List = dt.Rows.Cast<DataRow>().Select(dr => new Model.MainReports.modCombinedBillDetails
            {
                NOPENINGBALANCE = _OpeningBalance,
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CFEESDESCRIPTION = dr.GetString("CFEESDESCRIPTION"),
                NTOTAL = dr.GetDouble("TOTAL"),
                CGSTNUMBER = dr.GetString("CGSTNUMBER"),
                CPLACEOFSERVICE = string.Format("{0} {1}", dr.GetString("CCLBRSERVICESTATE"), string.IsNullOrWhiteSpace(dr.GetString("CGSTNUMBER")) ? string.Empty : "(" + dr.GetString("CGSTNUMBER").Substring(0, 2) + ")"),
            }).ToList();
            // Other charges are the totals of rows whose description does not start with Trans.
            // Rows "Trans" 50, "Fee A" 300 and "Fee B" 20 give 320.
            _OtherCharges = List.Where(x => !x.CFEESDESCRIPTION.StartsWith("Trans")).Sum(y => y.NTOTAL);
            // Every row gets the NTOTAL sum of the first BOID group, and the same value is stored
            // in _CurrentBill. For one client's rows that is the whole list: 50 + 300 + 20 = 370.
            // With vBoid null and several clients, only the first client's sum is used.
            List.ForEach(p => p.NCURRENTTOTAL = _CurrentBill = List.GroupBy(s => s.CCLIENTBOID).Select(d => d.Sum(x => x.NTOTAL)).FirstOrDefault());
            return List;
        }
        /// <summary>
        /// Maps transaction rows. For Email reports the particulars go through
        /// bllHolding.FormateNotes with 28; other report types keep the raw text.
        /// </summary>
        private List<Model.MainReports.modCombinedBillTrans> FillTrans(DataTable dt)
        {
            var List = new List<Model.MainReports.modCombinedBillTrans>();
            double Gross;
            List = dt.Rows.Cast<DataRow>().Select(dr => new Model.MainReports.modCombinedBillTrans
            {
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CISIN = dr.GetString("ISIN"),
                CPARTICULARS = _CombinedBillParam.ReportType == Model.Settings.ReportType.Email ? bllHolding.FormateNotes(dr.GetString("PARTICULARS"), 28) : dr.GetString("PARTICULARS"),
                NTRANSNO = dr.GetInt64("TRANSNO"),
                DTRANDATE = dr.GetNullableDateTime("TRANDATE"),
                NFREE = dr.GetDouble("FREE"),
                NDEMAT = dr.GetDouble("DEMAT"),
                NREMAT = dr.GetDouble("REMAT"),
                NPLEDGE = dr.GetDouble("PLEDGE"),
                NTAXSAV = dr.GetDouble("TAXSAV"),
                NCLRATE = dr.GetDouble("CLRATE"),
                NCHARGES = dr.GetDouble("CHARGES"),
            }).ToList();
            // Gross is the sum of NCHARGES, and each row's NTRANTOTAL adds the other charges from
            // FillBill. Charges 10 and 15 with other charges of 320 give 345.
            Gross = List.Sum(p => p.NCHARGES);
            List.ForEach(p =>
            {
                // If FillBill found no rows for this client, the other charges are 0.
                p.NOTHERCHARGER = _OtherCharges;
                p.NTRANTOTAL = Gross + _OtherCharges;
            });
            return List;
        }
        /// <summary>
        /// Maps ledger rows; DLEDGERDATE becomes a dd/MM/yyyy string, or an empty string for
        /// DBNull.
        /// </summary>
        private List<Model.MainReports.modCombinedBillFinancial> FillFinance(DataTable dt)
        {
            var List = new List<Model.MainReports.modCombinedBillFinancial>();
            Double CreditSum;
            Double DebitSum;
            Double total;
            List = dt.Rows.Cast<DataRow>().Select(dr => new Model.MainReports.modCombinedBillFinancial
            {
                CCLIENTBOID = dr.GetString("CACCOUNTCODE"),
                DLEDGERDATE = dr["DLEDGERDATE"].Equals(DBNull.Value) ? string.Empty : string.Format("{0:dd/MM/yyyy}", dr.GetNullableDateTime("DLEDGERDATE")),
                CLEDGERNARRATION = dr.GetString("CLEDGERNARRATION"),
                CLEDGERDEBITCREDIT = dr.GetString("CLEDGERDEBITCREDIT"),
                NLEDGERDEBITAMT = dr.GetDouble("NLEDGERDEBITAMT"),
                NLEDGERCREDITAMT = dr.GetDouble("NLEDGERCREDITAMT"),
            }).ToList();
            CreditSum = List.Sum(y => y.NLEDGERCREDITAMT);
            DebitSum = List.Sum(x => x.NLEDGERDEBITAMT);
            // Net due is debit minus credit plus the client's opening balance and current bill.
            // Debit 500, credit 200, opening 1000 and bill 370 give 1670, and NFINBALANCE is 300.
            // Both values are the same on every row.
            total = DebitSum - CreditSum + _OpeningBalance + _CurrentBill;
            List.ForEach(p =>
            {
                p.NNETDUEAMOUNT = total;
                p.NFINBALANCE = DebitSum - CreditSum;
            });
            return List;
        }
        #endregion
    }
}
