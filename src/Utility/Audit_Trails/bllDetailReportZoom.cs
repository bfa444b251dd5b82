/*
 * Fetches the before and after values for one changed section of a client record and returns them
 * serialized for the audit-trail detail zoom. The constructor stores the current user. That user
 * is passed to the data-access class and later checked for branch logging.
 * getDetailReportZoomDetails asks dalDetailReportZoom for a DataTable, keyed by the selected
 * option and the chosen summary row. A switch on the same option string then picks the model type
 * each row becomes. Each case maps rows column by column into a list, writes a hit-log entry for
 * branch logins and returns the serialized list, while an unmatched option yields a message and
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataAccessLayer;
using System.Data;
using DataAccessLayer.Utility.Audit_Trails;
using Model.Utility.AuditTrail;
using Model;
using Model.Utility;
using Model.Settings;

namespace BusinessLogicLayer.Utility.Audit_Trails
{
    /// <summary>
    /// Holds no state except the user. Each call builds its own data-access object, so one instance
    /// can serve repeated zoom requests for the same user.
    /// </summary>
    public class bllDetailReportZoom
    {
        /// <summary>
        /// Written by the constructor through curModUser. It is read for the data-access call, for
        /// the IsBranchLogin check and for the LoginName written to the hit log.
        /// </summary>
        private Model.User.modUsers _CurrentUser;

        /// <summary>
        /// The public setter lets the user be replaced after construction. Later calls then query
        /// and log under the new user.
        /// </summary>
        public Model.User.modUsers curModUser
        {
            get
            {
                return _CurrentUser;
            }
            set
            {
                _CurrentUser = value;
            }
        }

        /// <summary>
        /// The user is stored as given, with no check. Every later use of it goes through
        /// curModUser.
        /// </summary>
        public bllDetailReportZoom(Model.User.modUsers oUser)
        {
            this.curModUser = oUser;
        }

        /// <summary>
        /// _cboOption is sent to the data layer and also drives the switch below, so the table that
        /// comes back must have the columns the matching case reads. _currentrow is only passed
        /// through to the data layer and is not read here.
        /// </summary>
        public Model.Settings.modZipClass  getDetailReportZoomDetails(string _cboOption, modDetailReport _currentrow)
        {
            // A single DataTable serves every option. Each mapping below reads columns by name, so
            // a column missing for the chosen option surfaces only when that case runs.
            DataTable dtgetZoomResult = new dalDetailReportZoom(curModUser).getDetailReportZoomDetails(_cboOption, _currentrow);
            // A null table and a table with zero rows are both reported through SendException with
            // the summary-report text, before any option is examined.
            if (dtgetZoomResult == null || dtgetZoomResult.Rows.Count == 0)
                 Model.ExceptionFormating.SendException("Summary Report Client Details Not Found");
 
            // String switch matching is exact and case-sensitive. Callers must send these labels
            // character for character, including "Foreign/Corresspondance" as spelled and the two
            // spaces in "IInd  Holder Details". Any other text falls to default.
            switch (_cboOption)
            {
                case "Address":
                    List<AddressZoom> _objAddressZoom = new List<AddressZoom>();

                    // Each DataRow becomes one AddressZoom in row order. Each old column is paired
                    // with a new one across four address lines, pincode and fax. Dmodifieddate is
                    // the only field read through GetNullableDateTime rather than GetString.
                    _objAddressZoom = dtgetZoomResult.Rows.Cast<DataRow>().Select(
                        dr => new AddressZoom

                        {
                            Cclientaddress1old = dr.GetString("Cclientaddress1old"),
                            Cclientaddress1new = dr.GetString("Cclientaddress1new"),
                            Cclientaddress2old = dr.GetString("Cclientaddress2old"),
                            Cclientaddress2new = dr.GetString("Cclientaddress2new"),
                            Cclientaddress3old = dr.GetString("Cclientaddress3old"),
                            Cclientaddress3new = dr.GetString("Cclientaddress3new"),
                            Cclientaddress4old = dr.GetString("Cclientaddress4old"),
                            Cclientaddress4new = dr.GetString("Cclientaddress4new"),
                            Cclientpincodeold = dr.GetString("Cclientpincodeold"),
                            Cclientpincodenew = dr.GetString("Cclientpincodenew"),
                            Cclientfaxnoold = dr.GetString("Cclientfaxnoold"),
                            Cclientfaxnonew = dr.GetString("Cclientfaxnonew"),
                            Cclientmobilenoold = dr.GetString("Cclientmobilenoold"),
                            Cclienttelephonenonew = dr.GetString("Cclienttelephonenonew"),
                            Dmodifieddate = dr.GetNullableDateTime("Dmodifieddate")
                        }
                        ).ToList();
                    // Stays empty unless the user is a branch login, so non-branch requests write
                    // no log entry.
                    string logMessageAdress = string.Empty;
                    if (curModUser.IsBranchLogin)
                    {
                        // Argument 0 is Environment.NewLine, so the message has three lines: the
                        // method name getDetailReportZoomDetails, the full name of the generic
                        // list type, then the count. For a table of 3 rows the last line is 3.
                        logMessageAdress = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _objAddressZoom.GetType().FullName, _objAddressZoom.Count);
                        // The entry is filed under the user's LoginName, with the row count
                        // matching what is returned.
                        bllHelper.WriteBranchHitLog(curModUser.LoginName, logMessageAdress);

                    }
                    // Returning from inside the case ends the switch, so no break is needed. The
                    // serialized list is the method's result for this option.
                    return Serialization.Server.Serialize(_objAddressZoom);
                case "Bank Details":
                    List<BankDetailsZoom> _objBankDetailsZoom = new List<BankDetailsZoom>();
                    // Bank rows mix types. The account type old and new values are read with
                    // GetNullableInt32, while the address lines, pincode, account number, bank
                    // name and MICR code are read as strings.
                    _objBankDetailsZoom = dtgetZoomResult.Rows.Cast<DataRow>().Select(
                        dr => new BankDetailsZoom

                        {
                           Cbankaddress1old=dr.GetString("Cbankaddress1old"),
                            Cbankaddress1new = dr.GetString("Cbankaddress1new"),
                            Cbankaddress2old = dr.GetString("Cbankaddress2old"),
                            Cbankaddress2new = dr.GetString("Cbankaddress2new"),
                            Cbankaddress3old = dr.GetString("Cbankaddress3old"),
                            Cbankaddress3new = dr.GetString("Cbankaddress3new"),
                            Cbankaddress4old = dr.GetString("Cbankaddress4old"),
                            Cbankaddress4new = dr.GetString("Cbankaddress4new"),
                            Cbankpincodeold = dr.GetString("Cbankpincodeold"),
                            Cbankpincodenew = dr.GetString("Cbankpincodenew"),
                          
                            Cbankaccountnumberold = dr.GetString("Cbankaccountnumberold"),
                            Cbankaccountnumbernew = dr.GetString("Cbankaccountnumbernew"),
                            Nbankaccounttypeold = dr.GetNullableInt32("Nbankaccounttypeold"),
                            Nbankaccounttypenew = dr.GetNullableInt32("Nbankaccounttypenew"),
                            
                            Cbanknameold = dr.GetString("Cbanknameold"),
                            Cbanknamenew = dr.GetString("Cbanknamenew"),
                            Cbankmicrcodeold = dr.GetString("Cbankmicrcodeold"),
                            Cbankmicrcodenew = dr.GetString("Cbankmicrcodenew"),
                            Dmodifieddate = dr.GetNullableDateTime("Dmodifieddate")
                        }
          ).ToList();
                    string logMessageBankDetails = string.Empty;
                    if (curModUser.IsBranchLogin)
                    {
                        // Same three-line layout as the address case; only the list type name and
                        // the count differ.
                        logMessageBankDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _objBankDetailsZoom.GetType().FullName, _objBankDetailsZoom.Count);
                        bllHelper.WriteBranchHitLog(curModUser.LoginName, logMessageBankDetails);
                    }
                    // Logging happens before serialization, so an entry is written even if
                    // serializing the list then fails.
                    return Serialization.Server.Serialize(_objBankDetailsZoom);
                case "Branch/Family":
                    List<BranchFamily> _objBranchFamily = new List<BranchFamily>();

                    // Only the branch code and family code pairs plus the modification date are
                    // read for this option. The table needs no other columns here.
                    _objBranchFamily = dtgetZoomResult.Rows.Cast<DataRow>().Select(
                        dr => new BranchFamily

                        {
                            Cbranchcodeold = dr.GetString("Cbranchcodeold"),
                            Cbranchcodenew = dr.GetString("Cbranchcodenew"),
                            Cfamilycodeold = dr.GetString("Cfamilycodeold"),
                            Cfamilycodenew = dr.GetString("Cfamilycodenew"),
                            Dmodifieddate = dr.GetNullableDateTime("Dmodifieddate")
                        }
                        ).ToList();
                    string logMessageBranchFamily = string.Empty;
                    if (curModUser.IsBranchLogin)
                    {
                         // For branch users the log again records the method name, the
                         // BranchFamily list type and its count.
                         logMessageBranchFamily = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _objBranchFamily.GetType().FullName, _objBranchFamily.Count);
                         bllHelper.WriteBranchHitLog(curModUser.LoginName, logMessageBranchFamily);
                    }
                    return Serialization.Server.Serialize(_objBranchFamily);
                case "Client Name":
                    List<ClientName> _objClientName = new List<ClientName>();

                    // The smallest shape of all the options: one old/new client name pair and the
                    // modification date.
                    _objClientName = dtgetZoomResult.Rows.Cast<DataRow>().Select(
                        dr => new ClientName

                        {
                            Cclientnameold = dr.GetString("Cclientnameold"),
                            Cclientnamenew = dr.GetString("Cclientnamenew"),
                            Dmodifieddate = dr.GetNullableDateTime("Dmodifieddate")
                        }
                        ).ToList();
                    string logMessageClientName = string.Empty;
                    if (curModUser.IsBranchLogin)
                    {
                         // Logged in the same three-line form as the other cases.
                         logMessageClientName = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _objClientName.GetType().FullName, _objClientName.Count);
                         bllHelper.WriteBranchHitLog(curModUser.LoginName, logMessageClientName);
                    }
                    return Serialization.Server.Serialize(_objClientName);
                case "Foreign/Corresspondance":
                    List<ForeignCorr> _objForeignCorr = new List<ForeignCorr>();

                    // Foreign/correspondence rows carry four address line pairs, a pincode pair
                    // and a flag pair, all read as strings, plus the modification date.
                    _objForeignCorr = dtgetZoomResult.Rows.Cast<DataRow>().Select(
                        dr => new ForeignCorr

                        {
                            Cforcorraddress1old = dr.GetString("Cforcorraddress1old"),
                            Cforcorraddress1new = dr.GetString("Cforcorraddress1new"),
                            Cforcorraddress2old = dr.GetString("Cforcorraddress2old"),
                            Cforcorraddress2new = dr.GetString("Cforcorraddress2new"),
                            Cforcorraddress3old = dr.GetString("Cforcorraddress3old"),
                            Cforcorraddress3new = dr.GetString("Cforcorraddress3new"),
                            Cforcorraddress4old = dr.GetString("Cforcorraddress4old"),
                            Cforcorraddress4new = dr.GetString("Cforcorraddress4new"),
                            Cforcorrpincodeold = dr.GetString("Cforcorrpincodeold"),
                            Cforcorrpincodenew = dr.GetString("Cforcorrpincodenew"),
                            Cforcorrflagold = dr.GetString("Cforcorrflagold"),
                            Cforcorrflagnew = dr.GetString("Cforcorrflagnew"),
                            Dmodifieddate = dr.GetNullableDateTime("Dmodifieddate")
                        }
                        ).ToList();
                    string logMessageForeign = string.Empty;
                    if (curModUser.IsBranchLogin)
                    {
                         logMessageForeign = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _objForeignCorr.GetType().FullName, _objForeignCorr.Count);
                         bllHelper.WriteBranchHitLog(curModUser.LoginName, logMessageForeign);
                    }
                    return Serialization.Server.Serialize(_objForeignCorr);
                case "Guardian Details":
                    List<GuardianDetails> _objGuardianDetails = new List<GuardianDetails>();
                    // Guardian rows add name and date-of-birth pairs to the address and pincode
                    // pairs. Both dates of birth go through GetNullableDateTime, like
                    // Dmodifieddate.
                    _objGuardianDetails = dtgetZoomResult.Rows.Cast<DataRow>().Select(
                        dr => new GuardianDetails

                        {
                            Cguardianaddress1old = dr.GetString("Cguardianaddress1old"),
                            Cguardianaddress1new = dr.GetString("Cguardianaddress1new"),
                            Cguardianaddress2old = dr.GetString("Cguardianaddress2old"),
                            Cguardianaddress2new = dr.GetString("Cguardianaddress2new"),
                            Cguardianaddress3old = dr.GetString("Cguardianaddress3old"),
                            Cguardianaddress3new = dr.GetString("Cguardianaddress3new"),
                            Cguardianaddress4old = dr.GetString("Cguardianaddress4old"),
                            Cguardianaddress4new = dr.GetString("Cguardianaddress4new"),
                            Cguardianpincodeold = dr.GetString("Cguardianpincodeold"),
                            Cguardianpincodenew = dr.GetString("Cguardianpincodenew"),
                            Cguardiannameold = dr.GetString("Cguardiannameold"),
                            Cguardiannamenew = dr.GetString("Cguardiannamenew"),
                            Dguardiandobold = dr.GetNullableDateTime("Dguardiandobold"),
                            Dguardiandobnew = dr.GetNullableDateTime("Dguardiandobnew"),
                            Dmodifieddate = dr.GetNullableDateTime("Dmodifieddate")
                        }
                        ).ToList();
                    string logMessageGuardianDetails = string.Empty;
                    if (curModUser.IsBranchLogin)
                    {
                         // For branch users the message names the GuardianDetails list type and
                         // gives its count.
                         logMessageGuardianDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _objGuardianDetails.GetType().FullName, _objGuardianDetails.Count);
                         bllHelper.WriteBranchHitLog(curModUser.LoginName, logMessageGuardianDetails);
                    }
                    return Serialization.Server.Serialize(_objGuardianDetails);
                case "IIIrd Holder Details":
                    List<ThirdHldDetails> _objThirdHldDetails = new List<ThirdHldDetails>();
                    // Third-holder rows map name, father/husband name, email and SMS flag pairs
                    // from columns with the Cth prefix. The second-holder case maps the same four
                    // pairs from Csh columns.
                    _objThirdHldDetails = dtgetZoomResult.Rows.Cast<DataRow>().Select(
                        dr => new ThirdHldDetails

                        {
                            Cthirdholdernameold = dr.GetString("Cthirdholdernameold"),
                            Cthirdholdernamenew = dr.GetString("Cthirdholdernamenew"),
                            Cthfatherhusbandnameold = dr.GetString("Cthfatherhusbandnameold"),
                            Cthfatherhusbandnamenew = dr.GetString("Cthfatherhusbandnamenew"),
                            Cthemailold = dr.GetString("Cthemailold"),
                            Cthemailnew = dr.GetString("Cthemailnew"),
                            Cthsmsflagold = dr.GetString("Cthsmsflagold"),
                            Cthsmsflagnew = dr.GetString("Cthsmsflagnew"),
                            Dmodifieddate = dr.GetNullableDateTime("Dmodifieddate")
                        }
                        ).ToList();
                    string logMessageThirdHldDetails = string.Empty;
                    if (curModUser.IsBranchLogin)
                    {
                         logMessageThirdHldDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _objThirdHldDetails.GetType().FullName, _objThirdHldDetails.Count);
                         bllHelper.WriteBranchHitLog(curModUser.LoginName, logMessageThirdHldDetails);
                    }
                    return Serialization.Server.Serialize(_objThirdHldDetails);
                // The label holds two spaces between "IInd" and "Holder". A single space would not
                // match and would fall through to default.
                case "IInd  Holder Details":
                    List<SecondHldDetails> _objSecondHldDetails = new List<SecondHldDetails>();
                    // Same field set as the third-holder case, read from the second-holder and Csh
                    // columns into SecondHldDetails.
                    _objSecondHldDetails = dtgetZoomResult.Rows.Cast<DataRow>().Select(
                        dr => new SecondHldDetails

                        {
                            Csecondholdernameold = dr.GetString("Csecondholdernameold"),
                            Csecondholdernamenew = dr.GetString("Csecondholdernamenew"),
                            Cshfatherhusbandnameold = dr.GetString("Cshfatherhusbandnameold"),
                            Cshfatherhusbandnamenew = dr.GetString("Cshfatherhusbandnamenew"),
                            Cshemailold = dr.GetString("Cshemailold"),
                            Cshemailnew = dr.GetString("Cshemailnew"),
                            Cshsmsflagold = dr.GetString("Cshsmsflagold"),
                            Cshsmsflagnew = dr.GetString("Cshsmsflagnew"),
                            Dmodifieddate = dr.GetNullableDateTime("Dmodifieddate")
                        }
                        ).ToList();
                    string logMessageSecondHldDetails = string.Empty;
                    if (curModUser.IsBranchLogin)
                    {
                        logMessageSecondHldDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _objSecondHldDetails.GetType().FullName, _objSecondHldDetails.Count);
                        bllHelper.WriteBranchHitLog(curModUser.LoginName, logMessageSecondHldDetails);
                    }

                    return Serialization.Server.Serialize(_objSecondHldDetails);
                case "Nominee Details":
                    List<NomineeDetails> _objNomineeDetails = new List<NomineeDetails>();
                    // Nominee rows mirror the guardian shape: address, pincode and name pairs,
                    // plus old and new minor date of birth read as nullable dates.
                    _objNomineeDetails = dtgetZoomResult.Rows.Cast<DataRow>().Select(
                        dr => new NomineeDetails

                        {
                            Cnomineeaddress1old = dr.GetString("Cnomineeaddress1old"),
                            Cnomineeaddress1new = dr.GetString("Cnomineeaddress1new"),
                            Cnomineeaddress2old = dr.GetString("Cnomineeaddress2old"),
                            Cnomineeaddress2new = dr.GetString("Cnomineeaddress2new"),
                            Cnomineeaddress3old = dr.GetString("Cnomineeaddress3old"),
                            Cnomineeaddress3new = dr.GetString("Cnomineeaddress3new"),
                            Cnomineeaddress4old = dr.GetString("Cnomineeaddress4old"),
                            Cnomineeaddress4new = dr.GetString("Cnomineeaddress4new"),
                            Cnomineepincodeold = dr.GetString("Cnomineepincodeold"),
                            Cnomineepincodenew = dr.GetString("Cnomineepincodenew"),
                            Cnomineenameold = dr.GetString("Cnomineenameold"),
                            Cnomineenamenew = dr.GetString("Cnomineenamenew"),
                            Dnomineeminordobold = dr.GetNullableDateTime("Dnomineeminordobold"),
                            Dnomineeminordobnew = dr.GetNullableDateTime("Dnomineeminordobnew"),
                            Dmodifieddate = dr.GetNullableDateTime("Dmodifieddate")
                        }
                        ).ToList();
                    string logMessageNomineeDetails = string.Empty;
                    if (curModUser.IsBranchLogin)
                    {
                         // Logged in the same three-line form with the NomineeDetails list type.
                         logMessageNomineeDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _objNomineeDetails.GetType().FullName, _objNomineeDetails.Count);
                         bllHelper.WriteBranchHitLog(curModUser.LoginName, logMessageNomineeDetails);
                    }
                    return Serialization.Server.Serialize(_objNomineeDetails);
                // Reached only after the data-layer call has already run with the unmatched
                // option. It reports "Wrong Type Selection" through SendMessage and returns null,
                // not an empty serialized list, and writes no branch log entry.
                default:
                    Model.ExceptionFormating.SendMessage("Wrong Type Selection");
                    return null;
            }
        }
    }
}
