/*
 * Builds a client information report for one account from the DataSet that dalClientInformation
 * returns, and sends it back zipped or serialized. GetclientInfo fetches the DataSet.
 * FillContainer then runs one mapper per section: client details, holdings, transactions, ledger,
 * instruction rows, fees, demat and remat. Each mapper returns nothing unless the matching Package
 * flag is set. Holdings, transactions and ledger share per-instance numbering counters through
 * ApplyIndex, and transactions also use _OldISIN to inject opening-balance rows, so the sections
 * depend on FillContainer's call order. Two further lookups find BOIDs by PAN or LD code and fetch
 * a client's fees codes.
 */
#region MyRegion
using System;
using Model;
using DataAccessLayer;
using System.ServiceModel;
using System.Linq;
using System.Data;
using Model.MainReports;
using Model.MainReports;
using System.Reflection;
using System.Data;
using System.Collections.Generic;
using Model.Masters;
using Model.Settings;
using Serialization;
using System.Text.RegularExpressions;
using System.Data;
#endregion

namespace BusinessLogicLayer
{
    /// <summary>
    /// Keeps per-instance state: the user, the ApplyIndex counters, the last ISIN seen and the
    /// working transaction and ledger tables. No method here resets the counters or _OldISIN, so
    /// calling GetclientInfo twice on one instance continues the numbering where the first call
    /// stopped.
    /// </summary>
    public sealed class bllClientInformation
    {

        /// <summary>
        /// _OldBOID and _OldIndex remember the last BOID that ApplyIndex saw and the number it got.
        /// They start as null and 0, so the first BOID always counts as new.
        /// </summary>
        private string _OldBOID;
        private int _OldIndex;

        /// <summary>
        /// The logged-in user. It is passed to every dalClientInformation created here and is read
        /// for IsBranchLogin and LoginName when branch hit logs are written.
        /// </summary>
        public Model.User.modUsers CurModUser { get; set; }

        private string _CurrentISIN = String.Empty;
        /// <summary>
        /// ISIN of the last row that getTranNewRows copied. It starts as an empty string, so any
        /// first row with a non-empty ISIN counts as a change of ISIN.
        /// </summary>
        private string _OldISIN = String.Empty;


        /// <summary>
        /// Stores the user only. No data is fetched until one of the public methods is called.
        /// </summary>
        public bllClientInformation(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Maps an exact 0 to null so report cells show blank instead of zero. Any other value
        /// passes through unchanged, including negatives and tiny fractions: 0 gives null, -12.5
        /// gives -12.5 and 0.0001 gives 0.0001.
        /// </summary>
        public double? ReplaceZero(double vValue)
        {
            double? changedValue = vValue == 0 ? (double?)null : vValue;

            return changedValue;
        }

        /// <summary>
        /// Integer counterpart of ReplaceZero: 0 becomes null and any other value, such as 7 or -3,
        /// is returned unchanged.
        /// </summary>
        public int? ReplaceZeroInt(int vValue)
        {
            int? changedValue = vValue == 0 ? (int?)null : vValue;

            return changedValue;
        }

        /// <summary>
        /// Every row of dt is mapped, but only element 0 is returned, after passing through
        /// bllBase.ConvertImageToByteArray as PNG. dt must therefore have at least one row, or
        /// ElementAt throws ArgumentOutOfRangeException. A DBNull image is handed to the converter
        /// as null.
        /// </summary>
        public byte[] GetClientSignature(DataTable dt)
        {
            var list = new List<modClientInformation>();

            list = (from dr in dt.Rows.Cast<DataRow>()
                    select new modClientInformation
                    {
                        PSCANNEDIMAGE = bllBase.ConvertImageToByteArray(dr["PSCANNEDIMAGE"] != DBNull.Value ? (byte[])dr["PSCANNEDIMAGE"] : null, System.Drawing.Imaging.ImageFormat.Png),

                    }).ToList();


            return list.ElementAt(0).PSCANNEDIMAGE;

        }

        #region [ GETCLIENT INFORMATION DATA ]
        /// <summary>
        /// Entry point for the client report. It asks the data layer for the DataSet of the account
        /// named in omodClientInformation, builds the section container from it and returns the
        /// container zipped.
        /// </summary>
        public modZipClass GetclientInfo(modClientInformation omodClientInformation, Package Pk)
        {

            ListContainer Containers = null;
            var dalbllClientInformation = new DataAccessLayer.dalClientInformation(CurModUser);
            var Ds = dalbllClientInformation.ClientInfo(omodClientInformation);
            string strClientId = omodClientInformation.ClientBOID;


            // A null DataSet leads to ExceptionFormating.SendMessage with a not-found message, and
            // Containers stays null. Otherwise the request's BOID and DFROMDATE travel into
            // FillContainer: the BOID is stamped on each client detail row and the date dates the
            // injected opening-balance rows.
            if (Ds == null)
                ExceptionFormating.SendMessage("Record Not Found");
            else Containers = FillContainer(Pk, Ds, omodClientInformation.ClientBOID, omodClientInformation.DFROMDATE);

            // bllBase.ZipWithSerialization receives the filled container, or null when no DataSet
            // came back.
            return bllBase.ZipWithSerialization(Containers);
        }

        #region [ FILL AND PREPARING CONTAINER]
        /// <summary>
        /// Packs the eight section results into one ListContainer. C# evaluates arguments left to
        /// right, and that order matters here. GetHolding, GetTransaction and GetFinancial draw
        /// numbers from the shared ApplyIndex counters in that sequence. GetFees removes a row from
        /// Ds before GetDemat and GetRemat read it. Disabled sections contribute null, except
        /// transactions, which contribute an empty list.
        /// </summary>
        private ListContainer FillContainer(Package Package, DataSet Ds, string clientID, DateTime? vFromDate)
        {
            try
            {
                ListContainer Container = new ListContainer();

                Container.AddCollection(GetClientInformation(Package, Ds, clientID),
                                        GetHolding(Package, Ds),
                                        GetTransaction(Package, Ds, vFromDate),
                                        GetFinancial(Package, Ds),
                                        GetInstruction(Package, Ds),
                                        GetFees(Package, Ds),
                                        GetDemat(Package, Ds),
                                        GetRemat(Package, Ds)
                                        );
                return Container;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }


        /// <summary>
        /// Maps each clientdetails row to a modClientInformation when Package.Client is set, and
        /// returns null otherwise. Most columns are read unconditionally. The virtual ID columns
        /// are optional and fall back to an empty string when the table lacks them.
        /// </summary>
        private List<modClientInformation> GetClientInformation(Package Package, DataSet Ds, string clientID)
        {
            List<modClientInformation> ClientInformation;
            string logMsg;
            try
            {
                ClientInformation = null;
                // Only a value of true enables a section; every mapper below tests its flag the
                // same way.
                if (Package.Client == true)
                {
                    ClientInformation = new List<modClientInformation>();
                    // LDBALANCE turns the signed nLdBalance into an absolute amount plus a side.
                    // Above zero is Dr; zero or below is Cr. So 200 gives "200 Dr", -150.5 gives
                    // "150.5 Cr" and 0 gives "0 Cr". ClosedOn stays empty when the closure date
                    // reads as blank text; otherwise both dates are printed as dd/MM/yyyy.
                    ClientInformation = (from dr in Ds.Tables["clientdetails"].Rows.Cast<DataRow>()
                                         select new modClientInformation
                                         {
                                             // Taken from the caller's argument rather than the
                                             // row, so each entry carries the requested BOID.
                                             ClientBOID = clientID,
                                             AadharNumber = dr.GetString("CAADHAARCARD"),
                                             CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                             SecondHolder = dr.GetString("CSECONDHOLDERNAME"),
                                             ThirdHolder = dr.GetString("CTHIRDHOLDERNAME"),
                                             IntRef = dr.GetString("CDPINTERNALREFERENCENO"),
                                             Address1 = dr.GetString("CCLIENTADDRESS1"),
                                             Address2 = dr.GetString("CCLIENTADDRESS2"),
                                             Address3 = dr.GetString("CCLIENTADDRESS3"),
                                             City = dr.GetString("CCLIENTADDRESS4"),
                                             Pin = dr.GetString("CCLIENTPINCODE"),
                                             State = dr.GetString("STATE"),
                                             Country = dr.GetString("COUNTRY"),
                                             CFORCORRFLAG = dr.GetString("CFORCORRFLAG"),
                                             CFORCORRADDRESS1 = dr.GetString("CFORCORRADDRESS1"),
                                             CFORCORRADDRESS2 = dr.GetString("CFORCORRADDRESS2"),
                                             CFORCORRADDRESS3 = dr.GetString("CFORCORRADDRESS3"),
                                             CFORCORRADDRESS4 = dr.GetString("CFORCORRADDRESS4"),
                                             CFORCORRPINCODE = dr.GetString("CFORCORRPINCODE"),
                                             POAID = dr.GetString("POAID"),
                                             PANNo = dr.GetString("CITPANNUMBER"),
                                             TelNo = dr.GetString("CCLIENTTELEPHONENO"),
                                             LDCode = dr.GetString("CLDCLIENTCODE"),
                                             EmaildID = dr.GetString("CEMAILADDRESS"),
                                             Status = dr.GetString("CDPSTATUSDESCRIPTION"),
                                             FeesCode = dr.GetString("FEESCODE"),
                                             ClientType = dr.GetString("CCUSTOMERSTATUS"),
                                             SubType = dr.GetString("CUSTOMERSUBSTATUS"),
                                             Category = dr.GetString("CCUSTOMERCATEGORY"),
                                             Branchcode = dr.GetString("CBRANCHCODE"),
                                             BranchName = dr.GetString("CBRANCHNAME"),
                                             FamilyCode = dr.GetString("CFAMILYCODE"),
                                             FamilyName = dr.GetString("CFAMILYNAME"),
                                             OpenedOn = dr.GetDateTime("DACCOUNTOPENINGDATE").ToString("dd/MM/yyyy"),
                                             ClosedOn = String.IsNullOrWhiteSpace(dr.GetString("DACCOUNTCLOSUREDATE")) ? String.Empty : dr.GetDateTime("DACCOUNTCLOSUREDATE").ToString("dd/MM/yyyy"),
                                             LastTran = dr.GetString("CLASTTRAN"),
                                             LastBill = dr.GetString("CLASTBILL"),
                                             Group = dr.GetString("CGROUPCODE"),
                                             GroupName = dr.GetString("CGROUPNAME"),
                                             Dormant = dr.GetString("DORMANT"),
                                             Freezed = dr.GetString("CFREEZEACCOUNT"),
                                             FreezedReason = dr.GetString("CFREEZEREASON"),
                                             MobileNo = dr.GetString("CCLIENTMOBILENO"),
                                             CBPID = dr.GetString("CCORRESPONDINGBPID"),
                                             NBILLFREQUENCY = dr.GetInt32("NBILLFREQUENCY"),
                                             ISBSDA = dr.GetString("CBSDA"),
                                             ISREGSS = dr.GetString("CRGESS"),
                                             ISCOMMODITY = dr.GetString("CCOMMODITYFLAG"),
                                             ISESTATEMENT = dr.GetString("CESTATEMENT"),
                                             ISAUTOPLEDGE = dr.GetString("CAUTOPLEDGEINDICATOR"),
                                             ISRECEIVEREPORTS = dr.GetString("CRECEIVEANNUALREPORTS"),
                                             ISFAMILYEMAILID = dr.GetString("CEMAILIDFAMILYFLAG"),
                                             ISFAMILYMOBNO = dr.GetString("CMOBILENUMBERFAMILYFLAG"),
                                             ISADDRESSPROOF = dr.GetString("CPROOFOFADDRESSSUBMITTED"),
                                             ISPOSITIVECONFIRMATION = dr.GetString("CPOSITIVECONFIRMATION"),
                                             ISSARAL = dr.GetString("CSARAL"),
                                             ISFINTRANSLD = dr.GetString("CFINANCETRANSFER"),
                                             COMITBILL = dr.GetString("COMITBILL"),
                                             COMITTRANSACTIONSTATEMENT = dr.GetString("COMITTRANSACTIONSTATEMENT"),
                                             COMITBOHOLDINGSTATEMENT = dr.GetString("COMITBOHOLDINGSTATEMENT"),
                                             CBILLINGDESCRIPTION = dr.GetString("CBILLINGDESCRIPTION"),
                                             LDBALANCE = dr.GetDouble("nLdBalance") > 0 ? Math.Abs(dr.GetDouble("nLdBalance")) + " Dr" : Math.Abs(dr.GetDouble("nLdBalance")) + " Cr",
                                             CBANKACCOUNTNUMBER = dr.GetString("CBANKACCOUNTNUMBER"),
                                             NBANKACCOUNTTYPE = dr.GetInt32("NBANKACCOUNTTYPE"),
                                             CBANKMICRCODE = dr.GetString("CBANKMICRCODE"),
                                             CIFSCCODE = dr.GetString("CIFSCCODE"),
                                             CBANKNAME = dr.GetString("CBANKNAME"),
                                             CBANKADDRESS1 = dr.GetString("CBANKADDRESS1"),
                                             CBANKADDRESS2 = dr.GetString("CBANKADDRESS2"),
                                             CBANKADDRESS3 = dr.GetString("CBANKADDRESS3"),
                                             CBANKADDRESS4 = dr.GetString("CBANKADDRESS4"),
                                             CBANKPINCODE = dr.GetString("CBANKPINCODE"),
                                             CCUSTOMERRISKCATEGORY = dr.GetString("CCATEGORY"),
                                             NCUSTOMERAIDCODE = dr.GetInt32("NAICODE"),
                                             CCLIENTSTATE = dr.GetString("CCLIENTSTATE"),
                                             CCLIENTGSTNO = dr.GetString("CCLIENTGSTNO"),
                                             CCLIENTSERVICESTATE = dr.GetString("CCLIENTSERVICESTATE"),
                                             CFORCORRSTATE = dr.GetString("CFORCORRSTATE"),
                                             NFINBALANCE = dr.GetInt32("Nfinbalance"),
                                             CGSECIDT = Ds.Tables["clientdetails"].Columns.Contains("CGSECIDTFLAG") ? dr.GetString("CGSECIDTFLAG") : string.Empty,
                                             CKARTAVIRTUALID = Ds.Tables["clientdetails"].Columns.Contains("CVIDKARTA") ? dr.GetString("CVIDKARTA") : string.Empty,
                                             CFIRSTHOLDERVIRTUALID = Ds.Tables["clientdetails"].Columns.Contains("CVIDFIRSTHOLDER") ? dr.GetString("CVIDFIRSTHOLDER") : string.Empty,
                                             CSECONDHOLDERVIRTUALID = Ds.Tables["clientdetails"].Columns.Contains("CVIDSECONDHOLDER") ? dr.GetString("CVIDSECONDHOLDER") : string.Empty,
                                             CTHIRDHOLDERVIRTUALID = Ds.Tables["clientdetails"].Columns.Contains("CVIDTHIRDHOLDER") ? dr.GetString("CVIDTHIRDHOLDER") : string.Empty,
                                             CFIRSTNOMINEEVIRTUALID = Ds.Tables["clientdetails"].Columns.Contains("CVIDFIRSTNOMINEE") ? dr.GetString("CVIDFIRSTNOMINEE") : string.Empty,
                                             CSECONDNOMINEEVIRTUALID = Ds.Tables["clientdetails"].Columns.Contains("CVIDSECONDNOMINEE") ? dr.GetString("CVIDSECONDNOMINEE") : string.Empty,
                                             CTHIRDNOMINEEVIRTUALID = Ds.Tables["clientdetails"].Columns.Contains("CVIDTHIRDNOMINEE") ? dr.GetString("CVIDTHIRDNOMINEE") : string.Empty,
                                         }).ToList();

                    // Branch logins get one hit-log entry per section, written under the user's
                    // login name. The entry holds the method name, the list's type name and the
                    // row count, separated by newlines.
                    if (CurModUser.IsBranchLogin)
                    {
                        logMsg = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, ClientInformation.GetType().FullName, ClientInformation.Count);
                        bllHelper.WriteBranchHitLog(CurModUser.LoginName, logMsg);
                    }
                }

                // Null when Package.Client is off. Otherwise the list has one entry per
                // clientdetails row and may be empty.
                return ClientInformation;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }




        /// <summary>
        /// Maps clientholding rows to modHoldingXReport when Package.Holding is set, and returns
        /// null otherwise. Rows are sorted by BOID, beneficiary account type and ISIN before
        /// projection. Sorting by BOID first keeps each BOID's rows adjacent, which ApplyIndex
        /// needs because it compares only against the previous BOID. Optional columns fall back to
        /// empty, 0 or null. ISIN, QTY, RATE, VALUE, both dates, nominee and guardian are read
        /// unconditionally.
        /// </summary>
        private List<modHoldingXReport> GetHolding(Package Package, DataSet ds)
        {
            List<modHoldingXReport> Holding = null;
            string logMsg;
            if (Package.Holding == true)
            {
                try
                {
                    Holding = (from dr in ds.Tables["clientholding"].Rows.Cast<DataRow>()
                               orderby dr.Field<string>("CCLIENTBOID"), dr.GetInt32("NBENACCOUNTTYPE"), dr.Field<string>("ISIN")
                               select new modHoldingXReport
                               {
                                   // Each distinct BOID in sorted order gets the next number, and
                                   // its repeated rows reuse it. QTY below is rounded to three
                                   // decimals by formatting and parsing back: 12.34567 becomes
                                   // "12.346" and then 12.346. Both steps use the current culture,
                                   // so the round trip agrees with itself.
                                   INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                                   NFIRMNUMBER = ds.Tables["clientholding"].Columns.Contains("NFIRMNUMBER") ? dr.GetInt32("NFIRMNUMBER") : 0,
                                   CCLIENTBOID = ds.Tables["clientholding"].Columns.Contains("CCLIENTBOID") ? dr.GetString("CCLIENTBOID") : string.Empty,
                                   CCLIENTADDRESS1 = ds.Tables["clientholding"].Columns.Contains("CCLIENTADDRESS1") ? dr.GetString("CCLIENTADDRESS1") : string.Empty,
                                   CCLIENTADDRESS2 = ds.Tables["clientholding"].Columns.Contains("CCLIENTADDRESS2") ? dr.GetString("CCLIENTADDRESS2") : string.Empty,
                                   CCLIENTADDRESS3 = ds.Tables["clientholding"].Columns.Contains("CCLIENTADDRESS3") ? dr.GetString("CCLIENTADDRESS3") : string.Empty,
                                   CCLIENTADDRESS4 = ds.Tables["clientholding"].Columns.Contains("CCLIENTADDRESS4") ? dr.GetString("CCLIENTADDRESS4") : string.Empty,
                                   CCLIENTPINCODE = ds.Tables["clientholding"].Columns.Contains("CCLIENTPINCODE") ? dr.GetString("CCLIENTPINCODE") : string.Empty,
                                   CCLIENTTELEPHONENO = ds.Tables["clientholding"].Columns.Contains("CCLIENTTELEPHONENO") ? dr.GetString("CCLIENTTELEPHONENO") : string.Empty,
                                   CCLIENTNAME = ds.Tables["clientholding"].Columns.Contains("CCLIENTNAME") ? dr.GetString("CCLIENTNAME") : string.Empty,
                                   CBRANCHNAME = ds.Tables["clientholding"].Columns.Contains("CBRANCHNAME") ? dr.GetString("CBRANCHNAME") : string.Empty,
                                   CFAMILYNAME = ds.Tables["clientholding"].Columns.Contains("CFAMILYNAME") ? dr.GetString("CFAMILYNAME") : string.Empty,
                                   CBRANCHCODE = ds.Tables["clientholding"].Columns.Contains("CBRANCHCODE") ? dr.GetString("CBRANCHCODE") : string.Empty,
                                   CFAMILYCODE = ds.Tables["clientholding"].Columns.Contains("CFAMILYCODE") ? dr.GetString("CFAMILYCODE") : string.Empty,
                                   CCUSTOMERSTATUS = ds.Tables["clientholding"].Columns.Contains("CCUSTOMERSTATUS") ? dr.GetString("CCUSTOMERSTATUS") : string.Empty,
                                   CUSTOMERSUBSTATUS = ds.Tables["clientholding"].Columns.Contains("CUSTOMERSUBSTATUS") ? dr.GetString("CUSTOMERSUBSTATUS") : string.Empty,
                                   CDPSTATUSDESCRIPTION = ds.Tables["clientholding"].Columns.Contains("CDPSTATUSDESCRIPTION") ? dr.GetString("CDPSTATUSDESCRIPTION") : string.Empty,
                                   CSECONDHOLDERNAME = ds.Tables["clientholding"].Columns.Contains("CSECONDHOLDERNAME") ? dr.GetString("CSECONDHOLDERNAME") : string.Empty,
                                   CTHIRDHOLDERNAME = ds.Tables["clientholding"].Columns.Contains("CTHIRDHOLDERNAME") ? dr.GetString("CTHIRDHOLDERNAME") : string.Empty,
                                   CCUSTOMERCATEGORY = ds.Tables["clientholding"].Columns.Contains("CCUSTOMERCATEGORY") ? dr.GetString("CCUSTOMERCATEGORY") : string.Empty,
                                   CEMAILADDRESS = ds.Tables["clientholding"].Columns.Contains("CEMAILADDRESS") ? dr.GetString("CEMAILADDRESS") : string.Empty,
                                   CLDCLIENTCODE = ds.Tables["clientholding"].Columns.Contains("CLDCLIENTCODE") ? dr.GetString("CLDCLIENTCODE") : string.Empty,
                                   DDATEOFBIRTH = ds.Tables["clientholding"].Columns.Contains("DDATEOFBIRTH") ? dr.GetNullableDateTime("DDATEOFBIRTH") : default(DateTime?),
                                   CITPANNUMBER = ds.Tables["clientholding"].Columns.Contains("CITPANNUMBER") ? dr.GetString("CITPANNUMBER") : string.Empty,
                                   CCLIENTMOBILENO = ds.Tables["clientholding"].Columns.Contains("CCLIENTMOBILENO") ? bllHelper.MaskMobileNumber(dr.GetString("CCLIENTMOBILENO"), 1, 2) : string.Empty,
                                   NBENACCOUNTTYPE = ds.Tables["clientholding"].Columns.Contains("NBENACCOUNTTYPE") ? dr.GetInt32("NBENACCOUNTTYPE") : 0,
                                   CISINCODE = ds.Tables["clientholding"].Columns.Contains("CISINCODE") ? dr.GetString("CISINCODE") : string.Empty,
                                   ISIN = dr.GetString("ISIN"),
                                   HOLDINGDES = ds.Tables["clientholding"].Columns.Contains("HOLDINGDES") ? dr.GetString("HOLDINGDES") : string.Empty,
                                   QTY = Convert.ToDouble(String.Format("{0:0.000}", dr.GetDouble("QTY"))),
                                   RATE = dr.GetDouble("RATE"),
                                   VALUE = dr.GetDouble("VALUE"),
                                   DHOLDINGDATE = dr.GetDateTime("DHOLDINGDATE"),
                                   DCLOSINGDATE = dr.GetDateTime("DCLOSINGDATE"),
                                   BAL = ds.Tables["clientholding"].Columns.Contains("BAL") ? dr.GetDouble("BAL") : 0,
                                   CNOMINEENAME = dr.GetString("CNOMINEENAME"),

                                   CGUARDIANNAME = dr.GetString("CGUARDIANNAME")
                               }).ToList();

                    // Same branch hit-log layout as the client section.
                    if (CurModUser.IsBranchLogin)
                    {
                        logMsg = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, Holding.GetType().FullName, Holding.Count);
                        bllHelper.WriteBranchHitLog(CurModUser.LoginName, logMsg);
                    }

                }
                catch (Exception ex)
                {
                    // Any exception raised while mapping or logging is rethrown as a
                    // FaultException that carries only the original message, so the original
                    // exception type and stack do not reach the service caller.
                    throw new FaultException(ex.Message);
                }
            }

            // Null when the holding section is disabled.
            return Holding;
        }


        /// <summary>
        /// Copies one clienttransaction row into tblTran. First it inserts a synthetic
        /// opening-balance row whenever the ISIN differs from the previous row's and the row is not
        /// itself an opening balance. Example: rows X/Buy, X/Sell, Y/Opening Balance, Y/Buy produce
        /// a zero opening row for X before X/Buy and none for Y, five rows in all. Rows must arrive
        /// grouped by ISIN. tblTran must already carry the clienttransaction schema, which
        /// GetTransaction sets up before calling this.
        /// </summary>
        public void getTranNewRows(DataRow dr, DateTime? vFromDate)
        {
            if (dr.Field<string>("CISINCODE") != _OldISIN)
            {
                if (dr.Field<string>("CNSDLDESCRIPTION") != "Opening Balance")
                {
                    // The synthetic row copies BOID, ISIN, transaction type, ORD and company name
                    // from the real row. It zeroes the quantities and the transaction number and
                    // is dated vFromDate; a null vFromDate goes through Convert.ToDateTime and
                    // becomes DateTime.MinValue.
                    DataRow drNew = tblTran.NewRow();
                    drNew.SetField<string>("CCLIENTBOID", dr.Field<string>("CCLIENTBOID"));
                    drNew.SetField<string>("CNSDLDESCRIPTION", "Opening Balance");
                    drNew.SetField<string>("CISINCODE", dr.Field<string>("CISINCODE"));
                    drNew.SetField<int>("NTRANSACTIONTYPE", dr.GetInt32("NTRANSACTIONTYPE"));
                    drNew.SetField<DateTime>("DTRANSACTIONDATE", Convert.ToDateTime(vFromDate));
                    // A zero transaction number is shown as an empty string in GetTransaction, so
                    // opening rows display no number.
                    drNew.SetField<int>("NNSDLDPMTRANSACTIONNO", 0);
                    drNew.SetField<decimal>("ORD", dr.Field<decimal>("ORD"));
                    drNew.SetField<decimal>("DRNQUANTITY", 0);
                    drNew.SetField<decimal>("CRNQUANTITY", 0);
                    drNew.SetField<decimal>("NQUANTITY", 0);
                    drNew.SetField<string>("CCOMPANYNAME", dr.Field<string>("CCOMPANYNAME"));
                    // The opening row is added before the real row is imported further down, which
                    // keeps it first within its ISIN group.
                    tblTran.Rows.Add(drNew);
                }
                else
                {
                    // A row that is already an opening balance starts its ISIN group as it is, so
                    // no synthetic row is added for it.
                    _OldISIN = dr.Field<string>("CISINCODE");
                    tblTran.ImportRow(dr);
                    return;
                }
            }
            // Reached both for a row with an unchanged ISIN and for a new-ISIN row after its
            // opening row was added.
            _OldISIN = dr.Field<string>("CISINCODE");
            tblTran.ImportRow(dr);
        }

        /// <summary>
        /// Working tables. tblTran holds transactions plus the injected opening rows, and tblFncl
        /// holds ledger rows. Each is replaced by a fresh clone whenever its section runs, so rows
        /// from an earlier request are not carried over.
        /// </summary>
        DataTable tblTran = new DataTable();
        DataTable tblHldg = new DataTable();
        DataTable tblFncl = new DataTable();
        /// <summary>
        /// Starts at 1 and advances in step with _OldIndex, so after each new BOID both hold the
        /// number just handed out.
        /// </summary>
        private int _CurrentIndex = 1;

        /// <summary>
        /// Gives a 1-based group number per run of equal BOIDs. A new BOID advances the counters
        /// and takes the next number; a repeat returns the last one. Trace on a fresh instance: A
        /// gives 1, A gives 1, B gives 2, then A gives 3, because only the previous BOID is
        /// remembered. The counters are shared by holdings, transactions and ledger, so a
        /// transaction run that starts with the BOID holdings ended on reuses that BOID's number.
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
                _OldIndex++;
                return _CurrentIndex++;

            }
        }


        /// <summary>
        /// Builds the transaction section when Package.Transaction is set; otherwise it returns an
        /// empty list rather than null. Transaction rows are rebuilt into tblTran with opening rows
        /// injected, then joined to clientdetails on BOID. Rows whose BOID is missing from
        /// clientdetails are dropped. Output follows clientdetails order, then tblTran order within
        /// each client.
        /// </summary>
        private List<modTransXMain> GetTransaction(Package Package, DataSet ds, DateTime? vFromDate)
        {
            var Transaction = new List<modTransXMain>();
            if (Package.Transaction == true)
            {
                try
                {
                    // Clone copies the schema only. Rows are added one by one through
                    // getTranNewRows, which depends on the source rows being grouped by ISIN.
                    tblTran = ds.Tables["clienttransaction"].Clone();
                    tblTran.TableName = "NewDataTable";
                    foreach (DataRow dr in ds.Tables["clienttransaction"].Rows)
                    {
                        getTranNewRows(dr, vFromDate);
                    }

                    // Address fields switch on CFORCORRFLAG. Exactly "N" selects the client
                    // address; any other value, including null, selects the correspondence
                    // address. The three quantities go through getValue and end up as text.
                    var query = from main in ds.Tables["clientdetails"].AsEnumerable()
                                join detail in tblTran.AsEnumerable() on main.Field<string>("CCLIENTBOID") equals detail.Field<string>("CCLIENTBOID")
                                select new modTransXMain
                                {
                                    // Numbering continues from where GetHolding left the shared
                                    // counters.
                                    INDEX = ApplyIndex(main.Field<string>("CCLIENTBOID")),

                                    CCLIENTBOID = main.Field<string>("CCLIENTBOID"),
                                    CCLIENTADDRESS1 = main.Field<string>("CFORCORRFLAG") == "N" ? main.Field<string>("CCLIENTADDRESS1") : main.Field<string>("CFORCORRADDRESS1"),
                                    CCLIENTADDRESS2 = main.Field<string>("CFORCORRFLAG") == "N" ? main.Field<string>("CCLIENTADDRESS2") : main.Field<string>("CFORCORRADDRESS2"),
                                    CCLIENTADDRESS3 = main.Field<string>("CFORCORRFLAG") == "N" ? main.Field<string>("CCLIENTADDRESS3") : main.Field<string>("CFORCORRADDRESS3"),
                                    CCLIENTADDRESS4 = main.Field<string>("CFORCORRFLAG") == "N" ? main.Field<string>("CCLIENTADDRESS4") : main.Field<string>("CFORCORRADDRESS4"),
                                    CCLIENTPINCODE = main.Field<string>("CFORCORRFLAG") == "N" ? main.Field<string>("CCLIENTPINCODE") : main.Field<string>("CFORCORRPINCODE"),
                                    CCLIENTNAME = main.Field<string>("CCLIENTNAME"),
                                    CBRANCHNAME = main.Field<string>("CBRANCHNAME"),
                                    CFAMILYNAME = main.Field<string>("CFAMILYNAME"),
                                    CBRANCHCODE = main.Field<string>("CBRANCHCODE"),
                                    CFAMILYCODE = main.Field<string>("CFAMILYCODE"),
                                    DDATEOFBIRTH = main.TryGetDateTime("DDATEOFBIRTH"),
                                    CCUSTOMERSTATUS = main.Field<string>("CCUSTOMERSTATUS"),
                                    CUSTOMERSUBSTATUS = main.Field<string>("CUSTOMERSUBSTATUS"),
                                    CDPSTATUSDESCRIPTION = main.Field<string>("CDPSTATUSDESCRIPTION"),
                                    CSECONDHOLDERNAME = main.Field<string>("CSECONDHOLDERNAME"),
                                    CTHIRDHOLDERNAME = main.Field<string>("CTHIRDHOLDERNAME"),
                                    CCUSTOMERCATEGORY = main.Field<string>("CCUSTOMERCATEGORY"),
                                    CEMAILADDRESS = main.Field<string>("CEMAILADDRESS"),
                                    CLDCLIENTCODE = main.Field<string>("CLDCLIENTCODE"),
                                    NBAL = ds.Tables["clientdetails"].Columns.Contains("BAL") ? Convert.ToDouble(main.Field<decimal>("BAL")) : 0,
                                    CITPANNUMBER = ds.Tables["clientdetails"].Columns.Contains("CITPANNUMBER") ? main.Field<string>("CITPANNUMBER") : string.Empty,
                                    CCLIENTMOBILENO = ds.Tables["clientdetails"].Columns.Contains("CCLIENTMOBILENO") ? bllHelper.MaskMobileNumber(main.Field<string>("CCLIENTMOBILENO"), 1, 2) : string.Empty,
                                    NTRANSACTIONTYPE = detail.GetInt32("NTRANSACTIONTYPE"),
                                    CISINCODE = detail.Field<string>("CISINCODE"),
                                    CCOMPANYNAME = detail.Field<string>("CCOMPANYNAME"),
                                    DTRANSACTIONDATE = detail.TryGetDateTime("DTRANSACTIONDATE"),
                                    NNSDLDPMTRANSACTIONNO = detail.Field<decimal>("NNSDLDPMTRANSACTIONNO") == 0 ? string.Empty : Convert.ToString(detail.Field<decimal>("NNSDLDPMTRANSACTIONNO")),
                                    CNSDLDESCRIPTION = detail.Field<string>("CNSDLDESCRIPTION"),
                                    CRNQUANTITY = getValue(detail.Field<decimal>("CRNQUANTITY")),
                                    DRNQUANTITY = getValue(detail.Field<decimal>("DRNQUANTITY")),
                                    NQUANTITY = getValue(detail.Field<decimal>("NQUANTITY")),
                                    CTRANTYPEDESCRIPTION = detail.Field<string>("CTRANTYPEDESCRIPTION"),
                                    ORD = Convert.ToInt32(detail.Field<decimal>("ORD")),
                                    CNOMINEENAME = main.Field<string>("CNOMINEENAME"),
                                    CGUARDIANNAME = main.Field<string>("CGUARDIANNAME")
                                };


                    // ToList runs the join, so ApplyIndex is called here once per output row, in
                    // result order.
                    Transaction = query.ToList();

                    if (CurModUser.IsBranchLogin)
                    {
                        String LogMsg = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, Transaction.GetType().FullName, Transaction.Count);

                        bllHelper.WriteBranchHitLog(CurModUser.LoginName, LogMsg);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are rewrapped as a FaultException carrying only the message, as in
                    // the holding section.
                    throw new FaultException(ex.Message);
                }
            }
            return Transaction;
        }

        /// <summary>
        /// Formats a quantity as text. A value whose string form is empty or exactly "0" is
        /// returned trimmed, so decimal 0 gives "0". Anything else is shown with three decimals, so
        /// 12.5m gives "12.500" and a scaled zero such as 0.000m gives "0.000".
        /// </summary>
        private string getValue(object value)
        {

            if (string.IsNullOrEmpty(Convert.ToString(value)) || (Convert.ToString(value) == "0"))
            {
                return Convert.ToString(value).Trim();
            }
            else
            {
                return string.Format("{0:0.000}", Convert.ToDouble(value));
            }

        }

        /// <summary>
        /// Builds the ledger section when Package.Financial is set, and returns null otherwise.
        /// clientledger rows are copied into tblFncl and joined to clientdetails where CACCOUNTCODE
        /// equals the client BOID. This section has no catch, so exceptions propagate without being
        /// rewrapped.
        /// </summary>
        private List<modFinancialLadger> GetFinancial(Package Package, DataSet ds)
        {
            List<modFinancialLadger> Financial = null;
            string logMsg;
            if (Package.Financial == true)

            {
                // Clone copies the schema, and ImportRow brings each row's values across into it.
                tblFncl = ds.Tables["clientledger"].Clone();
                tblFncl.TableName = "tblFinancial";
                foreach (DataRow dr in ds.Tables["clientledger"].Rows)
                {
                    tblFncl.ImportRow(dr);
                }
                var tmp = (from a in ds.Tables["clientdetails"].AsEnumerable()
                           join b in tblFncl.AsEnumerable() on a.Field<string>("CCLIENTBOID") equals b.Field<string>("CACCOUNTCODE")
                           select b);
                DataTable trn4 = tmp.Any() ? tmp.CopyToDataTable() : null;
                // Numbering continues from the transaction section. DDATEOFBIRTH becomes
                // DateTime.MinValue when the column is absent or null. DEBIT, CREDIT and NBALANCE
                // pass through ReplaceZero, so a zero amount or a zero balance shows blank.
                var query = from main in ds.Tables["clientdetails"].AsEnumerable()
                            join detail in tblFncl.AsEnumerable() on main.Field<string>("CCLIENTBOID") equals detail.Field<string>("CACCOUNTCODE")
                            select new modFinancialLadger
                            {
                                INDEX = ApplyIndex(main.Field<string>("CCLIENTBOID")),
                                CCLIENTADDRESS1 = main.Field<string>("CFORCORRFLAG") == "N" ? main.Field<string>("CCLIENTADDRESS1") : main.Field<string>("CFORCORRADDRESS1"),
                                CCLIENTADDRESS2 = main.Field<string>("CFORCORRFLAG") == "N" ? main.Field<string>("CCLIENTADDRESS2") : main.Field<string>("CFORCORRADDRESS2"),
                                CCLIENTADDRESS3 = main.Field<string>("CFORCORRFLAG") == "N" ? main.Field<string>("CCLIENTADDRESS3") : main.Field<string>("CFORCORRADDRESS3"),
                                CCLIENTADDRESS4 = main.Field<string>("CFORCORRFLAG") == "N" ? main.Field<string>("CCLIENTADDRESS4") : main.Field<string>("CFORCORRADDRESS4"),
                                CCLIENTPINCODE = main.Field<string>("CFORCORRFLAG") == "N" ? main.Field<string>("CCLIENTPINCODE") : main.Field<string>("CFORCORRPINCODE"),
                                CCLIENTNAME = main.Field<string>("CCLIENTNAME"),
                                CBRANCHNAME = main.Field<string>("CBRANCHNAME"),
                                CFAMILYNAME = main.Field<string>("CFAMILYNAME"),
                                CBRANCHCODE = main.Field<string>("CBRANCHCODE"),
                                CFAMILYCODE = main.Field<string>("CFAMILYCODE"),
                                DDATEOFBIRTH = ds.Tables["clientdetails"].Columns.Contains("DDATEOFBIRTH") ? (DateTime?)main.Field<DateTime?>("DDATEOFBIRTH") ?? DateTime.MinValue : DateTime.MinValue,

                                CCUSTOMERSTATUS = main.Field<string>("CCUSTOMERSTATUS"),
                                CUSTOMERSUBSTATUS = main.Field<string>("CUSTOMERSUBSTATUS"),
                                CDPSTATUSDESCRIPTION = main.Field<string>("CDPSTATUSDESCRIPTION"),
                                CSECONDHOLDERNAME = main.Field<string>("CSECONDHOLDERNAME"),
                                CTHIRDHOLDERNAME = main.Field<string>("CTHIRDHOLDERNAME"),
                                CCUSTOMERCATEGORY = main.Field<string>("CCUSTOMERCATEGORY"),
                                CEMAILADDRESS = main.Field<string>("CEMAILADDRESS"),
                                CLDCLIENTCODE = main.Field<string>("CLDCLIENTCODE"),
                                CITPANNUMBER = ds.Tables["clientdetails"].Columns.Contains("CITPANNUMBER") ? main.Field<string>("CITPANNUMBER") : string.Empty,
                                CCLIENTMOBILENO = ds.Tables["clientdetails"].Columns.Contains("CCLIENTMOBILENO") ? bllHelper.MaskMobileNumber(main.Field<string>("CCLIENTMOBILENO"), 1, 2) : string.Empty,

                                CACCOUNTCODE = detail.Field<string>("CACCOUNTCODE"),
                                LDATE = detail.Field<DateTime>("LDATE"),
                                LVOUCHERNUMBER = detail.Field<string>("LVOUCHERNUMBER"),
                                BCODE = detail.Field<string>("BCODE"),
                                BCHEQUENO = detail.Field<string>("BCHEQUENO"),
                                LNARRATION = detail.Field<string>("LNARRATION"),
                                DEBIT = ReplaceZero(detail.GetDouble("DEBIT")),
                                CREDIT = ReplaceZero(detail.GetDouble("CREDIT")),
                                NBALANCE = ReplaceZero(detail.GetDouble("NBALANCE")),
                                NENTRYCODE = detail.GetInt32("NENTRYCODE")
                            };

                // ToList runs the join and the ApplyIndex calls, once per matched ledger row.
                Financial = query.ToList();

                if (CurModUser.IsBranchLogin)
                {
                    logMsg = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, Financial.GetType().FullName, Financial.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, logMsg);
                }
            }

            return Financial;
        }

        /// <summary>
        /// Maps clientinstruction rows when Package.Instruction is set, and returns null otherwise.
        /// Balance is NTOTALCHEQUES1 minus USED minus NSTOP, with a null NSTOP counted as 0, and an
        /// exact 0 shown as null: 50 - 20 - 5 gives 25, while 50 - 45 - 5 gives null.
        /// NTOTALCHEQUES1 and USED are parsed from text with Convert.ToInt32, which throws
        /// FormatException on non-numeric text.
        /// </summary>
        private List<modInstructionDetails> GetInstruction(Package Package, DataSet Ds)
        {
            List<modInstructionDetails> InstructionDetails;
            string logMsg;
            InstructionDetails = null;
            if (Package.Instruction == true)
            {
                InstructionDetails = new List<modInstructionDetails>();
                InstructionDetails = (from dr in Ds.Tables["clientinstruction"].Rows.Cast<DataRow>()
                                      select new modInstructionDetails
                                      {
                                          DISSUEDON = dr.GetDateTime("DISSUEDON"),
                                          NBOOKNUMBER = dr.GetString("NBOOKNUMBER"),
                                          NSTARTCHEQUENO = dr.GetString("NSTARTCHEQUENO"),
                                          NTOTALCHEQUES = dr.GetString("NTOTALCHEQUES"),
                                          NTOTALCHEQUES1 = dr.GetString("NTOTALCHEQUES1"),
                                          CSLIPBOOKTAG = dr.GetString("CSLIPBOOKTAG"),
                                          USED = dr.GetString("USED"),
                                          NSTOP = dr.GetNullableInt32("NSTOP"),
                                          Balance = ReplaceZeroInt(Convert.ToInt32(dr.GetString("NTOTALCHEQUES1")) - Convert.ToInt32(dr.GetString("USED")) - (!dr.GetNullableInt32("NSTOP").HasValue ? 0 : dr.GetInt32("NSTOP"))),
                                      }).ToList();

                // Same branch hit-log layout as the other sections.
                if (CurModUser.IsBranchLogin)
                {
                    logMsg = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name,
                                InstructionDetails.GetType().FullName, InstructionDetails.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, logMsg);
                }
            }
            return InstructionDetails;
        }

        /// <summary>
        /// Maps clientfees rows when Package.Fees is set, and returns null otherwise. Zero amounts,
        /// percentages and counts go through ReplaceZero and ReplaceZeroInt so they show blank. A
        /// CCERTQTY of "C" is shown as "Per Certificate"; any other value passes through unchanged.
        /// </summary>
        private List<modFeesDetails> GetFees(Package Package, DataSet Ds)
        {
            List<modFeesDetails> Fees;
            string logMsg;
            DataRow firstRow;
            Fees = null;
            if (Package.Fees == true)
            {
                // Before mapping, the first row of the table at position 5 in Ds is removed. This
                // changes the caller's DataSet, so every later reader of that table sees it
                // without the row. If that table has no rows, Rows[0] throws
                // IndexOutOfRangeException.
                firstRow = Ds.Tables[5].Rows[0];
                Ds.Tables[5].Rows.Remove(firstRow);
                Fees = new List<modFeesDetails>();

                // The table is read here by name, while the removal above addresses a table by
                // position.
                Fees = (from dr in Ds.Tables["clientfees"].Rows.Cast<DataRow>()
                        select new modFeesDetails
                        {
                            CFEESDESCRIPTION = dr.GetString("CFEESDESCRIPTION"),
                            NFIXEDAMOUNT = ReplaceZero(dr.GetDouble("NFIXEDAMOUNT")),
                            NMINIMUM = ReplaceZero(dr.GetDouble("NMINIMUM")),
                            NMAXIMUM = ReplaceZero(dr.GetDouble("NMAXIMUM")),
                            NPERCENTAGE = ReplaceZero(dr.GetDouble("NPERCENTAGE")),
                            NPERCERTIFICATE = ReplaceZeroInt(dr.GetInt32("NPERCERTIFICATE")),
                            CCERTQTY = dr.GetString("CCERTQTY") == "C" ? "Per Certificate" : dr.GetString("CCERTQTY"),
                            NMULTIPLEOFF = ReplaceZeroInt(dr.GetInt32("NMULTIPLEOFF")),
                            DCHARGESTARTDATE = dr.GetDateTime("DCHARGESTARTDATE"),
                            DCHARGESEND = dr.GetDateTime("DCHARGESENDDATE"),
                        }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    logMsg = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, Fees.GetType().FullName, Fees.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, logMsg);
                }
            }
            return Fees;
        }

        /// <summary>
        /// Maps clientdemat rows when Package.Demat is set, and returns null otherwise. DECODE is
        /// read from a column whose name is the whole SQL expression text, so that name must match
        /// the query's column exactly. Zero quantities and zero certificate counts show as null.
        /// </summary>
        private List<moddematDetails> GetDemat(Package Package, DataSet Ds)
        {
            List<moddematDetails> Demat;
            string logMsg;
            Demat = null;
            if (Package.Demat == true)
            {
                Demat = new List<moddematDetails>();
                Demat = (from dr in Ds.Tables["clientdemat"].Rows.Cast<DataRow>()
                         select new moddematDetails
                         {
                             DENTRYDATE = dr.GetDateTime("DENTRYDATE"),
                             CDRFNUMBER = dr.GetString("CDRFNUMBER"),
                             CDRNNUMBER = dr.GetString("CDRNNUMBER"),
                             DECODE = dr.GetString("DECODE(NTYPEOFSECURITIES,1,'EQUITY',2,'DEBENTURES',3,'BONDS',4,'UNITS','OTHERS')"),
                             CISINCODE = dr.GetString("CISINCODE"),
                             ISINNAME = dr.GetString("ISINNAME"),
                             NTOTALQUANTITY = ReplaceZeroInt((dr.GetInt32("NTOTALQUANTITY"))),
                             NNOOFCERTIFICATES = ReplaceZeroInt(dr.GetInt32("NNOOFCERTIFICATES")),
                             DDISPATCHDATE = dr.GetDateTime("DDISPATCHDATE"),
                         }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    logMsg = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, Demat.GetType().FullName, Demat.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, logMsg);
                }

            }

            return Demat;
        }

        /// <summary>
        /// Maps clientremat rows when Package.Remat is set, and returns null otherwise. Unlike the
        /// demat section, quantities are kept as read, with zeros left as 0, and the RRN number is
        /// read as a 64-bit integer.
        /// </summary>
        private List<modRematDetails> GetRemat(Package Package, DataSet Ds)
        {
            List<modRematDetails> Remat = null;
            if (Package.Remat == true)
            {
                Remat = new List<modRematDetails>();

                Remat = (from dr in Ds.Tables["clientremat"].Rows.Cast<DataRow>()
                         select new modRematDetails
                         {
                             ENTRYDATE = dr.GetDateTime("DENTRYDATE"),
                             CRRFNUMBER = dr.GetString("CRRFNUMBER"),
                             NRRNNUMBER = dr.GetInt64("NRRNNUMBER"),
                             DECODE = dr.GetString("TYPEOFSECURITIES"),
                             CISINCODE = dr.GetString("CISINCODE"),
                             ISINNAME = dr.GetString("ISINNAME"),
                             NTOTALQUANTITY = dr.GetInt32("NTOTALQUANTITY"),
                             NNOOFCERTIFICATES = dr.GetInt32("NNOOFCERTIFICATES"),
                             MarketType = dr.GetString("TYPEOFLOT"),
                         }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    string logMsg = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, Remat.GetType().FullName, Remat.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, logMsg);
                }
            }

            return Remat;
        }

        /// <summary>
        /// Returns PNG bytes of the first row's pscannedimage only when dt is non-null and
        /// IsImageRequired is true, and null otherwise. A non-null table with no rows makes Rows[0]
        /// throw. A DBNull image is passed to the converter as null.
        /// </summary>
        private byte[] GetImage(DataTable dt, bool IsImageRequired)
        {
            if (dt != null && IsImageRequired)
                return bllBase.ConvertImageToByteArray(dt.Rows[0]["pscannedimage"] != DBNull.Value ? (byte[])dt.Rows[0]["pscannedimage"] : null, System.Drawing.Imaging.ImageFormat.Png);
            
            return null;
        }
        #endregion
        #endregion
        /// <summary>
        /// Looks up BOIDs by PAN or LD code; flag is forwarded unchanged to the data layer to
        /// choose the search. Each result row yields BOID, name and status. The list goes out
        /// through Serialization.Server.Serialize rather than the zipping used by the report.
        /// </summary>
        public modZipClass getBOIDByLDcodePAN(string PANLdCode, string flag)
        {
            List<modCustomerBOID> omodCustomerBOID = null;
            dalClientInformation odalClientInformation = new dalClientInformation(CurModUser);

            DataTable PANLdCodeSet = odalClientInformation.getBOIDByLDcodePAN(PANLdCode, flag);

            // A null table and an empty table both count as not found. In that case SendMessage is
            // called and omodCustomerBOID stays null.
            if (PANLdCodeSet == null || PANLdCodeSet.Rows.Count == 0)
                ExceptionFormating.SendMessage("Details not found.");
            else
            {
                omodCustomerBOID = (from dr in PANLdCodeSet.Rows.Cast<DataRow>()
                                    select new modCustomerBOID
                                    {
                                        CCLIENTBOID = dr.GetString("Cclientboid"),
                                        CCLIENTNAME = dr.GetString("Cclientname"),
                                        CCLIENTSTATUS = dr.GetString("Cclientstatus")
                                    }).ToList();
            }

            // Uses the same method-name, type and count log layout as the report sections.
            if (CurModUser.IsBranchLogin)
            {
                String LogMsg = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, omodCustomerBOID.GetType().FullName, omodCustomerBOID.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, LogMsg);
            }
            return Serialization.Server.Serialize(omodCustomerBOID);
        }
        /// <summary>
        /// Fetches one BOID's fees-code history, where each row gives the main fees code and its
        /// from and to dates, and returns it zipped like GetclientInfo.
        /// </summary>
        public modZipClass getFeesCode(string vClientBOID)
        {
            List<modFeesClientDetails> omodPersonalInformation = new List<modFeesClientDetails>();
            dalClientInformation odalClientInformation = new dalClientInformation(CurModUser);
            var PersnalSet = odalClientInformation.getClientFeesCode(vClientBOID);

            // A null or empty result triggers SendMessage with a not-found message before mapping
            // begins.
            if (PersnalSet == null || PersnalSet.Rows.Count == 0)
                ExceptionFormating.SendMessage("Fees Code Details not found.");

            omodPersonalInformation = (from dr in PersnalSet.Rows.Cast<DataRow>()
                                       select new modFeesClientDetails
                                       {
                                           CFEESMAINCODE = dr.GetString("cfeesmaincode"),
                                           DFROMDATE = dr.GetDateTime("dfromdate"),
                                           DTODATE = dr.GetDateTime("dtodate")
                                       }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                String LogMsg = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, omodPersonalInformation.GetType().FullName, omodPersonalInformation.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, LogMsg);
            }

            return bllBase.ZipWithSerialization(omodPersonalInformation);
        }
    }
}
