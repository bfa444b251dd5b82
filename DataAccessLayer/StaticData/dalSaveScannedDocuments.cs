/*
 * Checks and stores scanned client signatures, one image per client BOID and holder flag.
 * SetClientSignature only validates and SaveClientSignature only writes; the save repeats none of
 * the checks, so the check's "99" result should come first. Both return a two-digit status
 * followed by a message.
 */
using System;
using System.Data;
using Model.Helper;
using Model.User;

namespace DataAccessLayer.StaticData
{
    public class dalSaveScannedDocuments : dalBase
    {
        public dalSaveScannedDocuments(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Normalizes the holder flag. A null or blank flag becomes "F"; any other flag is trimmed
        /// and upper-cased, so " s" becomes "S". Both methods use it, so the flag that is checked
        /// is the same as the key that is stored.
        /// </summary>
        private static string Holder(modScanControl vScanControl)
        {
            return string.IsNullOrWhiteSpace(vScanControl.CHOLDERFLAG) ? "F" : vScanControl.CHOLDERFLAG.Trim().ToUpper();
        }

        /// <summary>
        /// Checks that the scan has an image and belongs to a holder the client has.
        /// </summary>
        public string SetClientSignature(modScanControl vScanControl)
        {
            // A null or zero-length image is refused before any database read.
            if (vScanControl.PSCANNEDIMAGE == null || vScanControl.PSCANNEDIMAGE.Length == 0)
                return "01No scanned image.";
            // A null BOID becomes empty and is trimmed the same way as in the save. Only the first
            // returned row is used below.
            DataTable client = GetDataTable("ClientMaster", "SELECT CSECONDHOLDERNAME, CTHIRDHOLDERNAME FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1",
                CurModUser.FirmNumber, (vScanControl.CCLIENTBOID ?? string.Empty).Trim());
            if (client.Rows.Count == 0)
                return "02Client not found.";
            string holder = Holder(vScanControl);
            // "F" always passes. "S" and "T" pass only when the second or third holder name is
            // non-blank; a DBNull name converts to empty and fails. Any other flag, such as "X",
            // fails.
            if (!(holder == "F" || holder == "S" && !string.IsNullOrWhiteSpace(Convert.ToString(client.Rows[0]["CSECONDHOLDERNAME"]))
                || holder == "T" && !string.IsNullOrWhiteSpace(Convert.ToString(client.Rows[0]["CTHIRDHOLDERNAME"]))))
                return "03The client has no such holder.";
            return "99Signature checked.";
        }

        /// <summary>
        /// Stores the holder's signature, replacing an earlier scan.
        /// </summary>
        public string SaveClientSignature(modScanControl vScanControl)
        {
            // This upsert is keyed on BOID and holder flag, so a new scan for the same holder
            // replaces the stored image.
            ExecuteNonQuery(@"INSERT INTO CustomerSignMaster (CCLIENTBOID, CHOLDERFLAG, PSCANNEDIMAGE) VALUES (@p0, @p1, @p2)
                ON CONFLICT (CCLIENTBOID, CHOLDERFLAG) DO UPDATE SET PSCANNEDIMAGE = @p2",
                (vScanControl.CCLIENTBOID ?? string.Empty).Trim(), Holder(vScanControl), vScanControl.PSCANNEDIMAGE);
            return "99Signature saved successfully.";
        }
    }
}
