using System.Collections.Generic;
using Model.Settings;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Re-verification (CRECHECKER) of verified rows of every type at once, routed by
    /// CURRINSTRUCTIONTYPE as on the all-types verify screen.
    /// </summary>
    public class dalReVerifyAllInstruction : dalBase
    {
        public dalReVerifyAllInstruction(modUsers oUser) : base(oUser) { }

        public string SaveReVerifyDetails(List<modAllVerifyInstruction> vReverifyList, List<InstructionType> vInstructionType)
        {
            return new dalAllInstructionVerify(CurModUser).Save(vReverifyList, dalAllInstructionVerify.Mode.ReVerify);
        }
    }
}
