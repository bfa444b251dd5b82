using System;
using System.Data;
using Model.User;

namespace DataAccessLayer.Utility.Addon
{
    public class dalChangeFeesDescription : dalBase
    {
        public dalChangeFeesDescription(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// One row a fee code, with the description of its latest charge line.
        /// </summary>
        public DataTable getFeesDescription()
        {
            return GetDataTable("ChargesMaster", @"SELECT DISTINCT ON (NFEESCODE) CAST(NFEESCODE AS TEXT) AS NFEESCODE, CFEESDESCRIPTION, CNEWFEESDESCRIPTION, CAPPLYSERVICETAX
                FROM ChargesMaster ORDER BY NFEESCODE, DCHARGESTARTDATE DESC");
        }

        /// <summary>
        /// New descriptions from a file in the user's output folder, "fee code,new description" a
        /// line, set on every charge line of the fee code.
        /// </summary>
        public string saveFeesDescription(string fileName)
        {
            string[] lines;
            string missing = dalImportDrCrNote.ReadFile(CurModUser, fileName, out lines);
            if (missing != null)
                return missing;
            try
            {
                int count = InTransaction((cn, tx) =>
                {
                    int n = 0;
                    foreach (string line in lines)
                    {
                        if (line.Trim().Length == 0) continue;
                        int comma = line.IndexOf(',');
                        if (comma < 0) throw new FormatException("Invalid line: " + line);
                        n += ExecuteNonQuery(cn, tx,
                            "UPDATE ChargesMaster SET CNEWFEESDESCRIPTION = @p1 WHERE NFEESCODE = @p0", int.Parse(line.Substring(0, comma).Trim()), line.Substring(comma + 1).Trim());
                    }
                    return n;
                });
                return string.Format("99{0} Fees Description(s) saved.", count);
            }
            catch (FormatException ex)
            {
                return "02" + ex.Message;
            }
        }
    }
}
