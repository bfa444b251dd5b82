/*
 * Builds obligation bill reports for clients. Each public method creates a dalObligationBill for
 * the current user, reads one DataTable from it and maps the rows into modObligationBill objects.
 * The result is returned compressed through bllBase.ZipWithSerialization. getObligationBillDetails
 * gives a per-client summary with the gap between the rounded and obligated amounts, and
 * getObligationBillDetailsZoom gives the charge lines behind one BO ID. getObligationReport gives
 * a full statement plus report notes packed in a ListContainer. A missing or empty table is
 * reported through ExceptionFormating.SendMessage, and for branch logins each built result is
 * logged with the method name, the list's type and the row count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model.Transactions.BillDataGeneration;
using DataAccessLayer.MainReports.ClientWiseDetails;
using System.Data;
using Model.Settings;
using Model;


namespace BusinessLogicLayer.MainReports.ClientWiseDetails
{
    /// <summary>
    /// The only state is the user passed to the constructor. It is handed to every
    /// dalObligationBill, bllGlobalBill and dalHolding the class creates, and it supplies the
    /// branch-login check and the log name.
    /// </summary>
    public class bllObligationBill
    {
        Model.User.modUsers jr;
        
        public bllObligationBill(Model.User.modUsers oUser)
        {
            CurrUser = oUser;
        }
           public Model.User.modUsers CurrUser
        {
            get { return jr; }
            set { jr = value; }
        }
           /// <summary>
           /// Returns the per-client summary for the bill period in vBillPreparationParam. The list
           /// starts empty rather than null, so when no rows come back an empty list is still
           /// zipped and returned if SendMessage returns.
           /// </summary>
           public modZipClass getObligationBillDetails(BillPreparationParam vBillPreparationParam)
           {
               List<modObligationBill> lstobligationbill = new List<modObligationBill>();
               DataTable dtGlobalBillDetails = new dalObligationBill(CurrUser).getObligationBillDetails(vBillPreparationParam);
               if (dtGlobalBillDetails == null || dtGlobalBillDetails.Rows.Count == 0)
                   ExceptionFormating.SendMessage("Obligation Bill Details not found.");
               else
               {
                   // Adds a computed expression column so that each row carries NroundedBillAmt
                   // minus Nobligatedbill before mapping. For example, rounded 1250 and obligated
                   // 1249.60 give 0.40, and obligated 1250.30 gives -0.30. The column has to exist
                   // before the query below reads NDIFF.
                   dtGlobalBillDetails.Columns.Add("NDIFF", typeof(double), "NroundedBillAmt - Nobligatedbill");
                   lstobligationbill = (from DataRow dr in dtGlobalBillDetails.Rows
                                        select new modObligationBill()
                                      {
                                          // NroundedBillAmt is read as Int32 and then widened to
                                          // double, while NDIFF comes straight from the
                                          // double-typed expression column.
                                          CCLIENTBOID = dr.GetString("Cclientboid"),
                                          CCLIENTNAME = dr.GetString("Cclientname"),
                                          CLDCLIENTCODE = dr.GetString("Cldclientcode"),
                                          NOBLIGATEDBILL = dr.GetDouble("Nobligatedbill"),
                                          NROUNDEDBILLAMT = Convert.ToDouble(dr.GetInt32("NroundedBillAmt")),
                                          NDIFF = dr.GetDouble("NDIFF")
                                      }).ToList();
                   #region WriteBranchHitLog
                   // Only branch logins are logged. The log text is the method name, the list's
                   // full type name and the row count, each on its own line, e.g.
                   // getObligationBillDetails, the List type name, 42.
                   if (CurrUser.IsBranchLogin)
                   {
                       string strPerformanceFormationData = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstobligationbill.GetType().FullName, lstobligationbill.Count);
                       bllHelper.WriteBranchHitLog(CurrUser.LoginName, strPerformanceFormationData);
                   }
                   #endregion
               }
               return bllBase.ZipWithSerialization(lstobligationbill);
           }



           /// <summary>
           /// Returns the charge lines for one client, selected by BoID within the bill period:
           /// ISIN, company, transaction date, obligated amount and the tax and cess parts. The GST
           /// columns go through BLLExtension.GetNullableDouble with 2, while service tax and the
           /// cesses use GetDouble directly.
           /// </summary>
           public modZipClass getObligationBillDetailsZoom(BillPreparationParam vBillPreparationParam,string BoID)
           {
               List<modObligationBill> lstObligationbillzoomdetails = new List<modObligationBill>();
               DataTable dtGlobalBillDetailsZoom = new dalObligationBill(CurrUser).getObligationBillDetailsZoom(vBillPreparationParam, BoID);
               if (dtGlobalBillDetailsZoom == null || dtGlobalBillDetailsZoom.Rows.Count == 0)
                   ExceptionFormating.SendMessage("Details not found.");
               else
               {
                   lstObligationbillzoomdetails = (from DataRow dr in dtGlobalBillDetailsZoom.Rows
                                              select new modObligationBill()
                                              {
                                                  CISINCODE = dr.GetString("Cisincode"),
                                                  CCOMPANYNAME = dr.GetString("Ccompanyname"),
                                                  DTRANSACTIONDATE = dr.GetDateTime("Dtransactiondate"),
                                                  NOBLIGATEDBILL = dr.GetDouble("Nobligatedbill"),
                                                  NSERVICETAX = dr.GetDouble("Nservicetax"),
                                                  NSWACHABHARATCESS = dr.GetDouble("Nswachabharatcess"),
                                                  NKRISHIKALYANCESS = dr.GetDouble("Nkrishikalyancess"),
                                                  NCGSTAMT=BLLExtension.GetNullableDouble(dr,"ncgstvalue",2),
                                                  NSGSTAMT=BLLExtension.GetNullableDouble(dr,"nsgstvalue",2),
                                                  NUGSTAMT=BLLExtension.GetNullableDouble(dr,"nugstvalue",2),
                                                  NIGSTAMT=BLLExtension.GetNullableDouble(dr,"nigstvalue",2),
                                                  CNEWFEESDESCRIPTION = dr.GetString("Cnewfeesdescription")
                                              }).ToList();
                   #region WriteBranchHitLog
                   if (CurrUser.IsBranchLogin)
                   {
                       string strPerformanceFormationData = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstObligationbillzoomdetails.GetType().FullName, lstObligationbillzoomdetails.Count);
                       bllHelper.WriteBranchHitLog(CurrUser.LoginName, strPerformanceFormationData);
                   }
                   #endregion
               }
               return bllBase.ZipWithSerialization(lstObligationbillzoomdetails);
           }

           /// <summary>
           /// Builds the full obligation statement, with one modObligationBill per transaction row
           /// carrying the client's address, joint holders, balances and charges. The bill period
           /// dates are copied from the parameter onto every row.
           /// </summary>
           public Model.Settings.modZipClass getObligationReport(Model.Transactions.BillDataGeneration.BillPreparationParam vBillPreparationParam)
           {
               List<modObligationBill> lstobligationbills = new List<modObligationBill>();
               DataTable dtObligationreports = new dalObligationBill(CurrUser).getObligationReport(vBillPreparationParam);
               // Created before the check, so when nothing is found an empty container is still
               // zipped and returned if SendMessage returns.
               ListContainer objListContainer = new Model.ListContainer();
               if (dtObligationreports == null || dtObligationreports.Rows.Count == 0)
                   ExceptionFormating.SendMessage("Obligation Bill Details not found.");
               else
               {
                   // NGSTAMT totals market charges, additional charges, CGST, SGST, UGST, IGST,
                   // service tax and both cesses read with GetDouble, then applies Math.Round to 0
                   // decimals, which rounds midpoints to even. For example, 100 + 2.30 + 9.20 +
                   // 9.20 = 120.70 gives 121, and a total of 120.50 gives 120.
                   lstobligationbills = (from DataRow dr in dtObligationreports.Rows
                                         select new modObligationBill()
                                         {
                                             // CJOINTS joins the second and third holder names,
                                             // and a non-blank second name is followed by a comma.
                                             // So "A" and "B" give "A,B", and a blank second name
                                             // leaves only the third.
                                             CCLIENTBOID = dr.GetString("Cclientboid"),
                                             CCLIENTNAME = dr.GetString("Cclientname"),
                                             DTRANSACTIONDATE= dr.GetDateTime("Dtransactiondate"),
                                             NNSDLDPMTRANSACTIONNO = dr.GetString("Nnsdldpmtransactionno"),
                                             CISINCODE = dr.GetString("Cisincode"),
                                             CCOMPANYNAME=dr.GetString("Cisinname"),
                                             CMARKETCODE=dr.GetString("Cmarkettypedesc"),
                                             CSETTLEMENTNO=dr.GetString("Csettlementno"),
                                             NQUANTITY=BLLExtension.GetNullableDouble(dr,"Nquantity",2),
                                             NRATE=BLLExtension.GetNullableDouble(dr,"Nrate",2),
                                             NMARKETCHARGES=BLLExtension.GetNullableDouble(dr,"Nmarketcharges",2),
                                             NADDITIONALCHARGES=BLLExtension.GetNullableDouble(dr,"Nadditionalcharges",2),
                                             NSERVICETAX=BLLExtension.GetNullableDouble(dr,"Nservicetax",2),
                                             NSWACHABHARATCESS=BLLExtension.GetNullableDouble(dr,"Nswachabharatcess",2),
                                             NKRISHIKALYANCESS=BLLExtension.GetNullableDouble(dr,"Nkrishikalyancess",2),
                                             CADDRESS1=BLLExtension.GetString(dr,"Cclientaddress1"),
                                             CADDRESS2=BLLExtension.GetString(dr,"Cclientaddress2"),
                                             CADDRESS3=BLLExtension.GetString(dr,"Cclientaddress3"),
                                             CADDRESS4=BLLExtension.GetString(dr,"Cclientaddress4"),
											 CPINCODE = BLLExtension.GetString(dr, "Cclientpincode"),
											 CPHONE = BLLExtension.GetString(dr, "Cclienttelephoneno"),
											 CBRANCHCODE= BLLExtension.GetString(dr, "Cbranchcode"),
											 CFAMILYCODE= BLLExtension.GetString(dr, "Cfamilycode"),
											 CGROUPCODE = BLLExtension.GetString(dr, "Cgroupcode"),
                                             CJOINTS = string.Format("{0}{1}", string.IsNullOrWhiteSpace(BLLExtension.GetString(dr, "Csecondholdername")) ? string.Empty : BLLExtension.GetString(dr, "Csecondholdername") + ",", BLLExtension.GetString(dr, "Cthirdholdername")
											 ) , 
											 NPREVIOUSBAL=dr.GetDouble("Npreviousbalance"),
											 NOTHERADJUSTMENT=dr.GetDouble("Notheradjustments"),											 
											 NPAYMENTRECEIVED=BLLExtension.GetNullableDouble(dr,"Npaymentreceived",2),
                                             DBILLFROM = vBillPreparationParam.FromDate,
                                             DBILLTO = vBillPreparationParam.ToDate,
                                             NCGSTAMT = BLLExtension.GetNullableDouble(dr, "ncgstvalue", 2),
                                             NSGSTAMT = BLLExtension.GetNullableDouble(dr, "nsgstvalue", 2),
                                             NUGSTAMT=BLLExtension.GetNullableDouble(dr,"nugstvalue",2),
                                             NIGSTAMT=BLLExtension.GetNullableDouble(dr,"nigstvalue",2),
											 NGSTAMT = Math.Round(Convert.ToDouble(dr.GetDouble("Nmarketcharges") + dr.GetDouble("ncgstvalue") + dr.GetDouble("Nadditionalcharges") + dr.GetDouble("nsgstvalue") + dr.GetDouble("nugstvalue") + dr.GetDouble("nigstvalue") + dr.GetDouble("Nservicetax") + dr.GetDouble("Nswachabharatcess") + dr.GetDouble("Nkrishikalyancess")), 0)
                                         }).ToList();
                   // The transaction list goes into the container first, and the notes string
                   // follows as the second item.
                   objListContainer.Add(lstobligationbills);

                   // Notes come from dalHolding.getReportsNotes with the argument 3. They are
                   // converted by bllGlobalBill.getXtraReportsNotes and then joined into one
                   // string by FillNotes, using two separate bllGlobalBill instances for the same
                   // user.
                   DataTable dtglobalbillnotes = new DataAccessLayer.dalHolding(CurrUser).getReportsNotes(3);
                   string strNotes = new bllGlobalBill(CurrUser).FillNotes(new bllGlobalBill(CurrUser).getXtraReportsNotes(dtglobalbillnotes));
                   objListContainer.Add(strNotes);
				   #region WriteBranchHitLog
				   // Same branch-login log as the other two methods, written only after the notes
				   // have been added.
				   if (CurrUser.IsBranchLogin)
				   {
					   string strPerformanceFormationData = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstobligationbills.GetType().FullName, lstobligationbills.Count);
					   bllHelper.WriteBranchHitLog(CurrUser.LoginName, strPerformanceFormationData);
				   }
				   #endregion
			   }

               // Zips the whole container rather than the bare list that the other two methods
               // zip.
               return bllBase.ZipWithSerialization(objListContainer);
           }
    }
}
