/*
 * Reads and saves remissier master records through `dalRemissierMaster` for the user given at
 * construction. The read passes a starting row and a filter to the data layer and maps code, name
 * and three address lines from each row. The save forwards the same fields and raises the data
 * layer's reply when `HasError` flags it.
 */
using DataAccessLayer;
using Model;
using Model.Masters;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Model.User;

namespace BusinessLogicLayer
{
    public sealed class bllRemissierMaster
    {
        public modUsers CurModUser { get; set; }

        public bllRemissierMaster(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Returns null rather than an empty list when nothing matches. Unlike the other masters,
        /// no branch trace is written.
        /// </summary>
        public List<modRemissier> GetRemissierMaster(int CurrentRowNo, string ConditionField, string ConditionString, string CondotionValue)
        {
            List<modRemissier> arrRemMaster = null;
            DataTable dt = new DataTable();
            dalRemissierMaster oRemissierMaster = new dalRemissierMaster(CurModUser);
            dt = oRemissierMaster.RemissierMaster(CurrentRowNo, ConditionField, ConditionString, CondotionValue);
            // The list is built only when rows exist, so a caller receiving null should treat it
            // as no records.
            if (dt.Rows.Count > 0)
            {
                arrRemMaster = new List<modRemissier>();
                arrRemMaster = dt.Rows.Cast<DataRow>().Select
                                    (dr => new modRemissier
                                    {
                                        CREMISSIERCODE = dr.GetString("CREMISSIERCODE"),
                                        CREMISSIERNAME = dr.GetString("CREMISSIERNAME"),
                                        CREMISSIERADDRESS1 = dr.GetString("CREMISSIERADDRESS1"),
                                        CREMISSIERADDRESS2 = dr.GetString("CREMISSIERADDRESS2"),
                                        CREMISSIERADDRESS3 = dr.GetString("CREMISSIERADDRESS3")
                                    }
                                ).ToList();                
            }
            return arrRemMaster;
        }

        public string SetRemissierMaster(string EntryCode,string RemissierCode,string RemissierName,string RemissierAddress1,string RemissierAddress2,string RemissierAddress3)
        {

            dalRemissierMaster oRemissierMaster = new dalRemissierMaster(CurModUser);
            // The reply text is the error channel: `HasError` decides whether `SendException` is
            // called before the same text is returned.
            string message = oRemissierMaster.SetRemissierMaster(EntryCode, RemissierCode, RemissierName, RemissierAddress1, RemissierAddress2, RemissierAddress3);
            if (ExceptionFormating.HasError(message)) ExceptionFormating.SendException(message);
            return message;
        }

    }
}
