/*
 * Reads master and lookup data from the data-access layer for one user session and returns it as
 * typed model lists, either as plain lists or packed through the serialization helpers. Most
 * methods create a fresh dalStaticData, or a sibling DAL class, for the current user. They read a
 * DataTable or DataSet, map each DataRow to a model object through GetString/GetInt32, and, for a
 * branch login, write a hit-log line with the method name, list type and row count. getRecords is
 * the bulk path: one DataSet per Package is passed to FillContainer, which runs one flag-gated
 * getter per table and packs the results. The slip lookups share FillAfterSave, which also keeps
 * its latest result in an instance field.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Model;
using Model.Helper;
using System.Data;
using DataAccessLayer;
using Model.Settings;
using Model.Transactions;
using Model.Masters;
using Model.Files;
using Serialization;
using System.Reflection;
using Model.User;
using DataAccessLayer.Masters;
namespace BusinessLogicLayer
{
    /// <summary>
    /// Stateless apart from the session user and the last FillAfterSave result, so one instance
    /// serves one user. Results with no rows come back as null, as an empty list, or go through
    /// ExceptionFormating, and the behaviour differs method by method. Callers have to check which
    /// one applies before they rely on the return value.
    /// </summary>
    public sealed class bllStaticData
    {
        /// <summary>
        /// Session user given to the constructor. It is handed to every DAL object created here,
        /// and its IsBranchLogin and LoginName decide whether and under which name each hit-log
        /// line is written.
        /// </summary>
        private modUsers _curModUser;
        public modUsers CurModUser
        {
            get { return _curModUser; }
            set { _curModUser = value; }
        }
        #region List
        /// <summary>
        /// Overwritten by every FillAfterSave call, so it holds only the most recent slip lookup
        /// made on this instance. Two overlapping calls on the same instance would replace each
        /// other's list.
        /// </summary>
        List<modAfterSaveInst> listAfterSave = new List<modAfterSaveInst>();
        #endregion

        /// <summary>
        /// Stores the user before any other member runs. Every method reads
        /// CurModUser.IsBranchLogin, so a null user fails at the first logging check.
        /// </summary>
        public bllStaticData(modUsers oUser)
        {
            CurModUser = oUser;
        }

        #region getBranchMasterCode
        /// <summary>
        /// Returns branch code/name pairs from dalStaticData.getBranches in the order the DAL gives
        /// them, with no sort. When the table has no rows the method returns null, not an empty
        /// list, so callers must test for null before iterating.
        /// </summary>
        public List<modBranchCode> GetBranchMasterCode()
        { //BranchCode is Field Name in Stored Procedure For Getting Branch Code
            List<modBranchCode> oBranch = null;
            try
            {

                DataTable dt = new DataTable();
                DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
                string sNameException = string.Empty;
                sNameException = "Error";
                // The DataTable created two lines above is replaced here, so only the result of
                // getBranches is used. A null table from the DAL would fail on the Rows check that
                // follows.
                dt = ods.getBranches();
                if (dt.Rows.Count > 0)
                {
                    // Reads only the CBRANCHCODE and CBRANCHNAME columns; any other columns in the
                    // result are ignored.
                    oBranch = (from DataRow dr in dt.Rows
                               select new modBranchCode
                               {
                                   CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                   CBRANCHNAME = dr.GetString("CBRANCHNAME")
                               }
                                   ).ToList();
                    if (CurModUser.IsBranchLogin)
                    {
                        // Builds a three-line log entry of method name, list type full name and
                        // count. Format slot 0 is the newline and slots 1–3 are the values, so 12
                        // branches produce "GetBranchMasterCode", then the generic List type name,
                        // then "12", one per line.
                        string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oBranch.GetType().FullName), (oBranch.Count));
                        bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;

            }
            // Null when the table was empty; otherwise a list with at least one entry.
            return oBranch;
        }

        #endregion

        #region GetRegion

        /// <summary>
        /// Same pattern as GetBranchMasterCode, applied to the region master from
        /// dalStaticData.RegionMaster. It maps CROCODE and CRONAME, returns null for an empty
        /// table, and logs only for branch logins.
        /// </summary>
        public List<modRegion> GetRegion()
        { 
            List<modRegion> oRegion = null;
            try
            {

                DataTable dt = new DataTable();
                DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
                string sNameException = string.Empty;
                sNameException = "Error";
                dt = ods.RegionMaster();
                if (dt.Rows.Count > 0)
                {
                    oRegion = (from DataRow dr in dt.Rows
                               select new modRegion
                               {
                                   CROCODE = dr.GetString("CROCODE"),
                                   CRONAME = dr.GetString("CRONAME")
                               }
                                   ).ToList();
                    // MethodBase.GetCurrentMethod().Name resolves to "GetRegion" here, so each log
                    // line names the method that produced it, even when the same formatting code
                    // is copied across methods.
                    if (CurModUser.IsBranchLogin)
                    {
                        string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oRegion.GetType().FullName), (oRegion.Count));
                        bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;

            }
            return oRegion;
        }


        #endregion

        #region Master Data

        /// <summary>
        /// Bulk master-data fetch. The DAL builds one DataSet holding a named table for each flag
        /// set in the package, FillContainer turns those tables into typed lists, and the container
        /// is zipped and serialized into a modZipClass for the caller.
        /// </summary>
        public modZipClass getRecords(Package package)
        {
            ListContainer oListContainer = null;

            dalStaticData ods = new dalStaticData(CurModUser);
            TimeSpan before = DateTime.Now.TimeOfDay;
            // The DataSet must contain every table that FillContainer's getters will read for the
            // flags set in the package. For example, Package.Branch true needs a "BranchMaster"
            // table, or getBranch fails on the missing table.
            DataSet ds = ods.getRecords(package);
            if (ds == null)
                ExceptionFormating.SendException("No Table not found");
            else
            {
                // Only reached when the DAL returned a DataSet. When ds is null, oListContainer
                // stays null and that null is what reaches ZipWithSerialization below.
                oListContainer = FillContainer(package, ds);

            }
            TimeSpan after = DateTime.Now.TimeOfDay;
            TimeSpan duration = after - before;

            // The whole container, including any null entries for flags that were off, is
            // serialized and compressed as one payload.
            return bllBase.ZipWithSerialization(oListContainer);
        }

        #region Fill Container
        /// <summary>
        /// Calls one getter per table in a fixed order, then adds the optional lists. Each getter
        /// returns null when its Package flag is false. The DataSet is shared read-only by all
        /// getters, and only the optional lists go back to the database.
        /// </summary>
        private ListContainer FillContainer(Package package, DataSet ds)
        {
            ListContainer listContainer = new ListContainer();
            // Twenty-four getters are called in this exact order, and their results, null or
            // filled, are passed to AddCollection in that order. A consumer that reads the
            // container by position depends on this sequence, so new getters belong at the end of
            // the list.
            listContainer.AddCollection((object)getClient(package, ds), (object)getBranch(package, ds),(object) getFamily(package, ds)
                                    , (object)getClientStatus(package, ds), (object)getCustomerStatus(package, ds),
                             (object)getFeeCode(package, ds), (object)getGroups(package, ds)
                            , (object)getCustomerSubStatus(package, ds), (object)FillRemissierCode(package, ds), (object)getRemissierScheme(package, ds),
                            (object)getCustomerCategory(package, ds), (object)getCustomerOccupation(package, ds), (object)getBankAccount(package, ds),
                            (object)getBillingFrequency(package, ds), (object)getSMS(package, ds), (object)getPOA(package, ds),
                            (object)getClientDetails(package, ds), (object)getDocument(package, ds), (object)getDispatch(package, ds),
            (object)getRiskCategory(package, ds), (object)getAnnualIncome(package, ds), (object)getStateMaster(package, ds),
            (object)getBankMaster(package, ds), (object)getAadhaarNonUpdationReasonMaster(package, ds));

            // The optional lists are appended after the fixed group, and each one only when its
            // flag is set. With Courier and ISIN set and CashBank, Voucher and GeneralAccount
            // clear, the courier list comes first and the ISIN list second, so their positions
            // shift with the flags.
            if (package.CashBank)
                listContainer.Add(getCashBankCode(package.CashBankType));

            if (package.Courier)
                listContainer.Add(new bllCourierMaster(CurModUser).GetCourierMaster());

            if (package.Voucher)
                listContainer.Add(GetVoucherSeries());

            if (package.GeneralAccount)
                listContainer.Add(GetGeneralAccounts());
            // getIsinList runs its own query and reports failures through
            // DataAccessLayer.Helper.SendException. It returns an empty list, not null, when
            // nothing is found.
            if (package.ISIN)
                listContainer.Add(getIsinList());

            return listContainer;
        }
        #endregion

        #region getClient
        /// <summary>
        /// Full client list for Package.Client, read from the "ClientBoid" table. Each row's raw
        /// status code is translated to text through getClientStatus(string), and the list is
        /// sorted by client name.
        /// </summary>
        List<modCustomerBOID> getClient(Package package, DataSet ds)
        {
            List<modCustomerBOID> oClientMaster = null;
            if (package.Client)
            {
                DateTime StartTime;

                StartTime = DateTime.Now;

                // Rows are mapped in parallel through PLINQ, so output order is not the DataRow
                // order. The final OrderBy on CCLIENTNAME restores a fixed order. getClientStatus
                // builds a fresh dictionary for each row, so a table of N clients builds N
                // dictionaries.
                oClientMaster = (from dr in ds.Tables["ClientBoid"].Rows.AsParallel().Cast<DataRow>()
                                select new modCustomerBOID
                                {

                                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                    CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                    CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                    GROUPCODE = dr.GetString("CGROUPCODE"),
                                    CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                                    CITPANNUMBER = dr.GetString("CITPANNUMBER"),
                                    CDPINTERNALREFERENCENO = dr.GetString("CDPINTERNALREFERENCENO"),
                                    CCLIENTSTATUS = this.getClientStatus(dr.GetString("CCLIENTSTATUS")),
                                    COMITTRANSACTIONSTATEMENT = dr.GetString("COMITTRANSACTIONSTATEMENT"),
                                    COMITBOHOLDINGSTATEMENT = dr.GetString("COMITBOHOLDINGSTATEMENT"),
                                    COMITBILL =  dr.GetString("COMITBILL")
                                }).AsParallel().ToList().OrderBy(o => o.CCLIENTNAME).ToList();

                // Logged only after the sort, so the count reflects the final list length, which
                // equals the row count because no row is filtered out.
                if (CurModUser.IsBranchLogin)
                {
                    string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oClientMaster.GetType().FullName), (oClientMaster.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }

            return oClientMaster;
        }
        #endregion

        #region getClient Status
        /// <summary>
        /// Translates a two-character DP status code into its description. A blank code is returned
        /// unchanged, and a code missing from the table gives null. For example, "03" gives
        /// "Suspended for Debit", "  " gives "  " back, and "12" gives null.
        /// </summary>
        string getClientStatus(string Code)
        {
            Dictionary<string, string> oCustomerDPStatusDict;
            string CClientStatus;

            // Built anew on every call. getClient and getClientDetails call this once per row, so
            // the table is rebuilt for each client.
            oCustomerDPStatusDict = new Dictionary<string, string>();
            oCustomerDPStatusDict.Add("01", "Active");
            oCustomerDPStatusDict.Add("02", "Suspended for Debit and Credit");
            oCustomerDPStatusDict.Add("03", "Suspended for Debit");
            oCustomerDPStatusDict.Add("04", "Closed");
            // Both "04" and "05" map to "Closed", so the description cannot be turned back into a
            // single code.
            oCustomerDPStatusDict.Add("05", "Closed");
            oCustomerDPStatusDict.Add("06", "Registered");
            oCustomerDPStatusDict.Add("07", "Verified, Released");
            oCustomerDPStatusDict.Add("08", "On Hold by NSDL");
            oCustomerDPStatusDict.Add("09", "Rejected By NSDL");
            oCustomerDPStatusDict.Add("10", "Closed, Cancelled by DP");
            oCustomerDPStatusDict.Add("11", "Exported");



            // The lookup scans the entries rather than using the dictionary index, so a null Code
            // does not throw here. It simply matches nothing and yields null.
            CClientStatus = oCustomerDPStatusDict.Where(p => p.Key == Code)
                 .Select(p => p.Value)
                 .FirstOrDefault();
            // The blank check runs after the lookup, so null, empty and whitespace codes come back
            // as they were given, not as null.
            if(string.IsNullOrWhiteSpace(Code)) 
                return Code;
            else
                return CClientStatus;
        }
        #endregion

        #region Details of Client For ClientMaster Form
        /// <summary>
        /// Lighter client list for Package.OnlyClient, drawn from the same "ClientBoid" table as
        /// getClient. It keeps only BOID, name and translated status, sorted by name. Both this
        /// list and getClient's list can be present at once when both flags are set.
        /// </summary>
        List<modCustomerBOID> getClientDetails(Package package, DataSet ds)
        {
            List<modCustomerBOID> oClientMaster = null;

            if (package.OnlyClient)
            {
                // The empty list created here is replaced by the query result on the next
                // statement, so the result is whatever the query produces.
                oClientMaster = new List<modCustomerBOID>();
                oClientMaster = (from dr in ds.Tables["ClientBoid"].Rows.AsParallel().Cast<DataRow>()
                                 select new modCustomerBOID
                                 {
                                     CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                     CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                     CCLIENTSTATUS = this.getClientStatus(dr.GetString("CCLIENTSTATUS"))
                                 }).AsParallel().ToList().OrderBy(o => o.CCLIENTNAME).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oClientMaster.GetType().FullName), (oClientMaster.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oClientMaster;
        }
        #endregion

        #region getBranch
        /// <summary>
        /// Branch list for Package.Branch, read from the "BranchMaster" table and sorted by branch
        /// code. Codes sort as strings, so "10" comes before "2".
        /// </summary>
        List<modBranchCode> getBranch(Package package, DataSet ds)
        {
            List<modBranchCode> oBranchMaster = null;
            if (package.Branch)
            {
                oBranchMaster = new List<modBranchCode>();
                // Parallel mapping loses row order, and the OrderBy on CBRANCHCODE that follows is
                // what gives the list a fixed order.
                oBranchMaster = (from dr in ds.Tables["BranchMaster"].Rows.AsParallel().Cast<DataRow>()
                                 select new modBranchCode
                                 {
                                     CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                     CBRANCHNAME = dr.GetString("CBRANCHNAME")
                                 }).AsParallel().ToList().OrderBy(o => o.CBRANCHCODE).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oBranchMaster.GetType().FullName), (oBranchMaster.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oBranchMaster;
        }
        #endregion

        #region getFamily
        /// <summary>
        /// Family list for Package.Family, read from "FamilyMaster". Each entry keeps its
        /// CBRANCHCODE, so callers can group families by branch, and the list is ordered by
        /// CFAMILYCODE.
        /// </summary>
        List<modFamilyCode> getFamily(Package package, DataSet ds)
        {
            List<modFamilyCode> oFamilyCode = null;
            if (package.Family)
            {
                oFamilyCode = (from dr in ds.Tables["FamilyMaster"].Rows.AsParallel().Cast<DataRow>()
                               select new modFamilyCode
                               {
                                   CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                   CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                                   CBRANCHCODE = dr.GetString("CBRANCHCODE")
                               }).AsParallel().ToList().OrderBy(o => o.CFAMILYCODE).AsParallel().ToList();

                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oFamilyCode.GetType().FullName), (oFamilyCode.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oFamilyCode;
        }
        #endregion

        #region getClientStatus
        /// <summary>
        /// Overload of getClientStatus chosen by its (Package, DataSet) arguments. It returns the
        /// full status master table for Package.ClientStatus rather than translating one code.
        /// </summary>
        List<modClientStatusMaster> getClientStatus(Package package, DataSet ds)
        {
            List<modClientStatusMaster> oClientMaster = null;
            if (package.ClientStatus)
            {
                // No sort follows the parallel mapping, so entries can come out in any order from
                // one call to the next. Callers that need a stable order must sort the list
                // themselves.
                oClientMaster = (from dr in ds.Tables["ClientStatusMaster"].Rows.AsParallel().Cast<DataRow>()
                                 select new modClientStatusMaster
                                 {
                                     CDPSTATUS = dr.GetString("CDPSTATUS"),
                                     CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION")
                                 }).AsParallel().ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oClientMaster.GetType().FullName), (oClientMaster.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oClientMaster;
        }
        #endregion

        #region getCustomerStatus
        /// <summary>
        /// Customer status master for Package.CustomerStatus. The code column is read as an int
        /// through GetInt32, so a non-numeric value in NCUSTOMERSTATUSCODE fails the mapping. No
        /// sort is applied after the parallel pass.
        /// </summary>
        List<modCustomerStatusMaster> getCustomerStatus(Package package, DataSet ds)
        {
            List<modCustomerStatusMaster> oClientMaster = null;
            if (package.CustomerStatus)
            {
                oClientMaster = (from dr in ds.Tables["CustomerStatusMaster"].Rows.AsParallel().Cast<DataRow>()
                                 select new modCustomerStatusMaster
                                 {
                                     NCUSTOMERSTATUSCODE = dr.GetInt32("NCUSTOMERSTATUSCODE"),
                                     CCUSTOMERSTATUS = dr.GetString("CCUSTOMERSTATUS")
                                 }).AsParallel().ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oClientMaster.GetType().FullName), (oClientMaster.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oClientMaster;
        }
        #endregion

        #region getFeeCode
        /// <summary>
        /// Fee code list for Package.FeeMaster from "FeesCodeMaster", holding each main fee code
        /// and its CSETASDEFAULT text value, ordered by code. The CSETASDEFAULT value is passed on
        /// as text and is not turned into a bool.
        /// </summary>
        List<modFeesCodeMaster> getFeeCode(Package package, DataSet ds)
        {
            List<modFeesCodeMaster> oFeeCodeMaster = null;
            List<modFeesCodeMaster> oFeeCodeMaster1 = new List<modFeesCodeMaster>();

            if (package.FeeMaster)
            {
                oFeeCodeMaster = (from dr in ds.Tables["FeesCodeMaster"].Rows.AsParallel().Cast<DataRow>()
                                  select new modFeesCodeMaster
                                  {
                                      CFEESMAINCODE = dr.GetString("CFEESMAINCODE"),
                                      CSETASDEFAULT = dr.GetString("CSETASDEFAULT")
                                  }).AsParallel().ToList().OrderBy(o => o.CFEESMAINCODE).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oFeeCodeMaster.GetType().FullName), (oFeeCodeMaster.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oFeeCodeMaster;
        }


        #endregion

        #region getGroups
        /// <summary>
        /// Group list for Package.GroupMaster. The table's CGROUPCODE and CGROUPNAME columns fill
        /// the CACCOUNTGROUPCODE and CACCOUNTGROUPTYPE properties, unlike GetGroupCode, which reads
        /// columns that already carry those names.
        /// </summary>
        List<modGroupCode> getGroups(Package package, DataSet ds)
        {
            List<modGroupCode> oGroupCode = null;
            if (package.GroupMaster)
            {
                oGroupCode = (from dr in ds.Tables["GroupMaster"].Rows.AsParallel().Cast<DataRow>()
                              select new modGroupCode
                              {
                                  CACCOUNTGROUPCODE = dr.GetString("CGROUPCODE"),
                                  CACCOUNTGROUPTYPE = dr.GetString("CGROUPNAME")
                              }).AsParallel().ToList().OrderBy(x => x.CACCOUNTGROUPCODE).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oGroupCode.GetType().FullName), (oGroupCode.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oGroupCode;
        }
        #endregion

        #region getCustomerSubStatus
        /// <summary>
        /// Sub-status list for Package.CustomerSubStatus. It maps sequentially, so rows keep table
        /// order. Each entry carries its parent NCUSTOMERSTATUSCODE, which lets callers filter
        /// sub-statuses by a chosen status.
        /// </summary>
        List<modCustomerSubStatus> getCustomerSubStatus(Package package, DataSet ds)
        {
            List<modCustomerSubStatus> oCustomerSubStatus = null;
            if (package.CustomerSubStatus)
            {
                oCustomerSubStatus = (from DataRow dr in ds.Tables["CustSubStatus"].Rows
                                      select new modCustomerSubStatus
                                      {
                                          NCUSTOMERSTATUSCODE = dr.GetInt32("NCUSTOMERSTATUSCODE"),
                                          NCUSTOMERSUBSTATUSCODE = dr.GetInt32("NCUSTOMERSUBSTATUSCODE"),
                                          CCUSTOMERSTATUS = dr.GetString("CCUSTOMERSTATUS")
                                      }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oCustomerSubStatus.GetType().FullName), (oCustomerSubStatus.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oCustomerSubStatus;
        }
        #endregion

        #region getCustomerCategory
        /// <summary>
        /// Customer category list for Package.CustomerCategory, mapped row by row in table order
        /// with an integer code and its text.
        /// </summary>
        List<modCustomerCategory> getCustomerCategory(Package package, DataSet ds)
        {
            List<modCustomerCategory> oCustomerCategory = null;
            if (package.CustomerCategory)
            {
                oCustomerCategory = (from DataRow dr in ds.Tables["CustomerCategory"].Rows
                                     select new modCustomerCategory
                                                              {
                                                                  NCUSTOMERCATEGORYCODE = dr.GetInt32("NCUSTOMERCATEGORYCODE"),
                                                                  CCUSTOMERCATEGORY = dr.GetString("CCUSTOMERCATEGORY")
                                                              }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oCustomerCategory.GetType().FullName), (oCustomerCategory.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oCustomerCategory;
        }
        #endregion

        #region getCustomerOccupation
        /// <summary>
        /// Occupation list for Package.CustomerOccupation. NCUSTOMEROCCUPATION is read as an int,
        /// and the list keeps table order.
        /// </summary>
        List<modCustomerOccupation> getCustomerOccupation(Package package, DataSet ds)
        {
            List<modCustomerOccupation> oCustomerOccupation = null;
            if (package.CustomerOccupation)
            {
                oCustomerOccupation = (from DataRow dr in ds.Tables["CustomerOccupation"].Rows
                                       select new modCustomerOccupation
                                       {
                                           NCUSTOMEROCCUPATION = dr.GetInt32("NCUSTOMEROCCUPATION"),
                                           CCUSTOMEROCCUPATIONTYPE = dr.GetString("CCUSTOMEROCCUPATIONTYPE")
                                       }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oCustomerOccupation.GetType().FullName), (oCustomerOccupation.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oCustomerOccupation;
        }
        #endregion

        #region getBank
        /// <summary>
        /// Bank account type list for Package.BankAccountType, read from "BankAccountType" with an
        /// integer type code and its description.
        /// </summary>
        List<modBankAccountType> getBankAccount(Package package, DataSet ds)
        {
            List<modBankAccountType> oBankAccountType = null;
            if (package.BankAccountType)
            {
                oBankAccountType = (from DataRow dr in ds.Tables["BankAccountType"].Rows
                                    select new modBankAccountType
                                    {
                                        NBANKACCOUNTTYPE = dr.GetInt32("NBANKACCOUNTTYPE"),
                                        CBANKACCOUNTTYPEDESC = dr.GetString("CBANKACCOUNTTYPEDESC")
                                    }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oBankAccountType.GetType().FullName), (oBankAccountType.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }

            return oBankAccountType;
        }
        #endregion

        #region Billing Frequency
        /// <summary>
        /// Billing frequency list for Package.BillingFrequency, holding an integer frequency code
        /// and its description in table order.
        /// </summary>
        List<modBillingFrequency> getBillingFrequency(Package package, DataSet ds)
        {
            List<modBillingFrequency> oBillingFrequency = null;
            if (package.BillingFrequency)
            {
                oBillingFrequency = (from DataRow dr in ds.Tables["BillingFrequency"].Rows
                                     select new modBillingFrequency
                                    {
                                        NBILLINGFREQUENCY = dr.GetInt32("NBILLINGFREQUENCY"),
                                        CBILLINGDESCRIPTION = dr.GetString("CBILLINGDESCRIPTION")
                                    }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oBillingFrequency.GetType().FullName), (oBillingFrequency.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oBillingFrequency;
        }

        #endregion

        #region getSMS
        /// <summary>
        /// SMS output settings for Package.SMSDetails. Each entry keeps the integer output type,
        /// its description and the CSMSTOBESEND text flag as stored.
        /// </summary>
        List<modSMSDetails> getSMS(Package package, DataSet ds)
        {
            List<modSMSDetails> oSMSDetails = null;
            if (package.SMSDetails)
            {
                oSMSDetails = (from DataRow dr in ds.Tables["SmsDetails"].Rows
                               select new modSMSDetails
                               {
                                   NSMSOUTPUTTYPE = dr.GetInt32("NSMSOUTPUTTYPE"),
                                   CSMSOUTPUTDESC = dr.GetString("CSMSOUTPUTDESC"),
                                   CSMSTOBESEND = dr.GetString("CSMSTOBESEND")
                               }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oSMSDetails.GetType().FullName), (oSMSDetails.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oSMSDetails;
        }
        #endregion

        #region  POA
        /// <summary>
        /// POA list for Package.POA. CPOAIDTYPEDESC is derived from the type code: exactly "C"
        /// gives "Corporate", and any other value, including empty, gives "Individual". The status
        /// text comes from the CDPSTATUSDESCRIPTION column.
        /// </summary>
        List<modPOA> getPOA(Package package, DataSet ds)
        {
            List<modPOA> oPOA = null;
            if (package.POA)
            {
                oPOA = (from DataRow dr in ds.Tables["POA"].Rows
                        select new modPOA
                        {
                            CPOAID = dr.GetString("CPOAID"),
                            CPOANAME = dr.GetString("CPOANAME"),
                            CPOAIDTYPE = dr.GetString("CPOAIDTYPE"),
                            CPOAIDTYPEDESC = dr.GetString("CPOAIDTYPE") == "C" ? "Corporate" : "Individual",
                            CPOASTATUS = dr.GetString("CDPSTATUSDESCRIPTION")
                        }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oPOA.GetType().FullName), (oPOA.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oPOA;
        }
        #endregion

        #region Remissier
        /// <summary>
        /// Remissier fee scheme list. It is controlled by the same Package.Remissier flag as
        /// FillRemissierCode, so both lists are filled or both are null.
        /// </summary>
        List<modRemissierScheme> getRemissierScheme(Package package, DataSet ds)
        {
            List<modRemissierScheme> oRemissierScheme = null;
            if (package.Remissier)
            {
                oRemissierScheme = (from DataRow dr in ds.Tables["Remissierscheme"].Rows
                                    select new modRemissierScheme
                                    {
                                        CREMIFEESCODE = dr.GetString("CREMIFEESCODE"),
                                        CREMIFEESDESCRIPTION = dr.GetString("CREMIFEESDESCRIPTION")
                                    }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oRemissierScheme.GetType().FullName), (oRemissierScheme.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oRemissierScheme;
        }

        /// <summary>
        /// Remissier code/name list from the "Remissier" table. The DataSet must contain both
        /// "Remissier" and "Remissierscheme" whenever Package.Remissier is set.
        /// </summary>
        List<modRemissierCode> FillRemissierCode(Package package, DataSet ds)
        {
            List<modRemissierCode> oRemissierCode = null;
            if (package.Remissier)
            {
                oRemissierCode = (from DataRow dr in ds.Tables["Remissier"].Rows
                                  select new modRemissierCode
                                  {
                                      CREMISSIERNAME = dr.GetString("CREMISSIERNAME"),
                                      CREMISSIERCODE = dr.GetString("CREMISSIERCODE")
                                  }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oRemissierCode.GetType().FullName), (oRemissierCode.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oRemissierCode;
        }
        #endregion


        /// <summary>
        /// Document list for Package.Document, with a catch-all entry appended after the table
        /// rows.
        /// </summary>
        List<modDocument> getDocument(Package package, DataSet ds)
        {
            List<modDocument> oDocument = null;
            if (package.Document)
            {
                oDocument = (from DataRow dr in ds.Tables["Document"].Rows
                             select new modDocument
                             {
                                 NDOCUMENTCODE = dr.GetString("NDOCUMENTCODE"),
                                 CDOCUMENTDESC = dr.GetString("CDOCUMENTDESC")
                             }).ToList();

                // Adds an "All" choice with code "-1" at the end of the list, after the database
                // rows. A table of 5 documents therefore yields 6 entries, and the logged count
                // includes the extra one.
                oDocument.Add(new modDocument() { NDOCUMENTCODE = "-1", CDOCUMENTDESC = "All" });
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oDocument.GetType().FullName), (oDocument.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oDocument;
        }

        /// <summary>
        /// Dispatch list for Package.Dispatch, with a blank description for code "0" and an "All"
        /// entry appended.
        /// </summary>
        List<modDispatch> getDispatch(Package package, DataSet ds)
        {
            List<modDispatch> oDispatch = null;
            if (package.Dispatch)
            {
                oDispatch = (from DataRow dr in ds.Tables["Dispatch"].Rows
                             select new modDispatch
                             {
                                 // Code "0" gets a two-space description whatever the table holds,
                                 // and every other code keeps its stored description.
                                 NDISPATCHCODE = dr.GetString("NDISPATCHCODE"),
                                 CDESPATCHDESC = dr.GetString("NDISPATCHCODE") == "0" ? "  " : dr.GetString("CDESPATCHDESC")
                             }).ToList();



                // Appended last with code "-1", like the document list, so the count logged below
                // is the row count plus one.
                oDispatch.Add(new modDispatch() { NDISPATCHCODE = "-1", CDESPATCHDESC = "All" });

                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oDispatch.GetType().FullName), (oDispatch.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oDispatch;
        }

        #endregion

        #region FillComboCode

        #region FillFamilyCode
        /// <summary>
        /// This Fn Fill the Family Master Code of a Branch
        /// </summary>
        /// <returns>List of modFamilyCode Collecion</returns>
        public List<modFamilyCode> GetFamilyMasterCode(string _BranchCode)
        {
            // Returns null when the branch has no families. Only code and name are filled, so
            // CBRANCHCODE stays unset on each entry even though the list belongs to one branch.
            try
            {
                List<modFamilyCode> oFamilyMaster = null;

                DataTable dt = new DataTable();
                DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
                dt = ods.FamilyMasterCode(_BranchCode);
                if (dt.Rows.Count > 0)
                {
                    oFamilyMaster = (from DataRow dr in dt.Rows
                                     select new modFamilyCode
                                     {
                                         CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                         CFAMILYNAME = dr.GetString("CFAMILYNAME")
                                     }
                                   ).ToList();
                    if (CurModUser.IsBranchLogin)
                    {
                        string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oFamilyMaster.GetType().FullName), (oFamilyMaster.Count));
                        bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                    }
                }
                return oFamilyMaster;
            }
            catch (Exception ex)
            {

                throw ex;

            }

        }
        #endregion


        #region BankCode
        /// <summary>
        /// This Fn Fill the Bank Code
        /// </summary>
        /// <returns>List of modBanck Collecion</returns>
        public List<modBanck> GetBankCode()
        {
            // Returns null for an empty table. This method writes no branch hit-log line, unlike
            // most readers in this class.
            try
            {
                List<modBanck> oBankCode = null;

                DataTable dt = new DataTable();
                DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
                dt = ods.BankCode();
                if (dt.Rows.Count > 0)
                {
                    oBankCode = new List<modBanck>();
                    oBankCode = (from DataRow dr in dt.Rows
                                 select new modBanck
                                 {
                                     CBANKCODE = dr.GetString("CBANKCODE"),
                                     CBANKNAME = dr.GetString("CBANKNAME")
                                 }
                                   ).ToList();
                }
                return oBankCode;
            }
            catch (Exception ex)
            {

                throw ex;

            }

        }
        #endregion

        #region fillGroupCode
        /// <summary>
        /// This Fn Fill the Group Master Code
        /// </summary>
        /// <returns>List of modGroupCode Collecion</returns>
        public List<modGroupCode> GetGroupCode()
        {
            // Reads CACCOUNTGROUPCODE and CACCOUNTGROUPTYPE directly from GroupMasterCode, returns
            // null when there are no rows, and writes no hit-log line.
            try
            {
                List<modGroupCode> oGroupCode = null;

                DataTable dt = new DataTable();
                DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
                dt = ods.GroupMasterCode();
                if (dt.Rows.Count > 0)
                {
                    oGroupCode = new List<modGroupCode>();
                    oGroupCode = (from DataRow dr in dt.Rows
                                  select new modGroupCode
                                  {
                                      CACCOUNTGROUPCODE = dr.GetString("CACCOUNTGROUPCODE"),
                                      CACCOUNTGROUPTYPE = dr.GetString("CACCOUNTGROUPTYPE")
                                  }
                                   ).ToList();
                }
                return oGroupCode;
            }
            catch (Exception ex)
            {

                throw ex;

            }

        }
        #endregion

        #region fillZonalCode
        /// <summary>
        /// This Fn Fill the Zonal Master Code
        /// </summary>
        /// <returns>List of modZonalCode Collecion</returns>
        public List<modZonalCode> GetZonalMasterCode()
        {
            // Zonal code/name pairs from ZonalMasterCode in table order. The result is null when
            // empty and logged for branch logins.
            try
            {
                List<modZonalCode> oZonalCode = null;

                DataTable dt = new DataTable();
                DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
                dt = ods.ZonalMasterCode();
                if (dt.Rows.Count > 0)
                {
                    oZonalCode = (from DataRow dr in dt.Rows
                                  select new modZonalCode
                                  {
                                      CZOCODE = dr.GetString("CZOCODE"),
                                      CZONAME = dr.GetString("CZONAME")
                                  }
                                   ).ToList();
                    if (CurModUser.IsBranchLogin)
                    {
                        string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oZonalCode.GetType().FullName), (oZonalCode.Count));
                        bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                    }
                }
                return oZonalCode;
            }
            catch (Exception ex)
            {

                throw ex;

            }

        }
        #endregion

        #endregion



        /// <summary>
        /// Same branch query as GetBranchMasterCode, but the result is zipped and serialized for
        /// transport instead of returned as a list. An empty table is reported through
        /// ExceptionFormating.SendMessage, and no list is built in that case.
        /// </summary>
        public Model.Settings.modZipClass GetBranches()
        {
            List<Model.Masters.modBranchCode> oBranch = null;
            DataAccessLayer.dalStaticData oStaticData = new DataAccessLayer.dalStaticData(CurModUser);

            DataTable dt = oStaticData.getBranches();
            // The null check and the empty check are separate statements, so for a null table the
            // Rows access on the next line still runs.
            if (dt == null) ExceptionFormating.SendMessage("Record Not Found");
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            else
            {
                oBranch = (from DataRow dr in dt.Rows
                           select new modBranchCode
                           {
                               CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                               CBRANCHNAME = dr.GetString("CBRANCHNAME")
                           }).ToList();
            }
            if (CurModUser.IsBranchLogin)
            {
                string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oBranch.GetType().FullName), (oBranch.Count));
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
            }

            // The list is compressed and serialized as one payload. An empty table leaves oBranch
            // null before this call.
            return bllBase.ZipWithSerialization(oBranch);
        }

        /// <summary>
        /// Family list for all branches, zipped for transport. Each entry carries CBRANCHCODE,
        /// unlike GetFamilyMasterCode, so the caller can filter by branch itself.
        /// </summary>
        public Model.Settings.modZipClass GetFamily()
        {
            List<Model.Masters.modFamilyCode> oFamily = null;
            DataAccessLayer.dalStaticData oBL = new DataAccessLayer.dalStaticData(CurModUser);

            DataTable dt = oBL.getFamily();
            if (dt == null) ExceptionFormating.SendMessage("Record Not Found");
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            else
            {
                oFamily = (from DataRow dr in dt.Rows
                           select new modFamilyCode
                           {
                               CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                               CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                               CBRANCHCODE = dr.GetString("CBRANCHCODE")
                           }).ToList();
            }
            if (CurModUser.IsBranchLogin)
            {
                string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oFamily.GetType().FullName), (oFamily.Count));
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
            }
            return bllBase.ZipWithSerialization(oFamily);
        }

        #region getRiskCategory
        /// <summary>
        /// Risk category list for Package.RiskCategory, read from the "CategoryLookup" table, not
        /// from a table named after the model.
        /// </summary>
        List<modRiskCategory> getRiskCategory(Package package, DataSet ds)
        {
            List<modRiskCategory> oRiskCategory = null;
            if (package.RiskCategory)
            {
                oRiskCategory = (from DataRow dr in ds.Tables["CategoryLookup"].Rows
                                 select new modRiskCategory
                                 {
                                     CCATEGORY = dr.GetString("CCATEGORY"),
                                     CCATEGORYDESC = dr.GetString("CCATEGORYDESC")
                                 }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oRiskCategory.GetType().FullName), (oRiskCategory.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oRiskCategory;
        }
        #endregion

        #region getAnnualIncome
        /// <summary>
        /// Annual income bands for Package.AnnualIncome. The column names differ from the property
        /// names: NAICODE fills NAIDCODE and CAIDESCRIPTION fills CAIDDESC, so renaming either side
        /// means updating this mapping.
        /// </summary>
        List<modAnnualIncome> getAnnualIncome(Package package, DataSet ds)
        {
            List<modAnnualIncome> oAnnualIncome = null;
            if (package.AnnualIncome)
            {
                oAnnualIncome = (from DataRow dr in ds.Tables["AnnualIncome"].Rows
                                 select new modAnnualIncome
                                 {
                                     NAIDCODE = dr.GetInt32("NAICODE"),
                                     CAIDDESC = dr.GetString("CAIDESCRIPTION")
                                 }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oAnnualIncome.GetType().FullName), (oAnnualIncome.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oAnnualIncome;
        }
        #endregion

        #region getStateMaster
        /// <summary>
        /// State list for Package.StateMaster, with tax percentages read as ints and the default
        /// flag turned into a bool.
        /// </summary>
        List<modStateMaster> getStateMaster(Package package, DataSet ds)
        {
            List<modStateMaster> oStateMaster = null;
            if (package.StateMaster)
            {
                // Csetasdefault becomes true only for exactly "Y", so "y", "N", blank and anything
                // else give false. The percentage columns go through GetInt32, so fractional
                // values cannot be carried by this mapping.
                oStateMaster = (from DataRow dr in ds.Tables["stateMaster"].Rows
                                select new modStateMaster
                                {
                                    NSTATECODE = dr.GetInt32("NSTATECODE"),
                                    CSTATENAME = dr.GetString("CSTATENAME"),
                                    CGSTSTATECODE = dr.GetString("CGSTSTATECODE"),
                                    NCGSTPERCENT = dr.GetInt32("NCGSTPERCENT"),
                                    NSGSTPERCENT = dr.GetInt32("NSGSTPERCENT"),
                                    NIGSTPERCENT = dr.GetInt32("NIGSTPERCENT"),
                                    NUGSTPERCENT = dr.GetInt32("NUGSTPERCENT"),
                                    NUNIONTERRITORY = dr.GetInt32("NUNIONTERRITORY"),
                                    CGSTNUMBER = dr.GetString("CGSTNUMBER"),
                                    Csetasdefault = dr.GetString("Csetasdefault") == "Y" ? true : false,
                                }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oStateMaster.GetType().FullName), (oStateMaster.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oStateMaster;
        }
        #endregion

        #region getBankMaster
        /// <summary>
        /// Bank branch master for Package.BankMaster. Eleven text columns map one by one onto
        /// readable property names, and NSTATUS is read as text through GetString.
        /// </summary>
        List<modImportBankMaster> getBankMaster(Package package, DataSet ds)
        {
            List<modImportBankMaster> oStateMaster = null;
            if (package.BankMaster)
            {
                oStateMaster = (from DataRow dr in ds.Tables["BankMaster"].Rows
                                select new modImportBankMaster
                                {
                                    BankId = dr.GetString("CBANKID"),
                                    BankIFSC = dr.GetString("CBANKIFSC"),
                                    BankMICR = dr.GetString("CBANKMICR"),
                                    BankName = dr.GetString("CBANKNAME"),
                                    BranchName = dr.GetString("CBRANCHNAME"),
                                    Address1 = dr.GetString("CBANKADDRESS1"),
                                    Address2 = dr.GetString("CBANKADDRESS2"),
                                    Address3 = dr.GetString("CBANKADDRESS3"),
                                    Address4 = dr.GetString("CBANKADDRESS4"),
                                    Pincode = dr.GetString("CBANKPINCODE"),
                                    Status = dr.GetString("NSTATUS")
                                }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oStateMaster.GetType().FullName), (oStateMaster.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oStateMaster;
        }
        #endregion
        
        #region getAadhaarNonUpdationReasonMaster

        /// <summary>
        /// Reason list for Package.AadhaarNonUpdationReasonMaster, limited to rows of one type.
        /// </summary>
        List<modAadhaarNonUpdationReasonMaster> getAadhaarNonUpdationReasonMaster(Package package, DataSet ds)
        {
            List<modAadhaarNonUpdationReasonMaster> oAadhaarNonUpdationReasonModel = null;
            if (package.AadhaarNonUpdationReasonMaster)
            {
                // The where clause keeps only rows whose CAADHAARTYPE is exactly "BO". Rows of any
                // other type in the same table are dropped before mapping, so the logged count
                // covers only the kept rows.
                oAadhaarNonUpdationReasonModel = (from DataRow dr in ds.Tables["AadhaarNonUpdationReasonMaster"].Rows
                                                  where dr.GetString("CAADHAARTYPE") == "BO"
                                                  select new modAadhaarNonUpdationReasonMaster
                                                  {
                                                      CAADHAARTYPE = dr.GetString("CAADHAARTYPE"),
                                                      CCODE = dr.GetString("CCODE"),
                                                      CDESCRIPTION = dr.GetString("CDESCRIPTION")
                                                  }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oAadhaarNonUpdationReasonModel.GetType().FullName), (oAadhaarNonUpdationReasonModel.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                  }
            }
            return oAadhaarNonUpdationReasonModel;
        }
        #endregion

        /// <summary>
        /// Serializes the full ISIN list through Server.Serialize rather than the zip helper used
        /// by getRecords. The list is empty, not null, when nothing is found.
        /// </summary>
        public Model.Settings.modZipClass getAllIsinId()
        {
            return Server.Serialize((object)getIsinList());
        }

        /// <summary>
        /// Looks up one ISIN and returns it only when it is usable. A missing ISIN, or a status
        /// other than "01" while ISPOA is false, is reported through SendMessage and the method
        /// returns null. Passing ISPOA true skips the status check and returns the record whatever
        /// its status.
        /// </summary>
        public Model.Settings.modZipClass getParticularIsinId(string isincode, bool ISPOA = false)
        {
            System.Data.DataTable dt = null;
            DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
            List<modISINDetail> oISINDetail = new List<modISINDetail>();

            dt = ods.getParticularIsinID(isincode);
            // No row for the ISIN: the message is sent and null is returned, so callers must
            // handle a null result.
            if (dt.Rows.Count == 0)
            {
                ExceptionFormating.SendMessage("Record Not Found");
                return null;
            }
            else
            {
                oISINDetail = (from DataRow dr in dt.Rows
                               select new modISINDetail
                               {
                                   Cisincode = dr.GetString("IsinCode"),
                                   Ccompanyname = dr.GetString("CompanyName"),
                                   CSECURITYSTATUS = dr.GetString("Csecuritystatus"),
                                   CSECURITYDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION")
                               }).ToList();

                // Only the first row's status is checked. For example, a first row with status
                // "02" and ISPOA false sends "ISIN is " plus that row's description and returns
                // null, while the same row with ISPOA true is serialized and returned.
                if (oISINDetail.ElementAtOrDefault(0).CSECURITYSTATUS != "01" && !ISPOA)
                {
                    ExceptionFormating.SendMessage("ISIN is " + oISINDetail.ElementAtOrDefault(0).CSECURITYDESCRIPTION);
                    return null;
                }
                else
                {
                    if (CurModUser.IsBranchLogin)
                    {
                        String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oISINDetail.GetType().FullName), (oISINDetail.Count));
                        bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);

                    }

                    // The whole list is serialized, not just the first row, so every row the DAL
                    // returned for the code goes back to the caller.
                    return Server.Serialize(oISINDetail);
                }
            }
        }

        /// <summary>
        /// Loads every ISIN with company name, status code and status text. The list is created
        /// before the query, so an empty table or a failure reported through SendException leaves
        /// an empty list rather than null.
        /// </summary>
        public List<modISINDetail> getIsinList()
        {
            System.Data.DataTable dt = null;
            DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
            List<modISINDetail> oISINDetail = new List<modISINDetail>();
            try
            {
                dt = ods.getAllIsinId();

                if (dt.Rows.Count > 0)
                {
                    oISINDetail = (from DataRow dr in dt.Rows
                                   select new modISINDetail
                                   {
                                       Cisincode = dr.GetString("IsinCode"),
                                       Ccompanyname = dr.GetString("CompanyName"),
                                       CSECURITYSTATUS = dr.GetString("Csecuritystatus"),
                                       CSECURITYDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION")
                                   }).ToList();
                    if (CurModUser.IsBranchLogin)
                    {
                        String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oISINDetail.GetType().FullName), (oISINDetail.Count));
                        bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);

                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are passed to DataAccessLayer.Helper.SendException. If that call returns,
                // the method goes on to return whatever was built so far.
                DataAccessLayer.Helper.SendException(ex);
            }
            return oISINDetail;
        }

        /// <summary>
        /// Lists every BP id with its associated CC id and name. IsCMId is passed to the DAL to
        /// pick which set is read, and an empty table gives a serialized empty list.
        /// </summary>
        public Model.Settings.modZipClass getAllBPID(modUsers oUser, bool IsCMId)
        {
            System.Data.DataTable dt = null;
            DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
            List<modBPIDDetail> oBPIDDetail = new List<modBPIDDetail>();
            try
            {
                dt = ods.getAllBPId(IsCMId);

                if (dt.Rows.Count > 0)
                {
                    oBPIDDetail = (from DataRow dr in dt.Rows
                                   select new modBPIDDetail
                                   {
                                       Cbpid = dr.GetString("CBPID"),
                                       Cassociatedccid = dr.GetString("CASSOCIATEDCCID"),
                                       Cbpname = dr.GetString("CBPNAME")
                                   }).ToList();

                    if (CurModUser.IsBranchLogin)
                    {
                        String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oBPIDDetail.GetType().FullName), (oBPIDDetail.Count));
                        bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);

                    }
                }
            }
            catch (Exception ex)
            {
                DataAccessLayer.Helper.SendException(ex);
            }
            // Runs after the try/catch, so a failure reported by SendException still yields a
            // serialized empty list as long as that call returns.
            Model.Settings.modZipClass mod = Server.Serialize(oBPIDDetail);
            return mod;
        }

        /// <summary>
        /// Same mapping as getAllBPID, narrowed by companyName, and again an empty list is
        /// serialized when nothing matches.
        /// </summary>
        public Model.Settings.modZipClass getParticularBPID(string companyName, bool IsCMId)
        {
            System.Data.DataTable dt = null;
            DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
            List<modBPIDDetail> oBPIDDetail = new List<modBPIDDetail>();
            try
            {
                dt = ods.getParticularBPId(companyName, IsCMId);
                if (dt.Rows.Count > 0)
                {
                    oBPIDDetail = (from DataRow dr in dt.Rows
                                   select new modBPIDDetail
                                   {
                                       Cbpid = dr.GetString("CBPID"),
                                       Cassociatedccid = dr.GetString("CASSOCIATEDCCID"),
                                       Cbpname = dr.GetString("CBPNAME")
                                   }).ToList();
                    if (CurModUser.IsBranchLogin)
                    {
                        String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oBPIDDetail.GetType().FullName), (oBPIDDetail.Count));
                        bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);

                    }
                }
            }
            catch (Exception ex)
            {
                DataAccessLayer.Helper.SendException(ex);
            }
            Model.Settings.modZipClass mod = Server.Serialize(oBPIDDetail);
            return mod;

        }

        #region Show rate of all instruction in Instruction Form
        /// <summary>
        /// Passes the instruction rate text straight through from the DAL without change.
        /// </summary>
        public string showInstructionDetail()
        {
            dalStaticData ods = new dalStaticData(CurModUser);
            string sRtr = ods.showInstructionDetail();
            return sRtr;
        }
        #endregion

        #region


        /// <summary>
        /// Maps slip instruction rows to modAfterSaveInst. Every row gets the same vslipno and
        /// vBoid passed in, whatever the table holds, so the BOID on each entry is the caller's
        /// value. For example, three rows with slip 42 and BOID X all carry 42 and X. The result is
        /// also kept in listAfterSave.
        /// </summary>
        public List<modAfterSaveInst> FillAfterSave(DataTable dt, long? vslipno, string vBoid)
        {
            // Nquantity is read as a double, so fractional quantities survive the mapping. The
            // table must have Cisincode, Cisinname, Nquantity and Crefrence columns.
            listAfterSave = (from DataRow dr in dt.Rows
                             select new modAfterSaveInst
                               {
                                   Cisincode = dr.GetString("Cisincode"),
                                   Cisinname = dr.GetString("Cisinname"),
                                   Nquantity = dr.GetDouble("Nquantity"),
                                   Crefrence = dr.GetString("Crefrence"),
                                   NSLIPNO = vslipno,
                                   CBOID = vBoid,
                               }
                  ).ToList();


            if (CurModUser.IsBranchLogin)
            {
                string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (listAfterSave.GetType().FullName), (listAfterSave.Count));
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
            }

            // Returns the same list object that the listAfterSave field now holds, so changes made
            // by the caller are visible through the field as well.
            return listAfterSave;
        }

        /// <summary>
        /// Fetches a slip's instructions by slip number only. vBoid is not sent to the DAL and is
        /// only stamped onto each result row by FillAfterSave. The list starts empty, so a failed
        /// lookup still serializes an empty list if SendException returns.
        /// </summary>
        public Model.Settings.modZipClass getClientInst(long? vslipno, string vBoid)
        {
            DataTable data = null;
            List<modAfterSaveInst> afterSave = new List<modAfterSaveInst>();
            DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
            try

            {
                data = ods.getClientInst(vslipno);
                afterSave = FillAfterSave(data, vslipno, vBoid);

            }
            catch (Exception ex)
            {
                DataAccessLayer.Helper.SendException(ex);
            }
            return Server.Serialize(afterSave);
        }

        /// <summary>
        /// Same flow as getClientInst, but uses the DAL's reference-based slip query.
        /// </summary>
        public Model.Settings.modZipClass getClientInstRef(long? slipno, string vBoid)
        {
            DataTable data = null;
            List<modAfterSaveInst> afterSave = new List<modAfterSaveInst>();
            DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
            try

            {
                data = ods.getClientInstRef(slipno);
                afterSave = FillAfterSave(data, slipno, vBoid);

            }
            catch (Exception ex)
            {
                DataAccessLayer.Helper.SendException(ex);
            }
            return Server.Serialize(afterSave);
        }

        /// <summary>
        /// The only slip lookup that sends vBoid to the DAL as well as the slip number, then stamps
        /// both onto every row.
        /// </summary>
        public Model.Settings.modZipClass getClientCombinedInst(long? vslipno, string vBoid)
        {
            DataTable data = null;
            List<modAfterSaveInst> afterSave = new List<modAfterSaveInst>();
            DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
            try

            {
                data = ods.getClientCombinedInst(vslipno, vBoid);
                afterSave = FillAfterSave(data, vslipno, vBoid);
            }
            catch (Exception ex)
            {
                DataAccessLayer.Helper.SendException(ex);
            }
            return Server.Serialize(afterSave);
        }

        /// <summary>
        /// Inter-depository instructions for a slip, mapped through FillAfterSave with the caller's
        /// BOID.
        /// </summary>
        public Model.Settings.modZipClass getInterdepoInst(long? vslipno, string vBoid)
        {
            DataTable data = null;
            List<modAfterSaveInst> afterSave = new List<modAfterSaveInst>();
            DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
            try

            {
                data = ods.getInterdepoInst(vslipno);
                afterSave = FillAfterSave(data, vslipno, vBoid);

            }
            catch (Exception ex)
            {
                DataAccessLayer.Helper.SendException(ex);
            }
            return Server.Serialize(afterSave);
        }

        /// <summary>
        /// Pledge reference rows for a slip, through the shared FillAfterSave mapping.
        /// </summary>
        public Model.Settings.modZipClass getPledgeRefrence(long? vslipno, string vBoid)
        {
            DataTable data = null;
            List<modAfterSaveInst> afterSave = new List<modAfterSaveInst>();
            dalStaticData ods = new dalStaticData(CurModUser);
            try

            {
                data = ods.getPledgeRefrence(vslipno);
                afterSave = FillAfterSave(data, vslipno, vBoid);

            }
            catch (Exception ex)
            {
                DataAccessLayer.Helper.SendException(ex);
            }
            return Server.Serialize(afterSave);
        }

        /// <summary>
        /// Pool-to-pool instruction rows for a slip, through the shared FillAfterSave mapping.
        /// </summary>
        public Model.Settings.modZipClass getPoolToPoolInst(long? vslipno, string vBoid)
        {
            DataTable data = null;
            List<modAfterSaveInst> afterSave = new List<modAfterSaveInst>();
            dalStaticData ods = new dalStaticData(CurModUser);
            try

            {
                data = ods.getPoolToPoolInstruction(vslipno);
                afterSave = FillAfterSave(data, vslipno, vBoid);

            }
            catch (Exception ex)
            {
                DataAccessLayer.Helper.SendException(ex);
            }
            return Server.Serialize(afterSave);


        }

        /// <summary>
        /// Pay-in instruction rows for a slip, through the shared FillAfterSave mapping.
        /// </summary>
        public Model.Settings.modZipClass getPayInInst(long? vslipno, string vBoid)
        {
            DataTable data = null;
            List<modAfterSaveInst> afterSave = new List<modAfterSaveInst>();
            dalStaticData ods = new dalStaticData(CurModUser);
            try
            {
                data = ods.getPayInInstruction(vslipno);
                afterSave = FillAfterSave(data, vslipno, vBoid);
            }
            catch (Exception ex)
            {
                DataAccessLayer.Helper.SendException(ex);
            }
            return Server.Serialize(afterSave);
        }

        /// <summary>
        /// Inter-settlement rows for a slip, through the shared FillAfterSave mapping, serialized
        /// even when empty.
        /// </summary>
        public Model.Settings.modZipClass getInterSettlement(long? vslipno, string vBoid)
        {
            DataTable data = null;
            List<modAfterSaveInst> afterSave = new List<modAfterSaveInst>();
            dalStaticData ods = new dalStaticData(CurModUser);
            try
            {
                data = ods.getInterSettlement(vslipno);
                afterSave = FillAfterSave(data, vslipno, vBoid);
            }
            catch (Exception ex)
            {
                DataAccessLayer.Helper.SendException(ex);
            }
            return Server.Serialize(afterSave);
        }




        #endregion

        #region getSingle Records
        /// <summary>
        /// Finds one client by BOID within a branch and family range and returns only the first
        /// match. When no client row exists and CheckInPOA is true, the BOID is looked up as a POA
        /// signatory id instead. The POA id and name are returned in the client fields.
        /// </summary>
        public Model.Settings.modZipClass getClient(string BOID, string BranchCode, string FromFamilyCode, string ToFamilyCode, bool CheckInPOA = false)
        {
            DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);

            System.Data.DataTable dt = ods.getClient(BOID, BranchCode, FromFamilyCode, ToFamilyCode);
            List<modCustomerBOID> lstClientBOIDMaster = null;
            // This branch runs only for a non-null, empty table. A null table falls to the else
            // branch below.
            if (dt != null && dt.Rows.Count == 0)
            {
                if (CheckInPOA)
                {
                    // The POA lookup happens only when the client lookup found nothing and the
                    // caller asked for it. A BOID that matches both a client and a POA always
                    // returns the client.
                    DataTable dt1 = ods.getPOAForSignatoryId(BOID);

                    if (dt1 != null && dt1.Rows.Count ==0)
                    ExceptionFormating.SendMessage("Invalid Client / POA Code.");
                    else
                    {
                        // POA rows reuse the client model: CPOAID fills CCLIENTBOID and CPOANAME
                        // fills CCLIENTNAME, and the status and old-client-code fields stay unset.
                        lstClientBOIDMaster = (from dr in dt1.Rows.Cast<DataRow>()
                                               select new modCustomerBOID
                                               {
                                                   CCLIENTBOID = dr.GetString("CPOAID"),
                                                   CCLIENTNAME = dr.GetString("CPOANAME")
                                               }).ToList().OrderBy(o => o.CCLIENTBOID).ToList();
                    }
                }
                else ExceptionFormating.SendMessage("Invalid Client Code.");

            }
            else
            {
                // CCLIENTSTATUS is copied as the raw code here, not translated through
                // getClientStatus(string), so this result holds a code such as "01" while the bulk
                // lists hold its description.
                lstClientBOIDMaster = (from DataRow dr in dt.Rows
                                       select new modCustomerBOID
                                       {
                                           CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                           CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                           CCLIENTSTATUS = dr.GetString("CCLIENTSTATUS"),
                                           CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                                       }).ToList().OrderBy(o => o.CCLIENTBOID).ToList();
            }
            // The list is sorted by BOID, so the client with the smallest BOID is returned. An
            // empty or null list at this point makes ElementAt(0) throw.
            return lstClientBOIDMaster.ElementAt(0).SerializationWithoutZip();
        }



        /// <summary>
        /// Generic single-name lookup for a report. The DAL picks the query from vReportName and
        /// vParamList, the first parameter value becomes the returned code, and the "Name" column
        /// becomes the name.
        /// </summary>
        public Model.Settings.modZipClass getSingleRecord(Model.Settings.ReportName vReportName, Dictionary<string, object> vParamList)
        {
            DataTable dt = new DataTable();
            DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);

            dt = ods.getSingleRecord(vReportName, vParamList);
            if (dt == null) ExceptionFormating.SendMessage("Invalid  Code.");
            if (dt.Rows.Count == 0) ExceptionFormating.SendMessage("Invalid  Code.");
            List<modCustomerBOID> lstClientBOIDMaster = new List<modCustomerBOID>();
            lstClientBOIDMaster = (from DataRow dr in dt.Rows
                                   select new modCustomerBOID
                                   {
                                       // The code is taken from the first dictionary entry as
                                       // enumerated, not from the row, so the parameter meant to
                                       // be echoed back must be the first one added.
                                       CCLIENTBOID = vParamList.ElementAt(0).Value.ToString(),
                                       CCLIENTNAME = dr.GetString("Name")
                                   }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                String sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (lstClientBOIDMaster.GetType().FullName), (lstClientBOIDMaster.Count));
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
            }
            // Only the first row is returned. ElementAt(0) throws when the table had no rows.
            return Server.Serialize(lstClientBOIDMaster.ElementAt(0));
        }

        /// <summary>
        /// Single POA by id. It fills the id, name, type and derived type text ("C" gives
        /// "Corporate", anything else "Individual") but not the status. An empty table is reported
        /// and then reaches ElementAt(0) below, which throws on an empty list.
        /// </summary>
        public Model.Settings.modZipClass getSinglePOA(string POAID)
        {
            List<modPOA> POA = null;
            DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
            DataTable dt = ods.getPOA(POAID);
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Invalid Client Code.");

            POA = new List<modPOA>();
            POA = (from DataRow dr in dt.Rows
                   select new modPOA
                       {
                           CPOAID = dr.GetString("CPOAID"),
                           CPOANAME = dr.GetString("CPOANAME"),
                           CPOAIDTYPE = dr.GetString("CPOAIDTYPE"),
                           CPOAIDTYPEDESC = dr.GetString("CPOAIDTYPE") == "C" ? "Corporate" : "Individual"
                       }
        ).ToList();

            // Only the first matching POA is serialized, and it goes through
            // SerializationWithoutZip, not the zipped helper.
            return POA.ElementAt(0).SerializationWithoutZip();
        }

        /// <summary>
        /// Courier lookup. The caller can pass one code or a blank code, and the message text
        /// depends on which was given.
        /// </summary>
        public Model.Settings.modZipClass getCourierMasterCode(string vCourierCode)
        {
            List<modCourierMaster> Courier = null;

            DataTable dt = new dalStaticData(CurModUser).getCourierMasterCode(vCourierCode);
            // A non-blank vCourierCode reports "Invalid Courier Code !!!", and a null or blank one
            // reports "Record Not Found". For example, "ABC" with no rows gives the first message,
            // "" gives the second.
            if (dt == null) ExceptionFormating.SendMessage(!string.IsNullOrWhiteSpace(Convert.ToString(vCourierCode)) ? "Invalid Courier Code !!!" : "Record Not Found");
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage(!string.IsNullOrWhiteSpace(Convert.ToString(vCourierCode)) ? "Invalid Courier Code !!!" : "Record Not Found");
            if (dt.Rows.Count > 0)
            {
                Courier = new List<modCourierMaster>();
                Courier = (from DataRow dr in dt.Rows
                           select new modCourierMaster
                           {
                               CCOURIERCODE = dr.GetString("CCOURIERCODE"),
                               CCOURIERNAME = dr.GetString("CCOURIERNAME")
                           }).ToList();
            }
            // Courier stays null when there were no rows, and that null is what gets serialized.
            return Courier.SerializationWithoutZip();
        }

        /// <summary>
        /// Lock-in codes, either all of them (null argument) or one. The list is created up front,
        /// so an empty result returns an empty list rather than null.
        /// </summary>
        public List<modLockinDetail> getLockInCode(int? vLockInCode = null)
        {

            DataTable dt = new dalStaticData(CurModUser).getLockInCode(vLockInCode);
            List<modLockinDetail> LockInMaster = new List<modLockinDetail>();
            // Convert.ToString on a null int? gives an empty string, so null reports "Record Not
            // Found". Any number, including 0, reports "Invalid Lock In Code...".
            if (dt == null) ExceptionFormating.SendMessage(!string.IsNullOrWhiteSpace(Convert.ToString(vLockInCode)) ? "Invalid Lock In Code..." : "Record Not Found");
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage(!string.IsNullOrWhiteSpace(Convert.ToString(vLockInCode)) ? "Invalid Lock In Code..." : "Record Not Found");
            if (dt.Rows.Count > 0)
            {

                LockInMaster = (from DataRow dr in dt.Rows
                                select new modLockinDetail
                                {
                                    NLOCKINCODE = dr.GetInt32("NLOCKINCODE"),
                                    CLOCKINDESCRIPTION = dr.GetString("CLOCKINDESCRIPTION")
                                }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (LockInMaster.GetType().FullName), (LockInMaster.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }

            }
            return LockInMaster;
        }

        /// <summary>
        /// Dispatch modes shaped as generic combo items, with the description as display text and
        /// the integer code as value.
        /// </summary>
        public modZipClass getDispatchMode()
        {

            DataTable dt = new dalStaticData(CurModUser).getDispatchMode();
            List<FillAllComboBox> lstComboData = new List<FillAllComboBox>();
            if (dt == null) ExceptionFormating.SendException("Dispatch Mode not Found");
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendException("Dispatch Mode not Found");
            if (dt.Rows.Count > 0)
            {
                lstComboData = (from DataRow dr in dt.Rows
                                select new FillAllComboBox
                                {
                                    // A blank description becomes a single space, so the combo
                                    // shows an empty-looking but present item. VALUEMEMBER is read
                                    // as int, unlike getDispatch, which keeps the code as text.
                                    DISPLAYMEMBER = string.IsNullOrWhiteSpace(dr.GetString("Cdespatchdesc"))? " ": dr.GetString("Cdespatchdesc"),
                                    VALUEMEMBER = dr.GetInt32("Ndispatchcode")
                                }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (lstComboData.GetType().FullName), (lstComboData.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }

            }
            return Server.Serialize(lstComboData);
        }

        /// <summary>
        /// Rejection codes matching vRejetionCode, sorted by code. No rows is reported through
        /// SendMessage and leaves oRejectionCode null.
        /// </summary>
        public Model.Settings.modZipClass getRejctionCode(string vRejetionCode)
        {
            DataTable dt = null;
            DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);
            List<modRejectionDetail> oRejectionCode = null;

            dt = ods.getRejctionCode(vRejetionCode);
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Rejection Code Not Found");
            else
            {
                // OrderBy uses string comparison, so "10" sorts before "2".
                oRejectionCode = (from DataRow dr in dt.Rows
                                  select new modRejectionDetail
                                  {
                                      CREJECTIONCODE = dr.GetString("CREJECTIONCODE"),
                                      CREJECTIONREASON = dr.GetString("CREJECTIONREASON")
                                  }
                      ).OrderBy(p => p.CREJECTIONCODE).ToList();
            }
            if (CurModUser.IsBranchLogin)
            {
                string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oRejectionCode.GetType().FullName), (oRejectionCode.Count));
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
            }
            return Server.Serialize(oRejectionCode);
        }

        /// <summary>
        /// Packs two items in a fixed order: the holiday list for the user's financial year, then
        /// the execution lock date. Callers read them back in that order.
        /// </summary>
        public modZipClass getExecutionDateLock()
        {


            ListContainer oListContainer = new ListContainer();
            DataAccessLayer.dalStaticData od = new DataAccessLayer.dalStaticData(CurModUser);
            bllHolidayMaster oHolidayMaster = new bllHolidayMaster(CurModUser);
            DateTime ExpireDate;
            ExpireDate = default(DateTime);
            // The holiday list comes from bllHolidayMaster for CurModUser.FinancialYear, so the
            // holidays are scoped to the session's year, not the lock date.
            oListContainer.Add(oHolidayMaster.GetHolidayMaster(CurModUser.FinancialYear));
            DataTable dt = od.getExecutionDateLock();
            // Reads only the first column of the first row. With no rows the date stays
            // default(DateTime), midnight on 1 January of year 1, which callers can treat as "no
            // lock".
            if (dt.Rows.Count > 0)
                ExpireDate = Convert.ToDateTime(dt.Rows[0][0]);
            oListContainer.Add(ExpireDate);

            return oListContainer.ZipWithSerialization();
        }
        #endregion

        #region GetCashBank

        /// <summary>
        /// Cash or bank account codes for the given CashBank kind, as account code/name pairs. It
        /// is called directly and also through FillContainer when Package.CashBank is set.
        /// </summary>
        public List<modGeneralAccounts> getCashBankCode(CashBank vCashBank)
        {
            DataAccessLayer.dalStaticData ods = new DataAccessLayer.dalStaticData(CurModUser);

            DataTable dt = ods.getCashBankCode(vCashBank);

            List<modGeneralAccounts> lstCashBank = null;
            // An empty table is reported through SendMessage and leaves lstCashBank null, and the
            // logging below reads that list's type and count.
            if (dt.Rows.Count == 0) ExceptionFormating.SendMessage("Cash Bank Code Not Found");
            else
            {
                lstCashBank = (from DataRow dr in dt.Rows
                               select new modGeneralAccounts
                                   {
                                       CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                                       CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                                   }
                      ).ToList();
            }
            if (CurModUser.IsBranchLogin)
            {
                string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (lstCashBank.GetType().FullName), (lstCashBank.Count));
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
            }
            return lstCashBank;
        }

        #endregion

        #region Generic List Fill

        /// <summary>
        /// Chooses per report which data goes into the container. The first group gets the full
        /// zipped getRecords payload for vPackage, nested inside this container. The second group
        /// gets a flat code/name list from getUDSData, and any other report gives an empty
        /// container.
        /// </summary>
        public modZipClass getUDSClients(Package vPackage, ReportName vReportName)
        {
            ListContainer oListContainer = new ListContainer();

            switch (vReportName)
            {
                // These report names share the bulk path, so what they receive depends only on the
                // flags set in vPackage.
                case ReportName.ClientMaster:
                case ReportName.OnlyClient:
                case ReportName.TransactionStatement:
                case ReportName.DematRematStatement:
                case ReportName.SingleClientMaster:
                case ReportName.SingleBillingStatement:
                    oListContainer.Add(getRecords(vPackage));
                    break;
                // These report names ignore vPackage. getUDSData builds its own single-flag
                // Package or calls a dedicated DAL reader instead.
                case ReportName.SingleISIN:
                case ReportName.ClientRegister:
                case ReportName.ClientRegister1:
                case ReportName.DocumentDispatchStatus1:
                case ReportName.GroupMaster:
                case ReportName.GroupMasterExcel:
                case ReportName.BranchMaker:
                case ReportName.FamilyMaker:
                case ReportName.FeesSchedule:
                case ReportName.CourierMaker:
                case ReportName.GeneralAccounts:
                case ReportName.VoucherSeries:
                    oListContainer.Add(getUDSData(vReportName));
                    break;
                // Report names not listed still return a zipped, empty container, not null.
                default:
                    break;
            }



            // The container is zipped once more here, so for the bulk reports the getRecords
            // payload is zipped inside a zipped container.
            return oListContainer.ZipWithSerialization();
        }

        /// <summary>
        /// Reduces one master table to modCommanUDS code/name pairs for the chosen report. Report
        /// names with no case return an empty list.
        /// </summary>
        public List<modCommanUDS> getUDSData(ReportName vReportName)
        {
            dalStaticData ods = new dalStaticData(CurModUser);
            DataTable dt = new DataTable();
            List<modCommanUDS> oCommanUDS = new List<modCommanUDS>();
            switch (vReportName)
            {
                // All four report names receive the branch list, so GroupMaster and
                // GroupMasterExcel get branch codes here, not group codes.
                case ReportName.ClientRegister1:
                case ReportName.GroupMaster:
                case ReportName.GroupMasterExcel:
                case ReportName.BranchMaker:
                    // Builds a package with only Branch set so the DAL returns just the
                    // "BranchMaster" table, then takes that table by name.
                    dt = ods.getRecords(new Package { Branch = true }).Tables["BranchMaster"];
                    if (dt == null) ExceptionFormating.SendMessage("Record Not Found.");
                    if (dt.Rows.Count == 0) ExceptionFormating.SendMessage("Record Not Found.");
                    oCommanUDS = (from DataRow dr in dt.Rows
                                  select new modCommanUDS
                                  {
                                      CCODE = dr.GetString("CBRANCHCODE"),
                                      CNAME = dr.GetString("CBRANCHNAME")
                                  }
                                    ).ToList();
                    break;
                // These report names receive family code/name pairs from a package with only
                // Family set.
                case ReportName.ClientRegister:
                case ReportName.DocumentDispatchStatus1:
                case ReportName.FamilyMaker:
                    dt = ods.getRecords(new Package { Family = true }).Tables["FamilyMaster"];
                    if (dt == null) ExceptionFormating.SendMessage("Record Not Found.");
                    if (dt.Rows.Count == 0) ExceptionFormating.SendMessage("Record Not Found.");
                    oCommanUDS = (from DataRow dr in dt.Rows
                                  select new modCommanUDS
                                  {
                                      CCODE = dr.GetString("CFAMILYCODE"),
                                      CNAME = dr.GetString("CFAMILYNAME")
                                  }
                                   ).ToList();
                    break;
                // Courier data comes from dalCourierMaster, not from the shared getRecords
                // DataSet.
                case ReportName.CourierMaker:
                    dalCourierMaster dsCourier = new dalCourierMaster(CurModUser);
                    dt = dsCourier.CourierMaster();
                    if (dt == null) ExceptionFormating.SendMessage("Record Not Found.");
                    if (dt.Rows.Count == 0) ExceptionFormating.SendMessage("Record Not Found.");
                    oCommanUDS = (from DataRow dr in dt.Rows
                                  select new modCommanUDS
                                  {
                                      CCODE = dr.GetString("CCOURIERCODE"),
                                      CNAME = dr.GetString("CCOURIERNAME")
                                  }
                                   ).ToList();
                    break;
                // Voucher series entries reuse CBRANCHCODE to carry CSERIESTAG, so for this report
                // that field holds the series tag, not a branch code.
                case ReportName.VoucherSeries:
                    dalVoucherSeries dsVoucherSeries = new dalVoucherSeries(CurModUser);
                    dt = dsVoucherSeries.VoucherSeries();
                    if (dt == null) ExceptionFormating.SendMessage("Record Not Found.");
                    if (dt.Rows.Count == 0) ExceptionFormating.SendMessage("Record Not Found.");
                    oCommanUDS = (from DataRow dr in dt.Rows
                                  select new modCommanUDS
                                  {
                                      // Each entry gets the series code, description and tag.
                                      // Callers of the VoucherSeries report read the tag from
                                      // CBRANCHCODE.
                                      CCODE = dr.GetString("CSERIESCODE"),
                                      CNAME = dr.GetString("CSERIESDESCRIPTION"),
                                      CBRANCHCODE = dr.GetString("CSERIESTAG")
                                  }
                      ).ToList();
                    break;
                case ReportName.GeneralAccounts:
                    dalGeneralAccounts ds = new dalGeneralAccounts(CurModUser);
                    dt = ds.GeneralAccounts();
                    if (dt == null) ExceptionFormating.SendMessage("Record Not Found.");
                    if (dt.Rows.Count == 0) ExceptionFormating.SendMessage("Record Not Found.");
                    oCommanUDS = (from DataRow dr in dt.Rows
                                  select new modCommanUDS
                                  {
                                      CCODE = dr.GetString("CACCOUNTCODE"),
                                      CNAME = dr.GetString("CACCOUNTNAME"),
                                  }
                                     ).ToList();
                    break;
                // The fee table has no name column here, so CFEESMAINCODE fills both CCODE and
                // CNAME.
                case ReportName.FeesSchedule:
                    dt = ods.getRecords(new Package { FeeMaster = true }).Tables["FeesCodeMaster"];
                    if (dt == null) ExceptionFormating.SendMessage("Record Not Found.");
                    if (dt.Rows.Count == 0) ExceptionFormating.SendMessage("Record Not Found.");
                    oCommanUDS = (from DataRow dr in dt.Rows
                                  select new modCommanUDS
                                  {
                                      CCODE = dr.GetString("CFEESMAINCODE"),
                                      CNAME = dr.GetString("CFEESMAINCODE"),
                                  }
                                     ).ToList();
                    break;
                // Reads every ISIN directly from the DAL, not through getIsinList, so failures are
                // not caught and logged the way getIsinList does.
                case ReportName.SingleISIN:
                    dt = ods.getAllIsinId();
                    if (dt == null) ExceptionFormating.SendMessage("Record Not Found.");
                    if (dt.Rows.Count == 0) ExceptionFormating.SendMessage("Record Not Found.");
                    oCommanUDS = (from DataRow dr in dt.Rows
                                  select new modCommanUDS
                                  {
                                      CCODE = dr.GetString("IsinCode"),
                                      CNAME = dr.GetString("CompanyName"),
                                  }
                                  ).ToList();
                    break;


                // Any other report name leaves oCommanUDS as the empty list created at the start.
                default:
                    break;
            }
            if (CurModUser.IsBranchLogin)
            {
                string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oCommanUDS.GetType().FullName), (oCommanUDS.Count));
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
            }
            return oCommanUDS;
        }
        #endregion

        #region GetVoucherSeries

        /// <summary>
        /// Voucher series list with code, description and tag, used directly and by FillContainer
        /// when Package.Voucher is set.
        /// </summary>
        public List<modVoucherSeries> GetVoucherSeries()
        { 
            List<modVoucherSeries> oVoucherSeries = null;

            dalVoucherSeries ods = new dalVoucherSeries(CurModUser);
            DataTable dt = ods.VoucherSeries();
            // A null or empty table returns null straight away, before any logging, so no hit-log
            // line is written for an empty result.
            if (dt == null || dt.Rows.Count == 0) return oVoucherSeries;
            oVoucherSeries = (from DataRow dr in dt.Rows
                              select new modVoucherSeries
                                  {
                                      CSERIESCODE = dr.GetString("CSERIESCODE"),
                                      CSERIESDESCRIPTION = dr.GetString("CSERIESDESCRIPTION"),
                                      CSERIESTAG = dr.GetString("CSERIESTAG")
                                  }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oVoucherSeries.GetType().FullName), (oVoucherSeries.Count));
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
            }
            return oVoucherSeries;
        }
        #endregion

        #region GetGeneralAccounts

        /// <summary>
        /// General account code/name pairs from dalGeneralAccounts. The result is null when empty
        /// and logged for branch logins when rows exist.
        /// </summary>
        public List<modGeneralAccounts> GetGeneralAccounts()
        {
            List<modGeneralAccounts> oGeneralAccounts = null;
            DataTable dt = new DataTable();
            dalGeneralAccounts ods = new dalGeneralAccounts(CurModUser);
            dt = ods.GeneralAccounts();
            if (dt.Rows.Count > 0)
            {
                oGeneralAccounts = (from DataRow dr in dt.Rows
                                    select new modGeneralAccounts
                                        {
                                            CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                                            CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                                        }
                                      ).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (oGeneralAccounts.GetType().FullName), (oGeneralAccounts.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return oGeneralAccounts;
        }

        #endregion

        /// <summary>
        /// Transfer reasons for one instruction type, each with file type, reason code and
        /// description. No rows gives a serialized null list.
        /// </summary>
        public Model.Settings.modZipClass getTranferReason(Model.Settings.InstructionType vInstructionType)
        {

            List<modTransferReason> vTransferReason = null;
            System.Data.DataTable dt = new System.Data.DataTable();
            dt = new dalStaticData(CurModUser).getTranferReason(vInstructionType);
            if (dt.Rows.Count > 0)
            {
                vTransferReason = (from DataRow dr in dt.Rows
                                   select new modTransferReason
                                       {
                                           NFILETYPE = dr.GetInt32("NFILETYPE"),
                                           NREASONCODE = dr.GetInt32("NREASONCODE"),
                                           CREASONDESCRIPTION = dr.GetString("CREASONDESCRIPTION")
                                       }
                                      ).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    string sText1 = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, (vTransferReason.GetType().FullName), (vTransferReason.Count));
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sText1);
                }
            }
            return Server.Serialize(vTransferReason);
        }


        /// <summary>
        /// Get LD Firm Number 
        /// </summary>
        /// <param name="cLDConnectString"></param>
        /// <returns></returns>
        public Model.Settings.modZipClass getLDFirmList(string cLDConnectString)
        {
            // Lists firm numbers from the connection string given. No rows or a null table is
            // reported through SendException, and oLDFirmNonDetails then stays null.
            List<modLdFirmNumber> oLDFirmNonDetails = null;
            System.Data.DataTable dt = new DataAccessLayer.dalStaticData(CurModUser).getLDFirmList(cLDConnectString);
            if (dt != null && dt.Rows.Count > 0)
            {
                oLDFirmNonDetails = (from DataRow dr in dt.Rows
                                     select new modLdFirmNumber
                                     {
                                         cLdFirmNumber = dr.GetString("FIRMNUMBER")
                                     }).ToList();
            }
            else
                ExceptionFormating.SendException("LD Firm Details Does Not Exist.");
            // The list is serialized without compression, and a null list is passed as it is.
            return oLDFirmNonDetails.SerializationWithoutZip();
        }

        /// <summary>
        /// get email vBOID
        /// </summary>
        /// <param name="vBOID"></param>
        /// <returns></returns>
        public string getEmailID(string vBOID)
        {
            // Returns the first row's email address, trimmed. With no table or no rows the result
            // is an empty string.
            var dt = new DataAccessLayer.dalStaticData(CurModUser).getEmailID(vBOID);
            string vemail = string.Empty;
            #region FillData From DataRow to Controls
            if (dt != null && dt.Rows.Count > 0)
            {
                // Convert.ToString turns a database null into an empty string, so a row with no
                // email also yields "" after Trim.
                vemail = Convert.ToString(dt.Rows[0]["cemailaddress"]);
            }
            #endregion
            return vemail.Trim();

        }
    }
}
