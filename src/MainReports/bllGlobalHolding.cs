/*
 * Runs the global holding query for the current user and returns the result as a zipped,
 * serialized payload. The entry point passes the filter model to FillContainer, which wraps the
 * single collection built by getfiltereddata. That method turns each DataTable row into a
 * dictionary keyed by column caption, replacing database nulls according to each column's type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BusinessLogicLayer;
using DataAccessLayer.MainReports;
using Model;
using Model.Settings;
using Model.MainReports;

namespace BusinessLogicLayer.MainReports
{
    public class bllGlobalHolding
    {
        Model.User.modUsers adn;

        public Model.User.modUsers CurModUser { get { return adn; } set { adn = value; } }

        public bllGlobalHolding(Model.User.modUsers user) { CurModUser = user; }

        public modZipClass getFilteredGlobalHoldingData(modGlobalHolding vmodGlobalHolding)
        {
            ListContainer oList = null;

            oList = FillContainer(vmodGlobalHolding);


            return bllBase.ZipWithSerialization(oList);
        }

        private ListContainer FillContainer(modGlobalHolding vmodGlobalHolding)
        {

            ListContainer olist = new ListContainer();

            olist.AddCollection(getfiltereddata(vmodGlobalHolding));
            return olist;
        }

        private List<Dictionary<string, object>> getfiltereddata(modGlobalHolding vmodGlobalHolding)
        {

            DataTable dt = new dalGlobalHolding(this.CurModUser).getGlobalHolding(vmodGlobalHolding);
            // A missing or empty table is reported through SendException with a not-found message.
            if (dt == null || dt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Client Query Record Not Found");

            // Boxing a null nullable into the object-valued dictionary stores a plain null, so
            // DBNull in DateTime, decimal or other columns becomes null.
            DateTime? DateNull = null;
            decimal? decNull = null;
            int? intNull = null;
            Dictionary<string, object> row = new Dictionary<string, object>();
            List<Dictionary<string, object>> RowFnlFormt = new List<Dictionary<string, object>>();

            foreach (DataRow dr in dt.Rows)
            {
                // A fresh dictionary is needed for each row because every one is kept in the list;
                // Add throws if two columns share a caption.
                row = new Dictionary<string, object>();
                foreach (DataColumn dc in dt.Columns)
                {

                    // Strings that are DBNull, empty or whitespace become string.Empty, so "  "
                    // yields ""; other types keep their value unless it is DBNull.
                    if (dc.DataType == typeof(DateTime))
                        row.Add(dc.Caption, dr[dc] != null ? dr[dc] != DBNull.Value ? dr[dc] : DateNull : DateNull);
                    else
                        if (dc.DataType == typeof(decimal))
                            row.Add(dc.Caption, dr[dc] != null ? dr[dc] != DBNull.Value ? dr[dc] : decNull : decNull);
                        else
                            if (dc.DataType == typeof(string))
                                row.Add(dc.Caption, !string.IsNullOrWhiteSpace(Convert.ToString(dr[dc])) ? dr[dc] : string.Empty);
                            else
                                row.Add(dc.Caption, dr[dc] != null ? dr[dc] != DBNull.Value ? dr[dc] : intNull : intNull);
                }
                RowFnlFormt.Add(row);
            }
            return RowFnlFormt;
        }
    }
}
