using System;

namespace Model.Utility.Addon
{
    /// <summary>
    /// An import batch of instructions (ClientInstruction.NIMPBATCHNO) to review or delete.
    /// </summary>
    [Serializable]
    public class DeleteImportedInstructionsParam
    {
        public int NIMPBATCHNO { get; set; }
    }
}
