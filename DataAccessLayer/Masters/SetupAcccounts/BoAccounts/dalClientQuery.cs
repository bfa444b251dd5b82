using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Model.Masters.SetupAccounts.BoAccounts;
using Model.User;

namespace DataAccessLayer.Masters.SetupAcccounts.BoAccounts
{
    /// <summary>
    /// The client query: the fields of ClientQueryField, read over the client and its branch,
    /// family, DP status and customer status.
    /// </summary>
    public class dalClientQuery : dalBase
    {
        public dalClientQuery(modUsers oUser) : base(oUser) { }

        internal const string From = @" FROM ClientMaster C LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
            LEFT JOIN FamilyMaster F ON F.CFAMILYCODE = C.CFAMILYCODE LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
            LEFT JOIN CustomerStatusMaster T ON T.NCUSTOMERSTATUSCODE = C.NCUSTOMERSTATUSCODE WHERE C.NFIRMNUMBER = @p0";

        private static readonly string[] Operators = { "=", "<>", ">", "<", ">=", "<=", "LIKE", "NOT LIKE" };

        public DataTable getFieldName()
        {
            return GetDataTable("ClientQueryField", "SELECT CFIELDNAME, CFIELDDESCRIPTION, CDATATYPE, CSYMBOL, CDATAVALUE, NSELECTED FROM ClientQueryField ORDER BY NORDER");
        }

        /// <summary>
        /// The stored query fields by name (upper case): the field's type and caption.
        /// </summary>
        internal Dictionary<string, DataRow> QueryFields()
        {
            Dictionary<string, DataRow> fields = new Dictionary<string, DataRow>();
            foreach (DataRow dr in getFieldName().Rows)
                fields[Convert.ToString(dr["CFIELDNAME"]).ToUpper()] = dr;
            return fields;
        }

        /// <summary>
        /// The condition "field symbol value" on a stored field, its value added to the values; the
        /// value is read as the field's type (a date as dd/MM/yyyy), and one that is not of that type
        /// matches nothing. Null for an unknown symbol.
        /// </summary>
        internal static string Condition(DataRow field, string symbol, string value, List<object> values)
        {
            string op = Array.Find(Operators, o => o == (symbol ?? string.Empty).Trim().ToUpper());
            if (op == null)
                return null;
            string name = Convert.ToString(field["CFIELDNAME"]);
            string type = Convert.ToString(field["CDATATYPE"]).Trim();
            object typed = value.Trim();
            if (type == "D")
            {
                DateTime date;
                if (!DateTime.TryParseExact(value.Trim(), new[] { "dd/MM/yyyy", "d/M/yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    return "FALSE";
                typed = date;
                name = "CAST(" + name + " AS DATE)";
            }
            else if (type == "N")
            {
                decimal number;
                if (!decimal.TryParse(value.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                    return "FALSE";
                typed = number;
            }
            else
                name = "UPPER(" + name + ")";
            values.Add(type == "C" ? (object)value.Trim().ToUpper() : typed);
            return string.Format("{0} {1} @p{2}", name, op, values.Count - 1);
        }

        /// <summary>
        /// The selected fields (ISSELECT) under their captions for the clients between the two
        /// codes (when given) that meet every field's condition (a field with a value); no field
        /// selected gives an empty table.
        /// </summary>
        public DataTable getFilteredData(modClientQueryparam vmodClientQueryparam)
        {
            Dictionary<string, DataRow> fields = QueryFields();
            List<string> columns = new List<string>();
            List<object> values = new List<object> { CurModUser.FirmNumber };
            string where = string.Empty;
            foreach (modClientQuery query in vmodClientQueryparam.CList ?? new System.Collections.ObjectModel.ObservableCollection<modClientQuery>())
            {
                DataRow field;
                if (!fields.TryGetValue((query.CFIELDNAME ?? string.Empty).Trim().ToUpper(), out field))
                    continue;
                if (query.ISSELECT)
                    columns.Add(string.Format("{0} AS \"{1}\"", field["CFIELDNAME"], Convert.ToString(field["CFIELDDESCRIPTION"]).Replace("\"", "\"\"")));
                if (!string.IsNullOrWhiteSpace(query.CDATAVALUE))
                    where += " AND " + (Condition(field, string.IsNullOrWhiteSpace(query.CSYMBOL) ? "=" : query.CSYMBOL, query.CDATAVALUE, values) ?? "FALSE");
            }
            if (columns.Count == 0)
                return new DataTable("ClientMaster");
            if (!string.IsNullOrWhiteSpace(vmodClientQueryparam.FromClientCode))
            {
                values.Add(vmodClientQueryparam.FromClientCode.Trim());
                where += " AND C.CCLIENTBOID >= @p" + (values.Count - 1);
            }
            if (!string.IsNullOrWhiteSpace(vmodClientQueryparam.ToClientCode))
            {
                values.Add(vmodClientQueryparam.ToClientCode.Trim());
                where += " AND C.CCLIENTBOID <= @p" + (values.Count - 1);
            }
            return GetDataTable("ClientMaster", "SELECT " + string.Join(", ", columns) + From + where + " ORDER BY C.CCLIENTBOID", values.ToArray());
        }
    }
}
