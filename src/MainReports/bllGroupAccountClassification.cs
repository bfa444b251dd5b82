/*
 * Fetches group account classification rows for the current user and returns them as a zipped,
 * serialized list of models. The public method queries the data access class and maps rows only
 * when some exist. Otherwise it sends a not-found message and zips an empty list.
 */
using DataAccessLayer.MainReports;
using Model;
using Model.MainReports;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace BusinessLogicLayer.MainReports
{
    public sealed class bllGroupAccountClassification
    {
        Model.User.modUsers ado;

        public Model.User.modUsers CurModUser { get { return ado; } set { ado = value; } }

        public bllGroupAccountClassification(Model.User.modUsers oUser) { CurModUser = oUser; }
        public Model.Settings.modZipClass getGroupAccountClassification(GroupAccountClassificationParam vGroupAccountClassificationParam)
        {
            List<modGroupAccountClassification> oListmodGroupAccountClassification = new List<modGroupAccountClassification>();
            string errorMSG = string.Empty;
            dalGroupAccountClassification odalGroupAccountClassification = new dalGroupAccountClassification(CurModUser);

            DataTable dt = odalGroupAccountClassification.getGroupAccountClassification(vGroupAccountClassificationParam);

            // With no rows the list stays empty rather than null, so an empty list is still zipped
            // after SendMessage.
            if (dt.Rows.Count > 0)
            {
                oListmodGroupAccountClassification = FillGroupAccountClassification(dt);

            }
            else
                ExceptionFormating.SendMessage("Group Account Classificationc Details Does Not Exist.");

            return bllBase.ZipWithSerialization(oListmodGroupAccountClassification);
        }
        List<modGroupAccountClassification> FillGroupAccountClassification(DataTable vDataTable)
        {
            List<modGroupAccountClassification> oList = null;
            // Returns null for an empty table, but the caller only calls this when rows exist.
            if (vDataTable.Rows.Count == 0)
                return null;
            // Each row becomes one model, reading these six columns by name.
            oList = vDataTable.Rows.Cast<DataRow>().Select(dr => new modGroupAccountClassification
            {
                CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                NDRAMOUNT = dr.GetDouble("NDRAMOUNT"),
                NCRAMOUNT = dr.GetDouble("NCRAMOUNT"),
                NNETTOTALCR = dr.GetDouble("NNETTOTALCR"),
                NNETTOTALDR = dr.GetDouble("NNETTOTALDR")
            }).ToList();
            // For branch logins, writes a hit log under the login name holding this method's name,
            // the list's full type name and the row count, one per line.
            if (CurModUser.IsBranchLogin)
            {
                string enter = Environment.NewLine;
                string logmessage = MethodBase.GetCurrentMethod().Name + enter + oList.GetType().FullName + enter + oList.Count;
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, logmessage);
            }
            return oList;
        }
    }
}
