/*
 * Searches clients by one field chosen from the client-query field list and returns the common
 * client columns plus that field's value as text. The field's metadata row comes from
 * dalClientQuery.QueryFields, and dalClientQuery supplies the FROM clause. dalClientQuery also
 * builds the condition, receiving the parameter list that already holds the firm number as @p0.
 */
using System.Collections.Generic;
using System.Data;
using Model.Masters.SetupAccounts.BoAccounts;
using Model.User;

namespace DataAccessLayer.Masters.SetupAcccounts.BoAccounts
{
    public class dalQueryFinder : dalBase
    {
        public dalQueryFinder(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Clients whose client query field meets the condition (LIKE by default, a LIKE value
        /// without % matching anywhere in the field), with that field's value as OTHER; an
        /// unknown field finds none.
        /// </summary>
        public DataTable GetClientQueryFinder(modQueryFinderCriteria criteria)
        {
            DataRow field;
            if (!new dalClientQuery(CurModUser).QueryFields().TryGetValue((criteria.CFIELDNAME ?? string.Empty).Trim().ToUpper(), out field))
                return new DataTable("ClientMaster");
            string symbol = string.IsNullOrWhiteSpace(criteria.CSYMBOL) ? "LIKE" : criteria.CSYMBOL.Trim().ToUpper();
            string value = criteria.CDATAVALUE ?? string.Empty;
            // EndsWith also catches NOT LIKE and ILIKE. "abc" becomes "%abc%", while a value that
            // already has % is left as it is, untrimmed.
            if (symbol.EndsWith("LIKE") && !value.Contains("%"))
                value = "%" + value.Trim() + "%";
            List<object> values = new List<object> { CurModUser.FirmNumber };
            // A null condition becomes FALSE, so the query returns no rows.
            string condition = dalClientQuery.Condition(field, symbol, value, values) ?? "FALSE";
            string other = Convert(field);
            return GetDataTable("ClientMaster", string.Format(@"SELECT C.CCLIENTBOID, C.CCLIENTNAME AS CLIENTNAME, B.CBRANCHNAME AS BRANCHNAME,
                F.CFAMILYNAME AS FAMILYNAME, S.CDPSTATUSDESCRIPTION AS STATUS, {0} AS OTHER{1} AND {2} ORDER BY C.CCLIENTBOID", other, dalClientQuery.From, condition),
                values.ToArray());
        }

        private static string Convert(DataRow field)
        {
            string name = System.Convert.ToString(field["CFIELDNAME"]);
            // Date fields (CDATATYPE "D") become DD/MM/YYYY text and any other type is cast to
            // text, so OTHER is always a string.
            return System.Convert.ToString(field["CDATATYPE"]).Trim() == "D" ? "TO_CHAR(" + name + ", 'DD/MM/YYYY')" : "CAST(" + name + " AS TEXT)";
        }
    }
}
