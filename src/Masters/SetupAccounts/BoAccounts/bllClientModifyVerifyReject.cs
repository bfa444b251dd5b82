/*
 * Loads pending client modification records for a verify-or-reject screen and flattens each record
 * into label and value pairs. The records, those pairs and any POA link rows are packed into one
 * compressed, serialized payload. GetBOModifyVerifyReject drives the read path: it fetches
 * modification rows and POA rows from the data layer, maps rows with FillClientModify, expands
 * each record through FillOtherDetails, and maps POA rows with FillClientPOA. For branch logins,
 * each mapping step writes a hit log with its method name, list type and count.
 * SaveBoModifyVerifyReject sends a file name to the data layer and returns the reply without its
 * first two characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model.Settings;
using DataAccessLayer.Masters.SetupAcccounts.BoAccounts;
using Model.User;
using System.ComponentModel.DataAnnotations;
using System.Data;
using Model.Masters.SetupAccounts.BoAccounts;
using Model.Masters;
using System.Reflection;
using Model;

namespace BusinessLogicLayer.Masters.SetupAccounts.BoAccounts
{
    /// <summary>
    /// Holds the current user, which is passed into every data-layer object it creates and checked
    /// for IsBranchLogin before branch hit logging.
    /// </summary>
    public class bllClientModifyVerifyReject
    {
        /// <summary>
        /// Set by the constructor and read by the other methods; the fill methods dereference it
        /// unconditionally, so it must not be null when they run.
        /// </summary>
        modUsers _currentUser;
        public modUsers _CurrentUser
        {
            get { return _currentUser; }
            set { _currentUser = value; }
        }

        /// <summary>
        /// The user must be non-null, because FillClientPOA (when rows exist), FillClientModify and
        /// the public FillOtherDetails all read IsBranchLogin from it.
        /// </summary>
        public bllClientModifyVerifyReject(modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }

        /// <summary>
        /// The container always receives three entries in the same order: modification records,
        /// their detail pairs, then POA rows, so consumers must read them by position. If the
        /// modification query returns no rows, the first entry is null rather than an empty list
        /// and the other two are empty, even when the POA query returned rows.
        /// </summary>
        public modZipClass GetBOModifyVerifyReject(string type)
        {
            ListContainer _ListContainer = new ListContainer();
            List<modClientModofication> _List = null;
            List<modBOModifyVerifyRejectDetails> _Details = new List<modBOModifyVerifyRejectDetails>();
            DataTable dt = new DataTable();
            dalClientModification _Modify = new dalClientModification(_CurrentUser);
            // The first two arguments are fixed at 0 and an empty string; only the type argument
            // varies per call.
            dt = _Modify.GetClientModification(0, string.Empty, type);
            // The POA rows are always fetched with "A", independent of type, and before the row
            // check, but they are only mapped when modification rows exist.
            DataTable dtClientPOA = _Modify.GetClientModificationPOALink("A");
            List<modPOADetails> _ClientPOA = new List<modPOADetails>();
            if (dt.Rows.Count > 0)
            {
                _List = FillClientModify(dt);
                // Every detail pair is stamped with its record's BOID and transaction number, so
                // the single combined list can be matched back to the record it came from.
                foreach (modClientModofication _ModClient in _List)
                {
                    _Details.AddRange(FillOtherDetails(_ModClient, _ModClient.CCLIENTBOID, _ModClient.NTRANSACTIONNO));
                }
                // POA mapping runs once for the whole table, not per record, so POA rows are not
                // filtered by client here.
                _ClientPOA = FillClientPOA(dtClientPOA);
            }
            _ListContainer.Add(_List);
            _ListContainer.Add(_Details);
            _ListContainer.Add(_ClientPOA);
            // The container is handed to bllBase.ZipWithSerialization, and its modZipClass result
            // is what the caller receives.
            return bllBase.ZipWithSerialization(_ListContainer);
        }

        /// <summary>
        /// A null or empty table yields an empty list, not null, and writes no hit log. Holder
        /// flags map F, S and T to "01-First Holder", "02-Second Holder" and "03-Third Holder"; any
        /// other value becomes empty. Any add/delete flag other than "A" reads as "Deletion", and
        /// any POA type other than "C" reads as "Individual". The ID, name and status columns are
        /// optional; when absent they become empty strings.
        /// </summary>
        private List<modPOADetails> FillClientPOA(DataTable dt)
        {
            List<modPOADetails> _CList = new List<modPOADetails>();
            if (dt != null && dt.Rows.Count > 0)
            {
                _CList = dt.Rows.Cast<DataRow>().Select(dr => new modPOADetails
                {
                    NTRANSACTIONNO = dr.GetInt32("NTRANSACTIONNO"),
                    CHOLDERFLAG = dr.GetString("CHOLDERFLAG") == "F" ? "01-First Holder" : dr.GetString("CHOLDERFLAG") == "S" ? "02-Second Holder" : dr.GetString("CHOLDERFLAG") == "T" ? "03-Third Holder" : string.Empty,
                    CADDDELFLAG = dr.GetString("CADDDELFLAG") == "A" ? "Addition" : "Deletion",
                    CPOATYPE = dr.GetString("CPOATYPE") == "C" ? "Corporate" : "Individual",
                    CPOAID = dt.Columns.Contains("CPOAID") ? dr.GetString("CPOAID") : string.Empty,
                    CPOANAME = dt.Columns.Contains("CPOANAME") ? dr.GetString("CPOANAME") : string.Empty,
                    CPOASTATUS = dt.Columns.Contains("cpoastatus") ? dr.GetString("cpoastatus") : string.Empty,
                    DCREATIONDATE = dr.GetNullableDateTime("DCREATIONDATE"),
                    DDEACTIVATIONDATE = dr.GetNullableDateTime("DDEACTIVATIONDATE")
                }).ToList();
                // The log source is three lines joined by newlines: the method name, the list's
                // full type name and the row count. For example, three POA rows give
                // "FillClientPOA", the generic List type name and "3".
                if (_CurrentUser.IsBranchLogin)
                {
                    string Source = string.Concat(MethodBase.GetCurrentMethod().Name, Environment.NewLine, _CList.GetType().FullName, Environment.NewLine, _CList.Count);
                    bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, Source);
                }
            }
            return _CList;
        }

        /// <summary>
        /// Maps every row of the table one-to-one, so an empty table gives an empty list. A null
        /// table is not guarded against and fails at dt.Rows. Only a few columns are checked for
        /// presence; all the others are read directly.
        /// </summary>
        public List<modClientModofication> FillClientModify(DataTable dt)
        {
            List<modClientModofication> _List = null;
            // Column fallbacks: a missing NTRANSACTIONNO gives 0, so detail pairs built from that
            // record carry transaction number 0. A missing COCCUPATIONCODE gives 1 for the integer
            // property, while the string copy reads the column directly. Absent father/husband
            // name, PAN and third holder PAN flag become empty strings. Some properties take
            // differently named columns: CBRCODE from BRCODE, COPERATOR from CMAKER, CBSDA from
            // CBSDAFLAG, CCUSTODIAL from CCUSTODIALFLAG. The share flag maps "Y" to "1" and "N" to
            // "0", and passes any other value through unchanged; for example, "Y" becomes "1" and
            // "X" stays "X".
            _List = dt.Rows.Cast<DataRow>().Select(dr => new modClientModofication
            {
                NTRANSACTIONNO = dt.Columns.Contains("NTRANSACTIONNO") ? dr.GetInt64("NTRANSACTIONNO") : 0,
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CSTANDINGINSTRUCTION = dr.GetString("CSTANDINGINSTRUCTION"),
                CCLIENTSHORTNAME = dr.GetString("CCLIENTSHORTNAME"),
                COCCUPATIONCODE = dt.Columns.Contains("COCCUPATIONCODE") ? dr.GetInt32("COCCUPATIONCODE") : 1,
                COCCUPATIONCODENEW = dr.GetString("COCCUPATIONCODE"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                CCLIENTFATHERHUSBANDNAME = dt.Columns.Contains("CCLIENTFATHERHUSBANDNAME") ? dr.GetString("CCLIENTFATHERHUSBANDNAME") : string.Empty,
                CCLIENTPAN = dt.Columns.Contains("CCLIENTPAN") ? dr.GetString("CCLIENTPAN") : string.Empty,
                DCLIENTDOB = dr.GetNullableDateTime("DCLIENTDOB"),
                CCLIENTADDINDICATOR = dr.GetString("CCLIENTADDINDICATOR"),
                CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                CCLIENTPHONENO = dr.GetString("CCLIENTPHONENO"),
                CCLIENTFAXNO = dr.GetString("CCLIENTFAXNO"),
                CCLIENTFORCORADDRESS1 = dr.GetString("CCLIENTFORCORADDRESS1"),
                CCLIENTFORCORADDRESS2 = dr.GetString("CCLIENTFORCORADDRESS2"),
                CCLIENTFORCORADDRESS3 = dr.GetString("CCLIENTFORCORADDRESS3"),
                CCLIENTFORCORADDRESS4 = dr.GetString("CCLIENTFORCORADDRESS4"),
                CCLIENTFORCORPINCODE = dr.GetString("CCLIENTFORCORPINCODE"),
                CCLIENTFORCORPHONENO = dr.GetString("CCLIENTFORCORPHONENO"),
                CCLIENTFORCORFAXNO = dr.GetString("CCLIENTFORCORFAXNO"),
                CCLIENTEMAILID = dr.GetString("CCLIENTEMAILID"),
                CCLIENTMOBILENO = dr.GetString("CCLIENTMOBILENO"),
                CCLIENTSMS = dr.GetString("CCLIENTSMS"),
                CCLIENTAUTHFLAG = dr.GetString("CCLIENTAUTHFLAG"),
                CCLIENTPANFLAG = dr.GetString("CCLIENTPANFLAG"),
                CCLIENTNONOMINATIONFLAG = dr.GetString("CCLIENTNONOMINATIONFLAG"),
                CCLIENTCOMMODITYFLAG = dr.GetString("CCLIENTCOMMODITYFLAG"),
                CCLIENTCLOSUREREASON = dr.GetString("CCLIENTCLOSUREREASON"),
                CSECONDHOLDERNAME = dr.GetString("CSECONDHOLDERNAME"),
                CSECONDHOLDERFATHERHUSBANDNAME = dr.GetString("CSECONDHOLDERFATHERHUSBANDNAME"),
                CTHIRDHOLDERNAME = dr.GetString("CTHIRDHOLDERNAME"),
                CTHIRDHOLDERFATHERHUSBANDNAME = dr.GetString("CTHIRDHOLDERFATHERHUSBANDNAME"),
                CSECONDHOLDERPAN = dr.GetString("CSECONDHOLDERPAN"),
                CTHIRDHOLDERPAN = dr.GetString("CTHIRDHOLDERPAN"),
                CSECONDHOLDEREMAILID = dr.GetString("CSECONDHOLDEREMAILID"),
                CSECONDHOLDERMOBILENO = dr.GetString("CSECONDHOLDERMOBILENO"),
                CSECONDHOLDERSMS = dr.GetString("CSECONDHOLDERSMS"),
                CSECONDHOLDERAUTHFLAG = dr.GetString("CSECONDHOLDERAUTHFLAG"),
                CTHIRDHOLDEREMAILID = dr.GetString("CTHIRDHOLDEREMAILID"),
                CTHIRDHOLDERMOBILENO = dr.GetString("CTHIRDHOLDERMOBILENO"),
                CTHIRDHOLDERSMS = dr.GetString("CTHIRDHOLDERSMS"),
                CTHIRDHOLDERAUTHFLAG = dr.GetString("CTHIRDHOLDERAUTHFLAG"),
                CTHIRDHOLDERPANFLAG = dt.Columns.Contains("CTHIRDHOLDERPANFLAG") ? dr.GetString("CTHIRDHOLDERPANFLAG") : string.Empty,

                CBANKACCOUNTNO = dr.GetString("CBANKACCOUNTNO"),
                CBANKACCOUNTTYPE = dr.GetInt32("CBANKACCOUNTTYPE"),
                CBANKACCOUNTTYPENEW = dr.GetString("CBANKACCOUNTTYPE"),
                CBANKNAME = dr.GetString("CBANKNAME"),
                CIFSC = dr.GetString("CIFSC"),
                CRBIREFNO = dr.GetString("CRBIREFNO"),
                CRBIAPPDATE = dr.GetString("CRBIAPPDATE"),
                CSEBIREGNO = dr.GetString("CSEBIREGNO"),
                CTAXDEDCSTATUS = dr.GetString("CTAXDEDCSTATUS"),
                CMICRCODE = dr.GetString("CMICRCODE"),
                CBANKADDRESS1 = dr.GetString("CBANKADDRESS1"),
                CBANKADDRESS2 = dr.GetString("CBANKADDRESS2"),
                CBANKADDRESS3 = dr.GetString("CBANKADDRESS3"),
                CBANKADDRESS4 = dr.GetString("CBANKADDRESS4"),
                CBANKPINCODE = dr.GetString("CBANKPINCODE"),

                CNOMINEEGUARDIANINDICATOR = dr.GetString("CNOMINEEGUARDIANINDICATOR"),
                CNOMINEEGUARDIANNAME = dr.GetString("CNOMINEEGUARDIANNAME"),
                CMINORNOMINEEINDICATOR = dr.GetString("CMINORNOMINEEINDICATOR"),
                CMINORNOMINEEGUARDIANNAME = dr.GetString("CMINORNOMINEEGUARDIANNAME"),
                CMINORNOMINEEDOB = dr.GetString("CMINORNOMINEEDOB"),
                CNOMINEEADDRESS1 = dr.GetString("CNOMINEEADDRESS1"),
                CNOMINEEADDRESS2 = dr.GetString("CNOMINEEADDRESS2"),
                CNOMINEEADDRESS3 = dr.GetString("CNOMINEEADDRESS3"),
                CNOMINEEADDRESS4 = dr.GetString("CNOMINEEADDRESS4"),
                CNOMINEEPINCODE = dr.GetString("CNOMINEEPINCODE"),
                CMINORNOMINEEGUARDIANADD1 = dr.GetString("CMINORNOMINEEGUARDIANADD1"),
                CMINORNOMINEEGUARDIANADD2 = dr.GetString("CMINORNOMINEEGUARDIANADD2"),
                CMINORNOMINEEGUARDIANADD3 = dr.GetString("CMINORNOMINEEGUARDIANADD3"),
                CMINORNOMINEEGUARDIANADD4 = dr.GetString("CMINORNOMINEEGUARDIANADD4"),
                CMINORNOMINEEGUARDIANPINCODE = dr.GetString("CMINORNOMINEEGUARDIANPINCODE"),
                CBRCODE = dr.GetString("BRCODE"),
                CREFERENCENO = dr.GetString("CREFERENCENO"),
                COPERATOR = dr.GetString("CMAKER"),
                ClientAltEmailID = dr.GetString("CALTERNATEEMAILID"),
                //Account Type Addition 21-2-2013
                CRGESS = dr.GetString("CRGESS"),
                CBSDA = dr.GetString("CBSDAFLAG"),
                CESTATEMENT = dr.GetString("CESTATEMENT"),
                CRECEIVEANNUALREPORTS = dr.GetString("CRECEIVEANNUALREPORTS"),
                CEMAILIDFAMILYFLAG = dr.GetString("CEMAILIDFAMILYFLAG"),
                CMOBILENUMBERFAMILYFLAG = dr.GetString("CMOBILENUMBERFAMILYFLAG"),
                CPROOFOFADDRESSSUBMITTED = dr.GetString("CPROOFOFADDRESSSUBMITTED"),
                CPOSITIVECONFIRMATION = dr.GetString("CPOSITIVECONFIRMATION"),
                CSARAL = dr.GetString("CSARAL"),
                CSHRECEIVEANNUALREPORTS = dr.GetString("CSHRECEIVEANNUALREPORTS"),
                DSHDOB = dr.GetNullableDateTime("DSHDOB"),
                CSHEMAILIDFAMILYFLAG = dr.GetString("CSHEMAILIDFAMILYFLAG"),
                CSHMOBILENUMBERFAMILYFLAG = dr.GetString("CSHMOBILENUMBERFAMILYFLAG"),
                CTHRECEIVEANNUALREPORTS = dr.GetString("CTHRECEIVEANNUALREPORTS"),
                DTHDOB = dr.GetNullableDateTime("DTHDOB"),
                CTHEMAILIDFAMILYFLAG = dr.GetString("CTHEMAILIDFAMILYFLAG"),
                CTHMOBILENUMBERFAMILYFLAG = dr.GetString("CTHMOBILENUMBERFAMILYFLAG"),
                Clientclose = dr.GetString("CCLIENTCLOSUREREASON"),
                CLMODIFICATIONCLOSUREREASON = dr.GetString("CCLMODIFICATIONCLOSUREREASON"),
                CCUSTODIAL = dr.GetString("CCUSTODIALFLAG"),
                //---------New Fields Added------
                CSHALTEMAILID = dr.GetString("C2NDALTEMAILID"),
                CTHALTEMAILID = dr.GetString("C3RDALTEMAILID"),
                CSHNOMINEENAME = dr.GetString("C2NDNOMINEENAME"),
                CSHGUARDIANNAME = dr.GetString("C2NDMINORNOMINEEGUARDIANNAME"),
                CSHNOMINEEMINOR = dr.GetString("C2NDMINORNOMINEEGUARDIANNAME"),
                CTHNOMINEENAME = dr.GetString("C3RDNOMINEENAME"),
                CTHGUARDIANNAME = dr.GetString("C3RDMINORNOMINEEGUARDIANNAME"),
                CTHNOMINEEMINOR = dr.GetString("C3RDMINORNOMINEEGUARDIANNAME"),
                DSNOMINEEMINORDOB = dr.GetNullableDateTime("DDOB2NDMINORNOMINEE"),
                DTNOMINEEMINORDOB = dr.GetNullableDateTime("DDOB3RDMINORNOMINEE"),
                CSHAREEQUALITY = dr.GetString("NFLAGFORSHAREPERCENTAGE") == "Y" ? "1" : dr.GetString("NFLAGFORSHAREPERCENTAGE") == "N" ? "0" : dr.GetString("NFLAGFORSHAREPERCENTAGE"),
                ISSHSAMEASFIRSTNOMINEE = dr.GetString("N2NDNOMINEEGUARDIANSAME1ST"),
                ISTHSAMEASFIRSTNOMINEE = dr.GetString("N3RDNOMINEEGUARDIANSAME1ST"),
                NNOMINEESHARE = dr.GetNullableInt32("C1STNOMINEESHAREPERCENTAGE"),
                NSNOMINEESHARE = dr.GetNullableInt32("C2NDNOMINEESHAREPERCENTAGE"),
                NTNOMINEESHARE = dr.GetNullableInt32("C3RDNOMINEESHAREPERCENTAGE"),
                CNAADHAARCARD = dr.GetString("C1STNOMINEEAADHAARID"),
                CFHNITPANNUMBER = dr.GetString("C1STNOMINEEPAN"),
                CSHNAADHAARCARD = dr.GetString("C2NDNOMINEEAADHAARID"),
                CSHNITPANNUMBER = dr.GetString("C2NDNOMINEEPAN"),
                CTHNAADHAARCARD = dr.GetString("C3RDNOMINEEAADHAARID"),
                CTHNITPANNUMBER = dr.GetString("C3RDNOMINEEPAN"),
                CSHNOMINEEADDRESS1 = dr.GetString("C2NDNOMINEEADDRESS1"),
                CSHNOMINEEADDRESS2 = dr.GetString("C2NDNOMINEEADDRESS2"),
                CSHNOMINEEADDRESS3 = dr.GetString("C2NDNOMINEEADDRESS3"),
                CSHNOMINEEADDRESS4 = dr.GetString("C2NDNOMINEEADDRESS4"),
                CSHNOMINEEPINCODE = dr.GetString("C2NDNOMINEEPINCODE"),
                CTHNOMINEEADDRESS1 = dr.GetString("C3RDNOMINEEADDRESS1"),
                CTHNOMINEEADDRESS2 = dr.GetString("C3RDNOMINEEADDRESS2"),
                CTHNOMINEEADDRESS3 = dr.GetString("C3RDNOMINEEADDRESS3"),
                CTHNOMINEEADDRESS4 = dr.GetString("C3RDNOMINEEADDRESS4"),
                CTHNOMINEEPINCODE = dr.GetString("C3RDNOMINEEPINCODE"),
                CFHNMOBILENO = dr.GetNullableInt64("N1STNOMINEENMOBILENO"),
                CFHNTELEPHONENO = dr.GetString("C1STNOMINEENTELNO"),
                CFHNEMAIL = dr.GetString("C1STNOMINEENEMAILID"),
                CSHNMOBILENO = dr.GetNullableInt64("N2NDNOMINEENMOBILENO"),
                CSHNTELEPHONENO = dr.GetString("C2NDNOMINEENTELNO"),
                CSHNEMAIL = dr.GetString("C2NDNOMINEENEMAILID"),
                CTHNMOBILENO = dr.GetNullableInt64("N3RDNOMINEENMOBILENO"),
                CTHNTELEPHONENO = dr.GetString("C3RDNOMINEENTELNO"),
                CTHNEMAIL = dr.GetString("C3RDNOMINEENEMAILID"),
                CSHGUARDIANADDRESS1 = dr.GetString("C2NDGUARDIANADDRESS1"),
                CSHGUARDIANADDRESS2 = dr.GetString("C2NDGUARDIANADDRESS2"),
                CSHGUARDIANADDRESS3 = dr.GetString("C2NDGUARDIANADDRESS3"),
                CSHGUARDIANADDRESS4 = dr.GetString("C2NDGUARDIANADDRESS4"),
                CSHGUARDIANPINCODE = dr.GetString("C2NDGUARDIANPINCODE"),
                CTHGUARDIANADDRESS1 = dr.GetString("C3RDGUARDIANADDRESS1"),
                CTHGUARDIANADDRESS2 = dr.GetString("C3RDGUARDIANADDRESS2"),
                CTHGUARDIANADDRESS3 = dr.GetString("C3RDGUARDIANADDRESS3"),
                CTHGUARDIANADDRESS4 = dr.GetString("C3RDGUARDIANADDRESS4"),
                CTHGUARDIANPINCODE = dr.GetString("C3RDGUARDIANPINCODE"),
                CGUARDIANMOBNO = dr.GetNullableInt64("N1STGUARDIANMOBILENO"),
                CGUARDIANTELNO = dr.GetString("C1STGUARDIANTELNO"),
                CGUARDIANEMAIL = dr.GetString("C1STGUARDIANEMAILID"),
                CSHGUARDIANMOBNO = dr.GetNullableInt64("N2NDGUARDIANMOBILENO"),
                CSHGUARDIANTELNO = dr.GetString("C2NDGUARDIANTELNO"),
                CSHGUARDIANEMAIL = dr.GetString("C2NDGUARDIANEMAILID"),
                CTHGUARDIANMOBNO = dr.GetNullableInt64("N3RDGUARDIANMOBILENO"),
                CTHGUARDIANTELNO = dr.GetString("C3RDGUARDIANTELNO"),
                CTHGUARDIANEMAIL = dr.GetString("C3RDGUARDIANEMAILID"),
                //------------Aadhaar card details---------
                CAADHAARCARD = dr.GetString("CFIRSTHOLDERAADHAAR"),
                CSHAADHAARCARD = dr.GetString("CSECONDHOLDERAADHAAR"),
                CTHAADHAARCARD = dr.GetString("CTHIRDHOLDERAADHAAR"),
                DENTRYDATE = dr.GetDateTime("DENTRYDATE"),
                CENTRYTIME = dr.GetString("CENTRYTIME"),

                //^^^^^New Change NSE&CDSL Commodity^^^^^^^^^^
                CNAMECHANGERREASONFIRSTHOLDER = dr.GetNullableInt32("CNAMECHANGEREASONFIRSTHOLDER"),
                CNAMECHANGERREASONSECONDHOLDER = dr.GetNullableInt32("CNAMECHANGEREASONSECONDHOLDER"),
                CNAMECHANGERREASONTHIRDHOLDER = dr.GetNullableInt32("CNAMECHANGEREASONTHIRDHOLDER"),

                //^^^ BSE REF^^^^^^^^^
                NNUMBEROFCOPARCENERSORMEMBERS = dr.GetNullableInt64("NNUMBEROFCOPARCENERSORMEMBERS"),
                NGENDEROFKARTA = dr.GetNullableInt32("NGENDEROFKARTA"),
                NAADHAAROFKARTA = dr.GetNullableInt64("NAADHAAROFKARTA"),
                NANCESTRALFLAG = dr.GetNullableInt32("NANCESTRALFLAG"),
                DDATEOFFORMATION = dr.GetNullableDateTime("DDATEOFFORMATION"),
                DDOBOFKARTA = dr.GetNullableDateTime("DDOBOFKARTA"),
                CNAMEOFKARTA = dr.GetString("CNAMEOFKARTA"),
                CFATHERSNAMEOFKARTA = dr.GetString("CFATHERSNAMEOFKARTA"),
                CPANOFKARTA = dr.GetString("CPANOFKARTA"),
                //^^^AADHAAR REF UIDAI^^^
                CAADHAARAUTHENTICATEDWITHUIDAI = dr.GetString("CAADHAARAUTHENTICATEDWITHUIDAI"),
                CREASONFORNONUPDATIONOFAADHAAR = dr.GetString("CREASONFORNONUPDATIONOFAADHAAR"),
                CSHAADHAARAUTHWITHUIDAI = dr.GetString("CSHAADHAARAUTHWITHUIDAI"),
                CSHREASONFORNONUPOFAADHAAR = dr.GetString("CSHREASONFORNONUPOFAADHAAR"),
                CTHAADHAARAUTHWITHUIDAI = dr.GetString("CTHAADHAARAUTHWITHUIDAI"),
                CTHREASONFORNONUPOFAADHAAR = dr.GetString("CTHREASONFORNONUPOFAADHAAR"),
                CUPIID = dr.GetString("CUPIID")

            }).ToList();
            // Runs after the whole table is mapped, so the logged count equals the number of rows.
            // The log is written even when the list is empty.
            if (_CurrentUser.IsBranchLogin)
            {
                string Source = string.Concat(MethodBase.GetCurrentMethod().Name, Environment.NewLine, _List.GetType().FullName, Environment.NewLine, _List.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, Source);
            }
            return _List;
        }

        /// <summary>
        /// Builds the labeled view of one record. It takes the public properties of
        /// modClientModofication that carry a DisplayAttribute declared directly on them, and pairs
        /// each attribute's Name with the property's current value from the record. Properties
        /// without the attribute never appear, so adding a field to this screen means giving it a
        /// DisplayAttribute on the model. The order of pairs follows what GetProperties returns;
        /// this method does not sort them.
        /// </summary>
        public List<modBOModifyVerifyRejectDetails> FillOtherDetails(modClientModofication dr,string _BOID,long NTRANSACTIONNO)
        {
            List<modBOModifyVerifyRejectDetails> _List = new List<modBOModifyVerifyRejectDetails>();
            // The query is deferred and runs only when the foreach below enumerates it, reading
            // values from the record at that moment.
            var props = from p in typeof(modClientModofication).GetProperties()
                        where p.IsDefined(typeof(DisplayAttribute), false)
                        select new
                        {
                            // Single is safe against duplicates here only because DisplayAttribute
                            // cannot be applied twice to one property; the IsDefined filter
                            // guarantees exactly one.
                            Name = ((DisplayAttribute)p.GetCustomAttributes(typeof(DisplayAttribute), false).Cast<DisplayAttribute>().Single()).Name,
                            Value = p.GetValue(dr, null)
                        };

            foreach (var item in props)
            {
                // A pair is dropped when the display name is null, the value is null, or the
                // value's text is empty or whitespace. An unset nullable date is skipped, but an
                // integer 0 prints as "0" and is kept. Value keeps the property's own boxed type
                // rather than a string.
                if(item.Name != null && item.Value != null && !string.IsNullOrWhiteSpace(item.Value.ToString()))
                _List.Add(new modBOModifyVerifyRejectDetails
                {
                    Description = item.Name,
                    Value = item.Value,
                    CCLIENTBOID = _BOID,
                    NtransactionNo = NTRANSACTIONNO
                });
            }
            // The count logged is the number of pairs kept after filtering, not the number of
            // attributed properties.
            if (_CurrentUser.IsBranchLogin)
            {
                string Source = string.Concat(MethodBase.GetCurrentMethod().Name, Environment.NewLine, _List.GetType().FullName, Environment.NewLine, _List.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, Source);
            }
            return _List;
        }
        /// <summary>
        /// Produces one pair for every column of the row's table, with no filtering, so empty
        /// values are included. Each value is converted to text, and DBNull becomes an empty
        /// string. The transaction number is left at its default because only the BOID is passed
        /// in.
        /// </summary>
        private List<modBOModifyVerifyRejectDetails> FillOtherDetails(DataRow dr,string _BOID)
        {
            List<modBOModifyVerifyRejectDetails> _List = null;
            _List = dr.Table.Columns.Cast<DataColumn>().Select(dc => new modBOModifyVerifyRejectDetails
            {
                Description = dc.ColumnName,
                Value = Convert.ToString(dr[dc.ColumnName]),
                CCLIENTBOID = _BOID
            }).ToList();
            return _List;
        }

        /// <summary>
        /// Passes the file name straight to the data layer and returns its reply with the first two
        /// characters removed. For example, a reply "XYabc" returns "abc". A reply shorter than two
        /// characters makes Substring throw ArgumentOutOfRangeException, and a null reply throws
        /// NullReferenceException.
        /// </summary>
        public string SaveBoModifyVerifyReject(string _FileName)
        {
            dalClientModifyVerifyReject DAL = new dalClientModifyVerifyReject(_CurrentUser);
            string Argument = DAL.SaveBoModifyVerifyReject(_FileName);
            return Argument.Substring(2);
        }

    }
}
