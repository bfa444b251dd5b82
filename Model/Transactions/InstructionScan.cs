/*
 * Carries one scanned instruction image as raw bytes.
 */
using System;

namespace Model.Transactions
{
    [Serializable]
    public class InstructionScan
    {
        public byte[] InstructionImage { get; set; }
    }
}
