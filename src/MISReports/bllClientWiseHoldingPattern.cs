/*
 * Builds two report payloads for the holding-pattern screens: a list of holding types, and a
 * holding list grouped either by client or by ISIN. Each public method creates a data-layer object
 * for the stored user and maps the returned DataTable rows into model objects. When the user
 * logged in through a branch, it also writes a branch hit log entry. The method then returns the
 * list packed by Server.Serialize. The user given to the constructor is the only shared state, and
 * both methods pass it to the data layer.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using DataAccessLayer.MISReports;
using Model.User;
using Model.Settings;
using System.Runtime.Serialization.Formatters.Binary;
using Serialization;
using Model;
using Model.MISReports;
using System.Reflection;


namespace BusinessLogicLayer.MISReports
{
    public class bllClientWiseHoldingPattern
    {
        #region Properties

        private modUsers CurrUser { get; set; }

        #endregion Properties

        #region Constructors

        public bllClientWiseHoldingPattern(modUsers vCurrUser)
        {
            this.CurrUser = vCurrUser;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Maps each row to a modHoldingType from the NHOLDINGTYPE and CHOLDINGTYPEDESCRIPTION
        /// columns. The list starts empty, so a table with no rows serializes as an empty list
        /// rather than null.
        /// </summary>
        public modZipClass getHoldingType()
        {
            dalClientWiseHoldingPattern VClient = new dalClientWiseHoldingPattern(CurrUser);


            DataTable dt = VClient.getHoldingType();

            List<modHoldingType> mHoldingType = new List<modHoldingType>();

            if (dt != null || dt.Rows.Count > 0)
            {
                mHoldingType = dt.Rows.Cast<DataRow>().Select(dr => new modHoldingType()
                {
                    NHOLDINGTYPE = dr.GetInt32("NHOLDINGTYPE"),
                    CHOLDINGTYPEDESCRIPTION = dr.GetString("CHOLDINGTYPEDESCRIPTION")
                }).ToList();
                if (CurrUser.IsBranchLogin)
                {
                    // The log text has three lines: the current method name, the full type name of
                    // the list, and the count. For example, four holding types log getHoldingType,
                    // the List type name, then 4.
                    string PostData = string.Format("{1}{0}{2}{0}{3}",
                                                               Environment.NewLine,
                                                               System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                               mHoldingType.GetType().FullName,
                                                               mHoldingType.Count);

                    bllHelper.WriteBranchHitLog(CurrUser.LoginName, PostData);
                }
            }
            return (Server.Serialize(mHoldingType));
        }

        /// <summary>
        /// Get Client Wise Holding Pattern Report
        /// </summary>
        /// <param name="vParam"></param>
        /// <returns></returns>
        public modZipClass getClientWiseHoldingPattern(modClientWiseHoldingPattern vParam)
        {
            dalClientWiseHoldingPattern VClient = new dalClientWiseHoldingPattern(CurrUser);
            DataTable dt = null;
            string IdCol = string.Empty;
            string NameCol = string.Empty;

            // Any report name other than ClientWiseHoldingPattern takes the ISIN-wise query. IdCol
            // and NameCol then point the shared mapping below at CISINCODE and CISINNAME, so an
            // ISIN code is stored in CCLIENTBOID and the ISIN name in CCLIENTNAME.
            if (vParam.ReportName == ReportName.ClientWiseHoldingPattern)
            {
                dt = VClient.getClientWiseHoldingPattern(vParam);
                IdCol = "CCLIENTBOID";
                NameCol = "CCLIENTNAME";
            }
            else
            {
                dt = VClient.getISINWiseHoldingPattern(vParam);
                IdCol = "CISINCODE";
                NameCol = "CISINNAME";
            }


            // A null table and an empty table are both passed to ExceptionFormating with the same
            // "Record Not found" message.
            if (dt == null)
                ExceptionFormating.SendException("Record Not found");

            if (dt.Rows.Count == 0)
                ExceptionFormating.SendException("Record Not found");

            List<modClientWiseHolding> mClientWise = new List<modClientWiseHolding>();

            // NFREEBAL, NVAL and NPER are read through GetNullableDouble, each with its own extra
            // argument (3, 2 and 4). The two text fields come from whichever columns the branch
            // above chose.
            mClientWise = dt.Rows.Cast<DataRow>().Select(dr => new modClientWiseHolding()
            {
                CCLIENTBOID = dr.GetString(IdCol),
                CCLIENTNAME = dr.GetString(NameCol),
                NFREEBAL = dr.GetNullableDouble("NFREEBAL", 3),
                NVAL = dr.GetNullableDouble("NVAL", 2),
                NPER = dr.GetNullableDouble("NPER", 4)
            }).ToList();

            // Only branch logins are logged, and the count written is the number of rows mapped.
            if (CurrUser.IsBranchLogin)
            {
                string PostData = string.Format("{1}{0}{2}{0}{3}",
                                                               Environment.NewLine,
                                                               System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                               mClientWise.GetType().FullName,
                                                               mClientWise.Count);

                bllHelper.WriteBranchHitLog(CurrUser.LoginName, PostData);
            }
            return (Server.Serialize(mClientWise));
        }


        #endregion Methods
    }
}
