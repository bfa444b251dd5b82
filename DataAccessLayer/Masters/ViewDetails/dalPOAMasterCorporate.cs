/*
 * Reads corporate POAs, their signatories and target-client mappings, and saves a POA's own
 * details. The select template is used twice: getPOA gets the short list columns and
 * getAllPOADetail adds the detail columns. SavePOAMasterCorporate checks the signatory counts and
 * then, in one transaction, updates the POA and, when both mapping codes are given, inserts or
 * updates one target-client mapping.
 */
using System.Data;
using Model.Masters.ViewDetails;
using Model.User;

namespace DataAccessLayer.Masters.ViewDetails
{
    public class dalPOAMasterCorporate : dalBase
    {
        public dalPOAMasterCorporate(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// {0} is filled by string.Format with extra columns, each starting with a comma, or with
        /// nothing; the left join keeps a POA whose status has no description.
        /// </summary>
        private const string POASelect = @"SELECT P.CPOAID, P.CPOANAME, P.CPOASHORTNAME, S.CDPSTATUSDESCRIPTION{0}
            FROM POAMaster P LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = P.CDPSTATUS";

        public DataTable getPOA()
        {
            // An empty {0} gives the short list of id, names and status.
            return GetDataTable("POAMaster", string.Format(POASelect, string.Empty) + " ORDER BY P.CPOAID");
        }

        public DataTable getAllPOADetail(modPOAMasterCorporate vPOA)
        {
            // The detail columns are spliced in before FROM; a null id is sent as an empty string.
            return GetDataTable("POAMaster", string.Format(POASelect, @", P.DACTIVATIONDATE, P.DCLOSUREDATE, P.CSTATUSCHANGEREASON, P.NMINNOOFSIGN,
                P.NTOTALNOOFSIGN, P.CLDVERIFY, P.NNATUREOFPOA") + " WHERE P.CPOAID = @p0", vPOA.CPOAID ?? string.Empty);
        }

        public DataTable getSinatureDetail(modPOAMasterCorporate vPOA)
        {
            // Signatories are joined to their POA for its name, in signatory id order.
            return GetDataTable("POASignatory", @"SELECT S.CSIGNATORYID, P.CPOANAME, S.CSIGNATORYSTATUS, S.DACTIVATIONDATE, S.DCLOSUREDATE, S.CSIGN
                FROM POASignatory S JOIN POAMaster P ON P.CPOAID = S.CPOAID WHERE S.CPOAID = @p0 ORDER BY S.CSIGNATORYID", vPOA.CPOAID ?? string.Empty);
        }

        /// <summary>
        /// The POA's target clients, active ones first.
        /// </summary>
        public DataTable getTargetClientMappingDetails(string vCPOAID)
        {
            // CACTIVEINACTIVE is sorted first, and "A" sorts before "I", so active mappings come
            // first.
            return GetDataTable("POATargetClientMapping", @"SELECT CPOAID, CDPID, CCLIENTID, CCMBPID, CCDSLCLIENTCODE, CACTIVEINACTIVE
                FROM POATargetClientMapping WHERE CPOAID = @p0 ORDER BY CACTIVEINACTIVE, CCDSLCLIENTCODE, CCMBPID", vCPOAID ?? string.Empty);
        }

        /// <summary>
        /// Saves the POA's own details and, when a CDSL client code and CM BP id are given, its
        /// target-client mapping (CACTIVEINACTIVE "A"/"Active" or inactive).
        /// </summary>
        public string SavePOAMasterCorporate(modPOAMasterCorporate vPOA)
        {
            // Equal counts are allowed: 2 of 3 or 3 of 3 pass, 4 of 3 is refused before anything
            // is written.
            if (vPOA.NMINNOOFSIGN > vPOA.NTOTALNOOFSIGN)
                return "01The minimum number of signatories cannot exceed the total.";
            return InTransaction((connection, transaction) =>
            {
                // Only an existing POA is updated; no POA row is ever created here.
                int saved = Command(connection, transaction, @"UPDATE POAMaster SET CPOASHORTNAME = @p1, DACTIVATIONDATE = @p2, DCLOSUREDATE = @p3,
                    CSTATUSCHANGEREASON = @p4, NMINNOOFSIGN = @p5, NTOTALNOOFSIGN = @p6, CLDVERIFY = @p7, NNATUREOFPOA = @p8 WHERE CPOAID = @p0",
                    new object[] { vPOA.CPOAID ?? string.Empty, vPOA.CPOASHORTNAME, vPOA.DACTIVATIONDATE, vPOA.DCLOSUREDATE, vPOA.CSTATUSCHANGEREASON,
                        vPOA.NMINNOOFSIGN, vPOA.NTOTALNOOFSIGN, vPOA.CLDVERIFY, vPOA.NNATUREOFPOA }).ExecuteNonQuery();
                // When no POA row matched, no mapping is written either.
                if (saved == 0)
                    return "02POA not found.";
                // Both the CDSL client code and the CM BP id are needed; if either is blank the
                // mapping is left as it is.
                if (!string.IsNullOrWhiteSpace(vPOA.CCDSLCLIENTCODE) && !string.IsNullOrWhiteSpace(vPOA.CCMBPID))
                {
                    // Only "A" or "Active" saves as active; any other value, null included, saves
                    // as "I".
                    string active = vPOA.CACTIVEINACTIVE == "A" || vPOA.CACTIVEINACTIVE == "Active" ? "A" : "I";
                    // The upsert's key is the POA with the trimmed client code and BP id. A repeat
                    // save updates DP id, client id and status, and PostgreSQL needs a unique
                    // constraint or index on these three columns for ON CONFLICT.
                    Command(connection, transaction, @"INSERT INTO POATargetClientMapping (CPOAID, CCDSLCLIENTCODE, CCMBPID, CDPID, CCLIENTID, CACTIVEINACTIVE)
                        VALUES (@p0, TRIM(@p1), TRIM(@p2), @p3, @p4, @p5)
                        ON CONFLICT (CPOAID, CCDSLCLIENTCODE, CCMBPID) DO UPDATE SET CDPID = @p3, CCLIENTID = @p4, CACTIVEINACTIVE = @p5",
                        new object[] { vPOA.CPOAID, vPOA.CCDSLCLIENTCODE, vPOA.CCMBPID, vPOA.CDPID, vPOA.CCLIENTID, active }).ExecuteNonQuery();
                }
                // Success covers both the POA update and any mapping written with it.
                return "99POA details saved successfully.";
            });
        }
    }
}
