/*
 * Looks up ISIN details and the client holdings of an ISIN, returning either zipped ListContainers
 * or, for reports, a dictionary. getIsinDetails fetches the matching ISINs and, when
 * bGetWithDetails is set, runs the holding query for the first ISIN found.
 * getIsinWiseHoldingDetails and getIsinWiseHoldingXtraReport run only the holding query. All
 * holding rows go through FillIsinWiseHolding, which numbers clients through ApplyIndex using
 * counters kept on the instance, so the numbering continues across calls made on the same object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DataAccessLayer.MainReports.IsinWiseDetails;
using Model;
using Model.MainReports.IsinWiseDetails;
using Model.Settings;
using Model.User;

namespace BusinessLogicLayer.MainReports.IsinWiseDetails
{
    public sealed class bllIsinWiseHolding
    {
        /// <summary>
        /// _OldKey and _OldIndex hold the last client BOID seen and the number it received. They
        /// start as null and 0, only ApplyIndex changes them, and nothing resets them.
        /// </summary>
        private string _OldKey;
        private int _OldIndex;
        private modUsers _mCurModUser;

        public modUsers CurModUser
        {
            get { return _mCurModUser; }
            set { _mCurModUser = value; }
        }


        /// <summary>
        /// The next number to hand out for a new key. It starts at 1 and always stays one ahead of
        /// _OldIndex.
        /// </summary>
        int _CurrentIndex = 1;


        public bllIsinWiseHolding(modUsers oUser)
        {
            CurModUser = oUser;
            
        }
        /// <summary>
        /// Result holds the ISIN list first and, only when details are requested, the holding list
        /// second.
        /// </summary>
        public modZipClass getIsinDetails(IsinWiseParam vIsinWiseParam)
        {
            ListContainer Result = new ListContainer();
            List<modIsinForTransaction> IsinDetails = new List<modIsinForTransaction>();
            List<modIsinWiseHolding> vIsinWiseHolding = new List<modIsinWiseHolding>();
            string strReportNotes = string.Empty;

            DataTable createOut = null;
            DataTable createOut1 = null;

            createOut = new dalIsinWiseHolding(CurModUser).getIsinDetails(vIsinWiseParam);

            if (createOut != null && createOut.Rows.Count > 0)
            {
                IsinDetails = FillISINDetailWithType(createOut);

                Result.Add(IsinDetails);
                if (vIsinWiseParam.bGetWithDetails)
                {
                    // Both ends of the range are overwritten, on the caller's own parameter
                    // object, with the first row's ISIN code. The holding query therefore covers
                    // that single ISIN, and the caller sees the changed values afterwards.
                    vIsinWiseParam.FromClientCode = Convert.ToString(createOut.Rows[0]["CISINCODE"]);
                    vIsinWiseParam.ToClientCode = Convert.ToString(createOut.Rows[0]["CISINCODE"]);

                    // Goes through getIsinWiseHolding, so an empty holding result is reported
                    // there with that method's own message.
                    createOut1 = getIsinWiseHolding(vIsinWiseParam);

                    vIsinWiseHolding = FillIsinWiseHolding(createOut1);

                    Result.Add(vIsinWiseHolding);
                }
            }
            else
                ExceptionFormating.SendMessage("Isin Details Not Found.");

            return BusinessLogicLayer.bllBase.ZipWithSerialization(Result);
        }
        
        /// <summary>
        /// Matches the details branch of getIsinDetails, but the range comes from the caller
        /// unchanged and the container holds only the holding list.
        /// </summary>
        public modZipClass getIsinWiseHoldingDetails(IsinWiseParam vIsinWiseParam)
        {
            ListContainer Result = new ListContainer();
            List<modIsinWiseHolding> vIsinWiseHolding = new List<modIsinWiseHolding>();
            string strReportNotes = string.Empty;

            DataTable createOut = null;

            createOut = getIsinWiseHolding(vIsinWiseParam);

            if (createOut != null && createOut.Rows.Count > 0)
            {
                vIsinWiseHolding = FillIsinWiseHolding(createOut);
               
                Result.Add(vIsinWiseHolding);
            
            }
            else
                ExceptionFormating.SendMessage("Isin Wise Holding Details Not Found.");

            return BusinessLogicLayer.bllBase.ZipWithSerialization(Result);
        }
        
        
       
        /// <summary>
        /// The raw holding query shared by all three entry points. It reports a null or empty table
        /// through SendMessage, then returns the table it received from the data layer.
        /// </summary>
        public DataTable getIsinWiseHolding(IsinWiseParam vIsinWiseParam)
        {
           List<modIsinWiseHolding> vIsinWiseHolding = new List<modIsinWiseHolding>();
            string strReportNotes = string.Empty;
                 
          DataTable  createOut =null;

          createOut = new dalIsinWiseHolding(CurModUser).getIsinWiseHolding(vIsinWiseParam);

            if (createOut ==null || createOut.Rows.Count == 0)
                ExceptionFormating.SendMessage("Isin Wise Holding Details Not Found.");

            return createOut;
        }

        /// <summary>
        /// Report variant that places the mapped holding list in a dictionary under the key
        /// IsinWiseHolding instead of zipping it.
        /// </summary>
        public Dictionary<string, object> getIsinWiseHoldingXtraReport(IsinWiseParam vIsinWiseParam)
        {
            DataTable createOut = null;

            Dictionary<string, object> oHoldingInfo = new Dictionary<string, object>();

            List<modIsinWiseHolding> vIsinWiseHolding = new List<modIsinWiseHolding>();

            createOut = getIsinWiseHolding(vIsinWiseParam);

            // The table is renamed tblIsinHolding, although only the mapped list is placed in the
            // dictionary.
            createOut.TableName = "tblIsinHolding";

            if (createOut != null && createOut.Rows.Count > 0)
            {

                vIsinWiseHolding = FillIsinWiseHolding(createOut);

            }

            // Checked again after mapping, because FillIsinWiseHolding returns null for a table
            // with no rows.
            if (vIsinWiseHolding == null || vIsinWiseHolding.Count == 0)
                ExceptionFormating.SendMessage("Record not found");


            oHoldingInfo.Add("IsinWiseHolding", vIsinWiseHolding);
            return oHoldingInfo;

        }
      

        /// <summary>
        /// Maps each row into an ISIN code plus a company name taken from the ISIN column. An empty
        /// table gives null rather than an empty list.
        /// </summary>
        private List<modIsinForTransaction> FillISINDetailWithType(DataTable vDataTable)
        {
            List<modIsinForTransaction> valNgList = null;


            if (vDataTable.Rows.Count == 0)
                return null;

            valNgList = vDataTable.Rows.Cast<DataRow>()
                     .Select(dr => new modIsinForTransaction()
                     {

                         CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                         CCOMPANYNAME = BLLExtension.GetString(dr, "ISIN"),

                     }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                // The logged method name is FillISINDetailWithType itself, not the public method
                // that called it.
                string strAppendMsg = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodInfo.GetCurrentMethod().Name, valNgList.GetType().FullName, valNgList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strAppendMsg);

            }
            return valNgList;

        }
        /// <summary>
        /// Consecutive rows with the same key get the same number, and each change of key gets the
        /// next number. Example: keys A, A, B, A in that order get 1, 1, 2, 3, because only the
        /// previous key is remembered.
        /// </summary>
        private int ApplyIndex(string currentKey)
        {
            // A first key that equals the initial null _OldKey returns 0 without advancing either
            // counter.
            if (currentKey == _OldKey)
                return _OldIndex;
            else
            {

                _OldKey = currentKey;

                // Both counters advance together, so a repeat of this key returns the number just
                // handed out.
                _OldIndex++;
                return _CurrentIndex++;


            }

        }
        /// <summary>
        /// Turns holding rows into modIsinWiseHolding objects, each numbered by client BOID through
        /// ApplyIndex, and returns null for a table with no rows.
        /// </summary>
        private List<modIsinWiseHolding> FillIsinWiseHolding(DataTable vDataTable)
        {


            List<modIsinWiseHolding> valNgList = null;


            if (vDataTable.Rows.Count == 0)
                return null;





            // ToList runs the Select in table order, and ApplyIndex depends on that order. The
            // query's row order decides which repeated BOIDs sit next to each other and so share a
            // number.
            valNgList = vDataTable.Rows.Cast<DataRow>()
                     .Select(dr => new modIsinWiseHolding()
                     {
                         NINDEX = ApplyIndex(BLLExtension.GetString(dr, "CCLIENTBOID")),

                         NBENACCOUNTTYPE = BLLExtension.GetInt32(dr, "NBENACCOUNTTYPE"),
                         CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),
                         CCLIENTNAME = BLLExtension.GetString(dr, "CCLIENTNAME"),
                         CHOLDINGDES = BLLExtension.GetString(dr, "HOLDINGDES"),
                         NFREEBALANCE = BLLExtension.GetDouble(dr, "NFREEBALANCE"),
                         NCLOSINGRATE = BLLExtension.GetDouble(dr, "CLOSINGRATE"),
                         NHOLDINGVALUE = BLLExtension.GetDouble(dr, "HOLDINGVALUE"),
                         CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                         CISINNAME = BLLExtension.GetString(dr, "ISINNAME"),
                         CLDCLIENTCODE = BLLExtension.GetString(dr, "CLDCLIENTCODE"),
                         CCLIENTMOBILENO = BLLExtension.GetString(dr, "CCLIENTMOBILENO"),
                         CBRANCHCODE = BLLExtension.GetString(dr, "CBRANCHCODE"),
                         CFAMILYCODE = BLLExtension.GetString(dr, "CFAMILYCODE"),
                         CEMAILADDRESS = BLLExtension.GetString(dr, "CEMAILADDRESS"),

                     }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                // The logged name here is FillIsinWiseHolding, whichever public method triggered
                // the mapping.
                string strAppendMsg = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodInfo.GetCurrentMethod().Name, valNgList.GetType().FullName, valNgList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strAppendMsg);
            }

            return valNgList;
        }

    }
}
