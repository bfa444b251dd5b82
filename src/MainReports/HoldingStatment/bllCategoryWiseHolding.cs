/*
 * Builds category-wise holding data by pulling DataTables from dalCategoryWiseHolding and mapping
 * each row into model objects. getCategory supplies the category list. getCategorywiseHldng and
 * getReportCategorywiseHldng run the same holding query and the same row mapping, but package the
 * result differently: the first wraps the list in a ListContainer and zips it, the second
 * serializes the bare list. Every method builds a fresh data-access object from the stored
 * modUsers, and each writes a branch hit-log entry after mapping when the user is a branch login.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DataAccessLayer.MainReports.HoldingStatment;
using Model;
using Model.MainReports.HoldingStatment;
using Model.Settings;
using Model.User;

namespace BusinessLogicLayer.MainReports.HoldingStatment
{
    public class bllCategoryWiseHolding
    {
       /// <summary>
       /// Set once by the constructor and read by every method, both for the data-access calls and
       /// for IsBranchLogin, so it must not be null when a method runs.
       /// </summary>
       private modUsers _mCurModUser;
       public modUsers curModuser
        {
            get { return _mCurModUser ; }
            set { _mCurModUser = value; }
        }
       /// <summary>
       /// No query runs here; the user is only stored, and each method later hands it to a new
       /// dalCategoryWiseHolding.
       /// </summary>
       public bllCategoryWiseHolding(modUsers oUser)
       {
           curModuser = oUser;
       }
       
        public modZipClass getCategory()
        {

           // Null and empty tables are treated alike and both go to
           // ExceptionFormating.SendException with the message below.
           DataTable createOut=new dalCategoryWiseHolding(curModuser).getCategory();
            if (createOut == null || createOut.Rows.Count == 0)
                ExceptionFormating.SendException("Category Details Not Found");
            List<modFillCategory > cashDepslipEntriesSummary = new List<modFillCategory>();
           
            // Each row becomes one modFillCategory: CustStatusCode comes from the CustCode column,
            // and Category and PassChar are read from columns named exactly as written here.
            cashDepslipEntriesSummary =
                createOut.Rows.Cast<DataRow>()
                         .Select(dr => new modFillCategory()
                         {
                             CustStatusCode = BLLExtension.GetInt32(dr, "CustCode"),
                             Category = BLLExtension.GetString(dr, "'Promotor'"),
                             PassChar = BLLExtension.GetString(dr, "'N'"), 


                         }).ToList();
             if (curModuser.IsBranchLogin)
            {
                // The log text is the method name, the list's full type name and the row count,
                // separated by newlines. For example, three categories give getCategory, the
                // generic List type name and 3, on three lines.
                string strAppendMsg = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodInfo.GetCurrentMethod().Name, cashDepslipEntriesSummary.GetType().FullName, cashDepslipEntriesSummary.Count);
                bllHelper.WriteBranchHitLog(curModuser.LoginName, strAppendMsg);

            }
            // Serialized directly, without the ListContainer wrapper or the zipping that
            // getCategorywiseHldng uses.
            return Serialization.Server.Serialize(cashDepslipEntriesSummary);
        }
       
        public modZipClass getCategorywiseHldng(modCategoryWiseHoldingparam vmodCategoryWiseHoldingparam)
        {
            // Result ends up with the mapped holding list as its only entry.
            ListContainer Result = new ListContainer();
            dalCategoryWiseHolding dalbillHolding = new dalCategoryWiseHolding(curModuser);
          
               
                // The whole parameter object goes to the data layer unchanged, and the same call
                // is made by getReportCategorywiseHldng.
                DataTable  createOut = dalbillHolding.getCategoryWiseHolding(vmodCategoryWiseHoldingparam);
                if (createOut == null || createOut.Rows.Count == 0)
                    ExceptionFormating.SendException("Categorywise Holding Details Not Found");
                List<modCategoryWiseHolding> reportnotes = new List<modCategoryWiseHolding>();
                // Model fields match column names one to one. NHOLDINGTYPE is read as an integer,
                // and the quantity, closing rate and holding value columns are read as doubles.
                reportnotes = createOut.Rows.Cast<DataRow>()
                            .Select(dr => new modCategoryWiseHolding()
                             {
                                 CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),
                                 CCLIENTNAME = BLLExtension.GetString(dr, "CCLIENTNAME"),
                                 CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                                 CISINNAME = BLLExtension.GetString(dr, "CISINNAME"),
                                 NHOLDINGTYPE = BLLExtension.GetInt32(dr, "NHOLDINGTYPE"),
                                 CHOLDINGTYPEDESCRIPTION = BLLExtension.GetString(dr, "CHOLDINGTYPEDESCRIPTION"),
                                 NQTY = BLLExtension.GetDouble(dr, "NQTY"),
                                 NCLOSINGRATE =  BLLExtension.GetDouble(dr,"NCLOSINGRATE"),
                                 NHOLDINGVALUE =  BLLExtension.GetDouble(dr,"NHOLDINGVALUE")

                             }).ToList();
                Result.Add(reportnotes);
                   
                    if (curModuser.IsBranchLogin)
                    {
                        string strAppendMsg = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodInfo.GetCurrentMethod().Name, reportnotes.GetType().FullName, reportnotes.Count);
                        bllHelper.WriteBranchHitLog(curModuser.LoginName, strAppendMsg);

                    }
                    // Zipped through bllBase.ZipWithSerialization, whereas
                    // getReportCategorywiseHldng returns the plain serialized list.
                    return BusinessLogicLayer.bllBase.ZipWithSerialization(Result);
                

            

        }
        /// <summary>
        /// Runs the same query, empty check and row mapping as getCategorywiseHldng, but serializes
        /// the list itself instead of placing it in a ListContainer and zipping it.
        /// </summary>
        public modZipClass getReportCategorywiseHldng(modCategoryWiseHoldingparam vmodCategoryWiseHoldingparam)
        {
           
            dalCategoryWiseHolding dalbillHolding = new dalCategoryWiseHolding(curModuser);


            DataTable createOut = dalbillHolding.getCategoryWiseHolding(vmodCategoryWiseHoldingparam);
            if (createOut == null || createOut.Rows.Count == 0)
                ExceptionFormating.SendException("Categorywise Holding Details Not Found");
            List<modCategoryWiseHolding> reportnotes = new List<modCategoryWiseHolding>();
            reportnotes = createOut.Rows.Cast<DataRow>()
                        .Select(dr => new modCategoryWiseHolding()
                        {
                            CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),
                            CCLIENTNAME = BLLExtension.GetString(dr, "CCLIENTNAME"),
                            CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                            CISINNAME = BLLExtension.GetString(dr, "CISINNAME"),
                            NHOLDINGTYPE = BLLExtension.GetInt32(dr, "NHOLDINGTYPE"),
                            CHOLDINGTYPEDESCRIPTION = BLLExtension.GetString(dr, "CHOLDINGTYPEDESCRIPTION"),
                            NQTY = BLLExtension.GetDouble(dr, "NQTY"),
                            NCLOSINGRATE =  BLLExtension.GetDouble(dr,"NCLOSINGRATE"),
                            NHOLDINGVALUE =  BLLExtension.GetDouble(dr,"NHOLDINGVALUE")

                        }).ToList();
            if (curModuser.IsBranchLogin)
            {
                // The logged name is getReportCategorywiseHldng, which tells these log lines apart
                // from those of the zipped variant.
                string strAppendMsg = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodInfo.GetCurrentMethod().Name, reportnotes.GetType().FullName, reportnotes.Count);
                bllHelper.WriteBranchHitLog(curModuser.LoginName, strAppendMsg);

            }
            return Serialization.Server.Serialize(reportnotes);




        }
       
    }
}
