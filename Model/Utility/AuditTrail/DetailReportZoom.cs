/*
 * Defines the old and new value sets that the audit-trail detail zoom shows for a client, with one
 * class per change category. Each class pairs an old and a new property for each field and ends
 * with a nullable Dmodifieddate, so a row without a recorded date reads null rather than
 * DateTime.MinValue. The classes share no base type or interface, so a caller picks the class that
 * matches the category it displays. All of them are plain serializable data with no logic.
 */
using System;

namespace Model.Utility.AuditTrail
{
    // Old and new values of one change category of a client (the detail report zoom), one row a change.
    [Serializable]
    public class AddressZoom
    {
        public string Cclientaddress1old { get; set; }
        public string Cclientaddress1new { get; set; }
        public string Cclientaddress2old { get; set; }
        public string Cclientaddress2new { get; set; }
        public string Cclientaddress3old { get; set; }
        public string Cclientaddress3new { get; set; }
        public string Cclientaddress4old { get; set; }
        public string Cclientaddress4new { get; set; }
        public string Cclientpincodeold { get; set; }
        public string Cclientpincodenew { get; set; }
        public string Cclientfaxnoold { get; set; }
        public string Cclientfaxnonew { get; set; }
        public string Cclientmobilenoold { get; set; }
        public string Cclienttelephonenonew { get; set; }
        public DateTime? Dmodifieddate { get; set; }
    }

    /// <summary>
    /// Bank changes: besides the address, account number, name and MICR pairs, the account type is
    /// an int?, so a missing old or new type stays null instead of reading as 0.
    /// </summary>
    [Serializable]
    public class BankDetailsZoom
    {
        public string Cbankaddress1old { get; set; }
        public string Cbankaddress1new { get; set; }
        public string Cbankaddress2old { get; set; }
        public string Cbankaddress2new { get; set; }
        public string Cbankaddress3old { get; set; }
        public string Cbankaddress3new { get; set; }
        public string Cbankaddress4old { get; set; }
        public string Cbankaddress4new { get; set; }
        public string Cbankpincodeold { get; set; }
        public string Cbankpincodenew { get; set; }
        public string Cbankaccountnumberold { get; set; }
        public string Cbankaccountnumbernew { get; set; }
        public int? Nbankaccounttypeold { get; set; }
        public int? Nbankaccounttypenew { get; set; }
        public string Cbanknameold { get; set; }
        public string Cbanknamenew { get; set; }
        public string Cbankmicrcodeold { get; set; }
        public string Cbankmicrcodenew { get; set; }
        public DateTime? Dmodifieddate { get; set; }
    }

    /// <summary>
    /// Branch and family changes; only the codes are kept, not the branch or family names.
    /// </summary>
    [Serializable]
    public class BranchFamily
    {
        public string Cbranchcodeold { get; set; }
        public string Cbranchcodenew { get; set; }
        public string Cfamilycodeold { get; set; }
        public string Cfamilycodenew { get; set; }
        public DateTime? Dmodifieddate { get; set; }
    }

    /// <summary>
    /// Client name changes, the smallest category, with one pair and the date.
    /// </summary>
    [Serializable]
    public class ClientName
    {
        public string Cclientnameold { get; set; }
        public string Cclientnamenew { get; set; }
        public DateTime? Dmodifieddate { get; set; }
    }

    /// <summary>
    /// Foreign correspondence address changes, with the old and new flag values held as strings.
    /// </summary>
    [Serializable]
    public class ForeignCorr
    {
        public string Cforcorraddress1old { get; set; }
        public string Cforcorraddress1new { get; set; }
        public string Cforcorraddress2old { get; set; }
        public string Cforcorraddress2new { get; set; }
        public string Cforcorraddress3old { get; set; }
        public string Cforcorraddress3new { get; set; }
        public string Cforcorraddress4old { get; set; }
        public string Cforcorraddress4new { get; set; }
        public string Cforcorrpincodeold { get; set; }
        public string Cforcorrpincodenew { get; set; }
        public string Cforcorrflagold { get; set; }
        public string Cforcorrflagnew { get; set; }
        public DateTime? Dmodifieddate { get; set; }
    }

    /// <summary>
    /// Guardian changes; the dates of birth are DateTime?, so an absent date on either side stays
    /// null.
    /// </summary>
    [Serializable]
    public class GuardianDetails
    {
        public string Cguardianaddress1old { get; set; }
        public string Cguardianaddress1new { get; set; }
        public string Cguardianaddress2old { get; set; }
        public string Cguardianaddress2new { get; set; }
        public string Cguardianaddress3old { get; set; }
        public string Cguardianaddress3new { get; set; }
        public string Cguardianaddress4old { get; set; }
        public string Cguardianaddress4new { get; set; }
        public string Cguardianpincodeold { get; set; }
        public string Cguardianpincodenew { get; set; }
        public string Cguardiannameold { get; set; }
        public string Cguardiannamenew { get; set; }
        public DateTime? Dguardiandobold { get; set; }
        public DateTime? Dguardiandobnew { get; set; }
        public DateTime? Dmodifieddate { get; set; }
    }

    /// <summary>
    /// Third holder changes, with the same shape as SecondHldDetails but a th prefix in place of
    /// sh, so code handling both must map the property names separately.
    /// </summary>
    [Serializable]
    public class ThirdHldDetails
    {
        public string Cthirdholdernameold { get; set; }
        public string Cthirdholdernamenew { get; set; }
        public string Cthfatherhusbandnameold { get; set; }
        public string Cthfatherhusbandnamenew { get; set; }
        public string Cthemailold { get; set; }
        public string Cthemailnew { get; set; }
        public string Cthsmsflagold { get; set; }
        public string Cthsmsflagnew { get; set; }
        public DateTime? Dmodifieddate { get; set; }
    }

    /// <summary>
    /// Second holder changes: name, father or husband name, email and SMS flag, each as an old/new
    /// pair.
    /// </summary>
    [Serializable]
    public class SecondHldDetails
    {
        public string Csecondholdernameold { get; set; }
        public string Csecondholdernamenew { get; set; }
        public string Cshfatherhusbandnameold { get; set; }
        public string Cshfatherhusbandnamenew { get; set; }
        public string Cshemailold { get; set; }
        public string Cshemailnew { get; set; }
        public string Cshsmsflagold { get; set; }
        public string Cshsmsflagnew { get; set; }
        public DateTime? Dmodifieddate { get; set; }
    }

    /// <summary>
    /// Nominee changes, shaped like GuardianDetails but with nominee names and a nullable minor
    /// date of birth.
    /// </summary>
    [Serializable]
    public class NomineeDetails
    {
        public string Cnomineeaddress1old { get; set; }
        public string Cnomineeaddress1new { get; set; }
        public string Cnomineeaddress2old { get; set; }
        public string Cnomineeaddress2new { get; set; }
        public string Cnomineeaddress3old { get; set; }
        public string Cnomineeaddress3new { get; set; }
        public string Cnomineeaddress4old { get; set; }
        public string Cnomineeaddress4new { get; set; }
        public string Cnomineepincodeold { get; set; }
        public string Cnomineepincodenew { get; set; }
        public string Cnomineenameold { get; set; }
        public string Cnomineenamenew { get; set; }
        public DateTime? Dnomineeminordobold { get; set; }
        public DateTime? Dnomineeminordobnew { get; set; }
        public DateTime? Dmodifieddate { get; set; }
    }
}
