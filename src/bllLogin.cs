/*
 * Turns data-layer results into model objects for the logged-in user and hands them back
 * serialized as modZipClass through bllBase. Every dalLogin it creates receives CurModUser, so the
 * user must be set through the constructor or property first. In the login flow seen here,
 * GetAuthenticated lists companies with their licence bytes. getCheckLogin needs such a modCompany
 * with PCOMPANYLICENCE filled: it writes that licence to Lic\<DPID>.Lic before the data layer
 * validates the login. GetSelectedCompanyDetails then loads the chosen company and its parameters.
 * Failures are reported through out parameters, NSDLException log files or ExceptionFormating,
 * depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DataAccessLayer.Utility;
using Model.User;
using Model;
using Model.Settings;
using DataAccessLayer;
using BusinessLogicLayer.Utility;
using CYLEDOR.BLL;

namespace BusinessLogicLayer
{
    public sealed class bllLogin
    {
        /// <summary>
        /// Backing field for CurModUser; each DAL and settings object this class creates is built
        /// from it.
        /// </summary>
        private modUsers si;

        #region Property

        public modUsers CurModUser
        {
            get { return si; }
            set { si = value; }
        }

        #endregion Property

        #region Constructor

        public bllLogin(modUsers oUser)
        {
            CurModUser = oUser;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// A null table yields an empty company list, which is still serialized; otherwise each row
        /// becomes a modCompany, including the licence bytes (plicense) that getCheckLogin later
        /// writes to disk.
        /// </summary>
        public modZipClass GetAuthenticated()
        {
            List<modCompany> lstCompany = new List<modCompany>();
            dalLogin objdalLogin = new dalLogin(CurModUser);
            DataTable dt = objdalLogin.GetAuthenticated();
            if (dt != null)
            {
                lstCompany = dt.Rows.Cast<DataRow>()
                         .Select(dr =>
                                 new modCompany
                                 {
                                     CDPID = dr.GetString("cdpid"),
                                     CCOMPANYNAME = dr.GetString("ccompanyname"),
                                     CFinancialYear = dr.GetString("cfinancialyear"),
                                     NFirmNumber = dr.GetInt32("nfirmnumber"),

                                     StartDate = dr.GetDateTime("DSTARTDATE"),
                                     EndDate = dr.GetDateTime("DENDDATE"),
                                     SystemDate = dr.GetDateTime("SYSDATE"),

                                     PCOMPANYLICENCE = dr.GetByte("plicense"),
                                     PCOMPANYLOGO = dr.GetByte("Plogo"),
                                    
                                 }).ToList();
            }

            return bllBase.SerializationWithoutZip(lstCompany);
        }

        /// <summary>
        /// Passes straight through to dalCreateCompany and returns its integer result unchanged.
        /// </summary>
        public int UpdateLic(string vDPID, byte[] vLicencefile)
        {
            dalCreateCompany objdalCreateCompany = new dalCreateCompany(CurModUser);
            return objdalCreateCompany.UpdateLic(vDPID, vLicencefile);
        }

        /// <summary>
        /// Static, so it uses the oUser argument rather than any instance's CurModUser.
        /// </summary>
        public static modZipClass GetAllMenu(modUsers oUser)
        {
            List<modMenu> lstUserMenu = new List<modMenu>();

            dalLogin objDalMenu = new dalLogin(oUser);

            DataTable dt = objDalMenu.GetAllMenu();

            if (dt != null && dt.Rows.Count != 0)
            {
                lstUserMenu = dt.Rows.Cast<DataRow>()
                    .Select(dr =>
                            new modMenu
                                {
                                    MenuCaption = dr.GetString("CCAPTIONPROMPT"),
                                    MenuName = dr.GetString("CCONTROLNAME"),
                                    IsAuthorized = dr.GetString("CRESTRICT") == "Y" ? false : true,
                                    MenuIndex = dr.GetInt32("NINDEXNUMBER"),
                                    CQUICKLAUNCHID = dr.GetString("cquicklaunch"),
                                    KeyGesture = getFunctionKey(dr.GetString("cquicklaunch")),
                                    VFImport = string.IsNullOrEmpty(dr.GetString("CISIMPORT")) ? false : true,
                                    VFAdd = string.IsNullOrEmpty(dr.GetString("CISADD")) ? false : true,
                                    VFExport = string.IsNullOrEmpty(dr.GetString("CISEXPORT")) ? false : true,
                                    VFEdit = string.IsNullOrEmpty(dr.GetString("CISEDIT")) ? false : true,
                                    VFDelete = string.IsNullOrEmpty(dr.GetString("CISDELETE")) ? false : true,
                                    VFVerify = string.IsNullOrEmpty(dr.GetString("CISVERIFY")) ? false : true,
                                    VFUnVerify = string.IsNullOrEmpty(dr.GetString("CISUNVERIFY")) ? false : true,
                                    VFOthers = string.IsNullOrEmpty(dr.GetString("CISOTHER")) ? false : true,

                                    CImport = dr.GetString("CISIMPORT"),
                                    CAdd = dr.GetString("CISADD"),
                                    CExport = dr.GetString("CISEXPORT"),
                                    CEdit = dr.GetString("CISEDIT"),
                                    CDelete = dr.GetString("CISDELETE"),
                                    CVerify = dr.GetString("CISVERIFY"),
                                    CUnVerify = dr.GetString("CISUNVERIFY"),
                                    COthers = dr.GetString("CISOTHER"),

                                    Import = dr.GetString("CISIMPORT") == "Y" ? true : false,
                                    Add = dr.GetString("CISADD") == "Y" ? true : false,
                                    Export = dr.GetString("CISEXPORT") == "Y" ? true : false,
                                    Edit = dr.GetString("CISEDIT") == "Y" ? true : false,
                                    Delete = dr.GetString("CISDELETE") == "Y" ? true : false,
                                    Verify = dr.GetString("CISVERIFY") == "Y" ? true : false,
                                    UnVerify = dr.GetString("CISUNVERIFY") == "Y" ? true : false,
                                    Others = dr.GetString("CISOTHER") == "Y" ? true : false,
                                    IsDisableMask = dr.GetString("CISDISABLEMASK") == "Y" ? true : false,
                                }

                          ).ToList();
            }
            else
                ExceptionFormating.SendMessage("Menu not found.");

            // This list goes through ZipWithSerialization, while the other methods here use
            // SerializationWithoutZip.
            return bllBase.ZipWithSerialization(lstUserMenu);
        }

        /// <summary>
        /// Maps ids "1" to "8" onto F3, F5, F6, F7, F8, F9, F11, F12 in that order, skipping F4 and
        /// F10; any other id, null included, gives an empty string.
        /// </summary>
        private static string getFunctionKey(string vId)
        {
            switch (vId)
            {
                case "1":
                    return "F3";
                case "2":
                    return "F5";
                case "3":
                    return "F6";
                case "4":
                    return "F7";
                case "5":
                    return "F8";
                case "6":
                    return "F9";
                case "7":
                    return "F11";
                case "8":
                    return "F12";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Out values start as failure (false, zero days, no signature) and change only if the DAL
        /// call completes, so any exception before that leaves them at these defaults with vError
        /// holding the message.
        /// </summary>
        public modZipClass getCheckLogin(modCompany vmodCompany, out bool vResult, out string vError, out int vExpiryDays, out bool IsShowSignatureToUser)
        {
            vResult = false;
            IsShowSignatureToUser = false;
            vExpiryDays = 0;
            bool IsBranchLogin = false, IsViewBranchLogin = false;

            modBranchLogin objBranch = new modBranchLogin();
            String[] BranchList = null;

            try
            {
                string LicPath;
                // The licence folder sits beside the application under the base directory and is
                // created on first use.
                LicPath = AppDomain.CurrentDomain.BaseDirectory + "Lic";

                if (System.IO.Directory.Exists(LicPath))
                {
                    // getLicFilePath throws ArgumentException for a DPID that would leave this
                    // folder; that lands in the catch below, so vError becomes "Invalid DP ID."
                    // and no file is written.
                    LicPath = getLicFilePath(LicPath, vmodCompany.CDPID);
                    using (System.IO.FileStream objFileStream = new System.IO.FileStream(LicPath,
                        System.IO.FileMode.Create))
                    {
                        // FileMode.Create overwrites any earlier file for the same DPID; a null
                        // PCOMPANYLICENCE throws here and is handled by the catch.
                        objFileStream.Write(vmodCompany.PCOMPANYLICENCE, 0, vmodCompany.PCOMPANYLICENCE.Length);
                    }

                }
                else
                {
                    System.IO.Directory.CreateDirectory(LicPath);
                    LicPath = getLicFilePath(LicPath, vmodCompany.CDPID);
                    using (System.IO.FileStream objFileStream = new System.IO.FileStream(LicPath,
                        System.IO.FileMode.Create))
                    {
                        objFileStream.Write(vmodCompany.PCOMPANYLICENCE, 0, vmodCompany.PCOMPANYLICENCE.Length);
                    }
                }
                // vError is cleared before the DAL call, which receives it by ref and may set its
                // own message.
                vError = String.Empty;

                dalLogin objdalLogin = new dalLogin(CurModUser);
                // The DAL fills the branch flags, branch list, error, expiry days and signature
                // flag through the ref arguments, and its return value becomes the login result.
                vResult = objdalLogin.getCheckLogin(ref IsViewBranchLogin, ref IsBranchLogin, ref BranchList, ref vError, ref vExpiryDays, ref IsShowSignatureToUser);
                objBranch.IsBranchLogin = IsBranchLogin;
                objBranch.IsViewBranchLogin = IsViewBranchLogin;
                // UserBranch is set only for a non-empty list; otherwise it keeps whatever
                // modBranchLogin starts with.
                if (BranchList != null && BranchList.Length > 0)
                    objBranch.UserBranch = BranchList.ToList();
            }
            catch (Exception ex)
            {
                // The error is logged under the current user's LoginName, and the method still
                // returns the serialized objBranch, which keeps its default values if the DAL was
                // never reached.
                vError = ex.Message;
                NSDLException.WriteErrorLog(ex, CurModUser.LoginName);
            }

            return bllBase.SerializationWithoutZip(objBranch);
        }

        private static string getLicFilePath(string LicDir, string DPID)
        {
            // Example: DPID "..\x" resolves to a file in the Lic folder's parent, which fails the
            // prefix test below, so the method throws.
            string FilePath = System.IO.Path.GetFullPath(String.Format(@"{0}\{1}.Lic", LicDir, DPID));
            // Normalising to exactly one trailing separator keeps a sibling folder such as
            // "LicOld" from passing the prefix test against "Lic"; the comparison ignores case.
            string BaseDir = System.IO.Path.GetFullPath(LicDir).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            if (!FilePath.StartsWith(BaseDir, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Invalid DP ID.");
            return FilePath;
        }

        /// <summary>
        /// Builds up to three lines, each part skipped when blank. For CIN "X1", Telephone "22" and
        /// Email "a@b" it gives "CIN :X1 ", then "Telephone :22 ", then "Email :a@b", separated by
        /// newlines. Both line breaks are added even when their parts are empty.
        /// </summary>
        private string getExtraDetails(string Telephone, string Fax, string Email, string Tollfree, string Website, bool IsFile,string CIN)
        {
            String holder = string.Empty;
            
            holder += !string.IsNullOrWhiteSpace(CIN) ? "CIN :" + CIN + " " : string.Empty;
            holder += System.Environment.NewLine;
            holder += !string.IsNullOrWhiteSpace(Telephone) ? "Telephone :" + Telephone + " " : string.Empty;
            holder += !string.IsNullOrWhiteSpace(Fax) ? "Fax :" + Fax + " " : string.Empty;
            holder += !string.IsNullOrWhiteSpace(Tollfree) ? "Tollfree :" + Tollfree + " " : string.Empty;
            holder += System.Environment.NewLine;
            holder += !string.IsNullOrWhiteSpace(Website) ? "Website :" + Website + " " : string.Empty;
            holder +=  !string.IsNullOrWhiteSpace(Email) ? "Email :" + Email : string.Empty;

            return holder;
        }

        /// <summary>
        /// Returns a ListContainer holding the company at position 0 and its parameters at position
        /// 1. The two mappings have separate try blocks, so a failure in one still lets the other
        /// fill its slot; a failed or empty one gets a default object.
        /// </summary>
        public modZipClass GetSelectedCompanyDetails(modCompany company)
        {
            ListContainer container = new ListContainer();
            List<modCompany> lstCompany = new List<modCompany>();
            List<modCompanyParameter> lstCompanyParameter = new List<modCompanyParameter>();
            dalLogin objdalLogin = new dalLogin(CurModUser);
            try
            {
                DataTable CompanyDetailsDT = objdalLogin.getSelectedCompanyDetails(company);
                if (CompanyDetailsDT != null)
                {
                    try
                    {
                        
                        // Only the first mapped row is used later, at the container step.
                        lstCompany = CompanyDetailsDT.Rows.Cast<DataRow>()
                                .Select(dr =>
                        new modCompany
                        {
                            CDPID = dr.GetString("cdpid"),
                            CCOMPANYNAME = dr.GetString("ccompanyname"),
                            NFirmNumber = dr.GetInt32("NFIRMNUMBER"),
                            CFinancialYear = company.CFinancialYear,
                            CADDRESS1 = dr.GetString("CADDRESS1"),
                            CADDRESS2 = dr.GetString("CADDRESS2"),
                            CADDRESS3 = dr.GetString("CADDRESS3"),
                            CSTATE = dr.GetString("CSTATE"),
                            CCITY = dr.GetString("CCITY"),
                            CPIN = dr.GetString("CPIN"),
                            CCIN = dr.GetString("CCIN"),
                            CTELEPHONE = dr.GetString("CTELEPHONE"),
                            CFAX = dr.GetString("CFAX"),
                            CEMAIL = dr.GetString("CEMAIL"),
                            CSEBINUMBER = dr.GetString("CSEBINUMBER"),
                            CPANNUMBER = dr.GetString("CPANNUMBER"),
                            CSTREGNUMBER = dr.GetString("CSTREGNUMBER"),
                            DSTREGDATE = dr.GetNullableDateTime("DSTREGDATE"),
                            PCOMPANYLOGO = LDMethodFactory.IsDBNullByte(dr["PLOGO"]),
                            StartDate = company.StartDate,
                            EndDate = company.EndDate,
                            CONTACT = getExtraDetails(dr.GetString("CTELEPHONE"), dr.GetString("CFAX"), dr.GetString("CEMAIL"), dr.GetString("ctollfreeno"), dr.GetString("CWEBSITE"), false,dr.GetString("CCIN")),
                            FILECONTACT = getExtraDetails(dr.GetString("CTELEPHONE"), dr.GetString("CFAX"), dr.GetString("CEMAIL"), dr.GetString("ctollfreeno"), dr.GetString("CWEBSITE"), true,dr.GetString("CCIN")),
                        }).ToList();
                    }
                    catch (Exception ex)
                    {
                        // The "method1" tag marks this mapping in the Message log, as "method2"
                        // marks the parameter mapping below.
                        NSDLException.WriteContent("method1" +Environment.NewLine+ ex.Message, "");
                        ExceptionFormating.SendException("Error", ex.Message);
                    }
                }

                DataTable CompanyParameterDT = objdalLogin.getCompanyParameter();
                if (CompanyParameterDT.Rows.Count > 0)
                {
                    try
                    {
                        lstCompanyParameter = CompanyParameterDT.Rows.Cast<DataRow>()
                            .Select(dr => new modCompanyParameter
                            {
                                N801REVERIFICATIONAMOUNT = dr.GetInt64("N801REVERIFICATIONAMOUNT"),
                                N904REVERIFICATIONAMOUNT = dr.GetInt64("N904REVERIFICATIONAMOUNT"),
                                N906REVERIFICATIONAMOUNT = dr.GetInt64("N906REVERIFICATIONAMOUNT"),
                                N907REVERIFICATIONAMOUNT = dr.GetInt64("N907REVERIFICATIONAMOUNT"),
                                N925REVERIFICATIONAMOUNT = dr.GetInt64("N925REVERIFICATIONAMOUNT"),
                                NINTERNETTRNID = dr.GetInt32("NINTERNETTRNID"),
                                NINTERNETINSTID = dr.GetInt32("NINTERNETINSTID"),

                                NDORMANTDAYS = dr.GetInt32("NDORMANTDAYS"),
                                NADVANCEAMOUNT = dr.GetInt32("NADVANCEAMOUNT"),
                                NTOPMARGIN = dr.GetInt32("NTOPMARGIN"),
                                NROUNDOFF = dr.GetInt32("NROUNDOFF"),
                                NDOSTOPMARGIN = dr.GetInt32("NDOSTOPMARGIN"),
                                NAMCPOSTINGDATE = dr.GetInt32("NAMCPOSTINGDATE"),
                                NDIGITALPASSWORD = dr.GetInt32("NDIGITALPASSWORD"),                                
                                NDEFAULTBILLINGFREQUENCY = dr.GetInt32("NDEFAULTBILLINGFREQUENCY"),
                                NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),

                                CLDCONNECTIONSTRING = CurModUser.CLDCONNECTIONSTRING,
                                CSTONNET = dr.GetString("CSTONNET"),
                                CBILLLDBAL = dr.GetString("CBILLLDBAL"),
                                CPRINTBRFAM = dr.GetString("CPRINTBRFAM"),
                                CCHGUNIPLEDGE = dr.GetString("CCHGUNIPLEDGE"),
                                CDETAILEDSEARCH = dr.GetString("CDETAILEDSEARCH"),
                                CSHOWZEROOPENING = dr.GetString("CSHOWZEROOPENING"),
                                CUSEDIGITALIMPORT = dr.GetString("CUSEDIGITALIMPORT"),
                                CDIGICERTIFICATE = dr.GetString("CDIGICERTIFICATE"),
                                CSHOWCLOSING = dr.GetString("CSHOWCLOSING"),
                                CSHOWRUNDATE = dr.GetString("CSHOWRUNDATE"),
                                CHOLIDAYCHECK = dr.GetString("CHOLIDAYCHECK"),
                                CINCLUDESPAN = dr.GetString("CINCLUDESPAN"),
                                CEXCLUDEAMC = dr.GetString("CEXCLUDEAMC"),
                                CCHECKSLIPISSUE = dr.GetString("CCHECKSLIPISSUE"),
                                CLDJVINDIVIDUAL = dr.GetString("CLDJVINDIVIDUAL"),
                                CUSEINSTEXTENTION = dr.GetString("CUSEINSTEXTENTION"),
                                CYEARLYFIXEDPRORATA = dr.GetString("CYEARLYFIXEDPRORATA"),
                                CFINPOSTINGONBILLDATE = dr.GetString("CFINPOSTINGONBILLDATE"),
                                CALLOWMULTILOGIN = dr.GetString("CALLOWMULTILOGIN"),
                                CCHECKFREEZE = dr.GetString("CCHECKFREEZE"),
                                CALLOWCLIENTDEMATEDIT = dr.GetString("CALLOWCLIENTDEMATEDIT"),
                                CLDFIRMNUMBER = dr.GetString("CLDFIRMNUMBER"),
                                CCHECKPLEDGESLIP = dr.GetString("CCHECKPLEDGESLIP"),
                                CCHECKHOLDNEWAC = dr.GetString("CCHECKHOLDNEWAC"),
                                CFTPPATH = dr.GetString("CFTPPATH"),
                                CFTPUSERID = dr.GetString("CFTPUSERID"),
                                CFTPPWD = dr.GetString("CFTPPWD"),
                                CAUTOGENERATESLIPBOOKNO = dr.GetString("CAUTOGENERATESLIPBOOKNO"),
                                CISPRINTVOUCHER = dr.GetString("Cisprintvouchers"),
                                NSERVICEACCOUNTINGCODE = dr.GetInt64("NSERVICEACCOUNTINGCODE"),
                                CSERVICEACCOUNTINGDESCRIPTION = dr.GetString("CSERVICEACCOUNTINGDESCRIPTION"),
                                CINVOICENOPREFIX = dr.GetString("Cinvoicenumberprefix"),
                                CISAUTOSERIES = dr.GetString("Cisautoseries"),
                                
                                
                            }).ToList();
                    }
                    catch (Exception ex)
                    {
                        NSDLException.WriteContent("method2" + Environment.NewLine + ex.Message, "");
                        ExceptionFormating.SendException("Error", ex.Message);
                    }
                }

                // Position matters: the company is added first and the parameters second, so
                // readers of the container can rely on index 0 and index 1.
                container.Add(lstCompany.Count > 0 ? lstCompany.ElementAt(0) : new modCompany());
                container.Add(lstCompanyParameter.Count > 0 ? lstCompanyParameter.ElementAt(0) : new modCompanyParameter());

            }
            catch (Exception ex)
            {
                // DAL failures land here; if SendException returns, the container is serialized
                // with whatever was added before the failure.
                ExceptionFormating.SendException("Error", ex.Message);
            }
            modZipClass objzipclass = bllBase.SerializationWithoutZip(container);
            return objzipclass;
        }

        private string getConnectionString(string LdConnection, modCompany company)
        {
            if (!string.IsNullOrWhiteSpace(LdConnection))
            {
                string connection = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["LDConnectionString"]);
                return connection;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Passes through to dalLogin and returns its table unchanged.
        /// </summary>
        public DataTable getFTPRecords()
        {
            dalLogin objdalLogin = new dalLogin(CurModUser);
            return objdalLogin.getFTPRecords();
        }

        /// <summary>
        /// Hands the settings to dalLogin for the current user; nothing is returned.
        /// </summary>
        public void UserConfig(modUserConfig UserConfigs)
        {
            dalLogin objdalLogin = new dalLogin(CurModUser);
            objdalLogin.UserConfig(UserConfigs);
        }

        public modZipClass getUserConfigDetails()
        {

            // Stays null, and is serialized as null, when the DAL returns no table.
            Dictionary<string, string> UserConfig = null;

            dalLogin objdalLogin = new dalLogin(CurModUser);

            DataTable dt = objdalLogin.getUserConfigDetails();

            if (dt != null)
            {
                UserConfig = FillUserConfig(dt);
            }
            return bllBase.SerializationWithoutZip(UserConfig);
        }

       

        /// <summary>
        /// With no rows, only the defaults are returned. Otherwise CKEY/CVALUE pairs are loaded
        /// first and defaults fill only the keys that are still missing, so stored values always
        /// win.
        /// </summary>
        private Dictionary<string, string> FillUserConfig(DataTable vDataTable)
        {
            Dictionary <string,string> UserConfig = null;

            if (vDataTable.Rows.Count == 0)
            {
                UserConfig = new Dictionary<string, string>();
                SetDefault(ref UserConfig);
                return UserConfig;
            }
            else
            {
                UserConfig = vDataTable.AsEnumerable()
                    .ToDictionary(dr => dr.GetString("CKEY"), dr => dr.GetString("CVALUE"));
                SetDefault(ref UserConfig);
                return UserConfig;
            }
        }

        /// <summary>
        /// Adds each of the five known keys only when it is absent, so existing values are never
        /// overwritten and repeated calls are harmless.
        /// </summary>
        private static void SetDefault(ref Dictionary<string, string> vUserConfig)
        {
            if (!vUserConfig.ContainsKey(modUserConfig.Font))
            {
                vUserConfig.Add(modUserConfig.Font, "Merriweather(Regular)");
            }

            if (!vUserConfig.ContainsKey(modUserConfig.FormEffects))
            {
                vUserConfig.Add(modUserConfig.FormEffects, "None");
            }

            if (!vUserConfig.ContainsKey(modUserConfig.ScrollBarType))
            {
                vUserConfig.Add(modUserConfig.ScrollBarType, "None");
            }

            if (!vUserConfig.ContainsKey(modUserConfig.Theme))
            {
                vUserConfig.Add(modUserConfig.Theme, "DeepBlue");
            }

            if (!vUserConfig.ContainsKey(modUserConfig.ExcelSettings))
            {
                // ExcelSettings is present but null by default, so consumers must handle a null
                // value for this key.
                vUserConfig.Add(modUserConfig.ExcelSettings, null);
            }
        }

        /// <summary>
        /// The serialized container has a variable length: with no app settings it holds an empty
        /// list and the DB location; otherwise it holds app config, SMTP settings and then the
        /// location. The location is always the last item.
        /// </summary>
        public modZipClass getDefaultDBLocation(modUsers oUser)
        {
            ListContainer lstCon = new ListContainer();
            dalLogin objdalLogin = new dalLogin(CurModUser);

            String DBLocation = String.Empty;

            DataTable dt = objdalLogin.getDefaultDBLocation();

            if (dt == null)
                ExceptionFormating.SendMessage("Records not found."); 

            else if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Records not found."); 
            else
            {
                // Every row overwrites DBLocation, so the VALUE of the last row is kept; rows "A"
                // then "B" give "B".
                foreach (DataRow objdr in dt.Rows)
                {
                    DBLocation = Convert.ToString(objdr["VALUE"]);
                }
            }

            dt = new dalAppSettings(CurModUser).getAppConfigDetails();
            bllAppSettings objAppConfigBll = new bllAppSettings(CurModUser);

            if (dt == null || dt.Rows.Count == 0)
                lstCon.Add(new List<modUsers>());
            else
            {
                try
                {
                    // If FillSMTPSettings throws after FillAppConfig succeeded, the container
                    // keeps the app config alone, and the location moves to index 1.
                    lstCon.Add(objAppConfigBll.FillAppConfig(dt));
                    lstCon.Add(objAppConfigBll.FillSMTPSettings(dt));
                }
                catch (Exception ex)
                {
                    DataAccessLayer.Helper.SendException(ex);
                }
            }

            // Added last so the location is always the final element, whatever came before.
            lstCon.Add(DBLocation);
            return bllBase.SerializationWithoutZip(lstCon);
        }

        #endregion Methods
    }
}
