/*
 * Loads and saves client modification data for back-office accounts. Each public method builds a
 * fresh dalClientModification for the current user, reads one or more DataTables, maps the rows
 * into model objects through BLLExtension readers, and passes the result to
 * Serialization.Server.Serialize to produce the modZipClass it returns. The only shared state is
 * the user given to the constructor, which both the data-layer calls and the branch hit log depend
 * on; every branch login leaves a log line per call. Full client records come from two private
 * mappers, one for existing modification requests and one for the add path, and each record picks
 * up its power-of-attorney and coparcener rows from side tables loaded alongside the main one.
 * Saving runs the other way: ConfigClientModification hands a model to the data layer and turns
 * the reply into either an error report or a trimmed message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data;
using DataAccessLayer.Masters.SetupAcccounts.BoAccounts;
using Model;
using Model.Masters.SetupAccounts.BoAccounts;
using Model.Settings;
using Model.Masters;
using System.ServiceModel;

namespace BusinessLogicLayer.Masters.SetupAccounts.BoAccounts
{
    /// <summary>
    /// Holds no state beyond the user it was built with, so one instance can serve any number of
    /// calls; each method creates its own data-layer object rather than keeping one in a field.
    /// </summary>
    public class bllClientModification
    {
        /// <summary>
        /// Backing field for _CurrentUser. Every public method reads IsBranchLogin or LoginName
        /// from it, and every data-layer object is built from it, so it must be set before any
        /// method runs.
        /// </summary>
        private Model.User.modUsers _currentUser;
        /// <summary>
        /// Public get and set, so the user can be replaced after construction; calls made
        /// afterwards use the new user for both the data-layer objects and the branch hit log.
        /// </summary>
        public Model.User.modUsers _CurrentUser
        {
            get { return _currentUser; }
            set { _currentUser = value; }
        }

        /// <summary>
        /// Stores the user through the property; no null check is made here, and the methods read
        /// members of the user when they run.
        /// </summary>
        public bllClientModification(Model.User.modUsers CurrentUser)
        {
            this._CurrentUser = CurrentUser;
        }

        /// <summary>
        /// Returns every client BO ID with its reference number from the modify list, dropping
        /// entries whose BO ID is null or empty. For example, three rows whose BO IDs are 'A1', ''
        /// and 'B2' give a list of two entries. If rows exist but all are dropped, an empty list is
        /// serialized rather than null.
        /// </summary>
        public modZipClass GetClientModify()
        {
            List<modCustomerBOID> _modCustomerBOID = null;

            DataTable _dtCustomerBOID = null;

            // Each call gets its own data-layer object, built with the current user.
            dalClientModification _dalClientModification = new dalClientModification(_CurrentUser);

            // GetClientModifyList takes no arguments, so this method returns whatever list the
            // data layer builds; GetExistRequestNo reads the same list.
            _dtCustomerBOID = _dalClientModification.GetClientModifyList();
            // A null or empty table is reported as 'Records not found.' through
            // ExceptionFormating.SendMessage before the mapping below reads the table's rows.
            if (_dtCustomerBOID == null || _dtCustomerBOID.Rows.Count == 0)
                ExceptionFormating.SendMessage("Records not found.");

            // Each row becomes a modCustomerBOID holding only the BO ID and the reference number;
            // every other column in the table is ignored.
            _modCustomerBOID = (from DataRow dr in _dtCustomerBOID.Rows
                                select new modCustomerBOID
                                {
                                    // BLLExtension.GetString does the column read, so any
                                    // conversion of database nulls to strings happens there.
                                    CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),
                                    CREFERENCENO = BLLExtension.GetString(dr, "CREFERENCENO"),
                                }).ToList();

            // The filter runs after mapping and before logging, so the count written to the branch
            // hit log equals the number of entries actually returned.
            _modCustomerBOID = (from modCustomerBOID p in _modCustomerBOID where !String.IsNullOrEmpty(p.CCLIENTBOID) select p).ToList();
            // Branch logins leave a trace of the call; other logins skip logging entirely and go
            // straight to serialization.
            if (_CurrentUser.IsBranchLogin)
            {
                // With {0} as Environment.NewLine the text has three lines: the method name, the
                // list's full type name and its element count. For five returned entries it reads
                // 'GetClientModify', a newline, the generic List type name for modCustomerBOID, a
                // newline, and '5'.
                string CntDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _modCustomerBOID.GetType().FullName, _modCustomerBOID.Count);

                // Logged against the user's LoginName.
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, CntDetails);
            }

            // Serialization.Server.Serialize packs the list into the modZipClass returned; every
            // method here that returns modZipClass ends with this same call.
            return Serialization.Server.Serialize(_modCustomerBOID);


        }

        /// <summary>
        /// Returns the closure reasons for the given reason type as type, code and description
        /// triples. When the table has no rows the list stays null, the log is skipped and null
        /// itself is serialized, so a caller receives a null payload rather than an empty list for
        /// this method.
        /// </summary>
        public modZipClass GetClosureReasonType(string vReasonType)
        {
            List<modClosureReasonType> _modClosureReasonType = null;

            DataTable _dtClosureReasonType = null;

            dalClientModification _dalClientModification = new dalClientModification(_CurrentUser);

            // vReasonType is passed straight through without checks; any selection by type happens
            // in the data layer.
            _dtClosureReasonType = _dalClientModification.GetClosureReasonType(vReasonType);

            // Rows.Count is read without a null test, so this method expects the data layer to
            // return a table object, even an empty one.
            if (_dtClosureReasonType.Rows.Count > 0)
                _modClosureReasonType = (from DataRow dr in _dtClosureReasonType.Rows
                                         select new modClosureReasonType
                                         {
                                             // CREASONCODE is filled from the NREASONCODE column
                                             // read as a string, so the numeric code reaches this
                                             // model as text, while GetNameChangeReasonCode reads
                                             // a column of the same name with GetInt32.
                                             CREASONTYPE = BLLExtension.GetString(dr, "CREASONTYPE"),
                                             CREASONCODE = BLLExtension.GetString(dr, "NREASONCODE"),
                                             CREASONDESCRIPTION = BLLExtension.GetString(dr, "CREASONDESCRIPTION"),
                                         }).ToList();

            // The null test covers the no-rows case above; without it, reading Count on the null
            // list would throw NullReferenceException.
            if (_CurrentUser.IsBranchLogin && _modClosureReasonType != null)
            {
                string CntDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _modClosureReasonType.GetType().FullName, _modClosureReasonType.Count);

                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, CntDetails);
            }

            // Serializes either the mapped list or null when the table had no rows.
            return Serialization.Server.Serialize(_modClosureReasonType);

        }

        /// <summary>
        /// Returns the name-change reason codes with one blank entry appended at the end. Example:
        /// rows with codes 1 and 2 give three entries, the last having code 0 and an empty
        /// description; an empty table gives a list holding only that blank entry.
        /// </summary>
        public modZipClass GetNameChangeReasonCode()
        {
            // Starts as an empty list, not null, so the Add below always has a target even when
            // the table has no rows.
            List<modNameChangeReasonCode> _modNameChangeReasonCode = new List<modNameChangeReasonCode>();

            DataTable _dtClosureReasonType = null;

            dalClientModification _dalClientModification = new dalClientModification(_CurrentUser);

            _dtClosureReasonType = _dalClientModification.GetNameChangeReasonCode();

            // When rows exist the empty starting list is replaced by the mapped list; otherwise
            // the empty list is kept.
            if (_dtClosureReasonType.Rows.Count > 0)
                _modNameChangeReasonCode = (from DataRow dr in _dtClosureReasonType.Rows
                                            select new modNameChangeReasonCode
                                            {
                                                // Codes are read as Int32 here, the same type as the
                                                // 0 given to the appended entry.
                                                NREASONCODE = BLLExtension.GetInt32(dr, "NREASONCODE"),
                                                CREASONDESCRIPTION = BLLExtension.GetString(dr, "CREASONDESCRIPTION"),
                                            }).ToList();
            // The blank entry is added after mapping, so it is always the last element and is
            // included in both the logged and the returned counts.
            _modNameChangeReasonCode.Add(new modNameChangeReasonCode
            {
                NREASONCODE = 0,
                CREASONDESCRIPTION = "",
            });

            // No null test is needed here, unlike GetClosureReasonType, because the list is never
            // null at this point.
            if (_CurrentUser.IsBranchLogin)
            {
                // The count includes the appended blank entry, so a table of four rows logs 5.
                string CntDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _modNameChangeReasonCode.GetType().FullName, _modNameChangeReasonCode.Count);

                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, CntDetails);
            }

            return Serialization.Server.Serialize(_modNameChangeReasonCode);

        }

        /// <summary>
        /// Returns the change-of-karta reasons as code and description pairs. The list starts empty
        /// and is replaced only when rows exist, so an empty table yields an empty list, never
        /// null, and unlike GetNameChangeReasonCode no blank entry is appended.
        /// </summary>
        public modZipClass GetChangeOfKartaReason()
        {
            List<modChangeOfKartaReason> _modChangeOfKartaReason = new List<modChangeOfKartaReason>();

            // Holds the table returned by GetChangeOfKartaReason.
            DataTable _dtClosureReasonType = null;

            dalClientModification _dalClientModification = new dalClientModification(_CurrentUser);

            _dtClosureReasonType = _dalClientModification.GetChangeOfKartaReason();

            // As elsewhere, Rows.Count is read directly, so the data layer must return a table
            // object.
            if (_dtClosureReasonType.Rows.Count > 0)
                _modChangeOfKartaReason = (from DataRow dr in _dtClosureReasonType.Rows
                                           select new modChangeOfKartaReason
                                           {
                                               // Codes are read as Int32, matching the
                                               // CCHANGEOFKARTAREASON value that
                                               // FillClientCoprcenerList reads for each coparcener.
                                               NREASONCODE = BLLExtension.GetInt32(dr, "NREASONCODE"),
                                               CREASONDESCRIPTION = BLLExtension.GetString(dr, "CREASONDESCRIPTION"),
                                           }).ToList();

            // Runs for branch logins even when the list is empty, in which case the logged count
            // is 0.
            if (_CurrentUser.IsBranchLogin)
            {
                string CntDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _modChangeOfKartaReason.GetType().FullName, _modChangeOfKartaReason.Count);

                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, CntDetails);
            }

            return Serialization.Server.Serialize(_modChangeOfKartaReason);

        }

        /// <summary>
        /// Looks up the entry for one BO ID and request number and returns a single modCustomerBOID
        /// serialized on its own, not a list. Entries with an empty BO ID are dropped first; if
        /// every entry is dropped, FirstOrDefault yields null and null is serialized. When the
        /// table has no rows at all, the failure is reported through SendException instead.
        /// </summary>
        public modZipClass GetClientModifyAccID(string _BOID, int _RequestNo)
        {
            List<modCustomerBOID> _modBrokerSearch = null;

            DataTable _dtBrokerSearch = null;

            dalClientModification _dalClientModification = new dalClientModification(_CurrentUser);

            // The third argument is always "A" from this method; GetClientModification passes the
            // same value to its own data-layer call.
            _dtBrokerSearch = _dalClientModification.GetClientModifyAccID(_BOID, _RequestNo, "A");


            // With no rows the list stays null and the else branch below runs.
            if (_dtBrokerSearch.Rows.Count > 0)
                _modBrokerSearch = (from DataRow dr in _dtBrokerSearch.Rows
                                    select new modCustomerBOID
                                    {
                                        // Only the BO ID and reference number are taken from each
                                        // row, as in GetClientModify.
                                        CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),
                                        CREFERENCENO = BLLExtension.GetString(dr, "CREFERENCENO"),
                                    }).ToList();


            // A non-null list here came from at least one row, though the filter below may still
            // empty it.
            if (_modBrokerSearch != null)
            {
                // Same empty-BO-ID filter as GetClientModify.
                _modBrokerSearch = (from modCustomerBOID p in _modBrokerSearch where !String.IsNullOrEmpty(p.CCLIENTBOID) select p).ToList();
                if (_CurrentUser.IsBranchLogin)
                {
                    // The logged count is the number of entries left after filtering, which can
                    // exceed the single entry returned; two matching rows log 2 but return one.
                    string CntDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _modBrokerSearch.GetType().FullName, _modBrokerSearch.Count);

                    bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, CntDetails);
                }
                // Only the first remaining entry is returned, in the order the data layer produced
                // the rows; any later matches are discarded.
                return Serialization.Server.Serialize(_modBrokerSearch.FirstOrDefault());

            }
            else
            {
                // No rows: 'No data Found' is reported through ExceptionFormating.SendException.
                ExceptionFormating.SendException("No data Found");
                // If SendException returns, the caller receives a serialized null.
                return Serialization.Server.Serialize(_modBrokerSearch);
            }

        }

        /// <summary>
        /// Saves a modification request. The model goes to the data layer unchanged and the reply
        /// string carries both status and text: when ExceptionFormating.HasError judges it an error
        /// it is passed to SendException, and otherwise its first two characters are removed and
        /// the rest is returned to the caller.
        /// </summary>
        public String ConfigClientModification(modClientModofication _modClientModofication)
        {

            dalClientModification _dalClientModification = new dalClientModification(_CurrentUser);
            // The same string is used both for the error test and for the text returned.
            String ErrMsg = _dalClientModification.ConfigClientModification(_modClientModofication);
            // Whether the reply counts as an error is decided entirely inside
            // ExceptionFormating.HasError.
            if (ExceptionFormating.HasError(ErrMsg))
                ExceptionFormating.SendException(ErrMsg);

            // Substring(2) drops the first two characters, so a seven-character reply returns its
            // last five; a reply shorter than two characters makes Substring throw
            // ArgumentOutOfRangeException.
            return ErrMsg.Substring(2);
        }

        /// <summary>
        /// Loads the full record of an existing modification request, with its power-of-attorney
        /// and coparcener rows, and returns the mapped list serialized. Both side tables are
        /// fetched before the main table's row count is checked, so they are read even when the
        /// request has no rows; in that case null is serialized.
        /// </summary>
        public modZipClass GetClientModification(int _RequestNo, String _ClientBOID)
        {
            List<modClientModofication> _ClientModifyList = null;

            // The new DataTable is replaced by the data-layer result on the next statement; the
            // same holds for the two side tables below.
            DataTable _dtClientModify = new DataTable();

            dalClientModification _dalClientModification = new dalClientModification(_CurrentUser);

            // Both the request number and the BO ID are passed, with the flag "A" also used by
            // GetClientModifyAccID.
            _dtClientModify = _dalClientModification.GetClientModification(_RequestNo, _ClientBOID, "A");

            DataTable _dtClientModificationPOA = new DataTable();

            // Power-of-attorney rows are fetched for the BO ID in "Edit" mode with 0 as the last
            // argument, not for the request number; FillClientModify later picks out each record's
            // rows by NTRANSACTIONNO.
            _dtClientModificationPOA = _dalClientModification.GetClientModificationPOA(_ClientBOID, "Edit", 0);

            DataTable _dtClientModificationCoparcener = new DataTable();

            // Coparcener rows are fetched the same way, with "Edit" and 0, and are matched per
            // record by NTRANSACTIONNO in the mapper.
            _dtClientModificationCoparcener = _dalClientModification.getCoparcenerData(_ClientBOID, "Edit", 0);

            // The main table alone decides whether any record is built; side rows without main
            // rows produce nothing.
            if (_dtClientModify.Rows.Count > 0)
                _ClientModifyList = FillClientModify(_dtClientModify, _dtClientModificationPOA, _dtClientModificationCoparcener);

            // Serialize receives null when the main table was empty.
            return Serialization.Server.Serialize(_ClientModifyList);
        }

        /// <summary>
        /// Turns the power-of-attorney rows matched to one client record into display-ready
        /// modPOADetails entries. Coded flags become labels and optional columns fall back to empty
        /// strings, so the one mapper serves both the Edit and the Add side tables. A null or empty
        /// array yields an empty list, never null.
        /// </summary>
        private List<Model.Masters.modPOADetails> FillClientPOA(DataRow[] datarows)
        {
            List<Model.Masters.modPOADetails> _modPOADetails = new List<modPOADetails>();
            // CopyToDataTable throws InvalidOperationException on an empty sequence, so this count
            // test must stay in front of it.
            if (datarows != null && datarows.Count() > 0)
            {
                // Copying the selected rows into a new table gives a DataTable whose Columns can
                // be tested below; the rows come from one Select on one table, so they share its
                // schema.
                DataTable dt = datarows.CopyToDataTable<DataRow>();

                // Each copied row becomes one modPOADetails entry, in the order Select returned
                // them.
                _modPOADetails = (from DataRow dr in dt.Rows
                                  select new Model.Masters.modPOADetails
                                  {

                                      // Holder flag F, S or T becomes '01-First Holder',
                                      // '02-Second Holder' or '03-Third Holder'; any other value,
                                      // empty included, becomes an empty string. CADDDELFLAG 'A'
                                      // gives 'Addition' and every other value 'Deletion', and
                                      // CPOATYPE 'C' gives 'Corporate' and anything else
                                      // 'Individual', so a blank flag lands on the second label.
                                      // CPOAID, CPOANAME and cpoastatus are read only when the
                                      // column exists; both dates come through
                                      // GetNullableDateTime.
                                      CHOLDERFLAG = BLLExtension.GetString(dr, "CHOLDERFLAG") == "F" ? "01-First Holder" :
                                      BLLExtension.GetString(dr, "CHOLDERFLAG") == "S" ? "02-Second Holder" :
                                      BLLExtension.GetString(dr, "CHOLDERFLAG") == "T" ? "03-Third Holder" : string.Empty,
                                      CADDDELFLAG = BLLExtension.GetString(dr, "CADDDELFLAG") == "A" ? "Addition" : "Deletion",
                                      CPOATYPE = BLLExtension.GetString(dr, "CPOATYPE") == "C" ? "Corporate" : "Individual",
                                      CPOAID = dt.Columns.Contains("CPOAID") ? BLLExtension.GetString(dr, "CPOAID") : string.Empty,
                                      CPOANAME = dt.Columns.Contains("CPOANAME") ? BLLExtension.GetString(dr, "CPOANAME") : string.Empty,
                                      CPOASTATUS = dt.Columns.Contains("cpoastatus") ? BLLExtension.GetString(dr, "cpoastatus") : string.Empty,

                                      DCREATIONDATE = BLLExtension.GetNullableDateTime(dr, "DCREATIONDATE"),

                                      DDEACTIVATIONDATE = BLLExtension.GetNullableDateTime(dr, "DDEACTIVATIONDATE")


                                  }).ToList();


            }
            // The empty starting list is returned when no rows matched.
            return _modPOADetails;
        }

        /// <summary>
        /// Same shape as GetClientModification but for the add path: only the BO ID is given, both
        /// side tables are fetched in "Add" mode, and the rows go through FillClientModifyOnAdd,
        /// which reads a different set of column names and links side rows by CCLIENTBOID. An empty
        /// main table gives a serialized null.
        /// </summary>
        public modZipClass GetClientModificationOnAdd(String _ClientBOID)
        {
            List<modClientModofication> _modClientModofication = null;

            DataTable _dtClientModify = new DataTable();

            dalClientModification _dalClientModification = new dalClientModification(_CurrentUser);

            // Only the BO ID is passed here; no request number is involved on the add path.
            _dtClientModify = _dalClientModification.GetClientModificationOnAdd(_ClientBOID);

            DataTable _dtClientModificationPOA = new DataTable();

            // "Add" mode with 0 as the last argument, in place of the "Edit" used by
            // GetClientModification.
            _dtClientModificationPOA = _dalClientModification.GetClientModificationPOA(_ClientBOID, "Add", 0);

            DataTable _dtClientModificationCoparcener = new DataTable();

            // Coparcener rows are fetched in "Add" mode and later matched to each record by
            // CCLIENTBOID.
            _dtClientModificationCoparcener = _dalClientModification.getCoparcenerData(_ClientBOID, "Add", 0);

            // As in GetClientModification, the side tables are loaded before this check, so they
            // are read even when no record is built.
            if (_dtClientModify.Rows.Count > 0)
                _modClientModofication = FillClientModifyOnAdd(_dtClientModify, _dtClientModificationPOA, _dtClientModificationCoparcener);

            // Serialize receives null when the main table was empty.
            return Serialization.Server.Serialize(_modClientModofication);
        }

        /// <summary>
        /// Answers whether a reference number already appears in the modify list, returning the
        /// bool directly without serialization or branch logging. The whole list is loaded and
        /// scanned in memory; CREFERENCENO is compared with String.Equals, which is exact and
        /// case-sensitive, so 'R1' and 'r1' do not match.
        /// </summary>
        public Boolean GetExistRequestNo(String _RequestNo)
        {
            List<modCustomerBOID> _modBrokerSearch = null;

            Boolean _IsRequestNoexist = false;

            DataTable _dtBrokerSearch = null;

            dalClientModification _dalClientModification = new dalClientModification(_CurrentUser);

            // Reads the same list as GetClientModify, but without its empty-BO-ID filter, so an
            // entry with a blank BO ID still counts here.
            _dtBrokerSearch = _dalClientModification.GetClientModifyList();

            // Empty table: the list stays null and the method returns false.
            if (_dtBrokerSearch.Rows.Count > 0)
                _modBrokerSearch = (from DataRow dr in _dtBrokerSearch.Rows
                                    select new modCustomerBOID
                                    {
                                        // Only the reference number is used below; the BO ID is
                                        // mapped but not consulted.
                                        CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),
                                        CREFERENCENO = BLLExtension.GetString(dr, "CREFERENCENO"),
                                    }).ToList();


            if (_modBrokerSearch != null)
            {
                // Any stops at the first match, so duplicate reference numbers give the same true
                // as a single one. Equals is called on each row's value with _RequestNo as the
                // argument.
                _IsRequestNoexist = (from p in _modBrokerSearch where p.CREFERENCENO.Equals(_RequestNo) select p).Any();

              
            }

             // false when the table had no rows or no reference number matched.
             return _IsRequestNoexist;

        }

        /// <summary>
        /// Maps each row of an existing modification request to a modClientModofication, reading
        /// the request-side column names, and attaches the POA and coparcener rows whose
        /// NTRANSACTIONNO equals the row's. Several fields are derived rather than copied, and some
        /// properties take their value from differently named columns, for example CBRCODE from
        /// BRCODE, ClientAltEmailID from CALTERNATEEMAILID and CBSDA from CBSDAFLAG. The log
        /// written here names this private method, because GetCurrentMethod reports the method it
        /// runs in.
        /// </summary>
        private List<Model.Masters.SetupAccounts.BoAccounts.modClientModofication> FillClientModify(DataTable dt, DataTable dtpoa, DataTable dtCoparcener)
        {
            // Most columns are read unconditionally; only NTRANSACTIONNO, COCCUPATIONCODE,
            // CCLIENTFATHERHUSBANDNAME, CCLIENTPAN and CTHIRDHOLDERPANFLAG are guarded by
            // Columns.Contains, falling back to 0, -1 or an empty string. Nominee share
            // percentages are read from C-prefixed columns with GetInt32, mobile numbers and the
            // karta Aadhaar with GetInt64, DDOCUMENTRECEIVEDDATE with the non-nullable
            // GetDateTime, the birth and formation dates with GetNullableDateTime, and CRBIAPPDATE
            // and CMINORNOMINEEDOB as plain strings.
            List<Model.Masters.SetupAccounts.BoAccounts.modClientModofication> _modClientModofication = null;
            
            // Derived fields: an empty CSTANDINGINSTRUCTION becomes 'Y'; COCCUPATIONCODE is -1
            // when its column is missing or blank, else its Int32 value; Clientclose is 'Y'
            // whenever CCLIENTCLOSUREREASON has non-blank text; CSHNOMINEEMINOR and
            // CTHNOMINEEMINOR are 'Y' when the second or third minor-nominee guardian name is
            // present. CSHAREEQUALITY, ISSHSAMEASFIRSTNOMINEE and ISTHSAMEASFIRSTNOMINEE turn '1'
            // into 'Y' and '0' into 'N' and pass any other value through unchanged, so '2' stays
            // '2' and an empty value stays empty.
            _modClientModofication = (from DataRow dr in dt.Rows
                                      select new Model.Masters.SetupAccounts.BoAccounts.modClientModofication
                                      {
                                          // NTRANSACTIONNO falls back to 0 when its column is
                                          // absent. Its text form also keys the side tables: for a
                                          // row holding 57, each side table is filtered with the
                                          // expression NTRANSACTIONNO = '57' and the matches go to
                                          // FillClientCoprcenerList and FillClientPOA. Select runs
                                          // once per main row, so each record receives only its
                                          // own rows, and a record with no matches gets empty
                                          // lists rather than null.
                                          NTRANSACTIONNO = dt.Columns.Contains("NTRANSACTIONNO") ? BLLExtension.GetInt32(dr, "NTRANSACTIONNO") : 0,

                                          CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),

                                          CSTANDINGINSTRUCTION = BLLExtension.GetString(dr, "CSTANDINGINSTRUCTION") == string.Empty ? "Y" : BLLExtension.GetString(dr, "CSTANDINGINSTRUCTION"),

                                          CCLIENTSHORTNAME = BLLExtension.GetString(dr, "CCLIENTSHORTNAME"),

                                          COCCUPATIONCODE = dt.Columns.Contains("COCCUPATIONCODE") ? string.IsNullOrWhiteSpace(BLLExtension.GetString(dr, "COCCUPATIONCODE")) ? -1 : BLLExtension.GetInt32(dr, "COCCUPATIONCODE") : -1,

                                          CCLIENTNAME = BLLExtension.GetString(dr, "CCLIENTNAME"),

                                          CCLIENTFATHERHUSBANDNAME = dt.Columns.Contains("CCLIENTFATHERHUSBANDNAME") ? BLLExtension.GetString(dr, "CCLIENTFATHERHUSBANDNAME") : string.Empty,

                                          CCLIENTPAN = dt.Columns.Contains("CCLIENTPAN") ? BLLExtension.GetString(dr, "CCLIENTPAN") : string.Empty,

                                          DCLIENTDOB = BLLExtension.GetNullableDateTime(dr, "DCLIENTDOB"),

                                          CCLIENTADDINDICATOR = BLLExtension.GetString(dr, "CCLIENTADDINDICATOR"),

                                          CCLIENTADDRESS1 = BLLExtension.GetString(dr, "CCLIENTADDRESS1"),

                                          CCLIENTADDRESS2 = BLLExtension.GetString(dr, "CCLIENTADDRESS2"),

                                          CCLIENTADDRESS3 = BLLExtension.GetString(dr, "CCLIENTADDRESS3"),

                                          CCLIENTADDRESS4 = BLLExtension.GetString(dr, "CCLIENTADDRESS4"),

                                          CCLIENTPINCODE = BLLExtension.GetString(dr, "CCLIENTPINCODE"),

                                          CCLIENTPHONENO = BLLExtension.GetString(dr, "CCLIENTPHONENO"),

                                          CCLIENTFAXNO = BLLExtension.GetString(dr, "CCLIENTFAXNO"),

                                          CCLIENTFORCORADDRESS1 = BLLExtension.GetString(dr, "CCLIENTFORCORADDRESS1"),

                                          CCLIENTFORCORADDRESS2 = BLLExtension.GetString(dr, "CCLIENTFORCORADDRESS2"),

                                          CCLIENTFORCORADDRESS3 = BLLExtension.GetString(dr, "CCLIENTFORCORADDRESS3"),

                                          CCLIENTFORCORADDRESS4 = BLLExtension.GetString(dr, "CCLIENTFORCORADDRESS4"),

                                          CCLIENTFORCORPINCODE = BLLExtension.GetString(dr, "CCLIENTFORCORPINCODE"),

                                          CCLIENTFORCORPHONENO = BLLExtension.GetString(dr, "CCLIENTFORCORPHONENO"),

                                          CCLIENTFORCORFAXNO = BLLExtension.GetString(dr, "CCLIENTFORCORFAXNO"),

                                          CCLIENTEMAILID = BLLExtension.GetString(dr, "CCLIENTEMAILID"),

                                          CCLIENTMOBILENO = BLLExtension.GetString(dr, "CCLIENTMOBILENO"),

                                          CCLIENTSMS = BLLExtension.GetString(dr, "CCLIENTSMS"),

                                          CCLIENTAUTHFLAG = BLLExtension.GetString(dr, "CCLIENTAUTHFLAG"),

                                          CCLIENTPANFLAG = BLLExtension.GetString(dr, "CCLIENTPANFLAG"),

                                          CCLIENTNONOMINATIONFLAG = BLLExtension.GetString(dr, "CCLIENTNONOMINATIONFLAG"),

                                          CCLIENTCOMMODITYFLAG = BLLExtension.GetString(dr, "CCLIENTCOMMODITYFLAG"),

                                          CCLIENTCLOSUREREASON = BLLExtension.GetString(dr, "CCLIENTCLOSUREREASON"),

                                          CSECONDHOLDERNAME = BLLExtension.GetString(dr, "CSECONDHOLDERNAME"),

                                          CSECONDHOLDERFATHERHUSBANDNAME = BLLExtension.GetString(dr, "CSECONDHOLDERFATHERHUSBANDNAME"),

                                          CTHIRDHOLDERNAME = BLLExtension.GetString(dr, "CTHIRDHOLDERNAME"),

                                          CTHIRDHOLDERFATHERHUSBANDNAME = BLLExtension.GetString(dr, "CTHIRDHOLDERFATHERHUSBANDNAME"),

                                          CSECONDHOLDERPAN = BLLExtension.GetString(dr, "CSECONDHOLDERPAN"),

                                          CTHIRDHOLDERPAN = BLLExtension.GetString(dr, "CTHIRDHOLDERPAN"),

                                          CSECONDHOLDEREMAILID = BLLExtension.GetString(dr, "CSECONDHOLDEREMAILID"),

                                          CSECONDHOLDERMOBILENO = BLLExtension.GetString(dr, "CSECONDHOLDERMOBILENO"),

                                          CSECONDHOLDERSMS = BLLExtension.GetString(dr, "CSECONDHOLDERSMS"),

                                          CSECONDHOLDERAUTHFLAG = BLLExtension.GetString(dr, "CSECONDHOLDERAUTHFLAG"),

                                          CTHIRDHOLDEREMAILID = BLLExtension.GetString(dr, "CTHIRDHOLDEREMAILID"),

                                          CTHIRDHOLDERMOBILENO = BLLExtension.GetString(dr, "CTHIRDHOLDERMOBILENO"),

                                          CTHIRDHOLDERSMS = BLLExtension.GetString(dr, "CTHIRDHOLDERSMS"),

                                          CTHIRDHOLDERAUTHFLAG = BLLExtension.GetString(dr, "CTHIRDHOLDERAUTHFLAG"),

                                          CTHIRDHOLDERPANFLAG = dt.Columns.Contains("CTHIRDHOLDERPANFLAG") ? BLLExtension.GetString(dr, "CTHIRDHOLDERPANFLAG") : string.Empty,

                                          CBANKACCOUNTNO = BLLExtension.GetString(dr, "CBANKACCOUNTNO"),

                                          CBANKACCOUNTTYPE = BLLExtension.GetInt32(dr, "CBANKACCOUNTTYPE"),

                                          CBANKNAME = BLLExtension.GetString(dr, "CBANKNAME"),

                                          CIFSC = BLLExtension.GetString(dr, "CIFSC"),

                                          CRBIREFNO = BLLExtension.GetString(dr, "CRBIREFNO"),

                                          CRBIAPPDATE = BLLExtension.GetString(dr, "CRBIAPPDATE"),

                                          CSEBIREGNO = BLLExtension.GetString(dr, "CSEBIREGNO"),

                                          CTAXDEDCSTATUS = BLLExtension.GetString(dr, "CTAXDEDCSTATUS"),

                                          CMICRCODE = BLLExtension.GetString(dr, "CMICRCODE"),

                                          CBANKADDRESS1 = BLLExtension.GetString(dr, "CBANKADDRESS1"),

                                          CBANKADDRESS2 = BLLExtension.GetString(dr, "CBANKADDRESS2"),

                                          CBANKADDRESS3 = BLLExtension.GetString(dr, "CBANKADDRESS3"),

                                          CBANKADDRESS4 = BLLExtension.GetString(dr, "CBANKADDRESS4"),

                                          CBANKPINCODE = BLLExtension.GetString(dr, "CBANKPINCODE"),

                                          CNOMINEEGUARDIANINDICATOR = BLLExtension.GetString(dr, "CNOMINEEGUARDIANINDICATOR"),

                                          CNOMINEEGUARDIANNAME = BLLExtension.GetString(dr, "CNOMINEEGUARDIANNAME"),

                                          CMINORNOMINEEINDICATOR = BLLExtension.GetString(dr, "CMINORNOMINEEINDICATOR"),

                                          CMINORNOMINEEGUARDIANNAME = BLLExtension.GetString(dr, "CMINORNOMINEEGUARDIANNAME"),

                                          CMINORNOMINEEDOB = BLLExtension.GetString(dr, "CMINORNOMINEEDOB"),

                                          CNOMINEEADDRESS1 = BLLExtension.GetString(dr, "CNOMINEEADDRESS1"),

                                          CNOMINEEADDRESS2 = BLLExtension.GetString(dr, "CNOMINEEADDRESS2"),

                                          CNOMINEEADDRESS3 = BLLExtension.GetString(dr, "CNOMINEEADDRESS3"),

                                          CNOMINEEADDRESS4 = BLLExtension.GetString(dr, "CNOMINEEADDRESS4"),

                                          CNOMINEEPINCODE = BLLExtension.GetString(dr, "CNOMINEEPINCODE"),

                                          CMINORNOMINEEGUARDIANADD1 = BLLExtension.GetString(dr, "CMINORNOMINEEGUARDIANADD1"),

                                          CMINORNOMINEEGUARDIANADD2 = BLLExtension.GetString(dr, "CMINORNOMINEEGUARDIANADD2"),

                                          CMINORNOMINEEGUARDIANADD3 = BLLExtension.GetString(dr, "CMINORNOMINEEGUARDIANADD3"),

                                          CMINORNOMINEEGUARDIANADD4 = BLLExtension.GetString(dr, "CMINORNOMINEEGUARDIANADD4"),

                                          CMINORNOMINEEGUARDIANPINCODE = BLLExtension.GetString(dr, "CMINORNOMINEEGUARDIANPINCODE"),

                                          CBRCODE = BLLExtension.GetString(dr, "BRCODE"),

                                          CREFERENCENO = BLLExtension.GetString(dr, "CREFERENCENO"),

                                          ClientAltEmailID = BLLExtension.GetString(dr, "CALTERNATEEMAILID"),

                                          CRGESS = BLLExtension.GetString(dr, "CRGESS"),

                                          CBSDA = BLLExtension.GetString(dr, "CBSDAFLAG"),

                                          CESTATEMENT = BLLExtension.GetString(dr, "CESTATEMENT"),

                                          CRECEIVEANNUALREPORTS = BLLExtension.GetString(dr, "CRECEIVEANNUALREPORTS"),

                                          CEMAILIDFAMILYFLAG = BLLExtension.GetString(dr, "CEMAILIDFAMILYFLAG"),

                                          CMOBILENUMBERFAMILYFLAG = BLLExtension.GetString(dr, "CMOBILENUMBERFAMILYFLAG"),

                                          CPROOFOFADDRESSSUBMITTED = BLLExtension.GetString(dr, "CPROOFOFADDRESSSUBMITTED"),

                                          CPOSITIVECONFIRMATION = BLLExtension.GetString(dr, "CPOSITIVECONFIRMATION"),

                                          CSARAL = BLLExtension.GetString(dr, "CSARAL"),

                                          CSHRECEIVEANNUALREPORTS = BLLExtension.GetString(dr, "CSHRECEIVEANNUALREPORTS"),

                                          DSHDOB = BLLExtension.GetNullableDateTime(dr, "DSHDOB"),

                                          CSHEMAILIDFAMILYFLAG = BLLExtension.GetString(dr, "CSHEMAILIDFAMILYFLAG"),

                                          CSHMOBILENUMBERFAMILYFLAG = BLLExtension.GetString(dr, "CSHMOBILENUMBERFAMILYFLAG"),

                                          CTHRECEIVEANNUALREPORTS = BLLExtension.GetString(dr, "CTHRECEIVEANNUALREPORTS"),

                                          DTHDOB = BLLExtension.GetNullableDateTime(dr, "DTHDOB"),

                                          CTHEMAILIDFAMILYFLAG = BLLExtension.GetString(dr, "CTHEMAILIDFAMILYFLAG"),

                                          CTHMOBILENUMBERFAMILYFLAG = BLLExtension.GetString(dr, "CTHMOBILENUMBERFAMILYFLAG"),

                                          Clientclose = string.IsNullOrWhiteSpace(BLLExtension.GetString(dr, "CCLIENTCLOSUREREASON")) ? "N" : "Y",

                                          CLMODIFICATIONCLOSUREREASON = BLLExtension.GetString(dr, "CCLMODIFICATIONCLOSUREREASON"),

                                          CCUSTODIAL = BLLExtension.GetString(dr, "CCUSTODIALFLAG"),

                                          CSHALTEMAILID = BLLExtension.GetString(dr, "C2NDALTEMAILID"),

                                          CTHALTEMAILID = BLLExtension.GetString(dr, "C3RDALTEMAILID"),

                                          CSHNOMINEENAME = BLLExtension.GetString(dr, "C2NDNOMINEENAME"),

                                          CSHGUARDIANNAME = BLLExtension.GetString(dr, "C2NDMINORNOMINEEGUARDIANNAME"),

                                          CSHNOMINEEMINOR = string.IsNullOrWhiteSpace(BLLExtension.GetString(dr, "C2NDMINORNOMINEEGUARDIANNAME")) ? "N" : "Y",

                                          CTHNOMINEENAME = BLLExtension.GetString(dr, "C3RDNOMINEENAME"),

                                          CTHGUARDIANNAME = BLLExtension.GetString(dr, "C3RDMINORNOMINEEGUARDIANNAME"),

                                          CTHNOMINEEMINOR = string.IsNullOrWhiteSpace(BLLExtension.GetString(dr, "C3RDMINORNOMINEEGUARDIANNAME")) ? "N" : "Y",

                                          DSNOMINEEMINORDOB = BLLExtension.GetNullableDateTime(dr, "DDOB2NDMINORNOMINEE"),

                                          DTNOMINEEMINORDOB = BLLExtension.GetNullableDateTime(dr, "DDOB3RDMINORNOMINEE"),

                                          CSHAREEQUALITY = BLLExtension.GetString(dr, "NFLAGFORSHAREPERCENTAGE") == "1" ? "Y" :
                                          BLLExtension.GetString(dr, "NFLAGFORSHAREPERCENTAGE") == "0" ? "N" :
                                          BLLExtension.GetString(dr, "NFLAGFORSHAREPERCENTAGE"),

                                          ISSHSAMEASFIRSTNOMINEE = BLLExtension.GetString(dr, "N2NDNOMINEEGUARDIANSAME1ST") == "1" ? "Y" :
                                          BLLExtension.GetString(dr, "N2NDNOMINEEGUARDIANSAME1ST") == "0" ? "N" :
                                          BLLExtension.GetString(dr, "N2NDNOMINEEGUARDIANSAME1ST"),

                                          ISTHSAMEASFIRSTNOMINEE = BLLExtension.GetString(dr, "N3RDNOMINEEGUARDIANSAME1ST") == "1" ? "Y" :
                                          BLLExtension.GetString(dr, "N3RDNOMINEEGUARDIANSAME1ST") == "0" ? "N" :
                                          BLLExtension.GetString(dr, "N3RDNOMINEEGUARDIANSAME1ST"),

                                          NNOMINEESHARE = BLLExtension.GetInt32(dr, "C1STNOMINEESHAREPERCENTAGE"),
                                          NSNOMINEESHARE = BLLExtension.GetInt32(dr, "C2NDNOMINEESHAREPERCENTAGE"),
                                          NTNOMINEESHARE = BLLExtension.GetInt32(dr, "C3RDNOMINEESHAREPERCENTAGE"),

                                          CNAADHAARCARD = BLLExtension.GetString(dr, "C1STNOMINEEAADHAARID"),
                                          CFHNITPANNUMBER = BLLExtension.GetString(dr, "C1STNOMINEEPAN"),

                                          CSHNAADHAARCARD = BLLExtension.GetString(dr, "C2NDNOMINEEAADHAARID"),
                                          CSHNITPANNUMBER = BLLExtension.GetString(dr, "C2NDNOMINEEPAN"),

                                          CTHNAADHAARCARD = BLLExtension.GetString(dr, "C3RDNOMINEEAADHAARID"),
                                          CTHNITPANNUMBER = BLLExtension.GetString(dr, "C3RDNOMINEEPAN"),

                                          CSHNOMINEEADDRESS1 = BLLExtension.GetString(dr, "C2NDNOMINEEADDRESS1"),
                                          CSHNOMINEEADDRESS2 = BLLExtension.GetString(dr, "C2NDNOMINEEADDRESS2"),
                                          CSHNOMINEEADDRESS3 = BLLExtension.GetString(dr, "C2NDNOMINEEADDRESS3"),
                                          CSHNOMINEEADDRESS4 = BLLExtension.GetString(dr, "C2NDNOMINEEADDRESS4"),
                                          CSHNOMINEEPINCODE = BLLExtension.GetString(dr, "C2NDNOMINEEPINCODE"),

                                          CTHNOMINEEADDRESS1 = BLLExtension.GetString(dr, "C3RDNOMINEEADDRESS1"),
                                          CTHNOMINEEADDRESS2 = BLLExtension.GetString(dr, "C3RDNOMINEEADDRESS2"),
                                          CTHNOMINEEADDRESS3 = BLLExtension.GetString(dr, "C3RDNOMINEEADDRESS3"),
                                          CTHNOMINEEADDRESS4 = BLLExtension.GetString(dr, "C3RDNOMINEEADDRESS4"),
                                          CTHNOMINEEPINCODE = BLLExtension.GetString(dr, "C3RDNOMINEEPINCODE"),

                                          CFHNMOBILENO = BLLExtension.GetInt64(dr, "N1STNOMINEENMOBILENO"),
                                          CFHNTELEPHONENO = BLLExtension.GetString(dr, "C1STNOMINEENTELNO"),
                                          CFHNEMAIL = BLLExtension.GetString(dr, "C1STNOMINEENEMAILID"),

                                          CSHNMOBILENO = BLLExtension.GetInt64(dr, "N2NDNOMINEENMOBILENO"),
                                          CSHNTELEPHONENO = BLLExtension.GetString(dr, "C2NDNOMINEENTELNO"),
                                          CSHNEMAIL = BLLExtension.GetString(dr, "C2NDNOMINEENEMAILID"),

                                          CTHNMOBILENO = BLLExtension.GetInt64(dr, "N3RDNOMINEENMOBILENO"),
                                          CTHNTELEPHONENO = BLLExtension.GetString(dr, "C3RDNOMINEENTELNO"),
                                          CTHNEMAIL = BLLExtension.GetString(dr, "C3RDNOMINEENEMAILID"),

                                          CSHGUARDIANADDRESS1 = BLLExtension.GetString(dr, "C2NDGUARDIANADDRESS1"),
                                          CSHGUARDIANADDRESS2 = BLLExtension.GetString(dr, "C2NDGUARDIANADDRESS2"),
                                          CSHGUARDIANADDRESS3 = BLLExtension.GetString(dr, "C2NDGUARDIANADDRESS3"),
                                          CSHGUARDIANADDRESS4 = BLLExtension.GetString(dr, "C2NDGUARDIANADDRESS4"),
                                          CSHGUARDIANPINCODE = BLLExtension.GetString(dr, "C2NDGUARDIANPINCODE"),

                                          CTHGUARDIANADDRESS1 = BLLExtension.GetString(dr, "C3RDGUARDIANADDRESS1"),
                                          CTHGUARDIANADDRESS2 = BLLExtension.GetString(dr, "C3RDGUARDIANADDRESS2"),
                                          CTHGUARDIANADDRESS3 = BLLExtension.GetString(dr, "C3RDGUARDIANADDRESS3"),
                                          CTHGUARDIANADDRESS4 = BLLExtension.GetString(dr, "C3RDGUARDIANADDRESS4"),
                                          CTHGUARDIANPINCODE = BLLExtension.GetString(dr, "C3RDGUARDIANPINCODE"),

                                          CGUARDIANMOBNO = BLLExtension.GetInt64(dr, "N1STGUARDIANMOBILENO"),
                                          CGUARDIANTELNO = BLLExtension.GetString(dr, "C1STGUARDIANTELNO"),
                                          CGUARDIANEMAIL = BLLExtension.GetString(dr, "C1STGUARDIANEMAILID"),

                                          CSHGUARDIANMOBNO = BLLExtension.GetInt64(dr, "N2NDGUARDIANMOBILENO"),
                                          CSHGUARDIANTELNO = BLLExtension.GetString(dr, "C2NDGUARDIANTELNO"),
                                          CSHGUARDIANEMAIL = BLLExtension.GetString(dr, "C2NDGUARDIANEMAILID"),

                                          CTHGUARDIANMOBNO = BLLExtension.GetInt64(dr, "N3RDGUARDIANMOBILENO"),
                                          CTHGUARDIANTELNO = BLLExtension.GetString(dr, "C3RDGUARDIANTELNO"),
                                          CTHGUARDIANEMAIL = BLLExtension.GetString(dr, "C3RDGUARDIANEMAILID"),

                                          CAADHAARCARD = BLLExtension.GetString(dr, "CFIRSTHOLDERAADHAAR"),
                                          CSHAADHAARCARD = BLLExtension.GetString(dr, "CSECONDHOLDERAADHAAR"),
                                          CTHAADHAARCARD = BLLExtension.GetString(dr, "CTHIRDHOLDERAADHAAR"),

                                          CAUTOPLEDGEINDICATOR = BLLExtension.GetString(dr, "CAUTOPLEDGEINDICATOR"),

                                          CNAMECHANGERREASONFIRSTHOLDER = BLLExtension.GetInt32(dr, "CNAMECHANGEREASONFIRSTHOLDER"),

                                          CNAMECHANGERREASONSECONDHOLDER = BLLExtension.GetInt32(dr, "CNAMECHANGEREASONSECONDHOLDER"),

                                          CNAMECHANGERREASONTHIRDHOLDER = BLLExtension.GetInt32(dr, "CNAMECHANGEREASONTHIRDHOLDER"),

                                          NNUMBEROFCOPARCENERSORMEMBERS = BLLExtension.GetInt32(dr, "NNUMBEROFCOPARCENERSORMEMBERS"),

                                          NGENDEROFKARTA = BLLExtension.GetInt32(dr, "NGENDEROFKARTA"),

                                          NAADHAAROFKARTA = BLLExtension.GetInt64(dr, "NAADHAAROFKARTA"),

                                          NANCESTRALFLAG = BLLExtension.GetInt32(dr, "NANCESTRALFLAG"),

                                          DDATEOFFORMATION = BLLExtension.GetNullableDateTime(dr, "DDATEOFFORMATION"),

                                          DDOBOFKARTA = BLLExtension.GetNullableDateTime(dr, "DDOBOFKARTA"),

                                          CNAMEOFKARTA = BLLExtension.GetString(dr, "CNAMEOFKARTA"),

                                          CFATHERSNAMEOFKARTA = BLLExtension.GetString(dr, "CFATHERSNAMEOFKARTA"),

                                          CPANOFKARTA = BLLExtension.GetString(dr, "CPANOFKARTA"),

                                          CAADHAARAUTHENTICATEDWITHUIDAI = BLLExtension.GetString(dr, "CAADHAARAUTHENTICATEDWITHUIDAI"),

                                          CREASONFORNONUPDATIONOFAADHAAR = BLLExtension.GetString(dr, "CREASONFORNONUPDATIONOFAADHAAR"),

                                          CSHAADHAARAUTHWITHUIDAI = BLLExtension.GetString(dr, "CSHAADHAARAUTHWITHUIDAI"),

                                          CSHREASONFORNONUPOFAADHAAR = BLLExtension.GetString(dr, "CSHREASONFORNONUPOFAADHAAR"),

                                          CTHAADHAARAUTHWITHUIDAI = BLLExtension.GetString(dr, "CTHAADHAARAUTHWITHUIDAI"),

                                          CTHREASONFORNONUPOFAADHAAR = BLLExtension.GetString(dr, "CTHREASONFORNONUPOFAADHAAR"),

                                          CUPIID = BLLExtension.GetString(dr, "CUPIID"),

                                          DDOCUMENTRECEIVEDDATE = BLLExtension.GetDateTime(dr, "DDOCUMENTRECEIVEDDATE"),

                                          clientCoparcener = FillClientCoprcenerList(dtCoparcener.Select(string.Format("NTRANSACTIONNO = '{0}'", BLLExtension.GetString(dr, "NTRANSACTIONNO")))),

                                          clientPOA = FillClientPOA(dtpoa.Select(string.Format("NTRANSACTIONNO = '{0}'", BLLExtension.GetString(dr, "NTRANSACTIONNO")))),


                                      }).ToList();
            // Same three-line text as the public methods, but the name logged is
            // 'FillClientModify' and the count is the number of records mapped;
            // GetClientModification writes no log of its own, so this is the only one for that
            // call.
            if (_CurrentUser.IsBranchLogin)
            {
                // for Branch Hit Log
                string CntDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _modClientModofication.GetType().FullName, _modClientModofication.Count);

                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, CntDetails);
            }
            // Never null: ToList always returns a list, and an empty main table never reaches this
            // method because the caller checks the row count first.
            return _modClientModofication;

        }

        /// <summary>
        /// Builds the same model type from the add-path table, whose columns name many of the same
        /// fields differently: NCUSTOMEROCCUPATION for the occupation code, CITPANNUMBER for the
        /// PAN, CEMAILADDRESS for the email and CBANKACCOUNTNUMBER for the account number, among
        /// others. It also fills CGSECIDT, CSECONDHOLDERPANFLAG and the virtual-ID fields, which
        /// FillClientModify leaves unset, and leaves unset fields that FillClientModify fills, such
        /// as the name-change reasons, Clientclose, CREFERENCENO and CBRCODE.
        /// </summary>
        private List<Model.Masters.SetupAccounts.BoAccounts.modClientModofication> FillClientModifyOnAdd(DataTable dt, DataTable dtpoa, DataTable dtCoparcener)
        {
            // Assigned by the query below; ToList never returns null, so the log and return can
            // use the list directly.
            List<Model.Masters.SetupAccounts.BoAccounts.modClientModofication> _modClientModofication = null;

            // CSTANDINGINSTRUCTION again defaults to 'Y' when empty, but the occupation code comes
            // straight from NCUSTOMEROCCUPATION with no -1 fallback. When their column is absent,
            // CCLIENTADDINDICATOR (from Cforcorrflag), CCLIENTAUTHFLAG, CCLIENTPANFLAG and
            // CCLIENTCOMMODITYFLAG fall back to a single space, while the other guarded fields,
            // such as the second and third holder auth, PAN and family flags, the statement and
            // SARAL flags and the virtual IDs, fall back to an empty string. Code that tests these
            // for empty must allow for the space.
            _modClientModofication = (from DataRow dr in dt.Rows
                                      select new Model.Masters.SetupAccounts.BoAccounts.modClientModofication
                                      {
                                          // The '1'/'0' to 'Y'/'N' conversions, the minor-nominee
                                          // flags and the nominee and guardian columns are read
                                          // exactly as in FillClientModify. Side rows are matched
                                          // with the expression CCLIENTBOID = '<BO ID>', so every
                                          // main row with the same BO ID receives the same POA and
                                          // coparcener rows, whatever its NTRANSACTIONNO.
                                          NTRANSACTIONNO = dt.Columns.Contains("NTRANSACTIONNO") ? BLLExtension.GetInt32(dr, "NTRANSACTIONNO") : 0,

                                          CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),

                                          CSTANDINGINSTRUCTION = BLLExtension.GetString(dr, "CSTANDINGINSTRUCTION") == string.Empty ? "Y" : BLLExtension.GetString(dr, "CSTANDINGINSTRUCTION"),

                                          CCLIENTSHORTNAME = BLLExtension.GetString(dr, "CCLIENTSHORTNAME"),

                                          COCCUPATIONCODE = BLLExtension.GetInt32(dr, "NCUSTOMEROCCUPATION"),

                                          CCLIENTNAME = BLLExtension.GetString(dr, "CCLIENTNAME"),

                                          CCLIENTFATHERHUSBANDNAME = BLLExtension.GetString(dr, "CFATHERHUSBANDNAME"),

                                          CCLIENTPAN = BLLExtension.GetString(dr, "CITPANNUMBER"),

                                          DCLIENTDOB = BLLExtension.GetNullableDateTime(dr, "CLIENTDOB"),

                                          CCLIENTADDINDICATOR = dt.Columns.Contains("Cforcorrflag") ? BLLExtension.GetString(dr, "Cforcorrflag") : " ",

                                          CCLIENTADDRESS1 = BLLExtension.GetString(dr, "CCLIENTADDRESS1"),

                                          CCLIENTADDRESS2 = BLLExtension.GetString(dr, "CCLIENTADDRESS2"),

                                          CCLIENTADDRESS3 = BLLExtension.GetString(dr, "CCLIENTADDRESS3"),

                                          CCLIENTADDRESS4 = BLLExtension.GetString(dr, "CCLIENTADDRESS4"),

                                          CCLIENTPINCODE = BLLExtension.GetString(dr, "CCLIENTPINCODE"),

                                          CCLIENTPHONENO = BLLExtension.GetString(dr, "CCLIENTTELEPHONENO"),

                                          CCLIENTFAXNO = BLLExtension.GetString(dr, "CCLIENTFAXNO"),

                                          CCLIENTFORCORADDRESS1 = BLLExtension.GetString(dr, "CFORCORRADDRESS1"),

                                          CCLIENTFORCORADDRESS2 = BLLExtension.GetString(dr, "CFORCORRADDRESS2"),

                                          CCLIENTFORCORADDRESS3 = BLLExtension.GetString(dr, "CFORCORRADDRESS3"),

                                          CCLIENTFORCORADDRESS4 = BLLExtension.GetString(dr, "CFORCORRADDRESS4"),

                                          CCLIENTFORCORPINCODE = BLLExtension.GetString(dr, "CFORCORRPINCODE"),

                                          CCLIENTFORCORPHONENO = BLLExtension.GetString(dr, "CFORCORRPHONENO"),

                                          CCLIENTFORCORFAXNO = BLLExtension.GetString(dr, "CFORCORRFAXNO"),

                                          CCLIENTEMAILID = BLLExtension.GetString(dr, "CEMAILADDRESS"),

                                          CCLIENTMOBILENO = BLLExtension.GetString(dr, "CCLIENTMOBILENO"),

                                          CCLIENTSMS = BLLExtension.GetString(dr, "CSMSFLAG"),

                                          CCLIENTAUTHFLAG = dt.Columns.Contains("CAUTHFLAG") ? BLLExtension.GetString(dr, "CAUTHFLAG") : " ",

                                          CCLIENTPANFLAG = dt.Columns.Contains("CCLIENTPANFLAG") ? BLLExtension.GetString(dr, "CCLIENTPANFLAG") : " ",

                                          CCLIENTNONOMINATIONFLAG = BLLExtension.GetString(dr, "CNONOMINEE"),

                                          CCLIENTCOMMODITYFLAG = dt.Columns.Contains("CCOMMODITYFLAG") ? BLLExtension.GetString(dr, "CCOMMODITYFLAG") : " ",

                                          CCLIENTCLOSUREREASON = dt.Columns.Contains("CBENSTATUSCHANGEREASON") ? BLLExtension.GetString(dr, "CBENSTATUSCHANGEREASON") : string.Empty,

                                          CSECONDHOLDERNAME = BLLExtension.GetString(dr, "CSECONDHOLDERNAME"),

                                          CSECONDHOLDERFATHERHUSBANDNAME = BLLExtension.GetString(dr, "CSHFATHERHUSBANDNAME"),

                                          CTHIRDHOLDERNAME = BLLExtension.GetString(dr, "CTHIRDHOLDERNAME"),

                                          CTHIRDHOLDERFATHERHUSBANDNAME = BLLExtension.GetString(dr, "CTHFATHERHUSBANDNAME"),

                                          CSECONDHOLDERPAN = BLLExtension.GetString(dr, "CSHITPANNUMBER"),

                                          CTHIRDHOLDERPAN = BLLExtension.GetString(dr, "CTHITPANNUMBER"),

                                          CSECONDHOLDEREMAILID = BLLExtension.GetString(dr, "CSHEMAIL"),

                                          CSECONDHOLDERMOBILENO = BLLExtension.GetString(dr, "CSHMOBILENO"),

                                          CSECONDHOLDERSMS = BLLExtension.GetString(dr, "CSHSMSFLAG"),

                                          CSECONDHOLDERAUTHFLAG = dt.Columns.Contains("CSECONDHOLDERAUTHFLAG") ? BLLExtension.GetString(dr, "CSECONDHOLDERAUTHFLAG") : string.Empty,

                                          CSECONDHOLDERPANFLAG = dt.Columns.Contains("CSECONDHOLDERPANFLAG") ? BLLExtension.GetString(dr, "CSECONDHOLDERPANFLAG") : string.Empty,

                                          CTHIRDHOLDEREMAILID = BLLExtension.GetString(dr, "CTHEMAIL"),

                                          CTHIRDHOLDERMOBILENO = BLLExtension.GetString(dr, "CTHMOBILENO"),

                                          CTHIRDHOLDERSMS = BLLExtension.GetString(dr, "CTHSMSFLAG"),

                                          CTHIRDHOLDERAUTHFLAG = dt.Columns.Contains("CTHIRDHOLDERAUTHFLAG") ? BLLExtension.GetString(dr, "CTHIRDHOLDERAUTHFLAG") : string.Empty,

                                          CTHIRDHOLDERPANFLAG = dt.Columns.Contains("CTHIRDHOLDERPANFLAG") ? BLLExtension.GetString(dr, "CTHIRDHOLDERPANFLAG") : string.Empty,

                                          CSHRECEIVEANNUALREPORTS = dt.Columns.Contains("CSHRECEIVEANNUALREPORTS") ? BLLExtension.GetString(dr, "CSHRECEIVEANNUALREPORTS") : string.Empty,

                                          CSHEMAILIDFAMILYFLAG = dt.Columns.Contains("CSHEMAILIDFAMILYFLAG") ? BLLExtension.GetString(dr, "CSHEMAILIDFAMILYFLAG") : string.Empty,

                                          CSHMOBILENUMBERFAMILYFLAG = dt.Columns.Contains("CSHMOBILENUMBERFAMILYFLAG") ? BLLExtension.GetString(dr, "CSHMOBILENUMBERFAMILYFLAG") : string.Empty,

                                          CTHMOBILENUMBERFAMILYFLAG = dt.Columns.Contains("CTHMOBILENUMBERFAMILYFLAG") ? BLLExtension.GetString(dr, "CTHMOBILENUMBERFAMILYFLAG") : string.Empty,

                                          CTHEMAILIDFAMILYFLAG = dt.Columns.Contains("CTHEMAILIDFAMILYFLAG") ? BLLExtension.GetString(dr, "CTHEMAILIDFAMILYFLAG") : string.Empty,

                                          CBANKACCOUNTNO = BLLExtension.GetString(dr, "CBANKACCOUNTNUMBER"),

                                          CBANKACCOUNTTYPE = BLLExtension.GetInt32(dr, "NBANKACCOUNTTYPE"),

                                          CBANKNAME = BLLExtension.GetString(dr, "CBANKNAME"),

                                          CIFSC = BLLExtension.GetString(dr, "CIFSCCODE"),

                                          CRBIREFNO = BLLExtension.GetString(dr, "CRBIREFERENCENO"),

                                          CRBIAPPDATE = BLLExtension.GetString(dr, "DRBIAPPROVALDATE"),

                                          CSEBIREGNO = BLLExtension.GetString(dr, "CSEBIROCREGISTRATIONNO"),

                                          CTAXDEDCSTATUS = BLLExtension.GetString(dr, "CTAXDEDUCTIONSTATUS"),

                                          CMICRCODE = BLLExtension.GetString(dr, "CBANKMICRCODE"),

                                          CBANKADDRESS1 = BLLExtension.GetString(dr, "CBANKADDRESS1"),

                                          CBANKADDRESS2 = BLLExtension.GetString(dr, "CBANKADDRESS2"),

                                          CBANKADDRESS3 = BLLExtension.GetString(dr, "CBANKADDRESS3"),

                                          CBANKADDRESS4 = BLLExtension.GetString(dr, "CBANKADDRESS4"),

                                          CBANKPINCODE = BLLExtension.GetString(dr, "CBANKPINCODE"),

                                          CNOMINEEGUARDIANINDICATOR = BLLExtension.GetString(dr, "CMINOR"),

                                          CNOMINEEGUARDIANNAME = BLLExtension.GetString(dr, "CNOMINEENAME"),

                                          CMINORNOMINEEINDICATOR = BLLExtension.GetString(dr, "cnomineeminor"),

                                          CMINORNOMINEEGUARDIANNAME = BLLExtension.GetString(dr, "CGUARDIANNAME"),

                                          CMINORNOMINEEDOB = BLLExtension.GetString(dr, "DDATEOFBIRTH"),

                                          CNOMINEEADDRESS1 = BLLExtension.GetString(dr, "CNOMINEEADDRESS1"),

                                          CNOMINEEADDRESS2 = BLLExtension.GetString(dr, "CNOMINEEADDRESS2"),

                                          CNOMINEEADDRESS3 = BLLExtension.GetString(dr, "CNOMINEEADDRESS3"),

                                          CNOMINEEADDRESS4 = BLLExtension.GetString(dr, "CNOMINEEADDRESS4"),

                                          CNOMINEEPINCODE = BLLExtension.GetString(dr, "CNOMINEEPINCODE"),

                                          CMINORNOMINEEGUARDIANADD1 = BLLExtension.GetString(dr, "CGUARDIANADDRESS1"),

                                          CMINORNOMINEEGUARDIANADD2 = BLLExtension.GetString(dr, "CGUARDIANADDRESS2"),

                                          CMINORNOMINEEGUARDIANADD3 = BLLExtension.GetString(dr, "CGUARDIANADDRESS3"),

                                          CMINORNOMINEEGUARDIANADD4 = BLLExtension.GetString(dr, "CGUARDIANADDRESS4"),

                                          CMINORNOMINEEGUARDIANPINCODE = BLLExtension.GetString(dr, "CGUARDIANPINCODE"),

                                          CCUSTODIAL = BLLExtension.GetString(dr, "CCUSTODIALFLAG"),

                                          CBSDA = dt.Columns.Contains("CBSDA") ? BLLExtension.GetString(dr, "CBSDA") : string.Empty,

                                          CESTATEMENT = dt.Columns.Contains("CESTATEMENT") ? BLLExtension.GetString(dr, "CESTATEMENT") : string.Empty,

                                          CRGESS = dt.Columns.Contains("CRGESS") ? BLLExtension.GetString(dr, "CRGESS") : string.Empty,

                                          CRECEIVEANNUALREPORTS = dt.Columns.Contains("CRECEIVEANNUALREPORTS") ? BLLExtension.GetString(dr, "CRECEIVEANNUALREPORTS") : string.Empty,

                                          CEMAILIDFAMILYFLAG = dt.Columns.Contains("CEMAILIDFAMILYFLAG") ? BLLExtension.GetString(dr, "CEMAILIDFAMILYFLAG") : string.Empty,

                                          CMOBILENUMBERFAMILYFLAG = dt.Columns.Contains("CMOBILENUMBERFAMILYFLAG") ? BLLExtension.GetString(dr, "CMOBILENUMBERFAMILYFLAG") : string.Empty,

                                          CPROOFOFADDRESSSUBMITTED = dt.Columns.Contains("CPROOFOFADDRESSSUBMITTED") ? BLLExtension.GetString(dr, "CPROOFOFADDRESSSUBMITTED") : string.Empty,

                                          CPOSITIVECONFIRMATION = dt.Columns.Contains("CPOSITIVECONFIRMATION") ? BLLExtension.GetString(dr, "CPOSITIVECONFIRMATION") : string.Empty,

                                          CSARAL = dt.Columns.Contains("CSARAL") ? BLLExtension.GetString(dr, "CSARAL") : string.Empty,


                                          CSHALTEMAILID = BLLExtension.GetString(dr, "C2NDALTEMAILID"),

                                          CTHALTEMAILID = BLLExtension.GetString(dr, "C3RDALTEMAILID"),

                                          CSHNOMINEENAME = BLLExtension.GetString(dr, "C2NDNOMINEENAME"),

                                          CSHGUARDIANNAME = BLLExtension.GetString(dr, "C2NDMINORNOMINEEGUARDIANNAME"),

                                          CSHNOMINEEMINOR = string.IsNullOrWhiteSpace(BLLExtension.GetString(dr, "C2NDMINORNOMINEEGUARDIANNAME")) ? "N" : "Y",

                                          CTHNOMINEENAME = BLLExtension.GetString(dr, "C3RDNOMINEENAME"),

                                          CTHGUARDIANNAME = BLLExtension.GetString(dr, "C3RDMINORNOMINEEGUARDIANNAME"),

                                          CTHNOMINEEMINOR = string.IsNullOrWhiteSpace(BLLExtension.GetString(dr, "C3RDMINORNOMINEEGUARDIANNAME")) ? "N" : "Y",

                                          DSNOMINEEMINORDOB = BLLExtension.GetNullableDateTime(dr, "DDOB2NDMINORNOMINEE"),

                                          DTNOMINEEMINORDOB = BLLExtension.GetNullableDateTime(dr, "DDOB3RDMINORNOMINEE"),

                                          CSHAREEQUALITY = BLLExtension.GetString(dr, "NFLAGFORSHAREPERCENTAGE") == "1" ? "Y" :
                                          BLLExtension.GetString(dr, "NFLAGFORSHAREPERCENTAGE") == "0" ? "N" :
                                          BLLExtension.GetString(dr, "NFLAGFORSHAREPERCENTAGE"),

                                          ISSHSAMEASFIRSTNOMINEE = BLLExtension.GetString(dr, "N2NDNOMINEEGUARDIANSAME1ST") == "1" ? "Y" :
                                          BLLExtension.GetString(dr, "N2NDNOMINEEGUARDIANSAME1ST") == "0" ? "N" :
                                          BLLExtension.GetString(dr, "N2NDNOMINEEGUARDIANSAME1ST"),

                                          ISTHSAMEASFIRSTNOMINEE = BLLExtension.GetString(dr, "N3RDNOMINEEGUARDIANSAME1ST") == "1" ? "Y" :
                                          BLLExtension.GetString(dr, "N3RDNOMINEEGUARDIANSAME1ST") == "0" ? "N" :
                                          BLLExtension.GetString(dr, "N3RDNOMINEEGUARDIANSAME1ST"),

                                          NNOMINEESHARE = BLLExtension.GetInt32(dr, "C1STNOMINEESHAREPERCENTAGE"),
                                          NSNOMINEESHARE = BLLExtension.GetInt32(dr, "C2NDNOMINEESHAREPERCENTAGE"),
                                          NTNOMINEESHARE = BLLExtension.GetInt32(dr, "C3RDNOMINEESHAREPERCENTAGE"),

                                          CNAADHAARCARD = BLLExtension.GetString(dr, "C1STNOMINEEAADHAARID"),
                                          CFHNITPANNUMBER = BLLExtension.GetString(dr, "C1STNOMINEEPAN"),
                                          CAUTOPLEDGEINDICATOR = BLLExtension.GetString(dr, "CAUTOPLEDGEINDICATOR"),

                                          CSHNAADHAARCARD = BLLExtension.GetString(dr, "C2NDNOMINEEAADHAARID"),
                                          CSHNITPANNUMBER = BLLExtension.GetString(dr, "C2NDNOMINEEPAN"),

                                          CTHNAADHAARCARD = BLLExtension.GetString(dr, "C3RDNOMINEEAADHAARID"),
                                          CTHNITPANNUMBER = BLLExtension.GetString(dr, "C3RDNOMINEEPAN"),

                                          CSHNOMINEEADDRESS1 = BLLExtension.GetString(dr, "C2NDNOMINEEADDRESS1"),
                                          CSHNOMINEEADDRESS2 = BLLExtension.GetString(dr, "C2NDNOMINEEADDRESS2"),
                                          CSHNOMINEEADDRESS3 = BLLExtension.GetString(dr, "C2NDNOMINEEADDRESS3"),
                                          CSHNOMINEEADDRESS4 = BLLExtension.GetString(dr, "C2NDNOMINEEADDRESS4"),
                                          CSHNOMINEEPINCODE = BLLExtension.GetString(dr, "C2NDNOMINEEPINCODE"),

                                          CTHNOMINEEADDRESS1 = BLLExtension.GetString(dr, "C3RDNOMINEEADDRESS1"),
                                          CTHNOMINEEADDRESS2 = BLLExtension.GetString(dr, "C3RDNOMINEEADDRESS2"),
                                          CTHNOMINEEADDRESS3 = BLLExtension.GetString(dr, "C3RDNOMINEEADDRESS3"),
                                          CTHNOMINEEADDRESS4 = BLLExtension.GetString(dr, "C3RDNOMINEEADDRESS4"),
                                          CTHNOMINEEPINCODE = BLLExtension.GetString(dr, "C3RDNOMINEEPINCODE"),

                                          CFHNMOBILENO = BLLExtension.GetInt64(dr, "N1STNOMINEENMOBILENO"),
                                          CFHNTELEPHONENO = BLLExtension.GetString(dr, "C1STNOMINEENTELNO"),
                                          CFHNEMAIL = BLLExtension.GetString(dr, "C1STNOMINEENEMAILID"),

                                          CSHNMOBILENO = BLLExtension.GetInt64(dr, "N2NDNOMINEENMOBILENO"),
                                          CSHNTELEPHONENO = BLLExtension.GetString(dr, "C2NDNOMINEENTELNO"),
                                          CSHNEMAIL = BLLExtension.GetString(dr, "C2NDNOMINEENEMAILID"),

                                          CTHNMOBILENO = BLLExtension.GetInt64(dr, "N3RDNOMINEENMOBILENO"),
                                          CTHNTELEPHONENO = BLLExtension.GetString(dr, "C3RDNOMINEENTELNO"),
                                          CTHNEMAIL = BLLExtension.GetString(dr, "C3RDNOMINEENEMAILID"),

                                          CSHGUARDIANADDRESS1 = BLLExtension.GetString(dr, "C2NDGUARDIANADDRESS1"),
                                          CSHGUARDIANADDRESS2 = BLLExtension.GetString(dr, "C2NDGUARDIANADDRESS2"),
                                          CSHGUARDIANADDRESS3 = BLLExtension.GetString(dr, "C2NDGUARDIANADDRESS3"),
                                          CSHGUARDIANADDRESS4 = BLLExtension.GetString(dr, "C2NDGUARDIANADDRESS4"),
                                          CSHGUARDIANPINCODE = BLLExtension.GetString(dr, "C2NDGUARDIANPINCODE"),

                                          CTHGUARDIANADDRESS1 = BLLExtension.GetString(dr, "C3RDGUARDIANADDRESS1"),
                                          CTHGUARDIANADDRESS2 = BLLExtension.GetString(dr, "C3RDGUARDIANADDRESS2"),
                                          CTHGUARDIANADDRESS3 = BLLExtension.GetString(dr, "C3RDGUARDIANADDRESS3"),
                                          CTHGUARDIANADDRESS4 = BLLExtension.GetString(dr, "C3RDGUARDIANADDRESS4"),
                                          CTHGUARDIANPINCODE = BLLExtension.GetString(dr, "C3RDGUARDIANPINCODE"),

                                          CGUARDIANMOBNO = BLLExtension.GetInt64(dr, "N1STGUARDIANMOBILENO"),
                                          CGUARDIANTELNO = BLLExtension.GetString(dr, "C1STGUARDIANTELNO"),
                                          CGUARDIANEMAIL = BLLExtension.GetString(dr, "C1STGUARDIANEMAILID"),

                                          CSHGUARDIANMOBNO = BLLExtension.GetInt64(dr, "N2NDGUARDIANMOBILENO"),
                                          CSHGUARDIANTELNO = BLLExtension.GetString(dr, "C2NDGUARDIANTELNO"),
                                          CSHGUARDIANEMAIL = BLLExtension.GetString(dr, "C2NDGUARDIANEMAILID"),

                                          CTHGUARDIANMOBNO = BLLExtension.GetInt64(dr, "N3RDGUARDIANMOBILENO"),
                                          CTHGUARDIANTELNO = BLLExtension.GetString(dr, "C3RDGUARDIANTELNO"),
                                          CTHGUARDIANEMAIL = BLLExtension.GetString(dr, "C3RDGUARDIANEMAILID"),

                                          CAADHAARCARD = BLLExtension.GetString(dr, "CAADHAARCARD"),
                                          CSHAADHAARCARD = BLLExtension.GetString(dr, "CSHAADHAARCARD"),
                                          CTHAADHAARCARD = BLLExtension.GetString(dr, "CTHAADHAARCARD"),

                                          NNUMBEROFCOPARCENERSORMEMBERS = BLLExtension.GetInt32(dr, "NNUMBEROFCOPARCENERSORMEMBERS"),

                                          NGENDEROFKARTA = BLLExtension.GetInt32(dr, "NGENDEROFKARTA"),

                                          NAADHAAROFKARTA = BLLExtension.GetInt64(dr, "NAADHAAROFKARTA"),

                                          NANCESTRALFLAG = BLLExtension.GetInt32(dr, "NANCESTRALFLAG"),

                                          DDATEOFFORMATION = BLLExtension.GetNullableDateTime(dr, "DDATEOFFORMATION"),

                                          DDOBOFKARTA = BLLExtension.GetNullableDateTime(dr, "DDOBOFKARTA"),

                                          CNAMEOFKARTA = BLLExtension.GetString(dr, "CNAMEOFKARTA"),

                                          CFATHERSNAMEOFKARTA = BLLExtension.GetString(dr, "CFATHERSNAMEOFKARTA"),

                                          CPANOFKARTA = BLLExtension.GetString(dr, "CPANOFKARTA"),

                                          CAADHAARAUTHENTICATEDWITHUIDAI = BLLExtension.GetString(dr, "CAADHAARAUTHENTICATEDWITHUIDAI"),

                                          CREASONFORNONUPDATIONOFAADHAAR = BLLExtension.GetString(dr, "CREASONFORNONUPDATIONOFAADHAAR"),

                                          CSHAADHAARAUTHWITHUIDAI = BLLExtension.GetString(dr, "CSHAADHAARAUTHWITHUIDAI"),

                                          CSHREASONFORNONUPOFAADHAAR = BLLExtension.GetString(dr, "CSHREASONFORNONUPOFAADHAAR"),

                                          CTHAADHAARAUTHWITHUIDAI = BLLExtension.GetString(dr, "CTHAADHAARAUTHWITHUIDAI"),

                                          CTHREASONFORNONUPOFAADHAAR = BLLExtension.GetString(dr, "CTHREASONFORNONUPOFAADHAAR"),

                                          CUPIID = BLLExtension.GetString(dr, "CUPIID"),

                                          DDOCUMENTRECEIVEDDATE = BLLExtension.GetDateTime(dr, "DDOCUMENTRECEIVEDDATE"),
                                          CGSECIDT = dt.Columns.Contains("CGSECIDTFLAG") ? BLLExtension.GetString(dr, "CGSECIDTFLAG") : string.Empty,
                                          CKARTAVIRTUALID = dt.Columns.Contains("CVIDKARTA") ? BLLExtension.GetString(dr, "CVIDKARTA") : string.Empty,
                                          CFIRSTHOLDERVIRTUALID = dt.Columns.Contains("CVIDFIRSTHOLDER") ? BLLExtension.GetString(dr, "CVIDFIRSTHOLDER") : string.Empty,
                                          CSECONDHOLDERVIRTUALID = dt.Columns.Contains("CVIDSECONDHOLDER") ? BLLExtension.GetString(dr, "CVIDSECONDHOLDER") : string.Empty,
                                          CTHIRDHOLDERVIRTUALID = dt.Columns.Contains("CVIDTHIRDHOLDER") ? BLLExtension.GetString(dr, "CVIDTHIRDHOLDER") : string.Empty,
                                          CFIRSTNOMINEEVIRTUALID = dt.Columns.Contains("CVIDFIRSTNOMINEE") ? BLLExtension.GetString(dr, "CVIDFIRSTNOMINEE") : string.Empty,
                                          CSECONDNOMINEEVIRTUALID = dt.Columns.Contains("CVIDSECONDNOMINEE") ? BLLExtension.GetString(dr, "CVIDSECONDNOMINEE") : string.Empty,
                                          CTHIRDNOMINEEVIRTUALID = dt.Columns.Contains("CVIDTHIRDNOMINEE") ? BLLExtension.GetString(dr, "CVIDTHIRDNOMINEE") : string.Empty,

                                          clientCoparcener = FillClientCoprcenerList(dtCoparcener.Select(string.Format("CCLIENTBOID = '{0}'", BLLExtension.GetString(dr, "CCLIENTBOID")))),

                                          clientPOA = FillClientPOA(dtpoa.Select(string.Format("CCLIENTBOID = '{0}'", BLLExtension.GetString(dr, "CCLIENTBOID")))),


                                      }).ToList();
            // Same log text as FillClientModify, with 'FillClientModifyOnAdd' as the method name
            // and the number of records mapped as the count.
            if (_CurrentUser.IsBranchLogin)
            {
                // for Branch Hit Log
                string CntDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _modClientModofication.GetType().FullName, _modClientModofication.Count);

                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, CntDetails);
            }
            // Returned to GetClientModificationOnAdd, which serializes it.
            return _modClientModofication;

        }


        /// <summary>
        /// Maps the coparcener rows selected for one client record to modCoparcenerMaster entries,
        /// turning coded columns into labels or a boolean. Both record mappers call it once per
        /// record; a null or empty array yields an empty list, never null.
        /// </summary>
        private List<Model.Masters.modCoparcenerMaster> FillClientCoprcenerList(DataRow[] datarows)
        {
            List<Model.Masters.modCoparcenerMaster> _modCoparcenerMaster = new List<modCoparcenerMaster>();
            // The count test must stay in front of CopyToDataTable, which throws
            // InvalidOperationException on an empty sequence.
            if (datarows != null && datarows.Count() > 0)
            {
                // One copied table lets Columns.Contains test the optional columns of the rows
                // Select returned.
                DataTable dt = datarows.CopyToDataTable<DataRow>();

                // NCOPARCENERORMEMBER '1' becomes 'Coparcener' and anything else 'Member'; NGENDER
                // '1' becomes 'Male' and anything else, empty included, 'Female'. CAPPOINTASKARTA
                // is true only when the column exists and holds exactly 'Y', so 'y' or a missing
                // column gives false.
                _modCoparcenerMaster = (from DataRow dr in dt.Rows
                                        select new Model.Masters.modCoparcenerMaster
                                        {
                                            // Optional columns fall back to 0, a single space for
                                            // CADDITIONDELETION, an empty string, or null for the
                                            // karta Aadhaar, which is read here with
                                            // GetNullableInt64 while both record mappers read a
                                            // column of that name with GetInt64.
                                            NCOPARCENERMEMBERID = dt.Columns.Contains("NCOPARCENERMEMBERID") ? BLLExtension.GetInt32(dr, "NCOPARCENERMEMBERID") : 0,

                                            CADDITIONDELETION = dt.Columns.Contains("CADDITIONDELETION") ? BLLExtension.GetString(dr, "CADDITIONDELETION") : " ",

                                            CCOPARCENERORMEMBERNAME = BLLExtension.GetString(dr, "CCOPARCENERORMEMBERNAME"),

                                            CRELATIONWITHKARTA = BLLExtension.GetString(dr, "CRELATIONWITHKARTA"),

                                            NCOPARCENERORMEMBER = BLLExtension.GetString(dr, "NCOPARCENERORMEMBER") == "1" ? "Coparcener" : "Member",

                                            NGENDER = BLLExtension.GetString(dr, "NGENDER") == "1" ? "Male" : "Female",

                                            DDATEOFBIRTH = BLLExtension.GetNullableDateTime(dr, "DDATEOFBIRTH"),

                                            CAPPOINTASKARTA = dt.Columns.Contains("CAPPOINTASKARTA") && BLLExtension.GetString(dr, "CAPPOINTASKARTA") == "Y",

                                            CCHANGEOFKARTAREASON = dt.Columns.Contains("CCHANGEOFKARTAREASON") ? BLLExtension.GetInt32(dr, "CCHANGEOFKARTAREASON") : 0,

                                            CFATHERSNAMEOFKARTA = dt.Columns.Contains("CFATHERSNAMEOFKARTA") ? BLLExtension.GetString(dr, "CFATHERSNAMEOFKARTA") : string.Empty,

                                            CPANOFKARTA = dt.Columns.Contains("CPANOFKARTA") ? BLLExtension.GetString(dr, "CPANOFKARTA") : string.Empty,

                                            NAADHAAROFKARTA = dt.Columns.Contains("NAADHAAROFKARTA") ? BLLExtension.GetNullableInt64(dr, "NAADHAAROFKARTA") : null,


                                        }).ToList();
            }

            // Empty list when no rows matched; the record mappers assign it to clientCoparcener as
            // is.
            return _modCoparcenerMaster;
        }
    }
}
