/*
 * Reads and saves courier master records through `dalCourierMaster`, acting as the user passed in
 * at construction. The read maps every row of the data-layer table into `modCourierMaster`. When
 * there are rows and the user is a branch login, it also writes a trace to the branch hit log. The
 * configuration call forwards all courier fields to the data layer and raises its reply through
 * `ExceptionFormating` when `HasError` flags it.
 */
using System;
using DataAccessLayer;
using Model;
using Model.Masters;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Model.User;

namespace BusinessLogicLayer
{
    public sealed class bllCourierMaster
    {
        public modUsers CurModUser { get; set; }

        public bllCourierMaster(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Returns null rather than an empty list when the table has no rows, so callers must test
        /// for null before enumerating.
        /// </summary>
        public List<modCourierMaster> GetCourierMaster()
        {
            List<modCourierMaster> arrCourMaster = null;
            DataTable dt = new DataTable();
            dalCourierMaster oCourierMaster = new dalCourierMaster(CurModUser);
            dt = oCourierMaster.CourierMaster();
            // The mapping and the trace log both sit inside this check. An empty table therefore
            // produces neither a list nor a log entry.
            if (dt.Rows.Count > 0)
            {
                arrCourMaster = new List<modCourierMaster>();
                arrCourMaster = dt.Rows.Cast<DataRow>().Select
                                    (dr => new modCourierMaster
                                    {
                                        CCOURIERCODE = dr.GetString("CCOURIERCODE"),
                                        CCOURIERNAME = dr.GetString("CCOURIERNAME"),
                                        CCOURIERADDRESS1 = dr.GetString("CCOURIERADDRESS1"),
                                        CCOURIERADDRESS2 = dr.GetString("CCOURIERADDRESS2"),
                                        CCOURIERADDRESS3 = dr.GetString("CCOURIERADDRESS3"),
                                        CCOURIERCITY = dr.GetString("CCOURIERCITY"),
                                        CCOURIERSTATE = dr.GetString("CCOURIERSTATE"),
                                        CCOURIERCOUNTRY = dr.GetString("CCOURIERCOUNTRY"),
                                        CCOURIERZIP = dr.GetString("CCOURIERZIP"),
                                        CCOURIERPHONE1 = dr.GetString("CCOURIERPHONE1"),
                                        CCOURIERPHONE2 = dr.GetString("CCOURIERPHONE2"),
                                        CCOURIERFAX = dr.GetString("CCOURIERFAX"),
                                        CCOURIEREMAIL = dr.GetString("CCOURIEREMAIL"),
                                        CCOURIERCONTACTPERSONNAME = dr.GetString("CCOURIERCONTACTPERSONNAME"),
                                        CCOURIERCONTACTPERSONDESG = dr.GetString("CCOURIERCONTACTPERSONDESG")
                                    }
                                    ).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    // The trace has three lines: method name, list type and row count, joined by
                    // `Environment.NewLine`.
                    string traceLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, arrCourMaster.GetType().FullName, arrCourMaster.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, traceLog);
                }
            }
            return arrCourMaster;
        }

        /// <summary>
        /// `EntryCode` is handed through unchanged with the other fields. The data layer decides
        /// what it means.
        /// </summary>
        public string ConfigurationCourierMaster(string EntryCode, string CourierCode, string CourierName,
              string CourierAddress1, string CourierAddress2, string CourierAddress3, string CourierCountry,
              string CourierState, string CourierCity, string CourierPin, string CourierPhone1,
              string CourierPhone2, string CourierFax, string CourierEmail, string CourierContactPersonName,
              string CourierContactPersonDesignation)
        {
            dalCourierMaster oCourierMaster = new dalCourierMaster(CurModUser);          
            // Arguments go to the data layer in the same order as this method's parameters, with
            // country before state and city. Reordering either signature would shift values into
            // the wrong fields.
            string message = oCourierMaster.ConfigCourierMaster(EntryCode, CourierCode, CourierName, CourierAddress1, CourierAddress2, CourierAddress3,
                CourierCountry, CourierState, CourierCity, CourierPin, CourierPhone1, CourierPhone2, CourierFax, CourierEmail, CourierContactPersonName, CourierContactPersonDesignation);
            // The reply string doubles as the error channel. When `HasError` recognises it,
            // `SendException` is called before the message is returned.
            if (ExceptionFormating.HasError(message)) ExceptionFormating.SendException(message);
            return message;
        }

    }
}
