/*
 * Reads a client of the user's firm and its POA links, and makes maker-side changes to one link.
 * SavePOAMaster runs in the base class's transaction helper and checks, in order, the client, the
 * holder, the POA and the link's current state. It returns the first failure as a message with a
 * two-digit code. Otherwise it writes the link with the user as maker and no checker, so the
 * change waits for dalPOAVerifyUnverify to fill the checker and recompute the client's POA flag.
 */
using System;
using System.Data;
using Model.Masters.POA;
using Model.User;

namespace DataAccessLayer.Masters.POA
{
    public class dalPOAMaster : dalBase
    {
        public dalPOAMaster(modUsers oUser) : base(oUser) { }

        public DataTable getClientDetails(string BOID)
        {
            // The BOID is trimmed in SQL, and a null BOID is sent as an empty string.
            return GetDataTable("ClientMaster", @"SELECT CCLIENTBOID, CDPINTERNALREFERENCENO, CCLIENTNAME, CSECONDHOLDERNAME, CTHIRDHOLDERNAME
                FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = TRIM(@p1)", CurModUser.FirmNumber, BOID ?? string.Empty);
        }

        /// <summary>
        /// Every POA link of the client's holders, removed and pending ones included.
        /// </summary>
        public DataTable getPOADetails(string BOID)
        {
            // Not limited to the firm. A link's own type is used when set, otherwise the POA
            // master's type.
            return GetDataTable("POAdetails", @"SELECT D.CHOLDERFLAG, D.CADDDELFLAG, COALESCE(D.CPOATYPE, P.CPOAIDTYPE) AS CPOATYPE, D.CPOAID, P.CPOANAME,
                D.DCREATIONDATE, D.DDEACTIVATIONDATE FROM POADetails D JOIN POAMaster P ON P.CPOAID = D.CPOAID
                WHERE D.CCLIENTBOID = TRIM(@p0) ORDER BY D.CHOLDERFLAG, P.CPOANAME", BOID ?? string.Empty);
        }

        /// <summary>
        /// Adds (CADDDELFLAG "A") or removes ("D") the link of a POA to one holder of the client. The
        /// change waits for a checker: the maker is recorded and the checker cleared.
        /// </summary>
        public string SavePOAMaster(modPOAMaster vPOAMaster)
        {
            // The model's values are trimmed once here, so every query below uses the same keys.
            string boid = (vPOAMaster.CBOID ?? string.Empty).Trim();
            // A blank holder flag means the first holder (F).
            string holder = string.IsNullOrWhiteSpace(vPOAMaster.CHOLDERFLAG) ? "F" : vPOAMaster.CHOLDERFLAG.Trim().ToUpper();
            string poaId = (vPOAMaster.CPOAID ?? string.Empty).Trim();
            // Only D, in any case, removes. Any other flag, blank included, adds.
            bool delete = (vPOAMaster.CADDDELFLAG ?? string.Empty).Trim().ToUpper() == "D";
            return InTransaction((connection, transaction) =>
            {
                DataTable client = GetDataTable(connection, transaction, "ClientMaster",
                    "SELECT CSECONDHOLDERNAME, CTHIRDHOLDERNAME FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1", CurModUser.FirmNumber, boid);
                if (client.Rows.Count == 0)
                    return "01Client not found.";
                // F always passes. S and T need a non-blank second or third holder name on the
                // client. For example, a client with no third holder name and holder T returns 02.
                if (!(holder == "F" || holder == "S" && !string.IsNullOrWhiteSpace(Convert.ToString(client.Rows[0]["CSECONDHOLDERNAME"]))
                    || holder == "T" && !string.IsNullOrWhiteSpace(Convert.ToString(client.Rows[0]["CTHIRDHOLDERNAME"]))))
                    return "02The client has no such holder.";
                // The POA must exist even to remove a link.
                DataTable poa = GetDataTable(connection, transaction, "POAMaster", "SELECT CPOAIDTYPE, CDPSTATUS FROM POAMaster WHERE CPOAID = @p0", poaId);
                if (poa.Rows.Count == 0)
                    return "03POA not found.";
                DataTable link = GetDataTable(connection, transaction, "POADetails",
                    "SELECT CADDDELFLAG FROM POADetails WHERE CCLIENTBOID = @p0 AND CHOLDERFLAG = @p1 AND CPOAID = @p2", boid, holder, poaId);
                // A row flagged D counts as unlinked. Adding that POA again therefore goes through
                // the ON CONFLICT update instead of a new row.
                bool linked = link.Rows.Count > 0 && Convert.ToString(link.Rows[0]["CADDDELFLAG"]) != "D";
                if (delete)
                {
                    if (!linked)
                        return "05The POA is not linked to this holder.";
                    // The deactivation date is the model's, or today's when null. Clearing the
                    // checker puts the change back in the verify list.
                    Command(connection, transaction, @"UPDATE POADetails SET CADDDELFLAG = 'D', DDEACTIVATIONDATE = COALESCE(@p3, CURRENT_DATE), CMAKER = @p4,
                        CCHECKER = NULL WHERE CCLIENTBOID = @p0 AND CHOLDERFLAG = @p1 AND CPOAID = @p2",
                        new object[] { boid, holder, poaId, vPOAMaster.DDEACTIVATIONDATE, CurModUser.LoginName }).ExecuteNonQuery();
                    return "99POA link removed; it waits for verification.";
                }
                // This is checked before the status, so an already linked but inactive POA returns
                // 04, not 06.
                if (linked)
                    return "04The POA is already linked to this holder.";
                // Only status 01 may be added. A removal returns above and skips this check.
                if (Convert.ToString(poa.Rows[0]["CDPSTATUS"]) != "01")
                    return "06The POA is not active.";
                // A model type is cut to its first letter, upper-cased ('corporate' gives C). A
                // blank type takes the POA master's CPOAIDTYPE.
                string poaType = string.IsNullOrWhiteSpace(vPOAMaster.CPOATYPE) ? Convert.ToString(poa.Rows[0]["CPOAIDTYPE"]) : vPOAMaster.CPOATYPE.Trim().ToUpper().Substring(0, 1);
                // The upsert revives a removed row: the flag goes back to A, the creation date is
                // set again, the deactivation date is cleared, the maker is set and the checker is
                // cleared.
                Command(connection, transaction, @"INSERT INTO POADetails (CCLIENTBOID, CHOLDERFLAG, CPOAID, CADDDELFLAG, CPOATYPE, DCREATIONDATE, DDEACTIVATIONDATE, CMAKER, CCHECKER)
                    VALUES (@p0, @p1, @p2, 'A', @p3, COALESCE(@p4, CURRENT_DATE), NULL, @p5, NULL)
                    ON CONFLICT (CCLIENTBOID, CHOLDERFLAG, CPOAID) DO UPDATE SET CADDDELFLAG = 'A', CPOATYPE = @p3, DCREATIONDATE = COALESCE(@p4, CURRENT_DATE),
                    DDEACTIVATIONDATE = NULL, CMAKER = @p5, CCHECKER = NULL",
                    new object[] { boid, holder, poaId, poaType, vPOAMaster.DCREATIONDATE, CurModUser.LoginName }).ExecuteNonQuery();
                return "99POA linked; it waits for verification.";
            });
        }
    }
}
