/*
 * Fetches the pledge order lines offered for an invocation request, matched by their instruction
 * reference number.
 */
using System.Data;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Pledge order lines (PledgeInstruction 908) offered for an invocation request.
    /// </summary>
    public class dalInvocationRequest : dalBase
    {
        public dalInvocationRequest(modUsers oUser) : base(oUser) { }

        public DataTable getInvocationPledgeOrderInfo(long _PledgeOrderNo)
        {
            // The number is passed as text because it is compared with CINSTRUCTIONREFERENCENO.
            // OrderSql supplies the SELECT and the WHERE up to this condition.
            return GetDataTable("PledgeInstruction", dalUnPledgeClosure.OrderSql + "P.CINSTRUCTIONREFERENCENO = @p1 ORDER BY P.NTRANSACTION, P.NSUBTRANSACTION",
                CurModUser.FirmNumber, _PledgeOrderNo.ToString());
        }
    }
}
