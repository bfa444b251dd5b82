/*
 * Reads and saves the documents a client's holder has handed in, one DocumentReceived row per
 * firm, client and holder letter. The read and the save both build their SQL from the Documents
 * list: the read joins ClientMaster to DocumentReceived, and the save upserts into
 * DocumentReceived. Holder and HolderExists decide which holders may have a row. The first holder
 * may have one whenever the client exists, and the second or third only when that holder's name is
 * recorded.
 */
using System;
using System.Data;
using System.Linq;
using Model.Masters.SetupAccounts.BoAccounts;
using Model.User;

namespace DataAccessLayer.Masters.SetupAcccounts.BoAccounts
{
    public class dalDocumentReceived : dalBase
    {
        public dalDocumentReceived(modUsers oUser) : base(oUser) { }

        private static readonly string[] Documents = { "CPANNUMBERGIVEN", "CPASSPORTGIVEN", "CDRIVINGLICENCEGIVEN", "CVOTERSIDGIVEN", "CMAPINCARDGIVEN",
            "CSIGNATUREGIVEN", "CPANCARDNUMBER", "DPANCARDRECDATE", "CPASSPORTNUMBER", "DPASSPORTISSUEDATE", "DPASSPORTEXPIRYDATE", "CPASSPORTADDRESS1",
            "CPASSPORTADDRESS2", "CPASSPORTADDRESS3", "CPASSPORTCITY", "CPASSPORTSTATE", "CPASSPORTCOUNTRY", "CPASSPINCODE", "CPASSPORTTELNUMBER",
            "CPASSPORTFAXNUMBER", "CPASSPORTEMAIL", "DPASSPORTRECDATE", "CDRIVINGLICENCENUMBER", "DDRIVINGLICENCEIDATE", "DDRIVINGLICENCEEXPDATE",
            "CDRIVINGLICENCEADDRESS1", "CDRIVINGLICENCEADDRESS2", "CDRIVINGLICENCEADDRESS3", "CDRIVINGLICENCECITY", "CDRIVINGLICENCESTATE",
            "CDRIVINGLICENCECOUNTRY", "CDRIVINGLICENCEPINCODE", "CDRIVINGLICENCETELNUMBER", "CDRIVINGLICENCEFAXNUMBER", "CDRIVINGLICENCEEMAIL",
            "DDRIVINGLICENCERECDATE", "CVOTERIDCARDNUMBER", "DVOTERIDCARDIDATE", "DVOTERIDCARDEXPDATE", "CVOTERIDCARDADDRESS1", "CVOTERIDCARDADDRESS2",
            "CVOTERIDCARDADDRESS3", "CVOTERIDCARDCITY", "CVOTERIDCARDSTATE", "CVOTERIDCARDPINCODE", "CVOTERIDCARDTELNUMBER", "DVOTERIDCARDRECDATE",
            "CMAPINCARDNUMBER", "DMAPINCARDRECDATE", "DSIGRECDATE", "CREMARKS" };

        /// <summary>
        /// F, S or T from the first letter of the holder given (First, Second, Third).
        /// </summary>
        private static string Holder(string vHolder)
        {
            // " second" gives "S" and a blank value gives "F"; any other letter passes through
            // unchanged and then fails HolderExists.
            return string.IsNullOrWhiteSpace(vHolder) ? "F" : vHolder.Trim().Substring(0, 1).ToUpper();
        }

        /// <summary>
        /// SQL AND binds tighter than OR, so this reads as F, or S with a non-blank second-holder
        /// name, or T with a non-blank third-holder name.
        /// </summary>
        private const string HolderExists = @"(@p2 = 'F' OR @p2 = 'S' AND TRIM(COALESCE(C.CSECONDHOLDERNAME, '')) <> ''
            OR @p2 = 'T' AND TRIM(COALESCE(C.CTHIRDHOLDERNAME, '')) <> '')";

        /// <summary>
        /// One row for a holder the client has, with the documents received so far (empty when
        /// none); no row for an unknown client or holder.
        /// </summary>
        public DataTable getDocumentReceived(string vBoid, string vSelectedHolder)
        {
            // The LEFT JOIN keeps the client row when nothing is recorded yet, with every document
            // column null; CHOLDERFLAG comes from the parameter so it is filled even then.
            return GetDataTable("DocumentReceived", "SELECT C.CCLIENTBOID, C.CDPINTERNALREFERENCENO, CAST(@p2 AS CHAR(1)) AS CHOLDERFLAG, "
                + string.Join(", ", Documents.Select(d => "D." + d)) + @" FROM ClientMaster C
                LEFT JOIN DocumentReceived D ON D.NFIRMNUMBER = C.NFIRMNUMBER AND D.CCLIENTBOID = C.CCLIENTBOID AND D.CHOLDERFLAG = @p2
                WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = TRIM(@p1) AND " + HolderExists, CurModUser.FirmNumber, vBoid ?? string.Empty, Holder(vSelectedHolder));
        }

        public string setDocumentReceived(modDocumentReceived vDocument)
        {
            object[] values = new object[] { CurModUser.FirmNumber, (vDocument.CCLIENTBOID ?? string.Empty).Trim(), Holder(vDocument.CHOLDERFLAG) }
                .Concat(Documents.Select(d => typeof(modDocumentReceived).GetProperty(d).GetValue(vDocument))).ToArray();
            return InTransaction((connection, transaction) =>
            {
                // No row means no such client; a false BHOLDER means that holder has no name
                // recorded.
                DataTable client = GetDataTable(connection, transaction, "ClientMaster",
                    "SELECT " + HolderExists + " AS BHOLDER FROM ClientMaster C WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = @p1", values[0], values[1], values[2]);
                if (client.Rows.Count == 0)
                    return "01Client not found.";
                if (!(bool)client.Rows[0]["BHOLDER"])
                    return "02The client has no such holder.";
                string parameters = string.Join(", ", Documents.Select((d, i) => "@p" + (i + 3)));
                // ON CONFLICT needs a unique index or constraint on the three key columns. On a
                // repeat save every document column is overwritten, so a null property clears the
                // stored value.
                Command(connection, transaction, "INSERT INTO DocumentReceived (NFIRMNUMBER, CCLIENTBOID, CHOLDERFLAG, " + string.Join(", ", Documents)
                    + ") VALUES (@p0, @p1, @p2, " + parameters + ") ON CONFLICT (NFIRMNUMBER, CCLIENTBOID, CHOLDERFLAG) DO UPDATE SET "
                    + string.Join(", ", Documents.Select((d, i) => d + " = @p" + (i + 3))), values).ExecuteNonQuery();
                return "99Document details saved successfully.";
            });
        }
    }
}
