/*
 * Reads and maintains lookup master data on behalf of one user. getLookupDetails fetches a
 * DataTable for a Lookuptype from dalLookupDetails, turns each row into a modLookupDetailsParam
 * holding the columns that type uses, writes a hit log for branch logins, and returns the
 * serialized list. SaveLookupDetails sends one record to insert, update or delete according to its
 * action letter. Two getters each read a single number: the next document code and a status ID.
 * The user passed to the constructor is shared by every data-access object these methods create
 * and by the branch-login check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model;
using Model.Masters;
using DataAccessLayer.Masters;
using Model.User;
using Model.Settings;
namespace BusinessLogicLayer.Masters
{
    public class bllLookupDetails
    {
        /// <summary>
        /// Backing field for currUSer; this same user is handed to each dalLookupDetails created
        /// below.
        /// </summary>
        modUsers curruser;
        /// <summary>
        /// Stores the caller's user, which every later call relies on for data access and for the
        /// branch-login flag; nothing here checks it for null.
        /// </summary>
        public bllLookupDetails(modUsers oUSer)
        {
            currUSer = oUSer;
        }
        public modUsers currUSer
        {
            get { return curruser; }
            set { curruser = value; }
        }
        /// <summary>
        /// vLookuptype goes both to the data layer and to the switch below, so the column names
        /// read in a case must exist in the table returned for that type, or the mapping for that
        /// case fails.
        /// </summary>
        public modZipClass getLookupDetails(Lookuptype vLookuptype)
        {
            // Starts as an empty list, so a Lookuptype value with no case below is serialized as
            // an empty list instead of failing.
            List<modLookupDetailsParam> List = new List<modLookupDetailsParam>();
            DataTable dt = new dalLookupDetails(currUSer).getDetails(vLookuptype);
            // This check runs before any mapping: a null or zero-row table sends "Records not
            // found." through ExceptionFormating.
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Records not found.");
            switch (vLookuptype)
            {
                // Each case maps every row the same way: columns are read by name, LOOKUPTYPE is
                // set to the requested enum value and CLOOKUPOPTION to its name ("MarketType"
                // here), so callers can tell which lookup each item came from.
                case Lookuptype.MarketType:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        Cmarketcode = dr.GetString("cmarketcode"),
                        Cmarkettypedesc = dr.GetString("cmarkettypedesc"),
                        Cccid = dr.GetString("cccid"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.Document:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NDOCUMENTCODE = dr.GetInt32("ndocumentcode"),
                        CDOCUMENTDESC = dr.GetString("cdocumentdesc"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.StatusCode:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NPODSTATUS = dr.GetInt32("NPODSTATUS"),
                        CPODSTATUSDESC = dr.GetString("CPODSTATUSDESC"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                // The table's nsecuritymaintype column goes into NSECURITYTYPE, so the property
                // name and the column name differ here.
                case Lookuptype.SecurityType:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NSECURITYTYPE = dr.GetInt32("nsecuritymaintype"),
                        NSECURITYSUBTYPE = dr.GetInt32("nsecuritysubtype"),
                        CSECURITYDESC = dr.GetString("csecuritydescription"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                // nfiletype is read twice, once as the number and once through GetFileType for its
                // label, so 925 gives CFILETYPE "Inter Depository" and a code outside the four
                // known ones gives an empty string.
                case Lookuptype.DebitReasonCode:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NFILETYPE = dr.GetInt32("nfiletype"),
                        CFILETYPE = GetFileType(dr.GetInt32("nfiletype")),
                        NREASONCODE = dr.GetInt32("nreasoncode"),
                        CREASONDESC = dr.GetString("creasondescription"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.CreditReasonCode:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NREASONCODE = dr.GetInt32("nreasoncode"),
                        CREASONDESC = dr.GetString("creasondescription"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.CustodianStatusList:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NCUSTOMERSTATUSCODE = dr.GetInt32("ncustomerstatuscode"),
                        CCUSTOMERSTATUS = dr.GetString("ccustomerstatus"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                // Shares NCUSTOMERSTATUSCODE and CCUSTOMERSTATUS with the status list and adds
                // only the sub-status code; CCUSTOMERSTATUS carries the description column in both
                // cases.
                case Lookuptype.CustodianSubStatusList:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NCUSTOMERSTATUSCODE = dr.GetInt32("ncustomerstatuscode"),
                        NCUSTOMERSUBSTATUSCODE = dr.GetInt32("ncustomersubstatuscode"),
                        CCUSTOMERSTATUS = dr.GetString("ccustomerstatus"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                // Only the code is mapped here; no description column is read for fees.
                case Lookuptype.FeesCode:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        CFEESCODE = dr.GetString("cfeesmaincode"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.EmployeeAuthorisedInstitution:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NAICODE = dr.GetInt32("naicode"),
                        CAIDESCRIPTION = dr.GetString("caidescription"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.TCS_CDSCCategoryList:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        CCATEGORY = dr.GetString("ccategory"),
                        CCATEGORYDESC = dr.GetString("ccategorydesc"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                // Reuses the reason-code properties for freeze levels: nfreezeunfreezelevel goes
                // to NREASONCODE and cleveldescription to CREASONDESC, so consumers see the same
                // shape as the other reason-code lists.
                case Lookuptype.FreezeCompulsoryCreditReasoncode:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NREASONCODE = dr.GetInt32("nfreezeunfreezelevel"),
                        CREASONDESC = dr.GetString("cleveldescription"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.FreezeReasonCode:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NREASONCODE = dr.GetInt32("nreasoncode"),
                        CREASONDESC = dr.GetString("creasondescription"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.DividendInterestTypeCode:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NDIVINTTYPECODE = dr.GetInt32("NDIVINTTYPECODE"),
                        CDIVINTTYPEDESCRIPTION = dr.GetString("CDIVINTTYPEDESCRIPTION"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.DividendInterestSubTypeCode:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NDIVINTSUBTYPECODE = dr.GetInt32("NDIVINTSUBTYPECODE"),
                        CDIVINTSUBTYPEDESCRIPTION = dr.GetString("CDIVINTSUBTYPEDESCRIPTION"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.InvestorClassificationCode:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NINVESTORCLASSCODE = dr.GetInt32("NINVESTORCLASSCODE"),
                        CINVESTORCLASSDESCRIPTION = dr.GetString("CINVESTORCLASSDESCRIPTION"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.ErrorCode:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NERRORCODE = dr.GetInt32("nerrorcode"),
                        CERRORDESCRIPTION = dr.GetString("cerrordescription"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                // All three KYC columns are read as strings, CCODE included.
                case Lookuptype.KYC_Information_Code:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        CAADHAARTYPE = dr.GetString("CAADHAARTYPE"),
                        CCODE = dr.GetString("CCODE"),
                        CDESCRIPTION = dr.GetString("CDESCRIPTION"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                // From here the reason-code cases write NREASON_CODE and CREASONDESCRIPTION from
                // upper-case columns, not the NREASONCODE/CREASONDESC pair used by the earlier
                // reason-code lookups; a consumer must read the property pair that matches the
                // lookup type.
                case Lookuptype.HoldingReleaseReasonCode: 

                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NREASON_CODE = dr.GetInt32("NREASONCODE"),
                        CREASONDESCRIPTION = dr.GetString("CREASONDESCRIPTION"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.HoldInterPOAReasonCodes:

                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NREASON_CODE = dr.GetInt32("NREASONCODE"),
                        CREASONDESCRIPTION = dr.GetString("CREASONDESCRIPTION"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                // Matches the other holding reason lists but also carries CREASONTYPE from the
                // table.
                case Lookuptype.entryReasoncodesHolding:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        CREASONTYPE = dr.GetString("CREASONTYPE"),
                        NREASON_CODE = dr.GetInt32("NREASONCODE"),
                        CREASONDESCRIPTION = dr.GetString("CREASONDESCRIPTION"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.DRF_UnfreezeReasoncode:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NREASON_CODE = dr.GetInt32("NREASONCODE"),
                        CREASONDESCRIPTION = dr.GetString("CREASONDESCRIPTION"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.DRF_HoldReasoncode:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NREASON_CODE = dr.GetInt32("NREASONCODE"),
                        CREASONDESCRIPTION = dr.GetString("CREASONDESCRIPTION"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
                case Lookuptype.mode:
                    List = dt.Rows.Cast<DataRow>().Select(dr => new modLookupDetailsParam
                    {
                        NMODECODE = dr.GetInt32("nmodecode"),
                        CMODEDESCRIPTION = dr.GetString("cmodedescription"),
                        LOOKUPTYPE = vLookuptype,
                        CLOOKUPOPTION = vLookuptype.ToString()
                    }).ToList();
                    break;
            }

            // Only branch logins are logged, and only after mapping, so the item count is known.
            if (currUSer.IsBranchLogin)
            {
                // Joins the method name, the list type and the item count with newlines; for five
                // market types it gives "getLookupDetails", the full name of the generic List type
                // and "5" on three lines.
                string _methodName = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, List.GetType().FullName, List.Count);
                bllHelper.WriteBranchHitLog(currUSer.LoginName, _methodName);
            }
            // The list goes to Serialization.Server.Serialize, and callers receive that
            // modZipClass result instead of the list itself.
            return Serialization.Server.Serialize(List);
        }

        /// <summary>
        /// Maps four file-type numbers to labels for the debit reason-code lookup; any other value,
        /// zero included, gives an empty string instead of an error.
        /// </summary>
        public string GetFileType(Int32 vFileType)
        {
            switch (vFileType)
            {
                case 904: return "Off Market";
                case 925: return "Inter Depository";
                case 940: return "Account Closure";
                case 941: return "Account Transmission";
            }
            return string.Empty;
        }
        /// <summary>
        /// Dispatches on CACTION, which is compared case-sensitively: "I" inserts, "U" updates and
        /// "D" deletes, each through a new dalLookupDetails for the current user, and that call's
        /// string result is passed back. Any other value, lower-case letters included, touches no
        /// data and returns an empty string. A null record fails when CACTION is read.
        /// </summary>
        public string SaveLookupDetails(modLookupDetailsParam vmodLookupDetailsParam)
        {
            if (vmodLookupDetailsParam.CACTION == "I")
                return new dalLookupDetails(currUSer).InsertLookupDetails(vmodLookupDetailsParam);
            else if (vmodLookupDetailsParam.CACTION == "U")
                return new dalLookupDetails(currUSer).UpdateDetails(vmodLookupDetailsParam);
            else if (vmodLookupDetailsParam.CACTION == "D")
                return new dalLookupDetails(currUSer).DeleteDetails(vmodLookupDetailsParam);
            else
                return string.Empty;
        }

        /// <summary>
        /// Reads the first cell of the first row returned by the data layer's document-code query
        /// and returns it as an int.
        /// </summary>
        public int getDocumentCode()
        {
            int DocumentCode=0;
            DataTable dt = new dalLookupDetails(currUSer).getDocumentCode();
            // An empty result sends the same "Status ID not found." text that getStatusID uses.
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Status ID not found.");
            // A stored 99 is replaced by 100, so 99 gives 100 while 42 stays 42, and every other
            // value passes through unchanged; Convert.ToInt32 throws if the cell holds DBNull.
            if (Convert.ToInt32(dt.Rows[0][0]) == 99)
                DocumentCode = 100;
            else
                DocumentCode = Convert.ToInt32(dt.Rows[0][0]);            
            return DocumentCode;
        }

        /// <summary>
        /// Returns the first cell of the data layer's POD status query as an int, without the 99
        /// rule that getDocumentCode applies; an empty result sends "Status ID not found.", and a
        /// DBNull cell makes Convert.ToInt32 throw.
        /// </summary>
        public int getStatusID()
        {
            int StatusCode = 0;
            DataTable dt = new dalLookupDetails(currUSer).getPODStatusID();
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Status ID not found.");
            StatusCode = Convert.ToInt32(dt.Rows[0][0]);
            return StatusCode;

        }
    }
}
