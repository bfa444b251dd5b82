using System.Collections.Generic;
using System.Data;
using Model.User;
using Model.Utility;
using Npgsql;

namespace DataAccessLayer.Utility
{
    public class dalReportNotes : dalBase
    {
        public dalReportNotes(modUsers oUser) : base(oUser) { }

        public const int NoteLines = 5;

        /// <summary>
        /// One row per statement in the order holding, transaction, bill (NCODE 1-3), a missing one
        /// blank; no rows when the company has no notes. The key columns are named in capitals, as
        /// the callers skip them by name.
        /// </summary>
        public DataTable getReportsNotes()
        {
            return GetDataTable("reportnotes", @"SELECT @p0 AS ""NFIRMNUMBER"", C.NCODE AS ""NCODE"", R.CNOTE1, R.CNOTE2, R.CNOTE3, R.CNOTE4, R.CNOTE5
                FROM (VALUES (1::smallint), (2::smallint), (3::smallint)) C (NCODE)
                LEFT JOIN ReportNotes R ON R.NFIRMNUMBER = @p0 AND R.NCODE = C.NCODE
                WHERE EXISTS (SELECT 1 FROM ReportNotes WHERE NFIRMNUMBER = @p0) ORDER BY C.NCODE", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The lines come in the order getReportsNotes gives them: five for the holding statement,
        /// then five for the transaction statement, then five for the bill; the first one or two
        /// statements may come alone.
        /// </summary>
        public string UpdateReportNotes(List<modReportNotes> vNotes)
        {
            if (vNotes == null || vNotes.Count == 0 || vNotes.Count % NoteLines != 0 || vNotes.Count > 3 * NoteLines)
                return string.Format("01Report notes not saved: {0} lines expected for each statement.", NoteLines);
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    for (int code = 1; code <= vNotes.Count / NoteLines; code++)
                    {
                        object[] values = new object[NoteLines + 2];
                        values[0] = CurModUser.FirmNumber;
                        values[1] = (short)code;
                        for (int line = 0; line < NoteLines; line++)
                            values[line + 2] = vNotes[(code - 1) * NoteLines + line].Note ?? string.Empty;
                        using (NpgsqlCommand command = Command(connection, transaction, @"INSERT INTO ReportNotes (NFIRMNUMBER, NCODE, CNOTE1, CNOTE2, CNOTE3, CNOTE4, CNOTE5)
                            VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6) ON CONFLICT (NFIRMNUMBER, NCODE)
                            DO UPDATE SET CNOTE1 = @p2, CNOTE2 = @p3, CNOTE3 = @p4, CNOTE4 = @p5, CNOTE5 = @p6", values))
                            command.ExecuteNonQuery();
                    }
                    return "99Report notes saved successfully.";
                });
            }
            catch (PostgresException ex)
            {
                return string.Format("03Report notes not saved: {0}", ex.MessageText);
            }
        }
    }
}
