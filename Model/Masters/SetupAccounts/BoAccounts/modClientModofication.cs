/*
 * Carries one client modification request, or a client's current data, as a flat set of settable
 * properties that the class itself never validates or links. The first block, from the transaction
 * number through the int bank account type, has no Display name. Every later scalar property
 * carries one, and that name is the row label. Holder, nominee and guardian data repeat in first,
 * second and third variants, with second and third usually marked SH and TH, but each variant's
 * fields are spread across the class rather than kept together. POA and coparcener lists come last
 * as unlabelled collections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Model.Masters.SetupAccounts.BoAccounts
{
    /// <summary>
    /// A client modification request (or the client's current data on Add). The properties with a
    /// Display name are the ones the checker sees, one labelled row each.
    /// </summary>
    [Serializable]
    public class modClientModofication
    {
        /// <summary>
        /// A long, the same type as NtransactionNo on modBOModifyVerifyRejectDetails, so the number
        /// can be copied across without a cast.
        /// </summary>
        public long NTRANSACTIONNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CREFERENCENO { get; set; }
        public string CBRCODE { get; set; }
        public string COPERATOR { get; set; }
        /// <summary>
        /// DENTRYDATE and DDOCUMENTRECEIVEDDATE are non-nullable, so an unset one reads as
        /// DateTime.MinValue, not null. A test for a missing date has to compare against that
        /// value.
        /// </summary>
        public DateTime DENTRYDATE { get; set; }
        /// <summary>
        /// Entry time is a separate string beside DENTRYDATE, so this class applies no time format
        /// or parsing to it.
        /// </summary>
        public string CENTRYTIME { get; set; }
        public DateTime DDOCUMENTRECEIVEDDATE { get; set; }
        /// <summary>
        /// COCCUPATIONCODE is an unlabelled int, while COCCUPATIONCODENEW below is the labelled
        /// string shown as Occupation. They are independent properties, and setting one leaves the
        /// other unchanged.
        /// </summary>
        public int COCCUPATIONCODE { get; set; }
        /// <summary>
        /// Same split as occupation: this unlabelled int sits beside CBANKACCOUNTTYPENEW, the
        /// labelled string shown as Bank Account Type.
        /// </summary>
        public int CBANKACCOUNTTYPE { get; set; }
        /// <summary>
        /// From here the label of each property is read from DisplayAttribute, for example through
        /// GetName(). CSTANDINGINSTRUCTION yields Standing Instruction, and renaming a Display name
        /// changes the row label without touching the property.
        /// </summary>
        [Display(Name = "Standing Instruction")]
        public string CSTANDINGINSTRUCTION { get; set; }
        [Display(Name = "Short Name")]
        public string CCLIENTSHORTNAME { get; set; }
        [Display(Name = "Occupation")]
        public string COCCUPATIONCODENEW { get; set; }
        /// <summary>
        /// First holder data is spread out: the name, father or husband name, PAN and date of birth
        /// are here, and the contact and flag fields follow from 287. Alternate email, annual
        /// reports and family flags come after 393, followed by Aadhaar, the name change reason,
        /// the Aadhaar authentication pair and the virtual id further down.
        /// </summary>
        [Display(Name = "First Holder Name")]
        public string CCLIENTNAME { get; set; }
        [Display(Name = "First Holder Father/Husband Name")]
        public string CCLIENTFATHERHUSBANDNAME { get; set; }
        [Display(Name = "First Holder PAN")]
        public string CCLIENTPAN { get; set; }
        /// <summary>
        /// Holder dates of birth are DateTime?, so null means not given. The second and third
        /// holders' dates are DSHDOB and DTHDOB further down, not next to their names.
        /// </summary>
        [Display(Name = "First Holder Date of Birth")]
        public DateTime? DCLIENTDOB { get; set; }
        /// <summary>
        /// A free string flag; the class enforces no set of values for it.
        /// </summary>
        [Display(Name = "Foreign/Correspondence Address Flag")]
        public string CCLIENTADDINDICATOR { get; set; }
        [Display(Name = "Address 1")]
        public string CCLIENTADDRESS1 { get; set; }
        [Display(Name = "Address 2")]
        public string CCLIENTADDRESS2 { get; set; }
        [Display(Name = "Address 3")]
        public string CCLIENTADDRESS3 { get; set; }
        [Display(Name = "Address 4")]
        public string CCLIENTADDRESS4 { get; set; }
        /// <summary>
        /// Pin codes here are strings, unlike NPINCODE in modDebarredMaster, which is int?. Leading
        /// zeros and any non-digit characters are therefore kept exactly as entered.
        /// </summary>
        [Display(Name = "Pin Code")]
        public string CCLIENTPINCODE { get; set; }
        [Display(Name = "Telephone No")]
        public string CCLIENTPHONENO { get; set; }
        [Display(Name = "Fax No")]
        public string CCLIENTFAXNO { get; set; }
        /// <summary>
        /// The correspondence block mirrors the main address field for field: four lines, pin code,
        /// telephone and fax.
        /// </summary>
        [Display(Name = "Correspondence Address 1")]
        public string CCLIENTFORCORADDRESS1 { get; set; }
        [Display(Name = "Correspondence Address 2")]
        public string CCLIENTFORCORADDRESS2 { get; set; }
        [Display(Name = "Correspondence Address 3")]
        public string CCLIENTFORCORADDRESS3 { get; set; }
        [Display(Name = "Correspondence Address 4")]
        public string CCLIENTFORCORADDRESS4 { get; set; }
        [Display(Name = "Correspondence Pin Code")]
        public string CCLIENTFORCORPINCODE { get; set; }
        [Display(Name = "Correspondence Telephone No")]
        public string CCLIENTFORCORPHONENO { get; set; }
        [Display(Name = "Correspondence Fax No")]
        public string CCLIENTFORCORFAXNO { get; set; }
        [Display(Name = "First Holder Email")]
        public string CCLIENTEMAILID { get; set; }
        /// <summary>
        /// Holder mobile numbers are strings, whereas nominee and guardian mobile numbers further
        /// down are long?.
        /// </summary>
        [Display(Name = "First Holder Mobile No")]
        public string CCLIENTMOBILENO { get; set; }
        /// <summary>
        /// The SMS, authentication and PAN flags are plain strings, so any value can be stored;
        /// nothing here restricts them.
        /// </summary>
        [Display(Name = "First Holder SMS Flag")]
        public string CCLIENTSMS { get; set; }
        [Display(Name = "First Holder Authentication Flag")]
        public string CCLIENTAUTHFLAG { get; set; }
        [Display(Name = "First Holder PAN Flag")]
        public string CCLIENTPANFLAG { get; set; }
        [Display(Name = "No Nomination Flag")]
        public string CCLIENTNONOMINATIONFLAG { get; set; }
        [Display(Name = "Commodity Flag")]
        public string CCLIENTCOMMODITYFLAG { get; set; }
        /// <summary>
        /// A string kept separate from CLMODIFICATIONCLOSUREREASON, which is labelled Modification
        /// Closure Reason. Each gives its own row, and neither is set from the other.
        /// </summary>
        [Display(Name = "Closure Reason")]
        public string CCLIENTCLOSUREREASON { get; set; }
        /// <summary>
        /// The second holder's core block starts here. Its annual reports, date of birth and family
        /// flags follow from 413, with alternate email at CSHALTEMAILID, Aadhaar at CSHAADHAARCARD,
        /// then the name change reason, the Aadhaar authentication pair and the virtual id. The
        /// third holder uses the same layout with TH.
        /// </summary>
        [Display(Name = "Second Holder Name")]
        public string CSECONDHOLDERNAME { get; set; }
        [Display(Name = "Second Holder Father/Husband Name")]
        public string CSECONDHOLDERFATHERHUSBANDNAME { get; set; }
        [Display(Name = "Second Holder PAN")]
        public string CSECONDHOLDERPAN { get; set; }
        [Display(Name = "Second Holder Email")]
        public string CSECONDHOLDEREMAILID { get; set; }
        [Display(Name = "Second Holder Mobile No")]
        public string CSECONDHOLDERMOBILENO { get; set; }
        [Display(Name = "Second Holder SMS Flag")]
        public string CSECONDHOLDERSMS { get; set; }
        [Display(Name = "Second Holder Authentication Flag")]
        public string CSECONDHOLDERAUTHFLAG { get; set; }
        [Display(Name = "Second Holder PAN Flag")]
        public string CSECONDHOLDERPANFLAG { get; set; }
        [Display(Name = "Third Holder Name")]
        public string CTHIRDHOLDERNAME { get; set; }
        [Display(Name = "Third Holder Father/Husband Name")]
        public string CTHIRDHOLDERFATHERHUSBANDNAME { get; set; }
        [Display(Name = "Third Holder PAN")]
        public string CTHIRDHOLDERPAN { get; set; }
        [Display(Name = "Third Holder Email")]
        public string CTHIRDHOLDEREMAILID { get; set; }
        [Display(Name = "Third Holder Mobile No")]
        public string CTHIRDHOLDERMOBILENO { get; set; }
        [Display(Name = "Third Holder SMS Flag")]
        public string CTHIRDHOLDERSMS { get; set; }
        [Display(Name = "Third Holder Authentication Flag")]
        public string CTHIRDHOLDERAUTHFLAG { get; set; }
        [Display(Name = "Third Holder PAN Flag")]
        public string CTHIRDHOLDERPANFLAG { get; set; }
        /// <summary>
        /// Bank block: account number, the labelled account type string, name, IFSC, then the RBI
        /// and SEBI references and tax status, MICR, four address lines and pin code.
        /// </summary>
        [Display(Name = "Bank Account No")]
        public string CBANKACCOUNTNO { get; set; }
        [Display(Name = "Bank Account Type")]
        public string CBANKACCOUNTTYPENEW { get; set; }
        [Display(Name = "Bank Name")]
        public string CBANKNAME { get; set; }
        [Display(Name = "IFSC Code")]
        public string CIFSC { get; set; }
        [Display(Name = "RBI Reference No")]
        public string CRBIREFNO { get; set; }
        /// <summary>
        /// The RBI approval date is a string, not a DateTime?, so it is stored and shown as entered
        /// with no date parsing in this class.
        /// </summary>
        [Display(Name = "RBI Approval Date")]
        public string CRBIAPPDATE { get; set; }
        [Display(Name = "SEBI Registration No")]
        public string CSEBIREGNO { get; set; }
        [Display(Name = "Tax Deduction Status")]
        public string CTAXDEDCSTATUS { get; set; }
        [Display(Name = "MICR Code")]
        public string CMICRCODE { get; set; }
        [Display(Name = "Bank Address 1")]
        public string CBANKADDRESS1 { get; set; }
        [Display(Name = "Bank Address 2")]
        public string CBANKADDRESS2 { get; set; }
        [Display(Name = "Bank Address 3")]
        public string CBANKADDRESS3 { get; set; }
        [Display(Name = "Bank Address 4")]
        public string CBANKADDRESS4 { get; set; }
        [Display(Name = "Bank Pin Code")]
        public string CBANKPINCODE { get; set; }
        /// <summary>
        /// The first nominee's name is CNOMINEEGUARDIANNAME (label First Nominee Name), and that
        /// nominee's guardian name is CMINORNOMINEEGUARDIANNAME. When mapping, go by property and
        /// label, not by the word guardian in the name.
        /// </summary>
        [Display(Name = "Nominee/Guardian Indicator")]
        public string CNOMINEEGUARDIANINDICATOR { get; set; }
        [Display(Name = "First Nominee Name")]
        public string CNOMINEEGUARDIANNAME { get; set; }
        [Display(Name = "First Nominee Minor")]
        public string CMINORNOMINEEINDICATOR { get; set; }
        [Display(Name = "First Nominee Guardian Name")]
        public string CMINORNOMINEEGUARDIANNAME { get; set; }
        /// <summary>
        /// The first nominee's date of birth is a string, while the second and third nominees'
        /// (DSNOMINEEMINORDOB, DTNOMINEEMINORDOB) are DateTime?. Code that compares or lists the
        /// three together must convert one side.
        /// </summary>
        [Display(Name = "First Nominee Date of Birth")]
        public string CMINORNOMINEEDOB { get; set; }
        [Display(Name = "First Nominee Address 1")]
        public string CNOMINEEADDRESS1 { get; set; }
        [Display(Name = "First Nominee Address 2")]
        public string CNOMINEEADDRESS2 { get; set; }
        [Display(Name = "First Nominee Address 3")]
        public string CNOMINEEADDRESS3 { get; set; }
        [Display(Name = "First Nominee Address 4")]
        public string CNOMINEEADDRESS4 { get; set; }
        [Display(Name = "First Nominee Pin Code")]
        public string CNOMINEEPINCODE { get; set; }
        /// <summary>
        /// The first nominee's guardian address is four lines plus pin code, matching the nominee
        /// address block above it.
        /// </summary>
        [Display(Name = "First Nominee Guardian Address 1")]
        public string CMINORNOMINEEGUARDIANADD1 { get; set; }
        [Display(Name = "First Nominee Guardian Address 2")]
        public string CMINORNOMINEEGUARDIANADD2 { get; set; }
        [Display(Name = "First Nominee Guardian Address 3")]
        public string CMINORNOMINEEGUARDIANADD3 { get; set; }
        [Display(Name = "First Nominee Guardian Address 4")]
        public string CMINORNOMINEEGUARDIANADD4 { get; set; }
        [Display(Name = "First Nominee Guardian Pin Code")]
        public string CMINORNOMINEEGUARDIANPINCODE { get; set; }
        /// <summary>
        /// From here come the alternate email, the scheme and statement flags, annual reports and
        /// family flags for the first holder. The same annual report and family flag set then
        /// repeats for the second holder from 413 and the third from 421.
        /// </summary>
        [Display(Name = "Alternate Email")]
        public string ClientAltEmailID { get; set; }
        [Display(Name = "RGESS")]
        public string CRGESS { get; set; }
        [Display(Name = "BSDA")]
        public string CBSDA { get; set; }
        [Display(Name = "E-Statement")]
        public string CESTATEMENT { get; set; }
        [Display(Name = "Receive Annual Reports")]
        public string CRECEIVEANNUALREPORTS { get; set; }
        [Display(Name = "Email ID Family Flag")]
        public string CEMAILIDFAMILYFLAG { get; set; }
        [Display(Name = "Mobile Number Family Flag")]
        public string CMOBILENUMBERFAMILYFLAG { get; set; }
        [Display(Name = "Proof of Address Submitted")]
        public string CPROOFOFADDRESSSUBMITTED { get; set; }
        [Display(Name = "Positive Confirmation")]
        public string CPOSITIVECONFIRMATION { get; set; }
        [Display(Name = "SARAL")]
        public string CSARAL { get; set; }
        [Display(Name = "Second Holder Receive Annual Reports")]
        public string CSHRECEIVEANNUALREPORTS { get; set; }
        [Display(Name = "Second Holder Date of Birth")]
        public DateTime? DSHDOB { get; set; }
        [Display(Name = "Second Holder Email ID Family Flag")]
        public string CSHEMAILIDFAMILYFLAG { get; set; }
        [Display(Name = "Second Holder Mobile Number Family Flag")]
        public string CSHMOBILENUMBERFAMILYFLAG { get; set; }
        [Display(Name = "Third Holder Receive Annual Reports")]
        public string CTHRECEIVEANNUALREPORTS { get; set; }
        [Display(Name = "Third Holder Date of Birth")]
        public DateTime? DTHDOB { get; set; }
        [Display(Name = "Third Holder Email ID Family Flag")]
        public string CTHEMAILIDFAMILYFLAG { get; set; }
        [Display(Name = "Third Holder Mobile Number Family Flag")]
        public string CTHMOBILENUMBERFAMILYFLAG { get; set; }
        /// <summary>
        /// Clientclose is a string flag labelled Client Closure, separate from both closure reason
        /// properties.
        /// </summary>
        [Display(Name = "Client Closure")]
        public string Clientclose { get; set; }
        [Display(Name = "Modification Closure Reason")]
        public string CLMODIFICATIONCLOSUREREASON { get; set; }
        [Display(Name = "Custodial Flag")]
        public string CCUSTODIAL { get; set; }
        [Display(Name = "Second Holder Alternate Email")]
        public string CSHALTEMAILID { get; set; }
        [Display(Name = "Third Holder Alternate Email")]
        public string CTHALTEMAILID { get; set; }
        /// <summary>
        /// The second nominee's fields are spread out. Name, guardian name and minor flag are here,
        /// the date of birth at 451 and the share at 463, then Aadhaar and PAN at 471 to 473.
        /// Address follows at 479 to 487, contacts at 505 to 509, guardian address at 517 to 525,
        /// guardian contacts at 543 to 547 and the virtual id at 613. The third nominee mirrors
        /// this with TH.
        /// </summary>
        [Display(Name = "Second Nominee Name")]
        public string CSHNOMINEENAME { get; set; }
        [Display(Name = "Second Nominee Guardian Name")]
        public string CSHGUARDIANNAME { get; set; }
        [Display(Name = "Second Nominee Minor")]
        public string CSHNOMINEEMINOR { get; set; }
        [Display(Name = "Third Nominee Name")]
        public string CTHNOMINEENAME { get; set; }
        [Display(Name = "Third Nominee Guardian Name")]
        public string CTHGUARDIANNAME { get; set; }
        [Display(Name = "Third Nominee Minor")]
        public string CTHNOMINEEMINOR { get; set; }
        [Display(Name = "Second Nominee Date of Birth")]
        public DateTime? DSNOMINEEMINORDOB { get; set; }
        [Display(Name = "Third Nominee Date of Birth")]
        public DateTime? DTNOMINEEMINORDOB { get; set; }
        /// <summary>
        /// A string flag beside three separate int? share properties; nothing here recomputes the
        /// shares from it or checks it against them.
        /// </summary>
        [Display(Name = "Nominee Share Equal")]
        public string CSHAREEQUALITY { get; set; }
        /// <summary>
        /// Strings, not bool, so any value can be stored; no values are enforced here.
        /// </summary>
        [Display(Name = "Second Nominee Guardian Same as First")]
        public string ISSHSAMEASFIRSTNOMINEE { get; set; }
        [Display(Name = "Third Nominee Guardian Same as First")]
        public string ISTHSAMEASFIRSTNOMINEE { get; set; }
        /// <summary>
        /// Shares are int?, so null (not given) is distinct from 0. For example, an unset
        /// NSNOMINEESHARE reads null, and a row showing it displays nothing rather than 0.
        /// </summary>
        [Display(Name = "First Nominee Share %")]
        public int? NNOMINEESHARE { get; set; }
        [Display(Name = "Second Nominee Share %")]
        public int? NSNOMINEESHARE { get; set; }
        [Display(Name = "Third Nominee Share %")]
        public int? NTNOMINEESHARE { get; set; }
        /// <summary>
        /// Nominee Aadhaar and PAN are strings, one pair for each nominee in first, second, third
        /// order.
        /// </summary>
        [Display(Name = "First Nominee Aadhaar")]
        public string CNAADHAARCARD { get; set; }
        [Display(Name = "First Nominee PAN")]
        public string CFHNITPANNUMBER { get; set; }
        [Display(Name = "Second Nominee Aadhaar")]
        public string CSHNAADHAARCARD { get; set; }
        [Display(Name = "Second Nominee PAN")]
        public string CSHNITPANNUMBER { get; set; }
        [Display(Name = "Third Nominee Aadhaar")]
        public string CTHNAADHAARCARD { get; set; }
        [Display(Name = "Third Nominee PAN")]
        public string CTHNITPANNUMBER { get; set; }
        [Display(Name = "Second Nominee Address 1")]
        public string CSHNOMINEEADDRESS1 { get; set; }
        [Display(Name = "Second Nominee Address 2")]
        public string CSHNOMINEEADDRESS2 { get; set; }
        [Display(Name = "Second Nominee Address 3")]
        public string CSHNOMINEEADDRESS3 { get; set; }
        [Display(Name = "Second Nominee Address 4")]
        public string CSHNOMINEEADDRESS4 { get; set; }
        [Display(Name = "Second Nominee Pin Code")]
        public string CSHNOMINEEPINCODE { get; set; }
        [Display(Name = "Third Nominee Address 1")]
        public string CTHNOMINEEADDRESS1 { get; set; }
        [Display(Name = "Third Nominee Address 2")]
        public string CTHNOMINEEADDRESS2 { get; set; }
        [Display(Name = "Third Nominee Address 3")]
        public string CTHNOMINEEADDRESS3 { get; set; }
        [Display(Name = "Third Nominee Address 4")]
        public string CTHNOMINEEADDRESS4 { get; set; }
        [Display(Name = "Third Nominee Pin Code")]
        public string CTHNOMINEEPINCODE { get; set; }
        /// <summary>
        /// Nominee mobile numbers are long?, so they hold digits only, and a leading zero is not
        /// kept: 0123 is stored as 123. Null means none was given. The telephone numbers beside
        /// them stay strings.
        /// </summary>
        [Display(Name = "First Nominee Mobile No")]
        public long? CFHNMOBILENO { get; set; }
        [Display(Name = "First Nominee Telephone No")]
        public string CFHNTELEPHONENO { get; set; }
        [Display(Name = "First Nominee Email")]
        public string CFHNEMAIL { get; set; }
        [Display(Name = "Second Nominee Mobile No")]
        public long? CSHNMOBILENO { get; set; }
        [Display(Name = "Second Nominee Telephone No")]
        public string CSHNTELEPHONENO { get; set; }
        [Display(Name = "Second Nominee Email")]
        public string CSHNEMAIL { get; set; }
        [Display(Name = "Third Nominee Mobile No")]
        public long? CTHNMOBILENO { get; set; }
        [Display(Name = "Third Nominee Telephone No")]
        public string CTHNTELEPHONENO { get; set; }
        [Display(Name = "Third Nominee Email")]
        public string CTHNEMAIL { get; set; }
        [Display(Name = "Second Nominee Guardian Address 1")]
        public string CSHGUARDIANADDRESS1 { get; set; }
        [Display(Name = "Second Nominee Guardian Address 2")]
        public string CSHGUARDIANADDRESS2 { get; set; }
        [Display(Name = "Second Nominee Guardian Address 3")]
        public string CSHGUARDIANADDRESS3 { get; set; }
        [Display(Name = "Second Nominee Guardian Address 4")]
        public string CSHGUARDIANADDRESS4 { get; set; }
        [Display(Name = "Second Nominee Guardian Pin Code")]
        public string CSHGUARDIANPINCODE { get; set; }
        [Display(Name = "Third Nominee Guardian Address 1")]
        public string CTHGUARDIANADDRESS1 { get; set; }
        [Display(Name = "Third Nominee Guardian Address 2")]
        public string CTHGUARDIANADDRESS2 { get; set; }
        [Display(Name = "Third Nominee Guardian Address 3")]
        public string CTHGUARDIANADDRESS3 { get; set; }
        [Display(Name = "Third Nominee Guardian Address 4")]
        public string CTHGUARDIANADDRESS4 { get; set; }
        [Display(Name = "Third Nominee Guardian Pin Code")]
        public string CTHGUARDIANPINCODE { get; set; }
        /// <summary>
        /// Guardian mobile numbers are long?, like the nominee mobiles, so the same digits-only
        /// rule applies; guardian telephone and email stay strings.
        /// </summary>
        [Display(Name = "First Nominee Guardian Mobile No")]
        public long? CGUARDIANMOBNO { get; set; }
        [Display(Name = "First Nominee Guardian Telephone No")]
        public string CGUARDIANTELNO { get; set; }
        [Display(Name = "First Nominee Guardian Email")]
        public string CGUARDIANEMAIL { get; set; }
        [Display(Name = "Second Nominee Guardian Mobile No")]
        public long? CSHGUARDIANMOBNO { get; set; }
        [Display(Name = "Second Nominee Guardian Telephone No")]
        public string CSHGUARDIANTELNO { get; set; }
        [Display(Name = "Second Nominee Guardian Email")]
        public string CSHGUARDIANEMAIL { get; set; }
        [Display(Name = "Third Nominee Guardian Mobile No")]
        public long? CTHGUARDIANMOBNO { get; set; }
        [Display(Name = "Third Nominee Guardian Telephone No")]
        public string CTHGUARDIANTELNO { get; set; }
        [Display(Name = "Third Nominee Guardian Email")]
        public string CTHGUARDIANEMAIL { get; set; }
        /// <summary>
        /// Holder Aadhaar values are strings, while NAADHAAROFKARTA below is long?. The same kind
        /// of value therefore has two storage types in this class.
        /// </summary>
        [Display(Name = "First Holder Aadhaar")]
        public string CAADHAARCARD { get; set; }
        [Display(Name = "Second Holder Aadhaar")]
        public string CSHAADHAARCARD { get; set; }
        [Display(Name = "Third Holder Aadhaar")]
        public string CTHAADHAARCARD { get; set; }
        [Display(Name = "Auto Pledge Indicator")]
        public string CAUTOPLEDGEINDICATOR { get; set; }
        /// <summary>
        /// Name change reasons are int?, the same type as NREASONCODE of modNameChangeReasonCode.
        /// Null means no reason was given for that holder.
        /// </summary>
        [Display(Name = "First Holder Name Change Reason")]
        public int? CNAMECHANGERREASONFIRSTHOLDER { get; set; }
        [Display(Name = "Second Holder Name Change Reason")]
        public int? CNAMECHANGERREASONSECONDHOLDER { get; set; }
        [Display(Name = "Third Holder Name Change Reason")]
        public int? CNAMECHANGERREASONTHIRDHOLDER { get; set; }
        /// <summary>
        /// The karta block holds the member count as long?, gender and ancestral flag as int? codes
        /// with no values enforced here, two DateTime? dates, and the name, father's name and PAN
        /// as strings. Any field can be null.
        /// </summary>
        [Display(Name = "Number of Coparceners/Members")]
        public long? NNUMBEROFCOPARCENERSORMEMBERS { get; set; }
        [Display(Name = "Gender of Karta")]
        public int? NGENDEROFKARTA { get; set; }
        /// <summary>
        /// Held as long? rather than a string, so a leading zero is not kept, and null means not
        /// given.
        /// </summary>
        [Display(Name = "Aadhaar of Karta")]
        public long? NAADHAAROFKARTA { get; set; }
        [Display(Name = "Ancestral Flag")]
        public int? NANCESTRALFLAG { get; set; }
        [Display(Name = "Date of Formation")]
        public DateTime? DDATEOFFORMATION { get; set; }
        [Display(Name = "Date of Birth of Karta")]
        public DateTime? DDOBOFKARTA { get; set; }
        [Display(Name = "Name of Karta")]
        public string CNAMEOFKARTA { get; set; }
        [Display(Name = "Father's Name of Karta")]
        public string CFATHERSNAMEOFKARTA { get; set; }
        [Display(Name = "PAN of Karta")]
        public string CPANOFKARTA { get; set; }
        /// <summary>
        /// Each holder gets a pair: an Aadhaar authenticated flag and a reason for non-updation,
        /// both strings. The first holder's pair is here, the second's at 591 and the third's at
        /// 595.
        /// </summary>
        [Display(Name = "First Holder Aadhaar Authenticated with UIDAI")]
        public string CAADHAARAUTHENTICATEDWITHUIDAI { get; set; }
        [Display(Name = "First Holder Reason for Non-updation of Aadhaar")]
        public string CREASONFORNONUPDATIONOFAADHAAR { get; set; }
        [Display(Name = "Second Holder Aadhaar Authenticated with UIDAI")]
        public string CSHAADHAARAUTHWITHUIDAI { get; set; }
        [Display(Name = "Second Holder Reason for Non-updation of Aadhaar")]
        public string CSHREASONFORNONUPOFAADHAAR { get; set; }
        [Display(Name = "Third Holder Aadhaar Authenticated with UIDAI")]
        public string CTHAADHAARAUTHWITHUIDAI { get; set; }
        [Display(Name = "Third Holder Reason for Non-updation of Aadhaar")]
        public string CTHREASONFORNONUPOFAADHAAR { get; set; }
        [Display(Name = "UPI ID")]
        public string CUPIID { get; set; }
        [Display(Name = "G-Sec IDT Flag")]
        public string CGSECIDT { get; set; }
        /// <summary>
        /// Virtual ids are strings, one each for the karta, the three holders and the three
        /// nominees, in that order.
        /// </summary>
        [Display(Name = "Karta Virtual ID")]
        public string CKARTAVIRTUALID { get; set; }
        [Display(Name = "First Holder Virtual ID")]
        public string CFIRSTHOLDERVIRTUALID { get; set; }
        [Display(Name = "Second Holder Virtual ID")]
        public string CSECONDHOLDERVIRTUALID { get; set; }
        [Display(Name = "Third Holder Virtual ID")]
        public string CTHIRDHOLDERVIRTUALID { get; set; }
        [Display(Name = "First Nominee Virtual ID")]
        public string CFIRSTNOMINEEVIRTUALID { get; set; }
        [Display(Name = "Second Nominee Virtual ID")]
        public string CSECONDNOMINEEVIRTUALID { get; set; }
        [Display(Name = "Third Nominee Virtual ID")]
        public string CTHIRDNOMINEEVIRTUALID { get; set; }
        /// <summary>
        /// clientPOA and clientCoparcener have no Display name and no initializer, so they are null
        /// until assigned, and callers must check before iterating. Their element types come from
        /// the Model.Masters namespace.
        /// </summary>
        public List<Model.Masters.modPOADetails> clientPOA { get; set; }
        public List<Model.Masters.modCoparcenerMaster> clientCoparcener { get; set; }
    }
}
