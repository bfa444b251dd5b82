/*
 * Produces client modification letters. GetAuditClientInfo fetches a DataSet whose first table
 * lists clients and whose later tables hold audit rows keyed by CCLIENTBOID. FillModifyLtr turns
 * these into one modModificationLetterComp per client, holding the list of changed fields. Changes
 * are found by pairing each column whose name contains "OLD" with the column right after it and
 * keeping the pairs whose values differ. A second DataSet from dalModificationLetter.Columns()
 * supplies each field's description, with its table i - 1 matching audit table i.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model.User;
using Model;
using DataAccessLayer.MainReports.Letters;
using System.Data;
using Model.MainReports.Letters;
using Model.Settings;

namespace BusinessLogicLayer.MainReports.Letters
{
   /// <summary>
   /// Holds only the current user, which is used for each dalModificationLetter it creates.
   /// </summary>
   public class bllModificationLetter
    {
         Model.User.modUsers kj;
       
        public Model.User.modUsers _CurrentUser
        {
            get { return kj; }
            set { kj = value; }
        }
        public bllModificationLetter(Model.User.modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;

        }
        /// <summary>
        /// If the DataSet has no tables the list stays null. Both null and empty results trigger
        /// the "does not exist" message before serialization.
        /// </summary>
        public Model.Settings.modZipClass GetAuditClientInfo(modModificationReport modmodificationreport)
        {
            List<modModificationLetterComp> lstmodmodificationreport = null;
            DataSet ds = new DataSet();           
            dalModificationLetter dalModificationletter = new dalModificationLetter(_CurrentUser);
            ds = dalModificationletter.GetAuditClientInfo(modmodificationreport);
            if (ds.Tables.Count > 0)
                lstmodmodificationreport = FillModifyLtr(ds);
            if (lstmodmodificationreport == null || lstmodmodificationreport.Count == 0)
                 ExceptionFormating.SendMessage("Client Modification Details Does Not Exist.");
            return Serialization.Server.Serialize(lstmodmodificationreport);
        }
     
        /// <summary>
        /// A BO ID already in the result is skipped through the empty branch below. An ID whose
        /// rows produced no changes never enters the result, so a repeated row for it is processed
        /// again.
        /// </summary>
        private List<modModificationLetterComp> FillModifyLtr(DataSet dt)
        {
            string clientid = string.Empty;
            List<modModificationLetterComp> lstmodmodificationreport = new List<modModificationLetterComp>();
            DataSet clmns = new DataSet();
            clmns = new dalModificationLetter(_CurrentUser).Columns();
            foreach (DataRow dr in dt.Tables[0].Rows)
            {
                string nme = string.Empty;
                string adr = string.Empty;
                string adr1 = string.Empty;
                string adr2 = string.Empty;
                string adr3 = string.Empty;
                string pin = string.Empty;
                string eml = string.Empty;
                string dtls = string.Empty; 
                clientid = dr.GetString("CCLIENTBOID");
                nme = dr.GetString("Cclientname");
                adr = dr.GetString("cclientaddress1");
                adr1 = dr.GetString("cclientaddress2");
                adr2 = dr.GetString("cclientaddress3");
                adr3 = dr.GetString("cclientaddress4");
                pin = dr.GetString("cclientpincode");
                eml = dr.GetString("cemailaddress");                    
                if (lstmodmodificationreport.Where(x => x.CCLIENTBOID == clientid).Count() > 0)
                {
                }
                else
                {
                    List<modModificationLetter> lst = new List<modModificationLetter>();
                    try
                    {
                        // Starts at 1 because table 0 is the client list; each later table is
                        // filtered down to this client's rows.
                        for (int i = 1; i < dt.Tables.Count; i++)
                        {
                            DataRow[] foundRows;
                            foundRows = dt.Tables[i].Select(string.Format("CCLIENTBOID='{0}'", clientid));
                            if (foundRows.Length > 0)
                            {
                                DataTable newTable;
                                newTable = foundRows.CopyToDataTable();
                                newTable.TableName = "t" + i;
                                newTable.WriteXml(AppDomain.CurrentDomain.BaseDirectory + newTable.TableName + ".xml", System.Data.XmlWriteMode.WriteSchema);
                                foreach (DataRow row in newTable.Rows)
                                {
                                    for (int j = 0; j < row.Table.Columns.Count; j++)
                                    {
                                        
                                        // LastIndexOf("OLD") > 0 matches names with OLD anywhere
                                        // after the first character, e.g. CADDRESSOLD but not
                                        // OLDADDRESS. The value at j is the old value and the one
                                        // at j + 1 is the new value.
                                        if (row.Table.Columns[j].ColumnName.ToUpper().LastIndexOf("OLD") > 0)
                                        {
                                            // The comparison ignores case and surrounding spaces,
                                            // so "abc " and "ABC" count as unchanged. The stored
                                            // values are only trimmed and keep their case.
                                            if (row[j].ToString().ToLower().Trim() != row[j + 1].ToString().ToLower().Trim())
                                            {
                                                // The field description is the first column of the
                                                // first row in Columns() table i - 1 whose
                                                // Column_Name equals the old-value column's name.
                                                string clmn = clmns.Tables[i - 1].Select(string.Format("Column_Name='{0}'", row.Table.Columns[j].ColumnName))[0][0].ToString();
                                                lst.Add(new modModificationLetter()
                                                 {
                                                     CCLIENTBOID = clientid,
                                                     CDESCRIPTION = clmn,
                                                     CPREVIOUSDETAILS = row[j].ToString().Trim(),
                                                     CCURRENTDETAILS = row[j + 1].ToString().Trim(),                                                 
                                                     DCHANGEDON = row.GetString("DMODIFIEDDATE"),
                                                 });
                                            }
                                            // Steps past the paired new-value column so it is not
                                            // tested as an old-value column itself.
                                            j++;

                                        }

                                    }
                                }
                            }
                        }

                        // Only clients with at least one changed field get an entry, which carries
                        // the name, address, pin code and email read from the client row.
                        if (lst != null && lst.Count > 0)
                        {
                            lstmodmodificationreport.Add(new modModificationLetterComp()
                                {
                                    CCLIENTBOID = clientid,                                   
                                    CCLIENTNAME = nme.Trim(),
                                    CCLIENTADDRESS1 = adr,
                                    CCLIENTADDRESS2 = adr1,
                                    CCLIENTADDRESS3 = adr2,
                                    CCLIENTADDRESS4 = adr3,
                                    PINCODE = pin,
                                    EMAIL = eml,
                                    CLIENTMODDETAILS = lst
                                });                           
                        }
                        
                    }
                    catch (Exception ex)
                    {
                         // The try covers one client's processing. Its inner exception is reported
                         // when present, otherwise the exception itself.
                         ExceptionFormating.SendException("Exception", (ex.InnerException ?? ex).ToString());
                    }
                }
              
            }
          return lstmodmodificationreport;
        }

       
    }
}
