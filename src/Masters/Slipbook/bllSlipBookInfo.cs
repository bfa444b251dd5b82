/*
 * Reads slip book records through dalSlipBookInfo and turns each returned DataTable row into a
 * typed model, with one getter per slip kind, each built on the user given to the constructor.
 * getAllDetails drives the flow. It loads the book rows, and when a book number is given it copies
 * the first row's slip range into the request. It then loads stopped slips and picks one or two
 * kind-specific lists by the exact text of CSLIPBOOK. Every list goes into a ListContainer, which
 * is handed to bllBase.ZipWithSerialization. Each getter returns null rather than an empty list
 * when its query yields no rows, and otherwise writes a branch hit log entry for branch logins.
 */
using System;
using DataAccessLayer.Masters.Slipbook;
using System.Data;
using System.Linq;
using Model.Masters.Slipbook;
using Model;


namespace BusinessLogicLayer.Masters.Slipbook
{
    /// <summary>
    /// The only state held is the current user. getAllDetails changes the request object it is
    /// given, so after that call a caller cannot assume the object still holds the values it sent.
    /// </summary>
    public class bllSlipBookInfo
    {
        /// <summary>
        /// This user is passed to every dalSlipBookInfo created here and is read for IsBranchLogin
        /// and LoginName when logging. It is public and settable, so replacing it affects every
        /// later call on the same instance.
        /// </summary>
        public Model.User.modUsers _CurrentUser { get; set; }

        /// <summary>
        /// The user is stored as given with no null check; it is first read only when one of the
        /// methods runs.
        /// </summary>
        public bllSlipBookInfo(Model.User.modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }

        /// <summary>
        /// Loads the slip book rows for the request and maps each one to modSlipDetails. When the
        /// table has no rows it returns null, not an empty list, and getAllDetails relies on that
        /// null to skip every further query.
        /// </summary>
        public System.Collections.Generic.List<modSlipDetails> getSlipBookDetails(modSlipBookInfo _objSlipBookInfo)
        {
            dalSlipBookInfo objdal = new dalSlipBookInfo(_CurrentUser);
            DataTable dtblSlipBook = objdal.getSlipBookDetails(_objSlipBookInfo);
            // Returning here also skips the branch log, so an empty result leaves no log entry.
            if (dtblSlipBook.Rows.Count == 0) return null;
            // A start or end slip number of exactly 10 characters is left-padded with spaces to
            // 12, and any other length passes through unchanged. For example "1234567890" becomes
            // two spaces followed by "1234567890", while an 11 or 12 character value is kept as
            // read. Each of these two fields calls GetString twice, once for the length test and
            // once for the value.
            var _lst = dtblSlipBook.Rows.Cast<DataRow>().Select(dr => new modSlipDetails()
            {
                NBOOKNO = BLLExtension.GetInt64(dr, "NBOOKNO"),
                DISSUEDATE = BLLExtension.GetDateTime(dr, "DISSUEDATE"),
                CSTARTSLIP = BLLExtension.GetString(dr, "CSTARTSLIPNO").Length == 10 ? BLLExtension.GetString(dr, "CSTARTSLIPNO").PadLeft(12) : BLLExtension.GetString(dr, "CSTARTSLIPNO"),
                CENDSLIP = BLLExtension.GetString(dr, "CENDSLIPNO").Length == 10 ? BLLExtension.GetString(dr, "CENDSLIPNO").PadLeft(12) : BLLExtension.GetString(dr, "CENDSLIPNO"),
                NSTARTSLIP = BLLExtension.GetInt64(dr, "NSTARTSLIP"),
                NENDSLIP = BLLExtension.GetInt64(dr, "NENDSLIP"),
                NOOFSLIP = BLLExtension.GetInt32(dr, "NOOFSLIP"),
                CUSRID = BLLExtension.GetString(dr, "CUSRID"),
                CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),
                CLIENTNAME = BLLExtension.GetString(dr, "CLIENTNAME"),
                DDESPATCHDATE = BLLExtension.GetNullableDateTime(dr, "DDESPATCHDATE"),
                CDESPATCHDESC = BLLExtension.GetString(dr, "CDESPATCHDESC"),
                CREFERENCE = BLLExtension.GetString(dr, "CREFERENCE"),
                CSERIALNOPFX = BLLExtension.GetString(dr, "CSERIALNOPFX")
            }).ToList();
            // A branch user gets a log entry of three parts joined by Environment.NewLine: the
            // method name, the full type name of the list, and the row count. For four rows this
            // is "getSlipBookDetails", then the generic List type name, then "4".
            if (_CurrentUser.IsBranchLogin)
            {
                // GetCurrentMethod is evaluated in the method body rather than inside the Select
                // lambda, so it yields this method's own name and not a compiler-made lambda name.
                string _mstr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _lst.GetType().FullName, _lst.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, _mstr);
            }
            // The list returned here always holds at least one element, because an empty table
            // already returned null.
            return _lst;
        }

        /// <summary>
        /// Follows the same pattern for stopped slips: null on zero rows, the same 10-to-12 space
        /// padding of the slip number strings, and the same branch log. getAllDetails calls it
        /// after the request may have been given the book's slip range and serial prefix, so it
        /// sees those values.
        /// </summary>
        public System.Collections.Generic.List<modStoppedSlipDetails> getStoppedSlipBookDetails(modSlipBookInfo _objSlipBookInfo)
        {
            dalSlipBookInfo objdal = new dalSlipBookInfo(_CurrentUser);
            DataTable dtblSlipBook = objdal.getStoppedSlipBookDetails(_objSlipBookInfo);
            // A null here is added to the container by getAllDetails as it stands, alongside the
            // other collections.
            if (dtblSlipBook.Rows.Count == 0) return null;
            var _lst = dtblSlipBook.Rows.Cast<DataRow>().Select(dr => new modStoppedSlipDetails()
            {
                CSTARTSLIPNO = BLLExtension.GetString(dr, "CSTARTSLIPNO").Length == 10 ? BLLExtension.GetString(dr, "CSTARTSLIPNO").PadLeft(12) : BLLExtension.GetString(dr, "CSTARTSLIPNO"),
                CENDSLIPNO = BLLExtension.GetString(dr, "CENDSLIPNO").Length == 10 ? BLLExtension.GetString(dr, "CENDSLIPNO").PadLeft(12) : BLLExtension.GetString(dr, "CENDSLIPNO"),
                DDATE = BLLExtension.GetNullableDateTime(dr, "DDATE"),
                CYES_NO = BLLExtension.GetString(dr, "CYES_NO"),
                CUSRID = BLLExtension.GetString(dr, "CUSRID"),
                CREMARKS = BLLExtension.GetString(dr, "CREMARKS")
            }).ToList();
            // The log entry has the same layout as the book log, with this method's name and the
            // stopped slip list type.
            if (_CurrentUser.IsBranchLogin)
            {
                string _mstr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _lst.GetType().FullName, _lst.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, _mstr);
            }
            return _lst;
        }

        /// <summary>
        /// Builds the whole slip book response for one request. Collections are added in this
        /// order: the book rows, then the stopped slips, then the kind-specific list or lists. If
        /// the book query returns nothing, only that null is added and the container is zipped
        /// without any further query.
        /// </summary>
        public Model.Settings.modZipClass getAllDetails(modSlipBookInfo objSlipBook)
        {
            ListContainer dcObj = new ListContainer();

            dalSlipBookInfo objdal = new dalSlipBookInfo(_CurrentUser);

            // The book list is added before the null test, so the container receives it even when
            // it is null.
            var _lstSlipBook = getSlipBookDetails(objSlipBook);
            dcObj.AddCollection(_lstSlipBook);
            // Everything below depends on the book query having returned rows. A missing or
            // unmatched book therefore yields neither stopped slips nor kind-specific lists.
            if (_lstSlipBook != null)
            {
                if (_lstSlipBook.Count > 0)
                {
                    // The request is narrowed only when a positive book number is given. The first
                    // returned row's NSTARTSLIP, NENDSLIP and CSERIALNOPFX then overwrite the
                    // request's own values, and the stopped slip and kind-specific queries that
                    // follow receive that range. For example, if book 12's first row spans 1001 to
                    // 1050, the later queries get 1001 and 1050. Without a book number, the
                    // request keeps whatever range the caller set.
                    if (objSlipBook.NBOOKNO != null && objSlipBook.NBOOKNO > 0)
                    {
                        // The three FirstOrDefault calls all read the same first element of the
                        // list.
                        objSlipBook.NSTARTSLIP = _lstSlipBook.FirstOrDefault().NSTARTSLIP;
                        objSlipBook.NENDSLIP = _lstSlipBook.FirstOrDefault().NENDSLIP;
                        objSlipBook.CSERIALNOPFX = _lstSlipBook.FirstOrDefault().CSERIALNOPFX;
                    }
                }

                // This runs for every CSLIPBOOK value, including values the switch below does not
                // match.
                var _lstStoppedSlipBook = getStoppedSlipBookDetails(objSlipBook);
                dcObj.AddCollection(_lstStoppedSlipBook);
                // Matching is exact and case-sensitive on the display text. Any other value,
                // including null, adds no kind-specific list, and the container then holds only
                // the book and stopped slip collections.
                switch (objSlipBook.CSLIPBOOK)
                {
                    case "Account Transfer":
                        dcObj.AddCollection(getAccountTranfer(objSlipBook));
                        break;
                    case "CM Delivery Out":
                        dcObj.AddCollection(getCMDeliveryOut(objSlipBook));
                        break;
                    case "CM Pool to Pool":
                        dcObj.AddCollection(getPoolToPool(objSlipBook));
                        break;
                    case "Inter Settlement":
                        dcObj.AddCollection(getInterSettlement(objSlipBook));
                        break;
                    case "Inter Depository":
                        dcObj.AddCollection(getInterDepository(objSlipBook));
                        break;
                    case "CM Pay Out to Client":
                        dcObj.AddCollection(getCMPayOut(objSlipBook));
                        break;
                    case "Pledge Instructions":
                        dcObj.AddCollection(getPledgeInstruction(objSlipBook));
                        break;
                    // Client Combined Instruction adds two lists. First come the combined slips.
                    // Then CSLIPBOOK on the request is overwritten with "Inter Depository", and
                    // the inter depository slips are fetched through the same getBookTypeDetails
                    // call with the other request values unchanged. The overwritten CSLIPBOOK
                    // remains on the caller's object after this method returns.
                    case "Client Combined Instruction":
                        dcObj.AddCollection(getClientCombined(objSlipBook));
                        objSlipBook.CSLIPBOOK = "Inter Depository";
                        dcObj.AddCollection(getInterDepository(objSlipBook));
                        break;
                }
            }
            // The returned modZipClass is whatever ZipWithSerialization produces from the
            // container as filled above, null entries included.
            return bllBase.ZipWithSerialization(dcObj);
        }

        /// <summary>
        /// Fn to get Account Transfer information
        /// </summary>
        /// <param name="_objSlipBookInfo"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<modAccountTransferSlips> getAccountTranfer(modSlipBookInfo _objSlipBookInfo)
        {
            // Each of the seven kind-specific getters has the same shape: a new dalSlipBookInfo, a
            // call to getBookTypeDetails with the request, null on zero rows, a row-to-model
            // mapping, and the branch log. Which rows come back is decided inside
            // getBookTypeDetails from the request, so the getters differ only in the model type
            // they build and the columns they read.
            dalSlipBookInfo objdal = new dalSlipBookInfo(_CurrentUser);
            DataTable dtblAccount = objdal.getBookTypeDetails(_objSlipBookInfo);
            if (dtblAccount.Rows.Count == 0) return null;
            var _lstDetails = dtblAccount.Rows.Cast<DataRow>().Select(dr => new modAccountTransferSlips()
            {
                NSERIALNO = BLLExtension.GetInt64(dr, "NSERIALNO"),
                DDATEOFISSUE = BLLExtension.GetDateTime(dr, "DDATEOFISSUE").ToString("dd/MM/yyyy"),
                DEXECUTIONDATE = BLLExtension.GetDateTime(dr, "DEXECUTIONDATE").ToString("dd/MM/yyyy"),
                CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                CISINNAME = BLLExtension.GetString(dr, "CISINNAME"),
                NQUANTITY = BLLExtension.GetNullableDouble(dr, "NQUANTITY",3),
                CMARKETCODE = BLLExtension.GetString(dr, "CMARKETCODE"),
                CSETTLEMENTNO = BLLExtension.GetString(dr, "CSETTLEMENTNO"),
                COTHERDPID = BLLExtension.GetString(dr, "COTHERDPID"),
                COTHERCLIENTBOID = BLLExtension.GetString(dr, "COTHERCLIENTBOID"),
                CINTERNO = BLLExtension.GetString(dr, "CINTERNO"),
                CBOINSTRUCTIONREF = BLLExtension.GetString(dr, "CBOINSTRUCTIONREF"),
                CMAKER = BLLExtension.GetString(dr, "CMAKER"),
                CCHECKER = BLLExtension.GetString(dr, "CCHECKER"),
                CRECHECKER = BLLExtension.GetString(dr, "CRECHECKER"),
                DINSTDATETIME = dr["DINSTDATETIME"] != DBNull.Value ? Convert.ToDateTime(dr["DINSTDATETIME"]).ToString("G") : string.Empty,
                CSTATUS = BLLExtension.GetString(dr, "CSTATUS"),
                NCONSIDERATIONAMT = BLLExtension.GetDecimal(dr, "NCONSIDERATION"),
                CTRANSFERREASON = BLLExtension.GetString(dr, "CTRANSFERREASON")
            }).ToList();

            // Branch logging here uses this method's name and the account transfer list type.
            if (_CurrentUser.IsBranchLogin)
            {
                string _mstr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _lstDetails.GetType().FullName, _lstDetails.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, _mstr);
            }
            return _lstDetails;
        }

        /// <summary>
        /// Fn to get Inter Depository informaiton
        /// </summary>
        /// <param name="_objSlipBookInfo"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<modInterDepSlips> getInterDepository(modSlipBookInfo _objSlipBookInfo)
        {
            // Maps the common columns plus CTARGETCLIENTID, with no other DP or other client
            // columns. getAllDetails calls it both for "Inter Depository" and as the second half
            // of "Client Combined Instruction", so any change affects both responses.
            dalSlipBookInfo objdal = new dalSlipBookInfo(_CurrentUser);
            DataTable dtblAccount = objdal.getBookTypeDetails(_objSlipBookInfo);
            if (dtblAccount.Rows.Count == 0) return null;
            var _lstDetails = dtblAccount.Rows.Cast<DataRow>().Select(dr => new modInterDepSlips()
            {
                NSERIALNO = BLLExtension.GetInt64(dr, "NSERIALNO"),
                DDATEOFISSUE = BLLExtension.GetDateTime(dr, "DDATEOFISSUE").ToString("dd/MM/yyyy"),
                DEXECUTIONDATE = BLLExtension.GetDateTime(dr, "DEXECUTIONDATE").ToString("dd/MM/yyyy"),
                CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                CISINNAME = BLLExtension.GetString(dr, "CISINNAME"),
                NQUANTITY = BLLExtension.GetNullableDouble(dr, "NQUANTITY",3),
                CMARKETCODE = BLLExtension.GetString(dr, "CMARKETCODE"),
                CSETTLEMENTNO = BLLExtension.GetString(dr, "CSETTLEMENTNO"),
                CTARGETCLIENTID = BLLExtension.GetString(dr, "CTARGETCLIENTID"),
                CINTERNO = BLLExtension.GetString(dr, "CINTERNO"),
                CBOINSTRUCTIONREF = BLLExtension.GetString(dr, "CBOINSTRUCTIONREF"),
                CMAKER = BLLExtension.GetString(dr, "CMAKER"),
                CCHECKER = BLLExtension.GetString(dr, "CCHECKER"),
                CRECHECKER = BLLExtension.GetString(dr, "CRECHECKER"),
                DINSTDATETIME = dr["DINSTDATETIME"] != DBNull.Value ? Convert.ToDateTime(dr["DINSTDATETIME"]).ToString("G") : string.Empty,
                CSTATUS = BLLExtension.GetString(dr, "CSTATUS"),
                NCONSIDERATIONAMT = BLLExtension.GetDecimal(dr, "NCONSIDERATION"),
                CTRANSFERREASON = BLLExtension.GetString(dr, "CTRANSFERREASON")
            }).ToList();
            // In the Client Combined path this logs a second entry for the same request, after the
            // combined list's own entry.
            if (_CurrentUser.IsBranchLogin)
            {
                string _mstr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _lstDetails.GetType().FullName, _lstDetails.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, _mstr);
            }
            return _lstDetails;
        }

        /// <summary>
        /// Fn to get Client Combined information
        /// </summary>
        /// <param name="_objSlipBookInfo"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<modClientCombinedSlips> getClientCombined(modSlipBookInfo _objSlipBookInfo)
        {
            // Reads exactly the same columns as getAccountTranfer, including the consideration and
            // transfer reason, but fills modClientCombinedSlips. In getAllDetails it is followed
            // by an inter depository fetch on the same request.
            dalSlipBookInfo objdal = new dalSlipBookInfo(_CurrentUser);
            DataTable dtblAccount = objdal.getBookTypeDetails(_objSlipBookInfo);
            if (dtblAccount.Rows.Count == 0) return null;
            var _lstDetails = dtblAccount.Rows.Cast<DataRow>().Select(dr => new modClientCombinedSlips()
            {
                NSERIALNO = BLLExtension.GetInt64(dr, "NSERIALNO"),
                DDATEOFISSUE = BLLExtension.GetDateTime(dr, "DDATEOFISSUE").ToString("dd/MM/yyyy"),
                DEXECUTIONDATE = BLLExtension.GetDateTime(dr, "DEXECUTIONDATE").ToString("dd/MM/yyyy"),
                CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                CISINNAME = BLLExtension.GetString(dr, "CISINNAME"),
                NQUANTITY = BLLExtension.GetNullableDouble(dr, "NQUANTITY",3),
                CMARKETCODE = BLLExtension.GetString(dr, "CMARKETCODE"),
                CSETTLEMENTNO = BLLExtension.GetString(dr, "CSETTLEMENTNO"),
                COTHERDPID = BLLExtension.GetString(dr, "COTHERDPID"),
                COTHERCLIENTBOID = BLLExtension.GetString(dr, "COTHERCLIENTBOID"),
                CINTERNO = BLLExtension.GetString(dr, "CINTERNO"),
                CBOINSTRUCTIONREF = BLLExtension.GetString(dr, "CBOINSTRUCTIONREF"),
                CMAKER = BLLExtension.GetString(dr, "CMAKER"),
                CCHECKER = BLLExtension.GetString(dr, "CCHECKER"),
                CRECHECKER = BLLExtension.GetString(dr, "CRECHECKER"),
                DINSTDATETIME = dr["DINSTDATETIME"] != DBNull.Value ? Convert.ToDateTime(dr["DINSTDATETIME"]).ToString("G") : string.Empty,
                CSTATUS = BLLExtension.GetString(dr, "CSTATUS"),
                NCONSIDERATIONAMT = BLLExtension.GetDecimal(dr, "NCONSIDERATION"),
                CTRANSFERREASON = BLLExtension.GetString(dr, "CTRANSFERREASON")
            }).ToList();
            if (_CurrentUser.IsBranchLogin)
            {
                string _mstr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _lstDetails.GetType().FullName, _lstDetails.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, _mstr);
            }
            return _lstDetails;
        }

        /// <summary>
        /// Fn to get Pledge Request informaiton
        /// </summary>
        /// <param name="_objSlipBookInfo"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<modPledgeInstructSlips> getPledgeInstruction(modSlipBookInfo _objSlipBookInfo)
        {
            // Pledge rows use their own date columns. DTRANSACTIONDATE and DDATEOFPLEDGE become
            // day-first text, but DPLEDGERELEASEDATE is assigned the GetDateTime result without
            // formatting. The pledgee DP and client columns and the agreement number replace the
            // market, settlement, CINTERNO, consideration and transfer reason columns.
            dalSlipBookInfo objdal = new dalSlipBookInfo(_CurrentUser);
            DataTable dtblAccount = objdal.getBookTypeDetails(_objSlipBookInfo);
            if (dtblAccount.Rows.Count == 0) return null;
            var _lstDetails = dtblAccount.Rows.Cast<DataRow>().Select(dr => new modPledgeInstructSlips()
            {
                NSERIALNO = BLLExtension.GetInt64(dr, "NSERIALNO"),
                DTRANSACTIONDATE = BLLExtension.GetDateTime(dr, "DTRANSACTIONDATE").ToString("dd/MM/yyyy"),
                DDATEOFPLEDGE = BLLExtension.GetDateTime(dr, "DDATEOFPLEDGE").ToString("dd/MM/yyyy"),
                CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                CISINNAME = BLLExtension.GetString(dr, "CISINNAME"),
                NQUANTITY = BLLExtension.GetNullableDouble(dr, "NQUANTITY",3),
                DPLEDGERELEASEDATE = BLLExtension.GetDateTime(dr, "DPLEDGERELEASEDATE"),
                CAGREEMENTNO = BLLExtension.GetString(dr, "CAGREEMENTNO"),
                CPLEDGEEDPID = BLLExtension.GetString(dr, "CPLEDGEEDPID"),
                CPLEDGEECLIENTID = BLLExtension.GetString(dr, "CPLEDGEECLIENTID"),
                CBOINSTRUCTIONREF = BLLExtension.GetString(dr, "CBOINSTRUCTIONREF"),
                CMAKER = BLLExtension.GetString(dr, "CMAKER"),
                CCHECKER = BLLExtension.GetString(dr, "CCHECKER"),
                CRECHECKER = BLLExtension.GetString(dr, "CRECHECKER"),
                DINSTDATETIME = dr["DINSTDATETIME"] != DBNull.Value ? Convert.ToDateTime(dr["DINSTDATETIME"]).ToString("G") : string.Empty,
                CSTATUS = BLLExtension.GetString(dr, "CSTATUS")
            }).ToList();
            if (_CurrentUser.IsBranchLogin)
            {
                string _mstr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _lstDetails.GetType().FullName, _lstDetails.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, _mstr);
            }
            return _lstDetails;
        }

        /// <summary>
        /// Fn to get Inter Settlement informaiton
        /// </summary>
        /// <param name="_objSlipBookInfo"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<modInterSettlementSlips> getInterSettlement(modSlipBookInfo _objSlipBookInfo)
        {
            // Reads separate from and to market codes and settlement numbers in place of a single
            // market and settlement pair. It reads no consideration or transfer reason columns.
            dalSlipBookInfo objdal = new dalSlipBookInfo(_CurrentUser);
            DataTable dtblAccount = objdal.getBookTypeDetails(_objSlipBookInfo);
            if (dtblAccount.Rows.Count == 0) return null;
            var _lstDetails = dtblAccount.Rows.Cast<DataRow>().Select(dr => new modInterSettlementSlips()
            {
                NSERIALNO = BLLExtension.GetInt64(dr, "NSERIALNO"),
                DDATEOFISSUE = BLLExtension.GetDateTime(dr, "DDATEOFISSUE").ToString("dd/MM/yyyy"),
                DEXECUTIONDATE = BLLExtension.GetDateTime(dr, "DEXECUTIONDATE").ToString("dd/MM/yyyy"),
                CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                CISINNAME = BLLExtension.GetString(dr, "CISINNAME"),
                NQUANTITY = BLLExtension.GetNullableDouble(dr, "NQUANTITY",3),
                CFROMMARKETCODE = BLLExtension.GetString(dr, "CFROMMARKETCODE"),
                CFROMSETTLEMENTNO = BLLExtension.GetString(dr, "CFROMSETTLEMENTNO"),
                CTOMARKETCODE = BLLExtension.GetString(dr, "CTOMARKETCODE"),
                CTOSETTLEMENTNO = BLLExtension.GetString(dr, "CTOSETTLEMENTNO"),
                CINTERNO = BLLExtension.GetString(dr, "CINTERNO"),
                CBOINSTRUCTIONREF = BLLExtension.GetString(dr, "CBOINSTRUCTIONREF"),
                CMAKER = BLLExtension.GetString(dr, "CMAKER"),
                CCHECKER = BLLExtension.GetString(dr, "CCHECKER"),
                CRECHECKER = BLLExtension.GetString(dr, "CRECHECKER"),
                DINSTDATETIME = dr["DINSTDATETIME"] != DBNull.Value ? Convert.ToDateTime(dr["DINSTDATETIME"]).ToString("G") : string.Empty,
                CSTATUS = BLLExtension.GetString(dr, "CSTATUS")
            }).ToList();
            if (_CurrentUser.IsBranchLogin)
            {
                string _mstr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _lstDetails.GetType().FullName, _lstDetails.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, _mstr);
            }
            return _lstDetails;
        }

        /// <summary>
        /// Fn to get CM Delivery Out information
        /// </summary>
        /// <param name="_objSlipBookInfo"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<modCMDeiverylOutSlips> getCMDeliveryOut(modSlipBookInfo _objSlipBookInfo)
        {
            // Reads the common columns plus CCBMPID, with no consideration or transfer reason
            // columns.
            dalSlipBookInfo objdal = new dalSlipBookInfo(_CurrentUser);
            DataTable dtblAccount = objdal.getBookTypeDetails(_objSlipBookInfo);
            if (dtblAccount.Rows.Count == 0) return null;
            var _lstDetails = dtblAccount.Rows.Cast<DataRow>().Select(dr => new modCMDeiverylOutSlips()
            {
                NSERIALNO = BLLExtension.GetInt64(dr, "NSERIALNO"),
                DDATEOFISSUE = BLLExtension.GetDateTime(dr, "DDATEOFISSUE").ToString("dd/MM/yyyy"),
                DEXECUTIONDATE = BLLExtension.GetDateTime(dr, "DEXECUTIONDATE").ToString("dd/MM/yyyy"),
                CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                CISINNAME = BLLExtension.GetString(dr, "CISINNAME"),
                NQUANTITY = BLLExtension.GetNullableDouble(dr, "NQUANTITY",3),
                CMARKETCODE = BLLExtension.GetString(dr, "CMARKETCODE"),
                CSETTLEMENTNO = BLLExtension.GetString(dr, "CSETTLEMENTNO"),
                CCBMPID = BLLExtension.GetString(dr, "CCBMPID"),
                CINTERNO = BLLExtension.GetString(dr, "CINTERNO"),
                CBOINSTRUCTIONREF = BLLExtension.GetString(dr, "CBOINSTRUCTIONREF"),
                CMAKER = BLLExtension.GetString(dr, "CMAKER"),
                CCHECKER = BLLExtension.GetString(dr, "CCHECKER"),
                CRECHECKER = BLLExtension.GetString(dr, "CRECHECKER"),
                DINSTDATETIME = dr["DINSTDATETIME"] != DBNull.Value ? Convert.ToDateTime(dr["DINSTDATETIME"]).ToString("G") : string.Empty,
                CSTATUS = BLLExtension.GetString(dr, "CSTATUS")
            }).ToList();

            if (_CurrentUser.IsBranchLogin)
            {
                string _mstr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _lstDetails.GetType().FullName, _lstDetails.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, _mstr);
            }
            return _lstDetails;
        }

        /// <summary>
        /// Fn to get Pool to Pool information
        /// </summary>
        /// <param name="_objSlipBookInfo"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<modPoolToPoolSlips> getPoolToPool(modSlipBookInfo _objSlipBookInfo)
        {
            // Reads the common columns plus CMBPID and the other market code and settlement
            // number, with no consideration columns.
            dalSlipBookInfo objdal = new dalSlipBookInfo(_CurrentUser);
            DataTable dtblAccount = objdal.getBookTypeDetails(_objSlipBookInfo);
            if (dtblAccount.Rows.Count == 0) return null;
            var _lstDetails = dtblAccount.Rows.Cast<DataRow>().Select(dr => new modPoolToPoolSlips()
            {
                NSERIALNO = BLLExtension.GetInt64(dr, "NSERIALNO"),
                DDATEOFISSUE = BLLExtension.GetDateTime(dr, "DDATEOFISSUE").ToString("dd/MM/yyyy"),
                DEXECUTIONDATE = BLLExtension.GetDateTime(dr, "DEXECUTIONDATE").ToString("dd/MM/yyyy"),
                CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                CISINNAME = BLLExtension.GetString(dr, "CISINNAME"),
                NQUANTITY = BLLExtension.GetNullableDouble(dr, "NQUANTITY",3),
                CMARKETCODE = BLLExtension.GetString(dr, "CMARKETCODE"),
                CSETTLEMENTNO = BLLExtension.GetString(dr, "CSETTLEMENTNO"),
                CMBPID = BLLExtension.GetString(dr, "CMBPID"),
                COTHERMARKETCODE = BLLExtension.GetString(dr, "COTHERMARKETCODE"),
                COTHERSETTLEMENTNO = BLLExtension.GetString(dr, "COTHERSETTLEMENTNO"),
                CINTERNO = BLLExtension.GetString(dr, "CINTERNO"),
                CBOINSTRUCTIONREF = BLLExtension.GetString(dr, "CBOINSTRUCTIONREF"),
                CMAKER = BLLExtension.GetString(dr, "CMAKER"),
                CCHECKER = BLLExtension.GetString(dr, "CCHECKER"),
                CRECHECKER = BLLExtension.GetString(dr, "CRECHECKER"),
                DINSTDATETIME = dr["DINSTDATETIME"] != DBNull.Value ? Convert.ToDateTime(dr["DINSTDATETIME"]).ToString("G") : string.Empty,
                CSTATUS = BLLExtension.GetString(dr, "CSTATUS")
            }).ToList();
            if (_CurrentUser.IsBranchLogin)
            {
                string _mstr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _lstDetails.GetType().FullName, _lstDetails.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, _mstr);
            }
            return _lstDetails;
        }

        /// <summary>
        /// Fn to get CM Pay Out information
        /// </summary>
        /// <param name="_objSlipBookInfo"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<modCMPayOutlSlips> getCMPayOut(modSlipBookInfo _objSlipBookInfo)
        {
            // Reads the same column set as getAccountTranfer, into modCMPayOutlSlips.
            dalSlipBookInfo objdal = new dalSlipBookInfo(_CurrentUser);
            DataTable dtblAccount = objdal.getBookTypeDetails(_objSlipBookInfo);
            if (dtblAccount.Rows.Count == 0) return null;
            var _lstDetails = dtblAccount.Rows.Cast<DataRow>().Select(dr => new modCMPayOutlSlips()
            {
                NSERIALNO = BLLExtension.GetInt64(dr, "NSERIALNO"),
                DDATEOFISSUE = BLLExtension.GetDateTime(dr, "DDATEOFISSUE").ToString("dd/MM/yyyy"),
                DEXECUTIONDATE = BLLExtension.GetDateTime(dr, "DEXECUTIONDATE").ToString("dd/MM/yyyy"),
                CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                CISINNAME = BLLExtension.GetString(dr, "CISINNAME"),
                NQUANTITY = BLLExtension.GetNullableDouble(dr, "NQUANTITY",3),
                CMARKETCODE = BLLExtension.GetString(dr, "CMARKETCODE"),
                CSETTLEMENTNO = BLLExtension.GetString(dr, "CSETTLEMENTNO"),
                COTHERDPID = BLLExtension.GetString(dr, "COTHERDPID"),
                COTHERCLIENTBOID = BLLExtension.GetString(dr, "COTHERCLIENTBOID"),
                CINTERNO = BLLExtension.GetString(dr, "CINTERNO"),
                CBOINSTRUCTIONREF = BLLExtension.GetString(dr, "CBOINSTRUCTIONREF"),
                CMAKER = BLLExtension.GetString(dr, "CMAKER"),
                CCHECKER = BLLExtension.GetString(dr, "CCHECKER"),
                CRECHECKER = BLLExtension.GetString(dr, "CRECHECKER"),
                DINSTDATETIME = dr["DINSTDATETIME"] != DBNull.Value ? Convert.ToDateTime(dr["DINSTDATETIME"]).ToString("G") : string.Empty,
                CSTATUS = BLLExtension.GetString(dr, "CSTATUS"),
                NCONSIDERATIONAMT = BLLExtension.GetDecimal(dr, "NCONSIDERATION"),
                CTRANSFERREASON = BLLExtension.GetString(dr, "CTRANSFERREASON")
            }).ToList();
            if (_CurrentUser.IsBranchLogin)
            {
                string _mstr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _lstDetails.GetType().FullName, _lstDetails.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, _mstr);
            }
            // Like every getter here, the returned list is never empty, since a table with no rows
            // returns null before the mapping.
            return _lstDetails;
        }
    }
}
