/*
 * Loads, merges and saves unpledge closure data for the current user: each public method builds a
 * dalUnPledgeClosure with CurModUser, reads DataTables and maps their rows into
 * modUnPledgeClosureGrid or modUnPledgeClosure objects. getPledgeDetailAccSlip is the most
 * involved path. It reads a slip's rows, then either re-reads order data by slip number or fills
 * each distinct order from a per-order query through MergeData and FillMergeData. Results are
 * returned as serialized or zipped payloads, and branch logins get a hit-log entry with the method
 * name, list type and row count. saveUnPledgeClosure may chain into getUnPledgeInst after a
 * successful save.
 */
namespace BusinessLogicLayer.Transactions
{
    using DataAccessLayer.Transactions;
    using Model;
    using Model.Settings;
    using Model.Transactions;
    using Serialization;
    using System;
    using System.Data;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// CurModUser is passed to every data-access and static-data object the methods create, and its
    /// IsBranchLogin and LoginName drive the hit log.
    /// </summary>
    public sealed class bllUnPledgeClosure
    {
        // Properties
        public Model.User.modUsers CurModUser { get; set; }

        // Methods
        public bllUnPledgeClosure(Model.User.modUsers objUser)
        {
            this.CurModUser = objUser;
        }

        public modZipClass getPledgeOrderInfo(modUnPledgeClosure objUnpledge, string _PledgeOrderNo)
        {
            var modPledgeClosureData = new System.Collections.Generic.List<modUnPledgeClosureGrid>();
            // The order number comes back in CINSTRUCTIONREFERENCENO and is mapped to
            // CPLEDGEORDERNO; CLOSEDQTY and INVQTY are read as Int32 and widened to double.
            var list = new dalUnPledgeClosure(this.CurModUser).getPledgeOrderInfo(objUnpledge, _PledgeOrderNo);
            if (list.Rows.Count > 0)
            {
                 modPledgeClosureData = (from dr in list.Rows.Cast<DataRow>()
                    select new modUnPledgeClosureGrid { CAGREEMENTNO = dr.GetString("CAGREEMENTNO"), CISINCODE = dr.GetString("CISINCODE"), CISINNAME = dr.GetString("ISINNAME"), CLOSEDQTY = (double) dr.GetInt32("CLOSEDQTY"), CPLEDGEORDERNO = dr.GetString("CINSTRUCTIONREFERENCENO"), CPLEDGORBOID = dr.GetString("CPLEDGORBOID"), CPLEDGORDPID = dr.GetString("CPLEDGORDPID"), DDATEOFPLEDGE = dr.GetNullableDateTime("DDATEOFPLEDGE"), DLOCKINDATE = dr.GetNullableDateTime("DLOCKINDATE"), NINVQTY = (double) dr.GetInt32("INVQTY"), NLOCKINCODE = dr.GetNullableInt32("NLOCKINCODE"), NQUANTITY = dr.GetDouble("NQUANTITY"), NSUBTRANSACTION = dr.GetInt32("NSUBTRANSACTION"), NTRANSACTION = dr.GetInt32("NTRANSACTION") }).ToList<modUnPledgeClosureGrid>();
                if (this.CurModUser.IsBranchLogin)
                {
                    // Format argument 0 is the newline, so the log text is the method name, the
                    // list's full type name and the row count on three lines; a 3-row result ends
                    // with the line "3".
                    string text = string.Format("{1}{0}{2}{0}{3}", new object[] { Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, modPledgeClosureData.GetType().FullName, modPledgeClosureData.Count });
                    bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, text);
                }
            }
            else
            {
                // An empty result still falls through, and the empty list is serialized and
                // returned.
                ExceptionFormating.SendMessage("No Data Found");
            }
            return Server.Serialize(modPledgeClosureData);
        }

        /// <summary>
        /// Same query as getPledgeOrderInfo, but it returns the list unserialized, logs nothing and
        /// reports nothing when empty; quantities are read with GetDouble rather than widened from
        /// Int32.
        /// </summary>
        public System.Collections.Generic.List<Model.Transactions.modUnPledgeClosureGrid> getPledgeOrder(Model.Transactions.modUnPledgeClosure objUnpledge, string _PledgeOrderNo)
        {
            var modPledgeClosureData = new System.Collections.Generic.List<Model.Transactions.modUnPledgeClosureGrid>();
            var list = new dalUnPledgeClosure(this.CurModUser).getPledgeOrderInfo(objUnpledge, _PledgeOrderNo);
            if (list.Rows.Count > 0)
            {
                modPledgeClosureData = (from dr in list.Rows.Cast<DataRow>()
                    select new modUnPledgeClosureGrid
                    {
                        CAGREEMENTNO = dr.GetString("Cagreementno"),
                        CISINCODE = dr.GetString("Cisincode"),
                        CISINNAME = dr.GetString("Isinname"),
                        CLOSEDQTY = dr.GetDouble("Closedqty"),
                        CPLEDGEORDERNO = dr.GetString("Cinstructionreferenceno"),
                        CPLEDGORBOID = dr.GetString("Cpledgorboid"),
                        CPLEDGORDPID = dr.GetString("Cpledgordpid"),
                        DDATEOFPLEDGE = dr.GetNullableDateTime("Ddateofpledge"),
                        DLOCKINDATE = dr.GetNullableDateTime("Dlockindate"),
                        NINVQTY = dr.GetDouble("Invqty"),
                        NLOCKINCODE = dr.GetNullableInt32("Nlockincode"),
                        NQUANTITY = dr.GetDouble("NQUANTITY"),
                        NSUBTRANSACTION = dr.GetInt32("Nsubtransaction"),
                        NTRANSACTION = dr.GetInt32("Ntransaction")
                    }).ToList<modUnPledgeClosureGrid>();
            }
            return modPledgeClosureData;
        }

        public modZipClass getPledgeDetailAccSlip(modUnPledgeClosure objUnpledge)
        {
            var objModel = new ListContainer();
            var consolidatedData = new System.Collections.Generic.List<modUnPledgeClosureGrid>();
            var modPledgeClosureData = new System.Collections.Generic.List<modUnPledgeClosure>();
            var dalObj = new dalUnPledgeClosure(this.CurModUser);
            var list = dalObj.getPledgeDetailAccSlip(objUnpledge);
            if (list.Rows.Count > 0)
            {
                // The first row's pledgee client id is written back into the caller's objUnpledge,
                // so the caller sees CCLIENTBOID changed after the call.
                objUnpledge.CCLIENTBOID = Convert.ToString(list.Rows[0]["CPLEDGEECLIENTID"]);
                // For the header rows, CCLOSURETYPE "N" becomes "Normal" and any other value
                // becomes "U"; NQUANTITY is kept as a string here.
                modPledgeClosureData = (from dr in list.Rows.Cast<DataRow>()
                    select new modUnPledgeClosure { SlipNumber = dr.GetInt64("NSERIALNO"), CCLIENTBOID = dr.GetString("CPLEDGEECLIENTID"), ClosureType = dr.GetString("CCLOSURETYPE") == "N" ? "Normal" : "U", ClosureDate = dr.GetDateTime("DPLEDGERELEASEDATE"), ExecutionDate = dr.GetDateTime("DTRANSACTIONDATE"), NQUANTITY = dr.GetString("NQUANTITY") }).ToList<modUnPledgeClosure>();
                // Only the first row's Nimpbatchno decides the branch. A nonzero value re-reads
                // order data by slip number; zero builds the grid from the slip rows and fills it
                // order by order.
                if (Convert.ToInt64(list.Rows[0]["Nimpbatchno"]) != 0L)
                {
                    var vdt = dalObj.getPledgeOrderInfo(objUnpledge.SlipNumber);
                    // Grouping by CPLEDGEORDERNO and taking the first entry keeps one entry per
                    // order number; rows for orders A, A, B give two entries, and the first A row
                    // wins. CLOSUREQTY and NQUANTITY both take the NQUANTITY column.
                    consolidatedData = (from dr in vdt.Rows.Cast<DataRow>()
                                        select new modUnPledgeClosureGrid
                                        {
                                            CAGREEMENTNO = dr.GetString("CAGREEMENTNO"),
                                            CISINCODE = dr.GetString("CISINCODE"),
                                            CPLEDGEORDERNO = dr.GetString("NORDERREFNO"),
                                            CLOSUREQTY = dr.GetDouble("NQUANTITY"),
                                            CLOSEDQTY = dr.GetDouble("CLOSEDQTY"),
                                            CISINNAME = dr.GetString("ISINNAME"),
                                            CPLEDGORBOID = dr.GetString("Cpledgorboid"),
                                            CPLEDGORDPID = dr.GetString("Cpledgordpid"),
                                            DDATEOFPLEDGE = dr.GetNullableDateTime("DDATEOFPLEDGE"),
                                            DLOCKINDATE = dr.GetNullableDateTime("DLOCKINDATE"),
                                            NINVQTY = dr.GetDouble("INVQTY"),
                                            NLOCKINCODE = dr.GetNullableInt32("NLOCKINCODE"),
                                            NQUANTITY = dr.GetDouble("NQUANTITY"),
                                            NTRANSACTION = dr.GetInt32("Ntransaction")
                                        }).GroupBy(x => x.CPLEDGEORDERNO).Select(group => group.First()).ToList<modUnPledgeClosureGrid>();
                }
                else
                {
                    // Only the key fields come from the slip rows, and NTRANSACTION is taken from
                    // the first slip row for every entry; the remaining fields are filled by
                    // MergeData below.
                    consolidatedData = (from dr in list.Rows.Cast<DataRow>()
                                        select new modUnPledgeClosureGrid
                                        {
                                            CAGREEMENTNO = dr.GetString("CAGREEMENTNO"),
                                            CISINCODE = dr.GetString("CISINCODE"),
                                            CPLEDGEORDERNO = dr.GetString("NORDERREFNO"),
                                            CLOSUREQTY = dr.GetDouble("NQUANTITY"),
                                            NTRANSACTION = Convert.ToInt64(list.Rows[0]["Ntransaction"])
                                        }).GroupBy(x => x.CPLEDGEORDERNO).Select(group => group.First()).ToList<modUnPledgeClosureGrid>();

                    // Entries with a null or empty order number keep only the slip fields.
                    foreach (var vItem in consolidatedData)
                    {
                        if (!string.IsNullOrEmpty(vItem.CPLEDGEORDERNO))
                        {
                            var vtblgrd = dalObj.getPledgeOrderInfo(objUnpledge, vItem.CPLEDGEORDERNO);
                            // Each order's table is offered to every entry, but MergeData writes
                            // only into entries whose CPLEDGEORDERNO matches the table's
                            // CINSTRUCTIONREFERENCENO, so each entry is filled from its own
                            // order's rows.
                            if (vtblgrd.Rows.Count > 0)
                                consolidatedData.ForEach(p => MergeData(vtblgrd, p, true));
                        }
                    }
                }
                // The header list is added first and the grid list second, so they sit at
                // positions 0 and 1 of the container.
                objModel.Add(modPledgeClosureData);
                objModel.Add(consolidatedData);
                if (this.CurModUser.IsBranchLogin)
                {
                    // There are two log blocks, one per list; the first ends in a newline so the
                    // second starts on its own line.
                    string text = string.Format("{1}{0}{2}{0}{3}{0}", new object[] { Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, modPledgeClosureData.GetType().FullName, modPledgeClosureData.Count }) + string.Format("{1}{0}{2}{0}{3}", new object[] { Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, consolidatedData.GetType().FullName, consolidatedData.Count });
                    bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, text);
                }
            }
            else
            {
                ExceptionFormating.SendMessage("Slip Number does not Exist.");
            }
            // When the slip is not found, an empty container is zipped and returned.
            var obj1 = bllBase.ZipWithSerialization(objModel);
            return obj1;
        }

        /// <summary>
        /// Copies the order rows that match the entry's order number into the entry; any exception
        /// from the lookup or the copy is reported as a message.
        /// </summary>
        private void MergeData(DataTable vDataTable, modUnPledgeClosureGrid mUnPledgeClosureGrid, bool flag = false)
        {
            try
            {
                var vgriddatatable = vDataTable.Clone();
                // The Any check keeps CopyToDataTable from being called on an empty sequence,
                // which it rejects with an exception.
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CINSTRUCTIONREFERENCENO") == mUnPledgeClosureGrid.CPLEDGEORDERNO))
                {
                    vgriddatatable = vDataTable.AsEnumerable().Where(p => mUnPledgeClosureGrid.CPLEDGEORDERNO != null && p.Field<string>("CINSTRUCTIONREFERENCENO") == mUnPledgeClosureGrid.CPLEDGEORDERNO).CopyToDataTable();
                    var vgrid = vgriddatatable.AsEnumerable().ToList();
                    // Each matching row overwrites the same fields, so when an order has several
                    // rows the last row's values remain.
                    vgrid.ForEach(p => FillMergeData(mUnPledgeClosureGrid, p));
                }
            }
            catch (Exception e)
            {
                ExceptionFormating.SendMessage(e.Message);
            }
        }

        /// <summary>
        /// Overwrites the agreement, ISIN, pledgor, date, lock-in and quantity fields, while
        /// CPLEDGEORDERNO, CLOSUREQTY and NTRANSACTION keep their earlier values; a null row leaves
        /// the entry untouched.
        /// </summary>
        private void FillMergeData(modUnPledgeClosureGrid mUnPledgeClosureGrid, DataRow dr)
        {
            if (dr != null)
            {
                mUnPledgeClosureGrid.CAGREEMENTNO = dr.GetString("Cagreementno");
                mUnPledgeClosureGrid.CLOSEDQTY = dr.GetDouble("CLOSEDQTY");
                mUnPledgeClosureGrid.CISINCODE = dr.GetString("CISINCODE");
                mUnPledgeClosureGrid.CISINNAME = dr.GetString("ISINNAME");
                mUnPledgeClosureGrid.CPLEDGORBOID = dr.GetString("CPLEDGORBOID");
                mUnPledgeClosureGrid.CPLEDGORDPID = dr.GetString("CPLEDGORDPID");
                mUnPledgeClosureGrid.DDATEOFPLEDGE = dr.GetNullableDateTime("DDATEOFPLEDGE");
                mUnPledgeClosureGrid.DLOCKINDATE = dr.GetNullableDateTime("DLOCKINDATE");
                mUnPledgeClosureGrid.NINVQTY = dr.GetDouble("INVQTY");
                mUnPledgeClosureGrid.NLOCKINCODE = dr.GetNullableInt32("NLOCKINCODE");
                mUnPledgeClosureGrid.NQUANTITY = dr.GetDouble("NQUANTITY");
            }
        }

        /// <summary>
        /// This is a duplicate check only: nothing is returned, a message is sent when the slip
        /// number already exists, and nothing happens otherwise.
        /// </summary>
        public void getSlipNumber(long _SlipNumber)
        {
            var dalobj = new dalUnPledgeClosure(this.CurModUser);
            var list = dalobj.getSlipNumber(_SlipNumber);
            if (list.Rows.Count > 0)
                ExceptionFormating.SendMessage("Slip Number already Exists.");
        }

        public modZipClass saveUnPledgeClosure(modUnPledgeClosure objUnPledgeClosure, out string _Msg)
        {
            string _SaveStatus = string.Empty;
            System.Collections.Generic.List<modAfterSaveInst> modTempAfterInstData = new System.Collections.Generic.List<modAfterSaveInst>();
            dalUnPledgeClosure dalobj = new dalUnPledgeClosure(CurModUser);
            // The returned status string carries both the error state checked by HasError and the
            // user message.
            _SaveStatus = dalobj.SaveUnpledgeClosure(objUnPledgeClosure);
            if (ExceptionFormating.HasError(_SaveStatus))
            {
                ExceptionFormating.SendException(_SaveStatus);
                _Msg = _SaveStatus;
            }
            else
            {
                // On success the first two characters are dropped and the rest becomes the
                // message, so the status must be at least two characters long or Substring throws.
                _Msg = _SaveStatus.Substring(2);
                var objbllstatic = new bllStaticData(CurModUser);
                // Instruction details are loaded only when the setting reads "Y" in any letter
                // case; otherwise an empty list is serialized.
                if (objbllstatic.showInstructionDetail().ToUpperInvariant() == "Y")
                    modTempAfterInstData = getUnPledgeInst(objUnPledgeClosure.SlipNumber, objUnPledgeClosure.CCLIENTBOID);
            }
            return Serialization.Server.Serialize(modTempAfterInstData);
        }

        /// <summary>
        /// Reads the inter-depository pledge rows for the slip and hands them to
        /// bllStaticData.FillAfterSave; on any exception it is passed to Helper.SendException and
        /// the initially empty list is returned.
        /// </summary>
        public System.Collections.Generic.List<Model.Transactions.modAfterSaveInst> getUnPledgeInst(long? vslipno, string vBoid)
        {
            System.Collections.Generic.List<modAfterSaveInst> modTempAfterInstData = new System.Collections.Generic.List<modAfterSaveInst>();
            DataTable dt = null;
            dalUnPledgeClosure objdal = new dalUnPledgeClosure(CurModUser);
            bllStaticData objbllStatic = new bllStaticData(CurModUser);

            try
            {
                dt = objdal.getInterdepoPledge(vslipno);
                modTempAfterInstData = objbllStatic.FillAfterSave(dt, vslipno, vBoid);
            }
            catch (Exception ex)
            {
                DataAccessLayer.Helper.SendException(ex);
            }
            return modTempAfterInstData;
        }
    }
}
