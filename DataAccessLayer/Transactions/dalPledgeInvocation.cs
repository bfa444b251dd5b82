using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Pledge invocations: PledgeInstruction rows of NFILETYPE 916 against a pledge order.
    /// </summary>
    public class dalPledgeInvocation : dalBase
    {
        public dalPledgeInvocation(modUsers oUser) : base(oUser) { }

        public string SavePledgeInvocation(modUnPledgeClosure objUnPledgeClosure)
        {
            return new dalUnPledgeClosure(CurModUser).SaveSlip(objUnPledgeClosure, 916, "Invocation");
        }
    }
}
