/*
 * Validates a pool-to-pool instruction slip and gathers its details for the caller, and saves an
 * entered instruction together with its scanned image. getSerialNoDetail works in stages. For the
 * insert action "I" it first checks that no instruction exists yet for the serial and that the
 * serial is not stopped. It then loads the slip's client row, that client's holdings and, for the
 * update action "U", the existing instruction rows, and packs them into one serialized container.
 * Both fill helpers turn DataTable rows into model lists and, for branch logins, write a hit-log
 * entry with the method name, list type and row count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Reflection;

using Model;
using Model.User;
using Model.Transactions;
using Model.Settings;

namespace BusinessLogicLayer.Transactions
{
   public sealed class bllPoolToPoolInstruction
    {
       #region Declaration Section

       /// <summary>
       /// User context handed to every data-layer and helper object this class creates; its
       /// IsBranchLogin flag decides whether hit logs are written.
       /// </summary>
       private modUsers m_CurModUser;
       public modUsers CurModUser
       {
           get { return m_CurModUser; }
           set { m_CurModUser = value; }
       } 
       public string _boid = string.Empty;
       
       #endregion

       #region Constructors
       /// <summary>
       /// The user has to be supplied here because the methods read CurModUser.IsBranchLogin,
       /// LoginName and FirmNumber without checking it for null.
       /// </summary>
       public bllPoolToPoolInstruction(modUsers oUser)
       {
           CurModUser = oUser;
       }
       #endregion

       #region Methods

        /// <summary>
        /// Get SerialNo detail on user input
        /// </summary>
        /// <param name="vModPoolToPoolInstruction"></param>
        /// <returns></returns>
       public modZipClass getSerialNoDetail(modPoolToPoolInstruction vModPoolToPoolInstruction)
       {
           // Returns null after sending a message whenever a check fails. Otherwise the zipped
           // container holds, in order, the slip's client list, that client's holdings and, only
           // for action "U", the existing instruction rows.
           DataAccessLayer.Transactions.dalPoolToPoolInstruction _objdal = new DataAccessLayer.Transactions.dalPoolToPoolInstruction(CurModUser);
           
           DataTable objDTPoolto = null;
           string strMsg = string.Empty;
           ListContainer obj = new ListContainer();
           
           // Only new entries ("I") are checked for an existing instruction and for a stop on the
           // serial. For any other action strMsg stays empty, so the method goes straight to
           // loading details.
           if (vModPoolToPoolInstruction.CACTION == "I")
           {
               objDTPoolto = new DataAccessLayer.Transactions.dalPayInInstruction(CurModUser).getSerialNoList(vModPoolToPoolInstruction.SLIPNO, "ST",
                                                                        vModPoolToPoolInstruction.CSERIALNOPFX);
               // The first cell of the first row is read as a count, so the table must have at
               // least one row here. Any value above zero means an instruction already uses this
               // slip and prefix under type "ST", and entry is refused.
               if (objDTPoolto != null && Convert.ToInt32(objDTPoolto.Rows[0][0]) > 0)
               {
                   ExceptionFormating.SendMessage("Instruction for this Serial No Already Exist");
                   return null;
               }

               // A non-empty reply gives the stop reason and is appended to the message in the
               // else branch below.
               strMsg = bllPayInInstruction.getSerialIsStop(vModPoolToPoolInstruction.SLIPNO, "ST", CurModUser, vModPoolToPoolInstruction.CSERIALNOPFX);
           }

           if (strMsg == string.Empty)
           {
               DataTable objDTSerilno = _objdal.getSerialNoDetail(vModPoolToPoolInstruction);
               // The client list is added before the existence check, so it always takes the first
               // slot of the container. Every row gets the requested slip number as SLIPNO.
               obj.Add(FillmodPoolToPoolInstruction(objDTSerilno, Convert.ToInt32(vModPoolToPoolInstruction.SLIPNO)));
               // A first column above zero marks the slip as present, and its CCLIENTBOID drives
               // the holdings lookup that fills the second slot.
               if (objDTSerilno != null && objDTSerilno.Rows.Count > 0 && Convert.ToInt32(objDTSerilno.Rows[0][0]) > 0)
                   obj.Add(new bllInterDepositoryInstructions(CurModUser).getHoldingDetail(Convert.ToString(objDTSerilno.Rows[0]["CCLIENTBOID"])));
               else
               {
                   ExceptionFormating.SendException("Slip No does not Exist in the Master");
                   return null;
               }
               if (vModPoolToPoolInstruction.CACTION == "U")
               {
                   // Existing instruction rows are loaded only when editing.
                   // FillmodCMPoolTransfInst raises an exception if any of them no longer has
                   // status "A".
                   DataTable objDtPoolToPoolInstructionDetail = _objdal.getPoolToPoolInstructionDetail(vModPoolToPoolInstruction);
                   obj.Add(FillmodCMPoolTransfInst(objDtPoolToPoolInstructionDetail));
               }
           }
           else
           { 
               ExceptionFormating.SendMessage("Serial No is Stopped Due to" + strMsg);
               return null;
           }

           return bllBase.ZipWithSerialization(obj);
       }

        /// <summary>
        /// Save pool instruction
        /// </summary>
        /// <param name="vModPoolToPoolInstruction"></param>
        /// <returns></returns>
       public string SavePoolToPoolInstruction(modPoolToPoolInstruction vModPoolToPoolInstruction)
       {
           DataAccessLayer.Transactions.dalPoolToPoolInstruction objdal = new DataAccessLayer.Transactions.dalPoolToPoolInstruction(CurModUser);
           DataAccessLayer.Transactions.dalPayInInstruction objPayIn = new DataAccessLayer.Transactions.dalPayInInstruction(CurModUser);
           // The data layer answers with a status message, and HasError decides whether it is an
           // error. The scanned image is stored only when it is not, under the firm number and
           // slip number with type "ST", the literal 801 passed as a string and a two-space last
           // argument.
           var strMsg = objdal.SavePoolToPoolInstruction(vModPoolToPoolInstruction);
           if (ExceptionFormating.HasError(strMsg))
               ExceptionFormating.SendException(strMsg);
           else
               //Store scanned image in database
               objPayIn.InsertUpdateScannedImage(CurModUser.FirmNumber, vModPoolToPoolInstruction.SLIPNO,
                                                 "ST", Convert.ToString(801), vModPoolToPoolInstruction.ScannedImage,
                                                 "  ");
            
           // Drops the first two characters of the reply, so a 9-character reply comes back as its
           // last 7. A reply shorter than two characters makes Substring throw
           // ArgumentOutOfRangeException.
           return strMsg.Substring(2);
           
       }

        /// <summary>
        /// Fills model
        /// </summary>
        /// <param name="vDataTable"></param>
        /// <returns></returns>
       private List<modPoolToPoolInstruction> FillmodPoolToPoolInstruction(DataTable vDataTable, long vSlipNo)
       {
           List<modPoolToPoolInstruction> _list = null;
           // An empty table yields null rather than an empty list, and the branch log is then
           // skipped.
           if (vDataTable.Rows.Count == 0) return null;
           _list = (from DataRow dr in vDataTable.Rows
                    select new modPoolToPoolInstruction
                    {
                        // SLIPNO comes from the argument, not from the row. NOOFINSTRUCTION and
                        // TOTALQUANTITY are elements 0 and 1 of what finalInstandTotalqty returns
                        // for the CTOTALQUANTITY text, computed twice per row with a fresh helper
                        // each time. CLIENTSTATUSCODE needs integer text, or Convert.ToInt32
                        // throws FormatException.
                        SLIPNO = vSlipNo,
                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                        CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                        CLIENTSTATUSCODE = Convert.ToInt32(dr.GetString("NCUSTOMERSTATUSCODE")),
                        NOOFINSTRUCTION=Convert.ToInt32(new bllInterDepositoryInstructions(CurModUser).finalInstandTotalqty(Convert.ToString(dr["CTOTALQUANTITY"]))[0]),
                        TOTALQUANTITY=Convert.ToDouble(new bllInterDepositoryInstructions(CurModUser).finalInstandTotalqty(Convert.ToString(dr["CTOTALQUANTITY"]))[1]),
                        DORMANT = dr.GetString("CDORMANT"),
                        STATUSCODE = dr.GetString("CCLSTATUS"),
                        LASTTRAN = dr.GetString("CLASTTRAN"),
                        LASTBILL = dr.GetString("CLASTBILL")
                    }).ToList<modPoolToPoolInstruction>();

           if (CurModUser.IsBranchLogin)
           {
               // {0} is the newline, so the entry reads method name, list type name and row count
               // on separate lines, e.g. FillmodPoolToPoolInstruction, the List type name, 3.
               string strLogMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine,
                                                    MethodBase.GetCurrentMethod().Name, _list.GetType().FullName,
                                                    _list.Count);
               bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLogMessage);
           }

           return _list;
       }

       private List<modPoolTransInst> FillmodCMPoolTransfInst(DataTable vDataTable)
       {
           List<modPoolTransInst> _list = null;
           // No rows returns null before the status check and the log.
           if (vDataTable.Rows.Count == 0) return null;
           _list = (from DataRow dr in vDataTable.Rows
                    select new modPoolTransInst
                        {
                            NSERIALNO = dr.GetInt32("NSERIALNO"),
                            CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                            CMARKETCODE = dr.GetString("CMARKETCODE"),
                            CSETTLEMENTNO = dr.GetString("CSETTLEMENTNO"),
                            DDATEOFISSUE = dr.GetDateTime("DDATEOFISSUE"),
                            DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                            CISINCODE = dr.GetString("CISINCODE"),
                            CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                            NQUANTITY = dr.GetDouble("NQUANTITY"),
                            CINSTRUCTIONREFERENCENO = dr.GetString("CINSTRUCTIONREFERENCENO"),
                            CMARKETTYPEDESC = dr.GetString("CMARKETTYPEDESC"),
                            NTRANSACTION = dr.GetInt32("NTRANSACTION"),
                            CCCMID = dr.GetString("CCCMID"),
                            NINSTRUCTIONMODE = dr.GetInt32("NINSTRUCTIONMODE"),
                            CINSTMODEDESCRIPTION = dr.GetString("CINSTMODEDESCRIPTION"),
                            CSTATUSFLAG = dr.GetString("CSTATUSFLAG"),
                            CCCID = dr.GetString("CCCID")
                        }).ToList<modPoolTransInst>();


           // Editing is refused if any row's flag differs from "A". Flags A, A, V raise the
           // exception, while rows that are all A pass.
           if (_list.Any(x => x.CSTATUSFLAG != "A")) 
               ExceptionFormating.SendException("Slip No is Already Exported or Verified.Cannot Edit");

           if (CurModUser.IsBranchLogin)
           {
               string strLogMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine,
                                                    MethodBase.GetCurrentMethod().Name, _list.GetType().FullName,
                                                    _list.Count);
               bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLogMessage);
           }

           return _list;
       }

       #endregion
    }
}
