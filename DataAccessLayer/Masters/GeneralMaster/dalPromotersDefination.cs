/*
 * Records which client of the user's firm is a promoter of which ISIN. The list shows each pair
 * with the ISIN's company and the client's name, and an ISIN lookup with security descriptions
 * feeds the choice. A save checks the client in this firm before inserting the pair.
 */
using System.Data;
using Model.Masters.GeneralMaster;
using Model.User;

namespace DataAccessLayer.Masters.GeneralMaster
{
    public class dalPromotersDefination : dalBase
    {
        public dalPromotersDefination(modUsers oUser) : base(oUser) { }

        public DataTable GetPromotersDefination()
        {
            // The client join is a LEFT JOIN limited to the user's firm, so a pair stays listed
            // with a null CLIENTNAME when its BOID has no client there. A pair whose ISIN is
            // missing from the ISIN master is dropped.
            return GetDataTable("PromoterDefinition", @"SELECT P.CCLIENTBOID, C.CCLIENTNAME AS CLIENTNAME, P.CISINCODE, I.CCOMPANYNAME AS ISINNAME
                FROM PromoterDefinition P JOIN ISINMaster I ON I.CISINCODE = P.CISINCODE
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = P.CCLIENTBOID ORDER BY P.CCLIENTBOID, P.CISINCODE", CurModUser.FirmNumber);
        }

        public DataTable getISINIDDetails()
        {
            // CSECURITYDESCRIPTION is null when no type row matches both the main type and the sub
            // type.
            return GetDataTable("ISINMaster", @"SELECT I.CISINCODE, I.CCOMPANYNAME, I.CISINSHORTNAME, T.CSECURITYDESCRIPTION
                FROM ISINMaster I LEFT JOIN SecurityTypeMaster T ON T.NSECURITYMAINTYPE = I.NSECURITYTYPE AND T.NSECURITYSUBTYPE = I.NSECURITYSUBTYPE
                ORDER BY I.CISINCODE");
        }

        /// <summary>
        /// Defines the client of the company as a promoter of the ISIN.
        /// </summary>
        public string ConfigPromoterDefine(modPromotersDefination promoter)
        {
            // A null scalar is taken as no client in this firm with that trimmed BOID. A null BOID
            // is sent as an empty string.
            if (ExecuteScalar("SELECT 1 FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = TRIM(@p1)", CurModUser.FirmNumber, promoter.CCLIENTBOID ?? string.Empty) == null)
                return "02Client not found.";
            // Only the add statement is given, with null in place of an update statement.
            return SaveByEntryCode("A", "INSERT INTO PromoterDefinition (CCLIENTBOID, CISINCODE) VALUES (TRIM(@p0), UPPER(TRIM(@p1)))", null,
                "Promoter", promoter.CCLIENTBOID, promoter.CISINCODE);
        }
    }
}
