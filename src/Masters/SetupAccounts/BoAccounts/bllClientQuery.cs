/*
 * Serves the client query screen: getFieldName lists the fields a query can use, while
 * getFilteredData and getClientListData run the same filtered data-layer query and turn every
 * result row into a dictionary keyed by column caption. Column values are normalised by column
 * type, so DBNull becomes null and blank strings become empty strings. getFilteredData also turns
 * the Billing Frequency code into text through getBillingFrequency. getClientListData instead
 * computes a display width per column and places that array before the rows in its container.
 * getFieldName returns a plain serialized list, the other two a zipped ListContainer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Reflection;
using Model;
using Model.Settings;
using Model.Masters.SetupAccounts.BoAccounts;
using DataAccessLayer.Masters.SetupAcccounts.BoAccounts;
using Model.User;

namespace BusinessLogicLayer.Masters.SetupAccounts.BoAccounts
{
    public class bllClientQuery : bllBase
    {
        /// <summary>
        /// User from the constructor, passed to each dalClientQuery and read for the branch hit
        /// log.
        /// </summary>
        private modUsers _curMOdUser;

        public modUsers curMOdUser
        {
            get { return _curMOdUser; }
            set { _curMOdUser = value; }
        }

        #region Constructor

        public bllClientQuery(modUsers oUser)
        {
            curMOdUser = oUser;
        }
        #endregion
        #region"Methods"

        public modZipClass getFieldName()
        {
            dalClientQuery _dalClientQuery = new dalClientQuery(curMOdUser);
            DataTable _DataTable = _dalClientQuery.getFieldName();

            if (_DataTable == null || _DataTable.Rows.Count == 0)
                ExceptionFormating.SendException("Client Query Record Not Found");
            List<modClientQuery> _lst = new List<modClientQuery>();
            _lst = (from DataRow dr in _DataTable.Rows
                    select new modClientQuery
                    {
                        // A fresh Guid per row gives each field entry its own key, so two loads of
                        // the same field never share NSRNO. ISSELECT is true only when NSELECTED
                        // is exactly 1, so 0 or 2 both read as unselected.
                        NSRNO = Guid.NewGuid(),
                        ISSELECT = dr.GetInt32("NSELECTED") == 1,
                        CFIELDDESCRIPTION = dr.GetString("CFIELDDESCRIPTION"),
                        CDATATYPE = dr.GetString("CDATATYPE"),
                        CFIELDNAME = dr.GetString("CFIELDNAME"),
                        CSYMBOL = dr.GetString("CSYMBOL"),
                        CDATAVALUE = dr.GetString("CDATAVALUE"),
                        NSELECTED = dr.GetInt32("NSELECTED")
                    }).ToList();

            if(curMOdUser.IsBranchLogin)
            {
                // Writes the method name, the list type and the row count on separate lines to the
                // branch hit log under the user's login name.
                string logLogDirectory = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _lst.GetType().FullName, _lst.Count);
                bllHelper.WriteBranchHitLog(curMOdUser.LoginName, logLogDirectory);
            }
            // Unlike the other two methods, the list is serialized directly rather than wrapped in
            // a ListContainer and zipped.
            return Serialization.Server.Serialize(_lst);
        }

        public modZipClass getFilteredData(modClientQueryparam vmodClientQueryparam)
        {
            dalClientQuery _dalClientQuery = new dalClientQuery(curMOdUser);
            DataTable _DataTable = _dalClientQuery.getFilteredData(vmodClientQueryparam);
            
            if (_DataTable == null || _DataTable.Rows.Count == 0)
                 ExceptionFormating.SendException("Client Query Record Not Found");
            ListContainer _Container = new ListContainer();
            DateTime? _nulldate = null;
            decimal? _nullDecimal = null;
            int? _nullIndex = null;
            Dictionary<string, object> _dict = new Dictionary<string, object>();
            List<Dictionary<string, object>> _list = new List<Dictionary<string, object>>();
           
            foreach (DataRow dr in _DataTable.Rows)
            {
                // A fresh dictionary per row keeps rows from sharing entries.
                _dict = new Dictionary<string, object>();
                foreach (DataColumn column in _DataTable.Columns)
                {
                    // Dictionary.Add throws on a repeated key, so captions must be unique in the
                    // table. DateTime, decimal and other non-string columns map DBNull to a null
                    // nullable, which boxes to plain null. Strings that are null or whitespace
                    // become string.Empty.
                    if (column.DataType == typeof(DateTime))
                        _dict.Add(column.Caption, dr[column] != null ? (dr[column] != DBNull.Value ? dr[column] : _nulldate) : _nulldate);
                    else if (column.DataType == typeof(decimal))
                        _dict.Add(column.Caption, dr[column] != null ? (dr[column] != DBNull.Value ? dr[column] : _nullDecimal) : _nullDecimal);
                    else if (column.DataType == typeof(string))
                        _dict.Add(column.Caption, !string.IsNullOrWhiteSpace(Convert.ToString(dr[column]))
                            ? dr[column] : string.Empty);

                    else if (column.DataType == typeof(short) && column.ColumnName == "Billing Frequency")
                        _dict.Add(column.Caption, dr[column] != null ? (dr[column] != DBNull.Value ? getBillingFrequency(Convert.ToInt32(dr[column])) : string.Empty) : string.Empty);

                    else
                        _dict.Add(column.Caption, dr[column] != null ? (dr[column] != DBNull.Value ? dr[column] : _nullIndex) : _nullIndex); 
                }
                _list.Add(_dict);
            }
            _Container.Add(_list);


            return ZipWithSerialization(_Container);
        }
        /// <summary>
        /// Maps billing codes 1 to 7 to their labels; any other value, including 0, gives an empty
        /// string.
        /// </summary>
        private string getBillingFrequency(int value)
        {
            switch (value)
            {
                case 1:
                    return "Daily";
                case 2:
                    return "Weekly";
                case 3:
                    return "Fortnightly";
                case 4:
                    return "Monthly";
                case 5:
                    return "Quaterly";
                case 6:
                    return "Half-Yearly";
                case 7:
                    return "Annually";
                default:
                    return string.Empty;
            }
        }
        public modZipClass getClientListData(modClientQueryparam vmodClientQueryparam)
        {
            dalClientQuery _dalClientQuery = new dalClientQuery(curMOdUser);
            // Uses the same data-layer query as getFilteredData, so both methods see the same rows
            // and columns, but here Billing Frequency stays as its raw value.
            DataTable _DataTable = _dalClientQuery.getFilteredData(vmodClientQueryparam);

            if (_DataTable == null || _DataTable.Rows.Count == 0)
                ExceptionFormating.SendException("Client Query Record Not Found");
            ListContainer _Container = new ListContainer();
            DateTime? _nulldate = null;
            decimal? _nullDecimal = null;
            int? _nullIndex = null;
            Dictionary<string, object> _dict = new Dictionary<string, object>();
            List<Dictionary<string, object>> _list = new List<Dictionary<string, object>>();

            // One width per column, in column order, sent to the client ahead of the rows.
            int[] _ColWidth = new int[_DataTable.Columns.Count];
            int i = 0,max = 0;
            foreach (DataRow dr in _DataTable.Rows)
            {
                // i is both the first-row test and the column index. It rises to the column count
                // while the first row is handled, so later rows skip this block and widths are
                // computed once.
                if (i == 0)
                {
                    foreach (DataColumn column in _DataTable.Columns)
                    {
                        if (column.DataType == typeof(DateTime))
                        {
                            // Date columns get a fixed width of 10.
                            _ColWidth[i] = 10;
                            i++;
                        }
                        else
                        {
                            // Any other column's width is its longest value across all rows after
                            // trailing spaces are trimmed, e.g. values 'AB  ' and 'ABCD' give 4.
                            // max is reset after each column so widths do not carry over.
                            _DataTable.Rows.OfType<DataRow>().ToList().ForEach(delegate(DataRow ss)
                            {
                                max = Convert.ToString(ss.ItemArray[i]).TrimEnd(' ').Length > max ? Convert.ToString(ss.ItemArray[i]).TrimEnd(' ').Length
                                    : max;
                            });
                            _ColWidth[i] = max;
                            max = 0;
                            i++;
                        }
                    }
                    
                }
            }
            foreach (DataRow dr in _DataTable.Rows)
            {
                _dict = new Dictionary<string, object>();
                foreach (DataColumn column in _DataTable.Columns)
                {
                    if (column.DataType == typeof(DateTime))
                        _dict.Add(column.Caption, dr[column] != null ? (dr[column] != DBNull.Value ? dr[column] : _nulldate) : _nulldate);
                    else if (column.DataType == typeof(decimal))
                        _dict.Add(column.Caption, dr[column] != null ? (dr[column] != DBNull.Value ? dr[column] : _nullDecimal) : _nullDecimal);
                    else if (column.DataType == typeof(string))
                        _dict.Add(column.Caption, !string.IsNullOrWhiteSpace(Convert.ToString(dr[column]))
                            ? dr[column] : string.Empty);
                    else
                        _dict.Add(column.Caption, dr[column] != null ? (dr[column] != DBNull.Value ? dr[column] : _nullIndex) : _nullIndex);
                }
                _list.Add(_dict);
            }
            // Widths go in first and rows second, so readers must take the container entries in
            // that order.
            _Container.Add(_ColWidth);
            _Container.Add(_list);


            return ZipWithSerialization(_Container);
        }
        #endregion
    }
}
