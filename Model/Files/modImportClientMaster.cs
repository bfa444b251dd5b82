/*
 * Holds one client master row with first, second and third holder details, bank details and a
 * foreign correspondence address, every value as a string. Dates such as ActivationDate,
 * DateofBirth, RBIApprovalDate and AcctClosureDate are unparsed text, so their format depends
 * entirely on the code that fills the object. Reason and Result come first and are ordinary
 * strings; nothing here ties them to the other fields.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportClientMaster
    {
        public string Reason { get; set; }
        public string Result { get; set; }
        public string ClientCode { get; set; }
        public string ClientName { get; set; }
        public string FatherName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string Pincode { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string SecondHolderName { get; set; }
        public string SecondFatherName { get; set; }
        public string ThirdHolderName { get; set; }
        public string ThirdFatherName { get; set; }
        public string ActivationDate { get; set; }
        public string ClientITPAN { get; set; }
        public string SecondHolderITPAN { get; set; }
        public string ThirdHolderITPAN { get; set; }
        public string DateofBirth { get; set; }
        /// <summary>
        /// Kept as text, an account number keeps its leading zeros, which a numeric type would
        /// drop.
        /// </summary>
        public string BenBankAccountNo { get; set; }
        public string BankAccountType { get; set; }
        public string BankName { get; set; }
        public string BankAddress1 { get; set; }
        public string BankAddress2 { get; set; }
        public string BankAddress3 { get; set; }
        public string BankCity { get; set; }
        public string BankPincode { get; set; }
        public string BankMICRCode { get; set; }
        public string RBIRefNo { get; set; }
        public string RBIApprovalDate { get; set; }
        public string SEBIRegNo { get; set; }
        public string TaxStatus { get; set; }
        public string BenStatus { get; set; }
        public string AcctClosureDate { get; set; }
        public string ForeignCorrespondenceAddress1 { get; set; }
        public string ForeignCorrespondenceAddress2 { get; set; }
        public string ForeignCorrespondenceAddress3 { get; set; }
        public string ForeignCorrespondenceCity { get; set; }
        public string ForeignCorrespondencePincode { get; set; }
        public string ForeignCorrespondencePhoneNo { get; set; }
        public string ForeignCorrespondenceFaxNo { get; set; }
        public string BenEMailID { get; set; }
        public string BenMobileNo { get; set; }
        /// <summary>
        /// SecondndHolderEmailId and the next property keep their spelling as it stands; renaming
        /// them changes the member names that serialization writes.
        /// </summary>
        public string SecondndHolderEmailId { get; set; }
        public string SecondndHolderMobileNo { get; set; }
        /// <summary>
        /// Only the third holder has a MAPIN property in this row; the second holder has email and
        /// mobile instead.
        /// </summary>
        public string ThirdHolderMapinId { get; set; }
        public string ThirdHolderMobileNo { get; set; }
    }
}
