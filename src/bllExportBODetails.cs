/*
 * Builds client (BO) export data for the business layer: each public method asks a data-access
 * object for rows, maps every DataRow to a model object, and hands the result back. The two detail
 * methods put the mapped list first in a ListContainer and add the POA list that getPoaDetails
 * reads from the client master data set for one BOID. They then compress the container with
 * bllBase.ZipWithSerialization. getBoClientDetail flattens multi-part address and phone columns
 * through MergeAddress and MergePhoneNo. Every call creates its own data-access object from
 * CurModUser, so that property must be set before any method runs.
 */
#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using Model.User;
using Model.Settings;
using Model.Files;
using Model.Masters;
using DataAccessLayer;
using System.Data;

#endregion
namespace BusinessLogicLayer
{
    public sealed class bllExportBODetails
    {
        /// <summary>
        /// User handed to each data-access object built here; set by the constructor and
        /// replaceable afterwards.
        /// </summary>
        public modUsers CurModUser { get; set; }
        public bllExportBODetails(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        /// <summary>
        /// Returns a zipped ListContainer that is empty when the query finds no rows. Otherwise it
        /// holds the mapped BO list followed by the POA list for the first row's BOID.
        /// </summary>
        public modZipClass getExportBODetails(modExportBODetails modExportBODetail)
        {
            ListContainer collectionList = new ListContainer();
            List<modExportBODetails> modExpBOList = new List<modExportBODetails>();
            dalExportBODetails odalExpBOList = new dalExportBODetails(this.CurModUser);

            DataTable dt = odalExpBOList.getExportBODetails(modExportBODetail);

            // With no rows only the message is sent, and the empty container still reaches the zip
            // call at the end.
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not found");
            else
            {
                // One model per row; the last column name includes its quote marks and is matched
                // exactly as written.
                modExpBOList = dt.Rows.Cast<DataRow>().Select(dr => new modExportBODetails
                {
                    DPINTRefNO = dr.GetString("CDPINTERNALREFERENCENO"),
                    BOID = dr.GetString("CCLIENTBOID"),
                    BranchCode = dr.GetString("CBRANCHCODE"),
                    ClientName = dr.GetString("CCLIENTNAME"),
                    FamilyCode = dr.GetString("CFAMILYCODE"),
                    LDClientCode = dr.GetString("CLDCLIENTCODE"),
                    N = dr.GetString("'N'")
                }).ToList();

                collectionList.Add(modExpBOList);

                if (modExpBOList.Count > 0)
                {
                    // Only the first row's BOID is used, so when several clients match, the POA
                    // list belongs to the first one alone.
                    modExportBODetails oBOList = (from modExport in modExpBOList
                                                  select modExport).FirstOrDefault();
                    List<modPOADetails> listPoa = getPoaDetails(oBOList.BOID);
                    collectionList.Add(listPoa);
                }
            }

            return bllBase.ZipWithSerialization(collectionList);
        }

        /// <summary>
        /// Returns null, not an empty list, when the data set is null or its POAdetails table has
        /// no rows; callers add that value to their container unchanged.
        /// </summary>
        private List<modPOADetails> getPoaDetails(string vBoid)
        {
            List<modPOADetails> modObj = null;
            dalClientMaster oDAL = new dalClientMaster(this.CurModUser);
            // Looks the client up with an equality filter on CCLIENTBOID; only the POAdetails
            // table of the returned set is read.
            DataSet ds = oDAL.ClientMaster(0, "CCLIENTBOID", "=", vBoid, false, false);

            if (ds != null && ds.Tables["POAdetails"].Rows.Count > 0)
            {
                modObj = new List<modPOADetails>();

                // Sorted by creation date ascending; rows with a null DCREATIONDATE come first,
                // because nullable comparison orders null below any value.
                modObj = (from DataRow dr in ds.Tables["POAdetails"].Rows
                          select new modPOADetails
                          {
                              CHOLDERFLAG = dr.GetString("HOLDERFLAG"),
                              CADDDELFLAG = dr.GetString("ADDDELFLAG"),
                              CPOATYPE = dr.GetString("POATYPE"),
                              CPOAID = dr.GetString("CPOAID"),
                              CPOANAME = dr.GetString("CPOANAME"),
                              DCREATIONDATE = dr.GetNullableDateTime("DCREATIONDATE"),
                              DDEACTIVATIONDATE = dr.GetNullableDateTime("DDEACTIVATIONDATE")
                          }).OrderBy(p => p.DCREATIONDATE).ToList();
            }
            return modObj;
        }

        /// <summary>
        /// Unlike getExportBODetails, mapping and the POA lookup still run when the query returns
        /// nothing. That case yields an empty client list plus the POA result for BOID.
        /// </summary>
        public modZipClass getBoClientDetail(string BOID)
        {
            ListContainer collectionList = new ListContainer();
            List<modBoClientDetails> modExpBOList = new List<modBoClientDetails>();
            dalExportBODetails odalExpBOList = new dalExportBODetails(this.CurModUser);

            DataTable dt = odalExpBOList.getBoClientDetail(BOID);

            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not found");

            // Each row becomes one client detail. Address groups are joined by MergeAddress and
            // phone/fax pairs by MergePhoneNo. Several fields read differently named columns, such
            // as Cclientstatus from CCUSTOMERSTATUS. Cforcorrflag "Y" becomes "Foreign"; any other
            // value, blank included, becomes "Local".
            modExpBOList = dt.Rows.Cast<DataRow>().Select(dr => new modBoClientDetails
            {
                Cbranchname = dr.GetString("Cbranchname"),
                Cclientboid = dr.GetString("Cclientboid"),
                Cclientaddress = MergeAddress(dr.GetString("Cclientaddress1"), dr.GetString("Cclientaddress2"), dr.GetString("Cclientaddress3"), dr.GetString("Cclientaddress4")),
                Cclientmobileno = MergePhoneNo(dr.GetString("Cclientmobileno"), dr.GetString("Cclientfaxno")),
                Cclientstatus = dr.GetString("CCUSTOMERSTATUS"),
                Ccorrespondingbpid = dr.GetString("Ccorrespondingbpid"),
                Cemailaddress = dr.GetString("Cemailaddress"),
                Cfamilyname = dr.GetString("Cfamilyname"),
                Cfatherhusbandname = dr.GetString("Cfatherhusbandname"),
                Citpannumber = dr.GetString("Citpannumber"),
                Clientdob = dr.GetString("Clientdob"),
                Cmapin = dr.GetString("Cmapin"),
                Cminor = dr.GetString("Cminor"),
                Cstandinginstruction = dr.GetString("Cstandinginstruction"),
                Daccountopeningdate = dr.GetString("Daccountopeningdate"),
                Daccountclosuredate = dr.GetString("Daccountclosuredate"),
                Ncustomeroccupation = dr.GetString("Ccustomeroccupationtype"),
                Ncustomersubstatuscode = dr.GetString("CUSTOMERSUBSTATUS"),
                Ncustomercategorycode = dr.GetString("Ccustomercategory"),
                CAadharCard = dr.GetString("CAADHAARCARD"),
                Csecondholdername = dr.GetString("Csecondholdername"),
                Cshfatherhusbandname = dr.GetString("Cshfatherhusbandname"),
                Cthirdholdername = dr.GetString("Cthirdholdername"),
                Cthfatherhusbandname = dr.GetString("Cthfatherhusbandname"),
                Cshmobileno = dr.GetString("Cshmobileno"),
                Cthmobileno = dr.GetString("Cthmobileno"),
                Cshmapin = dr.GetString("Cshmapin"),
                Cthmapin = dr.GetString("Cthmapin"),
                Cthitpannumber = dr.GetString("Cthitpannumber"),
                Cshitpannumber = dr.GetString("Cshitpannumber"),
                CAadharCard2 = dr.GetString("CSHAADHAARCARD"),
                CAadharCard3 = dr.GetString("CTHAADHAARCARD"),
                Cnomineename = dr.GetString("Cnomineename"),
                Cnomineeaddress = MergeAddress(dr.GetString("Cnomineeaddress1"), dr.GetString("Cnomineeaddress2"), dr.GetString("Cnomineeaddress3"), dr.GetString("Cnomineeaddress4")),
                Dnomineeminordob = dr.GetString("Dnomineeminordob"),
                Cguardianname = dr.GetString("Cguardianname"),
                Cguardianaddress = MergeAddress(dr.GetString("Cguardianaddress1"), dr.GetString("Cguardianaddress2"), dr.GetString("Cguardianaddress3"), dr.GetString("Cguardianaddress4")),
                Nbankaccounttype = dr.GetString("CBANKACCOUNTTYPEDESC"),
                Cbankname = dr.GetString("Cbankname"),
                Cbankaddress = MergeAddress(dr.GetString("Cbankaddress1"), dr.GetString("Cbankaddress2"), dr.GetString("Cbankaddress3"), dr.GetString("Cbankaddress4")),
                Cbankaccountnumber = dr.GetString("Cbankaccountnumber"),
                Crbireferenceno = dr.GetString("Crbireferenceno"),
                Cbankmicrcode = dr.GetString("Cbankmicrcode"),
                Drbiapprovaldate = dr.GetString("Drbiapprovaldate"),
                Csebirocregistrationno = dr.GetString("Csebirocregistrationno"),
                Ctaxdeductionstatus = dr.GetString("Ctaxdeductionstatus"),
                Cforcorrphoneno = MergePhoneNo(dr.GetString("Cforcorrphoneno"), dr.GetString("Cforcorrfaxno")),
                Cforcorrflag = dr.GetString("Cforcorrflag") == "Y" ? "Foreign" : "Local",
                Cforcorraddress = MergeAddress(dr.GetString("CFORCORRADDRESS1"), dr.GetString("cforcorraddress2"), dr.GetString("cforcorraddress3"), dr.GetString("cforcorraddress4")),
            }).ToList();

            collectionList.Add(modExpBOList);

            // The POA lookup uses the BOID argument rather than a value from the rows, and the
            // second container element may be null.
            List<modPOADetails> listPoa = getPoaDetails(BOID);
            collectionList.Add(listPoa);

            return bllBase.ZipWithSerialization(collectionList);
        }

        /// <summary>
        /// Joins up to four address lines with a comma and newline, skipping blank ones, but only
        /// when the first line is non-blank; otherwise it returns an empty string even if later
        /// lines have text. Blank means empty after Trim, while kept parts are not trimmed.
        /// Example: ("12 Main St", " ", "Area", "City") gives "12 Main St,\nArea,\nCity".
        /// </summary>
        private static string MergeAddress(string address1, string address2, string address3, string address4)
        {
            string strAdd = string.Empty;
            if (address1.Trim() != string.Empty)
            {
                strAdd = (address1.Trim() != string.Empty) ? string.Format("{0}", address1) : strAdd;
                strAdd = (address2.Trim() != string.Empty) ? string.Format("{0},\n{1}", strAdd, address2) : strAdd;
                strAdd = (address3.Trim() != string.Empty) ? string.Format("{0},\n{1}", strAdd, address3) : strAdd;
                strAdd = (address4.Trim() != string.Empty) ? string.Format("{0},\n{1}", strAdd, address4) : strAdd;
            }
            return strAdd;
        }

        /// <summary>
        /// Gives "mobile - fax" when both are non-blank, otherwise whichever one is present; ("98",
        /// "") gives "98" and ("", "22") gives "22". When mobile is blank the fax is returned as
        /// passed, so two blanks yield the blank fax text.
        /// </summary>
        private static string MergePhoneNo(string mobile, string fax)
        {
            string strPhone = string.Empty;

            strPhone = (mobile.Trim() != string.Empty) ? string.Format("{0}", mobile) : strPhone;

            if (strPhone.Trim() == string.Empty)
                strPhone = string.Format("{0}", fax);
            else
                strPhone = (fax.Trim() != string.Empty) ? string.Format("{0} - {1}", strPhone, fax) : strPhone;

            return strPhone;
        }

        /// <summary>
        /// Delegates to the data layer with the same filter and returns its string without mapping
        /// or zipping.
        /// </summary>
        public string ExportBODetailList(modExportBODetails modExportBODetail)
        {
            dalExportBODetails oDAL = new dalExportBODetails(this.CurModUser);
            return oDAL.ExportBODetailList(modExportBODetail);
        }
    }
}
