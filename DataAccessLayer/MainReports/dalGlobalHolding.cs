/*
 * Lists the firm's holdings for the global holding report. A single query picks the holding rows
 * of one date and values them, and the method then puts display captions on the returned columns.
 */
using System;
using System.Data;
using Model.MainReports;
using Model.User;

namespace DataAccessLayer.MainReports
{
    public class dalGlobalHolding : dalBase
    {
        public dalGlobalHolding(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The captions are matched to the SELECT list of getGlobalHolding by position: ten
        /// captions for ten columns, in the same order.
        /// </summary>
        private static readonly string[] Captions = { "Client ID", "Client Name", "Branch", "ISIN", "ISIN Name", "Holding Type", "Holding Date",
            "Quantity", "Closing Rate", "Value" };

        /// <summary>
        /// The holdings on the date asked (the last holding date when not given), valued at each
        /// ISIN's last closing rate on or before it, narrowed to the client, ISIN and branch given;
        /// the columns carry their captions.
        /// </summary>
        public DataTable getGlobalHolding(modGlobalHolding vmodGlobalHolding)
        {
            // Rows with a zero free balance are dropped. A null @p1 falls back to the firm's
            // latest holding date; the CAST gives that null a type. Each text filter is turned
            // from null to empty and trimmed, and an empty value switches its test off. A missing
            // closing rate values the row at 0, so 40 units with no rate get rate 0 and value 0.
            DataTable dt = GetDataTable("Holding", @"SELECT H.CCLIENTBOID, C.CCLIENTNAME, C.CBRANCHCODE, H.CISINCODE, I.CCOMPANYNAME AS CISINNAME,
                    Y.CHOLDINGTYPEDESCRIPTION, H.DHOLDINGDATE, H.NFREEBALANCE, COALESCE(R.CLOSINGRATE, 0) AS NCLOSINGRATE,
                    ROUND(H.NFREEBALANCE * COALESCE(R.CLOSINGRATE, 0), 2) AS NMARKETVALUE
                FROM Holding H JOIN ClientMaster C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = H.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                LEFT JOIN HoldingTypeMaster Y ON Y.NHOLDINGTYPE = H.NBENACCOUNTTYPE
                LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = H.CISINCODE AND DTRANSACTIONDATE <= H.DHOLDINGDATE
                    ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                WHERE H.NFIRMNUMBER = @p0 AND H.NFREEBALANCE <> 0
                AND H.DHOLDINGDATE = COALESCE(CAST(@p1 AS DATE), (SELECT MAX(DHOLDINGDATE) FROM Holding WHERE NFIRMNUMBER = @p0))
                AND (@p2 = '' OR H.CCLIENTBOID = @p2) AND (@p3 = '' OR H.CISINCODE = @p3) AND (@p4 = '' OR C.CBRANCHCODE = @p4)
                ORDER BY H.CCLIENTBOID, H.NBENACCOUNTTYPE, H.CISINCODE",
                CurModUser.FirmNumber, vmodGlobalHolding.DHOLDINGDATE.HasValue ? (object)vmodGlobalHolding.DHOLDINGDATE.Value.Date : null,
                (vmodGlobalHolding.CCLIENTBOID ?? string.Empty).Trim(), (vmodGlobalHolding.CISINCODE ?? string.Empty).Trim(),
                (vmodGlobalHolding.CBRANCHCODE ?? string.Empty).Trim());
            // Adding or moving a column in the SELECT would shift every caption after it.
            for (int i = 0; i < Captions.Length; i++)
                dt.Columns[i].Caption = Captions[i];
            return dt;
        }
    }
}
