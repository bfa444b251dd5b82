/*
 * Loads demat acceptance rows through dalDematAccept for the current user and returns them in
 * three shapes: a zipped serialized ListContainer, a dictionary keyed "DematAccept" for an
 * XtraReport, or the raw DataTable. The first two shapes map rows with FillDematAccept, which
 * numbers rows through ApplyIndex so that consecutive rows with the same CBOID share one INDEX.
 * The numbering counters are instance fields and are never reset, so a second mapping on the same
 * instance continues from the last number. Each path passes an empty result to
 * ExceptionFormating.SendMessage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using DataAccessLayer.MainReports.Letters;
using Model;
using Model.MainReports.Letters;
using Model.Settings;
using Model.User;

namespace BusinessLogicLayer.MainReports.Letters
{
    public sealed class bllDematAccept
    {
        /// <summary>
        /// Last CBOID seen by ApplyIndex and the INDEX it was given.
        /// </summary>
        private string _OldBOID;
        private int _OldIndex;
        public modUsers CurModUser { get; set; }

        /// <summary>
        /// Next INDEX to hand out; it starts at 1, so the first client group is numbered 1.
        /// </summary>
        private int _CurrentIndex = 1;
        public bllDematAccept(modUsers oUser)
        {
            CurModUser = oUser;
        }

        #region Get Method
        public Model.Settings.modZipClass getDematAccept(DematCombineParam vDematCombineParam)
        {
            ListContainer lstContainer = new ListContainer();
            DataTable vDataTable = new DataAccessLayer.MainReports.Letters.dalDematAccept(CurModUser).getDematAccept(vDematCombineParam);
            vDataTable.TableName = "tblDematAccept";
            // Mapping runs only when rows exist; otherwise the container stays empty.
            if (vDataTable.Rows.Count > 0)
            {
                if (vDematCombineParam.ReportType1 == ReportType1.DrnPending)
                    lstContainer.AddCollection(FillDematAccept(vDataTable));
                else lstContainer.AddCollection(FillDematAccept(vDataTable));
            }
            if (vDataTable != null && vDataTable.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Demat Acceptance Details Does Not Exist.");
            // The container, empty or not, is packed by bllBase.ZipWithSerialization into the
            // modZipClass returned.
            return bllBase.ZipWithSerialization(lstContainer);
        }

        public Dictionary<string, object> getDematAcceptXtraReport(DematCombineParam vDematCombineParam)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // The list starts empty rather than null, so with no rows the DematAccept entry holds
            // an empty list.
            List<modDematAccept> lst_DematAccept = new List<modDematAccept>();
            DataTable vDataTable = new DataAccessLayer.MainReports.Letters.dalDematAccept(CurModUser).getDematAccept(vDematCombineParam);
            vDataTable.TableName = "tblDematAccept";
            if (vDataTable.Rows.Count > 0)
                lst_DematAccept = FillDematAccept(vDataTable);
            // The null test matters because FillDematAccept returns null for an empty table.
            if (lst_DematAccept == null || lst_DematAccept.Count == 0)
                Model.ExceptionFormating.SendMessage("Record not found");
            dictionary.Add("DematAccept", lst_DematAccept);
            return dictionary;
        }

        /// <summary>
        /// Returns the unmapped table, so no INDEX numbering and no column renaming happen on this
        /// path.
        /// </summary>
        public DataTable getDematAccept4Report(DematCombineParam vDematCombineParam)
        {
            DataTable vDataTable = new DataAccessLayer.MainReports.Letters.dalDematAccept(CurModUser).getDematAccept(vDematCombineParam);
            vDataTable.TableName = "tblDematAccept";
            if (vDataTable != null && vDataTable.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Demat Acceptance Details Does Not Exist.");
            return vDataTable;
        }
        #endregion

        #region Generate Object List By DataTable
        /// <summary>
        /// Only the previous CBOID is remembered, so a repeat reuses its number only when it
        /// directly follows. For example, CBOIDs A, A, B, A give 1, 1, 2, 3. _OldIndex rises in
        /// step with _CurrentIndex, so it always holds the number just returned.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID) return _OldIndex;

            _OldBOID = currentBOID;
            _OldIndex++;
            return _CurrentIndex++;
        }
       
        public List<modDematAccept> FillDematAccept(DataTable vDataTable)
        {
            List<modDematAccept> lst_DematAccept = null;
            // An empty table gives null, not an empty list; both callers here only reach this when
            // rows exist.
            if (vDataTable.Rows.Count == 0)
                return null;
            // ToList runs the query in row order, which ApplyIndex relies on because it compares
            // each CBOID with the previous row's.
            lst_DematAccept = (from DataRow dr in vDataTable.Rows
                               select new modDematAccept()
                               {
                                   // Columns are renamed on the way: NDRNNO and NDRFNO feed CDRNNO
                                   // and CDRFNO, CCLIENTADDRESS4 feeds CCITY, and CCLIENTPINCODE
                                   // feeds CPINCODE. Dates and quantities use the nullable
                                   // getters.
                                   INDEX = ApplyIndex(dr.GetString("CBOID")),
                                   CDRNNO = dr.GetString("NDRNNO"),
                                   CDRFNO = dr.GetString("NDRFNO"),
                                   CBOID = dr.GetString("CBOID"),
                                   CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                   CISINCODE = dr.GetString("CISINCODE"),
                                   CISINNAME = dr.GetString("CISINNAME"),
                                   CRTACODE = dr.GetString("CRTACODE"),
                                   CRTANAME = dr.GetString("CRTANAME"),
                                   CREFNO = dr.GetString("CREFNO"),
                                   DSETUPDATE = dr.GetNullableDateTime("DSETUPDATE"),
                                   DCLOSEDATE = dr.GetNullableDateTime("DCLOSEDATE"),
                                   NREQUESTEDQUANTITY = dr.GetNullableInt32("NREQUESTEDQUANTITY"),
                                   NACCEPTEDQUANTITY = dr.GetNullableInt32("NACCEPTEDQUANTITY"),
                                   NREJECTEDQUANTITY = dr.GetNullableInt32("NREJECTEDQUANTITY"),
                                   CREJECTIONREASON = dr.GetString("CREJECTIONREASON"),
                                   CSTATUS = dr.GetString("CSTATUS"),
                                   CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                                   CADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                                   CADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                                   CADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                                   CCITY = dr.GetString("CCLIENTADDRESS4"),
                                   CPINCODE = dr.GetString("CCLIENTPINCODE"),

                               }).ToList();
            // For branch logins, a three-line entry is written to the branch hit log under the
            // user's LoginName: the method name, the full type name of the list, and the row
            // count.
            if (CurModUser.IsBranchLogin)
            {
                string vMessage = new StringBuilder()
                     .Append(MethodBase.GetCurrentMethod().Name.ToString()).Append(Environment.NewLine)
                     .Append(lst_DematAccept.GetType().FullName).Append(Environment.NewLine)
                     .Append(lst_DematAccept.Count.ToString()).ToString();
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vMessage);
            }
            return lst_DematAccept;
        }
       
        #endregion
    }
}
