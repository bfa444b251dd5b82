/*
 * Maintains many small code lookup tables through one definition. Define turns a Lookuptype into a
 * table name, its key columns, its description columns and the parameter values, keys first. Every
 * public method builds its SQL from those names and binds value i as @pi. Several reason lists
 * share ReasonMaster and are kept apart by leading keys that Define fixes; the list read also
 * filters on those keys. Writes return strings whose first two characters are a status code, "99"
 * on success. Two reads give the next free code of a table.
 */
using System;
using System.Data;
using System.Linq;
using Model.Masters;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Masters
{
    public class dalLookupDetails : dalBase
    {
        public dalLookupDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The table of a lookup list, its key and description columns, and the values of the
        /// parameter for them (keys first). The first fixedKeys keys are fixed by the list (the
        /// reason type of a reason list).
        /// </summary>
        private static void Define(modLookupDetailsParam p, out string table, out string[] keys, out int fixedKeys, out string[] values, out object[] args)
        {
            // These are the defaults for lists that set fewer outputs: no fixed keys and no
            // description column. FeesCode keeps both defaults.
            fixedKeys = 0;
            values = new string[0];
            switch (p.LOOKUPTYPE)
            {
                case Lookuptype.MarketType:
                    table = "MarketTypeMaster"; keys = new[] { "CCCID", "CMARKETCODE" }; values = new[] { "CMARKETTYPEDESC" };
                    args = new object[] { p.Cccid, p.Cmarketcode, p.Cmarkettypedesc };
                    break;
                case Lookuptype.Document:
                    table = "DocumentMaster"; keys = new[] { "NDOCUMENTCODE" }; values = new[] { "CDOCUMENTDESC" };
                    args = new object[] { p.NDOCUMENTCODE, p.CDOCUMENTDESC };
                    break;
                case Lookuptype.StatusCode:
                    table = "PodStatusMaster"; keys = new[] { "NPODSTATUS" }; values = new[] { "CPODSTATUSDESC" };
                    args = new object[] { p.NPODSTATUS, p.CPODSTATUSDESC };
                    break;
                case Lookuptype.SecurityType:
                    table = "SecurityTypeMaster"; keys = new[] { "NSECURITYMAINTYPE", "NSECURITYSUBTYPE" }; values = new[] { "CSECURITYDESCRIPTION" };
                    args = new object[] { p.NSECURITYTYPE, p.NSECURITYSUBTYPE, p.CSECURITYDESC };
                    break;
                case Lookuptype.DebitReasonCode:
                    // Debit reasons fix only the type "T", and the file type comes from the
                    // caller. The list read therefore covers every file type, while writes use the
                    // given file type.
                    table = "ReasonMaster"; keys = new[] { "CREASONTYPE", "NFILETYPE", "NREASONCODE" }; fixedKeys = 1; values = new[] { "CREASONDESCRIPTION" };
                    args = new object[] { "T", p.NFILETYPE, p.NREASONCODE, p.CREASONDESC };
                    break;
                case Lookuptype.CreditReasonCode:
                case Lookuptype.FreezeReasonCode:
                    // Credit and freeze reasons fix both the type ("C" or "F") and file type 0, so
                    // the list read filters on both.
                    table = "ReasonMaster"; keys = new[] { "CREASONTYPE", "NFILETYPE", "NREASONCODE" }; fixedKeys = 2; values = new[] { "CREASONDESCRIPTION" };
                    args = new object[] { p.LOOKUPTYPE == Lookuptype.CreditReasonCode ? "C" : "F", 0, p.NREASONCODE, p.CREASONDESC };
                    break;
                case Lookuptype.HoldingReleaseReasonCode:
                case Lookuptype.HoldInterPOAReasonCodes:
                case Lookuptype.entryReasoncodesHolding:
                case Lookuptype.DRF_UnfreezeReasoncode:
                case Lookuptype.DRF_HoldReasoncode:
                    table = "ReasonMaster"; keys = new[] { "CREASONTYPE", "NFILETYPE", "NREASONCODE" }; fixedKeys = 2; values = new[] { "CREASONDESCRIPTION" };
                    // Each of these lists has its own two-letter type, and the final branch serves
                    // DRF_HoldReasoncode with "DH". These lists read NREASON_CODE and
                    // CREASONDESCRIPTION rather than the fields the other reason lists use.
                    string type = p.LOOKUPTYPE == Lookuptype.HoldingReleaseReasonCode ? "HR" : p.LOOKUPTYPE == Lookuptype.HoldInterPOAReasonCodes ? "HP"
                        : p.LOOKUPTYPE == Lookuptype.entryReasoncodesHolding ? "EH" : p.LOOKUPTYPE == Lookuptype.DRF_UnfreezeReasoncode ? "DU" : "DH";
                    args = new object[] { type, 0, p.NREASON_CODE, p.CREASONDESCRIPTION };
                    break;
                case Lookuptype.CustodianStatusList:
                    table = "CustomerStatusMaster"; keys = new[] { "NCUSTOMERSTATUSCODE" }; values = new[] { "CCUSTOMERSTATUS" };
                    args = new object[] { p.NCUSTOMERSTATUSCODE, p.CCUSTOMERSTATUS };
                    break;
                case Lookuptype.CustodianSubStatusList:
                    table = "CustSubStatus"; keys = new[] { "NCUSTOMERSTATUSCODE", "NCUSTOMERSUBSTATUSCODE" }; values = new[] { "CCUSTOMERSTATUS" };
                    args = new object[] { p.NCUSTOMERSTATUSCODE, p.NCUSTOMERSUBSTATUSCODE, p.CCUSTOMERSTATUS };
                    break;
                case Lookuptype.FeesCode:
                    // The tariff list has a key but no description. Its read shows codes only, an
                    // update is refused, and an insert writes the code alone.
                    table = "FeesCodeMaster"; keys = new[] { "CFEESMAINCODE" };
                    args = new object[] { p.CFEESCODE };
                    break;
                case Lookuptype.EmployeeAuthorisedInstitution:
                    table = "AnnualIncome"; keys = new[] { "NAICODE" }; values = new[] { "CAIDESCRIPTION" };
                    args = new object[] { p.NAICODE, p.CAIDESCRIPTION };
                    break;
                case Lookuptype.TCS_CDSCCategoryList:
                    table = "CategoryLookup"; keys = new[] { "CCATEGORY" }; values = new[] { "CCATEGORYDESC" };
                    args = new object[] { p.CCATEGORY, p.CCATEGORYDESC };
                    break;
                case Lookuptype.FreezeCompulsoryCreditReasoncode:
                    // Freeze levels take their code and text from the reason fields of the
                    // parameter.
                    table = "FreezeLevelMaster"; keys = new[] { "NFREEZEUNFREEZELEVEL" }; values = new[] { "CLEVELDESCRIPTION" };
                    args = new object[] { p.NREASONCODE, p.CREASONDESC };
                    break;
                case Lookuptype.DividendInterestTypeCode:
                    table = "DivIntTypeMaster"; keys = new[] { "NDIVINTTYPECODE" }; values = new[] { "CDIVINTTYPEDESCRIPTION" };
                    args = new object[] { p.NDIVINTTYPECODE, p.CDIVINTTYPEDESCRIPTION };
                    break;
                case Lookuptype.DividendInterestSubTypeCode:
                    table = "DivIntSubTypeMaster"; keys = new[] { "NDIVINTSUBTYPECODE" }; values = new[] { "CDIVINTSUBTYPEDESCRIPTION" };
                    args = new object[] { p.NDIVINTSUBTYPECODE, p.CDIVINTSUBTYPEDESCRIPTION };
                    break;
                case Lookuptype.InvestorClassificationCode:
                    table = "InvestorClassMaster"; keys = new[] { "NINVESTORCLASSCODE" }; values = new[] { "CINVESTORCLASSDESCRIPTION" };
                    args = new object[] { p.NINVESTORCLASSCODE, p.CINVESTORCLASSDESCRIPTION };
                    break;
                case Lookuptype.ErrorCode:
                    table = "ErrorCodeMaster"; keys = new[] { "NERRORCODE" }; values = new[] { "CERRORDESCRIPTION" };
                    args = new object[] { p.NERRORCODE, p.CERRORDESCRIPTION };
                    break;
                case Lookuptype.KYC_Information_Code:
                    table = "AadhaarNonUpdationReasonMaster"; keys = new[] { "CAADHAARTYPE", "CCODE" }; values = new[] { "CDESCRIPTION" };
                    args = new object[] { p.CAADHAARTYPE, p.CCODE, p.CDESCRIPTION };
                    break;
                case Lookuptype.mode:
                    table = "ModeMaster"; keys = new[] { "NMODECODE" }; values = new[] { "CMODEDESCRIPTION" };
                    args = new object[] { p.NMODECODE, p.CMODEDESCRIPTION };
                    break;
                default:
                    // An unlisted type throws an exception instead of returning a status string.
                    throw new ArgumentOutOfRangeException("LOOKUPTYPE");
            }
            // Strings are trimmed, so padded input is stored and matched without the spaces. Null
            // and numeric values pass unchanged.
            args = args.Select(a => a is string ? ((string)a).Trim() : a).ToArray();
        }

        private static string Where(string[] keys, int count)
        {
            // Compares the first count keys with the first count parameters. This works only while
            // args lists the keys first and in the same order. For example, keys CREASONTYPE,
            // NFILETYPE and NREASONCODE with count 2 give "CREASONTYPE = @p0 AND NFILETYPE = @p1".
            return string.Join(" AND ", keys.Take(count).Select((k, i) => string.Format("{0} = @p{1}", k, i)));
        }

        public DataTable getDetails(Lookuptype vLookuptype)
        {
            string table; string[] keys, values; int fixedKeys; object[] args;
            // Only the type is set, so the only args that matter are the first fixedKeys values.
            // Credit reasons filter on CREASONTYPE "C" and NFILETYPE 0, while market types get no
            // WHERE at all.
            Define(new modLookupDetailsParam { LOOKUPTYPE = vLookuptype }, out table, out keys, out fixedKeys, out values, out args);
            return GetDataTable(table, string.Format("SELECT {0} FROM {1}{2} ORDER BY {3}", string.Join(", ", keys.Concat(values)), table,
                fixedKeys > 0 ? " WHERE " + Where(keys, fixedKeys) : string.Empty, string.Join(", ", keys)), args.Take(fixedKeys).ToArray());
        }

        /// <summary>
        /// Null when the codes and descriptions are given, else the refusal.
        /// </summary>
        private static string Check(object[] args)
        {
            // Every arg is checked, fixed keys included. A blank description or a null code
            // refuses the call, but a numeric 0 passes.
            return args.Any(a => a == null || (a is string && ((string)a).Trim().Length == 0)) ? "04Give the code and its description." : null;
        }

        public string InsertLookupDetails(modLookupDetailsParam vmodLookupDetailsParam)
        {
            string table; string[] keys, values; int fixedKeys; object[] args;
            Define(vmodLookupDetailsParam, out table, out keys, out fixedKeys, out values, out args);
            // Columns follow the order of args, keys and then descriptions, so column i takes @pi.
            string[] columns = keys.Concat(values).ToArray();
            // The insert goes to SaveByEntryCode with entry code "A" and no update statement.
            return Check(args) ?? SaveByEntryCode("A", string.Format("INSERT INTO {0} ({1}) VALUES ({2})", table, string.Join(", ", columns),
                string.Join(", ", columns.Select((c, i) => "@p" + i))), null, "Code", args);
        }

        public string UpdateDetails(modLookupDetailsParam vmodLookupDetailsParam)
        {
            string table; string[] keys, values; int fixedKeys; object[] args;
            Define(vmodLookupDetailsParam, out table, out keys, out fixedKeys, out values, out args);
            // Only the tariff list has no description column.
            if (values.Length == 0)
                return "04This list has no description to change.";
            // Descriptions are bound after the keys, so for documents the text is "UPDATE
            // DocumentMaster SET CDOCUMENTDESC = @p1 WHERE NDOCUMENTCODE = @p0". Every key, fixed
            // ones included, selects the row.
            return Check(args) ?? SaveByEntryCode("E", null, string.Format("UPDATE {0} SET {1} WHERE {2}", table,
                string.Join(", ", values.Select((c, i) => string.Format("{0} = @p{1}", c, keys.Length + i))), Where(keys, keys.Length)),
                "Code", args);
        }

        public string DeleteDetails(modLookupDetailsParam vmodLookupDetailsParam)
        {
            string table; string[] keys, values; int fixedKeys; object[] args;
            Define(vmodLookupDetailsParam, out table, out keys, out fixedKeys, out values, out args);
            try
            {
                // Only the key values are bound, so the description does not need to match. If no
                // row is deleted, the result is "02".
                if (ExecuteNonQuery(string.Format("DELETE FROM {0} WHERE {1}", table, Where(keys, keys.Length)), args.Take(keys.Length).ToArray()) == 0)
                    return "02Code not found.";
                return "99Code deleted successfully.";
            }
            catch (PostgresException ex) when (ex.SqlState == "23503")
            {
                // SQLSTATE 23503 is a foreign key violation, meaning another row still refers to
                // this code. Other database errors propagate.
                return "03Code is in use and cannot be deleted.";
            }
        }

        /// <summary>
        /// The next document code.
        /// </summary>
        public DataTable getDocumentCode()
        {
            // Returns one past the highest code, or 1 for an empty table; codes 1, 2 and 5 give 6.
            // Nothing is stored or reserved.
            return GetDataTable("DocumentMaster", "SELECT COALESCE(MAX(NDOCUMENTCODE), 0) + 1 AS NDOCUMENTCODE FROM DocumentMaster");
        }

        /// <summary>
        /// The next proof-of-delivery status code.
        /// </summary>
        public DataTable getPODStatusID()
        {
            // Follows the same rule as the document code: the highest status plus one, or 1 when
            // the table is empty.
            return GetDataTable("PodStatusMaster", "SELECT COALESCE(MAX(NPODSTATUS), 0) + 1 AS NPODSTATUS FROM PodStatusMaster");
        }
    }
}
