/*
 * Lists, as the nested enum ImportTypes, the kinds of files the import and export screens handle.
 */
using System;

namespace Model.Files
{
    /// <summary>
    /// The file types of the import and export screens.
    /// </summary>
    [Serializable]
    public class modTypes
    {
        /// <summary>
        /// The members take default int values in declaration order from 0, so inserting or
        /// reordering members shifts the number of every later member, and any stored or serialized
        /// number would then name a different type.
        /// </summary>
        public enum ImportTypes
        {
            imACAMaster, imAcknowledge, imAcknowledgeAccept, imBOResponseCorporate, imBankMaster, imBrokerList,
            imCOMStatus, imClientMaster, imClosingRateMaster, imCorporateMaster, imDISValuationMaster, imDematReject,
            imFaxDelInstPOATransFile, imFaxDeliveryInstruction, imFaxResponse, imFeesChangeFile, imISINMaster,
            imImpCorpActionLessThanRate, imImpCorpActionMoreThanRate, imImpInterDepoTransFile, imImpInterSettTransFile,
            imPOAMapping, imPOAMasterCorporate, imPOAMasterIndividual, imPOASignatureList, imPOATargetMpping,
            imPayInTransFile, imPayOutTransFile, imPoolToPoolFile, imRTAMaster, imRTAMasterHTML,
            imRegionalOutputSignatoryList, imRejectionFile, imResponseClientMaster, imSettlementMaster,
            imSignatoryList, imSlipBookIssue, imTeleDeliveryInstruction, imTeleResponce, imTrfToPoolFile,
            imgPledgeOut, imgStatementOfTransaction, imgTransactionsDPHoldings,
            /// <summary>
            /// These four lack the im or img prefix of the other members but belong to the same
            /// enum.
            /// </summary>
            Demat, Remat, RematVersion11, PledgeInstruction
        }
    }
}
