/*
 * Reads and writes client accounts of the current user's firm. ClientMaster picks one client by
 * its position among those matching a condition whose field and operator must come from fixed
 * lists. It then loads that client's related tables over the same connection, keyed by the BOID it
 * found. ConfigClientMaster checks the BOID, name and branch, and builds one upsert from
 * SavedColumns with values normalised by SaveValue. Only when the row was newly inserted does it
 * also attach a default tariff, in the same transaction. getSearchClient does a contains search on
 * a listed field, and ClientSelect is reused elsewhere with a WHERE on alias C appended.
 */
using System;
using System.Data;
using Model.Masters;
using Model.User;
using Npgsql;

namespace DataAccessLayer
{
    public class dalClientMaster : dalBase
    {
        public dalClientMaster(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// A client with the descriptions of its codes (C client, B branch, F family, S DP status).
        /// </summary>
        internal const string ClientSelect = @"SELECT C.*, B.CBRANCHNAME, F.CFAMILYNAME, T.CCUSTOMERSTATUS, U.CCUSTOMERSTATUS AS CUSTOMERSUBSTATUS,
                K.CCUSTOMERCATEGORY, O.CCUSTOMEROCCUPATIONTYPE, S.CDPSTATUSDESCRIPTION, A.CBANKACCOUNTTYPEDESC, BF.CBILLINGDESCRIPTION
            FROM ClientMaster C
            LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
            LEFT JOIN FamilyMaster F ON F.CFAMILYCODE = C.CFAMILYCODE
            LEFT JOIN CustomerStatusMaster T ON T.NCUSTOMERSTATUSCODE = C.NCUSTOMERSTATUSCODE
            LEFT JOIN CustSubStatus U ON U.NCUSTOMERSTATUSCODE = C.NCUSTOMERSTATUSCODE AND U.NCUSTOMERSUBSTATUSCODE = C.NCUSTOMERSUBSTATUSCODE
            LEFT JOIN CustomerCategory K ON K.NCUSTOMERCATEGORYCODE = C.NCUSTOMERCATEGORYCODE
            LEFT JOIN CustomerOccupation O ON O.NCUSTOMEROCCUPATION = C.NCUSTOMEROCCUPATION
            LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
            LEFT JOIN BankAccountType A ON A.NBANKACCOUNTTYPE = C.NBANKACCOUNTTYPE
            LEFT JOIN BillingFrequency BF ON BF.NBILLINGFREQUENCY = C.NBILLFREQUENCY";

        /// <summary>
        /// Columns a ClientMaster condition may use. Any other field name matches nothing, and only
        /// a name from this list is ever put into the SQL text.
        /// </summary>
        private static readonly string[] Fields = { "CCLIENTBOID", "CCLIENTNAME", "CDPINTERNALREFERENCENO", "CLDCLIENTCODE", "CITPANNUMBER",
            "CBRANCHCODE", "CFAMILYCODE", "CGROUPCODE", "CCLIENTMOBILENO", "CEMAILADDRESS", "CSECONDHOLDERNAME", "CTHIRDHOLDERNAME" };

        /// <summary>
        /// Comparison operators allowed in the filter, matched after trimming and upper-casing, so
        /// "like" and " LIKE " both give LIKE.
        /// </summary>
        private static readonly string[] Operators = { "=", "<>", "LIKE", "NOT LIKE", ">", "<", ">=", "<=" };

        /// <summary>
        /// The client at row CurrentRowNo (from 0, in BOID order) of those matching the condition
        /// (OnlyBoid: the condition is on the BOID whatever the field), with its fee plans, SMS
        /// settings, POA links, remissier, coparceners and, with ViewSignature, its signature.
        /// Every table is there, empty when no client matches.
        /// </summary>
        public DataSet ClientMaster(int CurrentRowNo, string ConditionField, string ConditionString, string CondotionValue, bool ViewSignature, bool OnlyBoid)
        {
            // With OnlyBoid the caller's field is ignored. Otherwise the field must equal a Fields
            // entry once trimmed and upper-cased, or it is null.
            string field = OnlyBoid ? "CCLIENTBOID" : Array.Find(Fields, f => f == (ConditionField ?? string.Empty).Trim().ToUpper());
            string op = Array.Find(Operators, o => o == (ConditionString ?? string.Empty).Trim().ToUpper());
            string filter = string.Empty;
            // A known field and operator give, for example, " AND UPPER(C.CCLIENTNAME) LIKE
            // UPPER(TRIM(@p1))". A field that was given but is unknown, or OnlyBoid with an
            // unknown operator, gives " AND FALSE", so no client is returned. A blank field
            // without OnlyBoid adds no filter, so paging covers every client of the firm.
            if (field != null && op != null)
                filter = string.Format(" AND UPPER(C.{0}) {1} UPPER(TRIM(@p1))", field, op);
            else if (!string.IsNullOrWhiteSpace(ConditionField) || OnlyBoid)
                filter = " AND FALSE";

            DataSet ds = new DataSet();
            using (NpgsqlConnection connection = OpenConnection())
            {
                // OFFSET with LIMIT 1 returns the single client at that position in BOID order;
                // for example, row 5 is the sixth match. A negative row number is treated as 0.
                DataTable client = GetDataTable(connection, null, "ClientMaster", ClientSelect + " WHERE C.NFIRMNUMBER = @p0" + filter +
                    " ORDER BY C.CCLIENTBOID OFFSET @p2 LIMIT 1", CurModUser.FirmNumber, CondotionValue ?? string.Empty, Math.Max(CurrentRowNo, 0));
                // When no client matches, the child queries run with an empty BOID.
                string boid = client.Rows.Count > 0 ? Convert.ToString(client.Rows[0]["CCLIENTBOID"]) : string.Empty;
                ds.Tables.Add(client);
                // The signature table is added only on request, so the DataSet has one table more
                // when ViewSignature is set.
                if (ViewSignature)
                    ds.Tables.Add(GetDataTable(connection, null, "CustomerSignMaster",
                        "SELECT CCLIENTBOID, PSCANNEDIMAGE FROM CustomerSignMaster WHERE CCLIENTBOID = @p0 ORDER BY CHOLDERFLAG", boid));
                ds.Tables.Add(GetDataTable(connection, null, "FeesClientDetails",
                    "SELECT CFEESMAINCODE, DFROMDATE, DTODATE FROM FeesClientDetails WHERE CCLIENTBOID = @p0 ORDER BY DFROMDATE", boid));
                // Every SMS output type is listed with the client's own setting, falling back to
                // the type's default and then to 'N'. The @p1 <> '' condition empties the table
                // when no client was found; without it, the output types would be listed anyway.
                ds.Tables.Add(GetDataTable(connection, null, "SmsDetails",
                    @"SELECT T.NSMSOUTPUTTYPE, T.CSMSOUTPUTDESC, COALESCE(D.CSMSTOBESEND, T.CSMSTOBESEND, 'N') AS CSMSTOBESEND FROM SmsOutputType T
                      LEFT JOIN SmsDetails D ON D.NSMSOUTPUTTYPE = T.NSMSOUTPUTTYPE AND D.NFIRMNUMBER = @p0 AND D.CCLIENTBOID = @p1
                      WHERE @p1 <> '' ORDER BY T.NSMSOUTPUTTYPE", CurModUser.FirmNumber, boid));
                // The inner join drops links whose POA id has no row in POAMaster.
                ds.Tables.Add(GetDataTable(connection, null, "POAdetails",
                    @"SELECT D.CHOLDERFLAG AS HOLDERFLAG, D.CADDDELFLAG AS ADDDELFLAG, COALESCE(D.CPOATYPE, P.CPOAIDTYPE) AS POATYPE, D.CPOAID, P.CPOANAME,
                      D.DCREATIONDATE, D.DDEACTIVATIONDATE FROM POADetails D JOIN POAMaster P ON P.CPOAID = D.CPOAID
                      WHERE D.CCLIENTBOID = @p0 ORDER BY D.DCREATIONDATE, D.CHOLDERFLAG", boid));
                // Remissiers without a RemissierMaster row are dropped, while a missing fee scheme
                // only leaves its description null.
                ds.Tables.Add(GetDataTable(connection, null, "RemissierDetails",
                    @"SELECT D.CREMISSIERCODE, R.CREMISSIERNAME, D.CREMIFEESCODE, S.CREMIFEESDESCRIPTION FROM RemissierDetails D
                      JOIN RemissierMaster R ON R.CREMISSIERCODE = D.CREMISSIERCODE LEFT JOIN RemissierScheme S ON S.CREMIFEESCODE = D.CREMIFEESCODE
                      WHERE D.NFIRMNUMBER = @p0 AND D.CCLIENTBOID = @p1 ORDER BY D.CREMISSIERCODE", CurModUser.FirmNumber, boid));
                // Coparceners flagged 'D' are left out, and a null flag counts as kept.
                ds.Tables.Add(GetDataTable(connection, null, "CoparcenerMaster",
                    @"SELECT CCOPARCENERORMEMBERNAME, CRELATIONWITHKARTA, NCOPARCENERORMEMBER, NGENDER, DDATEOFBIRTH FROM CoparcenerMaster
                      WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND COALESCE(CADDITIONDELETION, 'A') <> 'D' ORDER BY NCOPARCENERMEMBERID",
                    CurModUser.FirmNumber, boid));
            }
            return ds;
        }

        /// <summary>
        /// Client-master columns saved from the model, "PROPERTY=COLUMN" where the names differ.
        /// </summary>
        private static readonly string[] SavedColumns = {
            "CDPINTERNALREFERENCENO", "CLDCLIENTCODE", "CCLIENTSTATUS", "NCUSTOMERSTATUSCODE", "NCUSTOMERSUBSTATUSCODE",
            "NCUSTOMERCATEGORYCODE", "CBRANCHCODE", "CCLIENTNAME", "CCLIENTSHORTNAME", "CFATHERHUSBANDNAME", "CCLIENTADDRESS1",
            "CCLIENTADDRESS2", "CCLIENTADDRESS3", "CCLIENTADDRESS4", "CCLIENTPINCODE", "CCLIENTTELEPHONENO", "CCLIENTFAXNO",
            "CCLIENTMOBILENO", "CSMSFLAG", "CPOAFLAG", "CEMAILADDRESS", "CALTEMAILADDRESS=CALTERNATEEMAILID", "CITPANNUMBER",
            "CTAXDEDUCTIONSTATUS", "CSEBIROCREGISTRATIONNO", "CRBIREFERENCENO", "DRBIAPPROVALDATE", "CSTANDINGINSTRUCTION",
            "CMINOR", "CLIENTDOB", "NCUSTOMEROCCUPATION", "CFAMILYCODE", "CBENSTATUSCHANGEREASON", "CCORRESPONDINGBPID",
            "CMAPIN", "DACCOUNTOPENINGDATE", "DACCOUNTCLOSUREDATE", "CBANKACCOUNTNUMBER", "NBANKACCOUNTTYPE", "CBANKNAME",
            "CBANKADDRESS1", "CBANKADDRESS2", "CBANKADDRESS3", "CBANKADDRESS4", "CBANKPINCODE", "CBANKMICRCODE",
            "CSHFATHERHUSBANDNAME", "CSHITPANNUMBER", "CSHMAPIN", "CSHMOBILENO", "CSHSMSFLAG", "CSHEMAIL", "CTHIRDHOLDERNAME",
            "CTHFATHERHUSBANDNAME", "CTHITPANNUMBER", "CTHMAPIN", "CTHMOBILENO", "CTHSMSFLAG", "CTHEMAIL", "CNOMINEENAME",
            "CNOMINEEADDRESS1", "CNOMINEEADDRESS2", "CNOMINEEADDRESS3", "CNOMINEEADDRESS4", "CNOMINEEPINCODE", "CGUARDIANNAME",
            "CGUARDIANADDRESS1", "CGUARDIANADDRESS2", "CGUARDIANADDRESS3", "CGUARDIANADDRESS4", "CGUARDIANPINCODE",
            "CFORCORRADDRESS1", "CFORCORRADDRESS2", "CFORCORRADDRESS3", "CFORCORRADDRESS4", "CFORCORRPINCODE",
            "CFORCORRPHONENO", "CFORCORRFAXNO", "NAUTHORISEDSIGN", "NSHAUTHORISEDSIGN", "NTHAUTHORISEDSIGN", "DGUARDIANDOB",
            "DNOMINEEMINORDOB", "CSTATUSFLAG", "CSPEEDESCUSER", "DSPEEDEACTDATE", "NBILLFREQUENCY", "COMITBILL",
            "COMITTRANSACTIONSTATEMENT", "COMITBOHOLDINGSTATEMENT", "CFINANCETRANSFER", "NRATEOFINTEREST",
            "NNOOFGRACEPERIOD=NGRACEPERIOD", "NADVANCEAMOUNT", "CFREEZEACCOUNT", "CFREEZEREASON", "NENTRYMETHOD", "CNONOMINEE",
            "CGROUPCODE", "CIFSCCODE", "CRGESS", "CBSDA", "CAADHAARCARD", "CSHAADHAARCARD", "CTHAADHAARCARD", "CCOMMODITYFLAG",
            "CESTATEMENT", "CRECEIVEANNUALREPORTS", "CEMAILIDFAMILYFLAG", "CMOBILENUMBERFAMILYFLAG",
            "CPROOFOFADDRESSSUBMITTED", "CPOSITIVECONFIRMATION", "CSARAL", "DSHDOB", "CSHRECEIVEANNUALREPORTS",
            "CSHEMAILIDFAMILYFLAG", "CSHMOBILENUMBERFAMILYFLAG", "DTHDOB", "CTHRECEIVEANNUALREPORTS", "CTHEMAILIDFAMILYFLAG",
            "CTHMOBILENUMBERFAMILYFLAG", "CECSFLAG", "CBACKOFFICEFREEZE", "CBACKOFFICEFREEZEREASON", "CKRAREGISTERDFLAG",
            "CDISISSUEFLAG", "CFAXINDEMINITYFLAG", "CSHKRAREGISTERDFLAG", "CTHKRAREGISTERDFLAG", "CCUSTODIAL=CCUSTODIALFLAG",
            "CSHALTEMAILID=C2NDALTEMAILID", "CTHALTEMAILID=C3RDALTEMAILID", "CSHNOMINEENAME=C2NDNOMINEENAME",
            "CSHGUARDIANNAME=C2NDMINORNOMINEEGUARDIANNAME", "CTHNOMINEENAME=C3RDNOMINEENAME",
            "CTHGUARDIANNAME=C3RDMINORNOMINEEGUARDIANNAME", "DSNOMINEEMINORDOB=DDOB2NDMINORNOMINEE",
            "DTNOMINEEMINORDOB=DDOB3RDMINORNOMINEE", "CSHAREEQUALITY=NFLAGFORSHAREPERCENTAGE",
            "NNOMINEESHARE=C1STNOMINEESHAREPERCENTAGE", "NSNOMINEESHARE=C2NDNOMINEESHAREPERCENTAGE",
            "NTNOMINEESHARE=C3RDNOMINEESHAREPERCENTAGE", "CNAADHAARCARD=C1STNOMINEEAADHAARID",
            "CFHNITPANNUMBER=C1STNOMINEEPAN", "CSHNAADHAARCARD=C2NDNOMINEEAADHAARID", "CSHNITPANNUMBER=C2NDNOMINEEPAN",
            "CTHNAADHAARCARD=C3RDNOMINEEAADHAARID", "CTHNITPANNUMBER=C3RDNOMINEEPAN", "CSHNOMINEEADDRESS1=C2NDNOMINEEADDRESS1",
            "CSHNOMINEEADDRESS2=C2NDNOMINEEADDRESS2", "CSHNOMINEEADDRESS3=C2NDNOMINEEADDRESS3",
            "CSHNOMINEEADDRESS4=C2NDNOMINEEADDRESS4", "CSHNOMINEEPINCODE=C2NDNOMINEEPINCODE",
            "CTHNOMINEEADDRESS1=C3RDNOMINEEADDRESS1", "CTHNOMINEEADDRESS2=C3RDNOMINEEADDRESS2",
            "CTHNOMINEEADDRESS3=C3RDNOMINEEADDRESS3", "CTHNOMINEEADDRESS4=C3RDNOMINEEADDRESS4",
            "CTHNOMINEEPINCODE=C3RDNOMINEEPINCODE", "CFHNMOBILENO=N1STNOMINEENMOBILENO", "CFHNTELEPHONENO=C1STNOMINEENTELNO",
            "CFHNEMAIL=C1STNOMINEENEMAILID", "CSHNMOBILENO=N2NDNOMINEENMOBILENO", "CSHNTELEPHONENO=C2NDNOMINEENTELNO",
            "CSHNEMAIL=C2NDNOMINEENEMAILID", "CTHNMOBILENO=N3RDNOMINEENMOBILENO", "CTHNTELEPHONENO=C3RDNOMINEENTELNO",
            "CTHNEMAIL=C3RDNOMINEENEMAILID", "CSHGUARDIANADDRESS1=C2NDGUARDIANADDRESS1",
            "CSHGUARDIANADDRESS2=C2NDGUARDIANADDRESS2", "CSHGUARDIANADDRESS3=C2NDGUARDIANADDRESS3",
            "CSHGUARDIANADDRESS4=C2NDGUARDIANADDRESS4", "CSHGUARDIANPINCODE=C2NDGUARDIANPINCODE",
            "CTHGUARDIANADDRESS1=C3RDGUARDIANADDRESS1", "CTHGUARDIANADDRESS2=C3RDGUARDIANADDRESS2",
            "CTHGUARDIANADDRESS3=C3RDGUARDIANADDRESS3", "CTHGUARDIANADDRESS4=C3RDGUARDIANADDRESS4",
            "CTHGUARDIANPINCODE=C3RDGUARDIANPINCODE", "CGUARDIANMOBNO=N1STGUARDIANMOBILENO",
            "CGUARDIANTELNO=C1STGUARDIANTELNO", "CGUARDIANEMAIL=C1STGUARDIANEMAILID", "CSHGUARDIANMOBNO=N2NDGUARDIANMOBILENO",
            "CSHGUARDIANTELNO=C2NDGUARDIANTELNO", "CSHGUARDIANEMAIL=C2NDGUARDIANEMAILID",
            "CTHGUARDIANMOBNO=N3RDGUARDIANMOBILENO", "CTHGUARDIANTELNO=C3RDGUARDIANTELNO",
            "CTHGUARDIANEMAIL=C3RDGUARDIANEMAILID", "CAUTOPLEDGEINDICATOR", "CCUSTOMERRISKCATEGORY=CCATEGORY",
            "NCUSTOMERAIDCODE=NAICODE", "CCLIENTSTATE", "CCLIENTGSTNO", "CCLIENTSERVICESTATE", "CFORCORRSTATE", "NSPICEPOAREG",
            "CIGNOREGSTCHARGES=CIGNOREGST", "NNUMBEROFCOPARCENERSORMEMBERS", "NGENDEROFKARTA", "NAADHAAROFKARTA",
            "NANCESTRALFLAG", "DDATEOFFORMATION", "DDOBOFKARTA", "CNAMEOFKARTA", "CFATHERSNAMEOFKARTA", "CPANOFKARTA",
            "CAADHAARAUTHENTICATEDWITHUIDAI", "CREASONFORNONUPDATIONOFAADHAAR", "CSHAADHAARAUTHWITHUIDAI",
            "CSHREASONFORNONUPOFAADHAAR", "CTHAADHAARAUTHWITHUIDAI", "CTHREASONFORNONUPOFAADHAAR", "CUPIID",
            "Crestrictdisissue=CRESTRICTDISISSUE", "CGENERALREMARKS"
            , "CSHNOMINEEMINOR=C2NDNOMINEEMINOR", "CTHNOMINEEMINOR=C3RDNOMINEEMINOR", "CNOMINEEMINOR", "CSPEEDEPASSUSER",
            "ISSHSAMEASFIRSTNOMINEE=N2NDNOMINEEGUARDIANSAME1ST", "ISTHSAMEASFIRSTNOMINEE=N3RDNOMINEEGUARDIANSAME1ST",
            "NCKYCREFNO", "NSHCKYCREFNO", "NTHCKYCREFNO", "CGSECIDT=CGSECIDTFLAG", "CKARTAVIRTUALID=CVIDKARTA",
            "CFIRSTHOLDERVIRTUALID=CVIDFIRSTHOLDER", "CSECONDHOLDERVIRTUALID=CVIDSECONDHOLDER", "CTHIRDHOLDERVIRTUALID=CVIDTHIRDHOLDER",
            "CFIRSTNOMINEEVIRTUALID=CVIDFIRSTNOMINEE", "CSECONDNOMINEEVIRTUALID=CVIDSECONDNOMINEE", "CTHIRDNOMINEEVIRTUALID=CVIDTHIRDNOMINEE" };

        /// <summary>
        /// Opens (with the maker and, when it has none, the default tariff from its opening date) or
        /// modifies a client account. An account opened without a status is '06' registered and 'A'
        /// entered (awaiting its checker); a blank opening date is today; for a HUF (sub-status 3)
        /// the HUF name is kept as the second holder.
        /// </summary>
        public string ConfigClientMaster(modClientMaster client)
        {
            // The BOID is trimmed and upper-cased before both the length check and the save, so "
            // ab12... " is stored in capitals.
            string boid = (client.CCLIENTBOID ?? string.Empty).Trim().ToUpper();
            if (boid.Length != 16)
                return "01BOID must be 16 characters.";
            if (string.IsNullOrWhiteSpace(client.CCLIENTNAME))
                return "02Client name is required.";
            // The branch must already exist, so a new client cannot point to an unknown branch
            // code.
            if (ExecuteScalar("SELECT 1 FROM BranchMaster WHERE CBRANCHCODE = @p0", (client.CBRANCHCODE ?? string.Empty).Trim()) == null)
                return "03Branch not found.";

            // There are two more columns than SavedColumns: CSECONDHOLDERNAME and CFORCORRFLAG.
            // Values get three slots in front for firm, BOID and maker (@p0..@p2), so column i
            // always binds to @p(i+3).
            string[] columns = new string[SavedColumns.Length + 2];
            object[] values = new object[SavedColumns.Length + 5];
            values[0] = CurModUser.FirmNumber;
            values[1] = boid;
            values[2] = CurModUser.LoginName;
            for (int i = 0; i < SavedColumns.Length; i++)
            {
                // Text before '=' is the model property read by reflection, and the last part is
                // the table column; an entry without '=' uses the same name for both.
                string[] names = SavedColumns[i].Split('=');
                columns[i] = names[names.Length - 1];
                values[i + 3] = SaveValue(columns[i], typeof(modClientMaster).GetProperty(names[0]).GetValue(client));
            }
            columns[SavedColumns.Length] = "CSECONDHOLDERNAME";
            // For sub-status 3 the second-holder column takes the HUF name instead of the model's
            // second holder.
            values[SavedColumns.Length + 3] = SaveValue("CSECONDHOLDERNAME", client.NCUSTOMERSUBSTATUSCODE == 3 ? client.CHUFNAME : client.CSECONDHOLDERNAME);
            columns[SavedColumns.Length + 1] = "CFORCORRFLAG";
            // CFORCORRFLAG bypasses SaveValue, and a blank value is saved as "N" rather than null.
            values[SavedColumns.Length + 4] = string.IsNullOrWhiteSpace(client.CFORCORRFLAG) ? "N" : client.CFORCORRFLAG.Trim();
            // The array index is offset by 3 to reach the value slot. SaveValue has already turned
            // a blank opening date into null, which becomes today here. This applies on a modify
            // too, since that column is overwritten from EXCLUDED.
            int opening = Array.IndexOf(columns, "DACCOUNTOPENINGDATE") + 3;
            values[opening] = values[opening] ?? DateTime.Today;

            string[] parameters = new string[columns.Length];
            string[] updates = new string[columns.Length];
            for (int i = 0; i < columns.Length; i++)
            {
                // CCLIENTSTATUS and CSTATUSFLAG alone get fallbacks. On insert a null becomes '06'
                // or 'A'. On update a null keeps the stored value, where every other column is
                // overwritten with the new value, null included.
                string fallback = columns[i] == "CCLIENTSTATUS" ? "'06'" : columns[i] == "CSTATUSFLAG" ? "'A'" : null;
                parameters[i] = fallback == null ? "@p" + (i + 3) : string.Format("COALESCE(@p{0}, {1})", i + 3, fallback);
                updates[i] = fallback == null ? columns[i] + " = EXCLUDED." + columns[i] : string.Format("{0} = COALESCE(@p{1}, ClientMaster.{0})", columns[i], i + 3);
            }
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    // CMAKER is written only when the row is inserted; a modify sets CMODIFIEDBY
                    // and today's date instead. RETURNING (xmax = 0) is true only for a freshly
                    // inserted row in PostgreSQL, which tells an opening from a modify.
                    bool opened = (bool)Command(connection, transaction, string.Format(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CMAKER, {0})
                        VALUES (@p0, @p1, @p2, {1}) ON CONFLICT (NFIRMNUMBER, CCLIENTBOID) DO UPDATE SET {2}, CMODIFIEDBY = @p2, DMODIFIEDDATE = CURRENT_DATE
                        RETURNING (xmax = 0)", string.Join(", ", columns), string.Join(", ", parameters), string.Join(", ", updates)), values).ExecuteScalar();
                    // A new account gets the lowest-coded tariff marked default, dated from its
                    // opening date. This happens only if the client has no tariff rows yet and
                    // some tariff is marked default.
                    if (opened)
                        Command(connection, transaction, @"INSERT INTO FeesClientDetails (CCLIENTBOID, CFEESMAINCODE, DFROMDATE)
                            SELECT @p0, CFEESMAINCODE, @p1 FROM FeesCodeMaster WHERE CSETASDEFAULT = 'Y'
                            AND NOT EXISTS (SELECT 1 FROM FeesClientDetails WHERE CCLIENTBOID = @p0) ORDER BY CFEESMAINCODE LIMIT 1",
                            new object[] { boid, values[opening] }).ExecuteNonQuery();
                    // Results are status strings: a two-digit code, then the message; "99" means
                    // success.
                    return opened ? "99Client account opened successfully." : "99Client account saved successfully.";
                });
            }
            catch (PostgresException ex)
            {
                // A database error raised while saving becomes status "04" with the server's
                // message text.
                return "04Client not saved: " + ex.MessageText;
            }
        }

        /// <summary>
        /// Blank text, a blank date and a blank number of a text column are stored as null; a flag
        /// as Y/N.
        /// </summary>
        private static object SaveValue(string column, object value)
        {
            // Text is trimmed, and blank or whitespace-only text is stored as null.
            if (value is string)
                return string.IsNullOrWhiteSpace((string)value) ? null : ((string)value).Trim();
            // DateTime.MinValue stands for an empty date and is stored as null.
            if (value is DateTime)
                return (DateTime)value == DateTime.MinValue ? null : value;
            if (value is bool)
                return (bool)value ? "Y" : "N";
            // Any other non-null value of a column whose name starts with C is stored as text; for
            // example, a number 5 becomes "5". Columns with other prefixes keep the value's own
            // type.
            if (column.StartsWith("C") && value != null)
                return Convert.ToString(value);
            return value;
        }

        /// <summary>
        /// Fields getSearchClient accepts; only these names are ever put into its SQL text.
        /// </summary>
        private static readonly string[] SearchFields = { "CCLIENTBOID", "CCLIENTNAME", "CLDCLIENTCODE", "CDPINTERNALREFERENCENO", "CITPANNUMBER",
            "CCLIENTMOBILENO", "CBRANCHCODE", "CFAMILYCODE", "CGROUPCODE", "CEMAILADDRESS", "CSECONDHOLDERNAME", "CTHIRDHOLDERNAME" };

        /// <summary>
        /// Clients whose field contains the value (ignoring case); an unknown field finds none.
        /// </summary>
        public DataTable getSearchClient(string Conditionfield, string Conditionvalue)
        {
            // Matching ignores case and surrounding spaces, and an unknown field returns an empty
            // table without querying.
            string field = Array.Find(SearchFields, f => f == (Conditionfield ?? string.Empty).Trim().ToUpper());
            if (field == null)
                return new DataTable("ClientMaster");
            // The value is trimmed and wrapped in % on both sides, so "shah" finds any name
            // containing SHAH, upper or lower case.
            return GetDataTable("ClientMaster", string.Format(@"SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.CLDCLIENTCODE, C.CDPINTERNALREFERENCENO, C.CBRANCHCODE,
                C.CFAMILYCODE, C.CGROUPCODE, S.CDPSTATUSDESCRIPTION, C.CITPANNUMBER, C.CCLIENTMOBILENO
                FROM ClientMaster C LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                WHERE C.NFIRMNUMBER = @p0 AND UPPER(C.{0}) LIKE '%' || UPPER(TRIM(@p1)) || '%' ORDER BY C.CCLIENTBOID", field),
                CurModUser.FirmNumber, Conditionvalue ?? string.Empty);
        }
    }
}
