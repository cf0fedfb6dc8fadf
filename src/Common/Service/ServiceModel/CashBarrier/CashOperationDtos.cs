/*
 * Declares the ServiceStack DTOs for cash operations: daily closing, re-importing one day's sales,
 * sending variations, deleting a dated variations archive and fetching a bag. Each response
 * extends ResponseBase and can be built empty, from an exception, or from its result.
 */
using System;
using Common.Model;
using ServiceStack;

namespace Common.Service.ServiceModel.CashBarrier
{
    /// <summary>
    /// Carries no parameters; the response reports only whether Closed.
    /// </summary>
    public class DailyClosingRequest : IReturn<DailyClosingResponse>
    {
    }

    public class DailyClosingResponse : ResponseBase
    {
        public bool Closed { get; set; }
        public DailyClosingResponse() { }
        public DailyClosingResponse(Exception ex) : base(ex) { }
        public DailyClosingResponse(bool closed) { Closed = closed; }
    }

    public class ReImportDailySellRequest : IReturn<ReImportDailySellResponse>
    {
        /// <summary>
        /// Not nullable, so a request that omits it arrives as DateTime.MinValue.
        /// </summary>
        public DateTime Date { get; set; }
    }

    public class ReImportDailySellResponse : ResponseBase
    {
        public bool Imported { get; set; }
        public ReImportDailySellResponse() { }
        public ReImportDailySellResponse(Exception ex) : base(ex) { }
        public ReImportDailySellResponse(bool imported) { Imported = imported; }
    }

    /// <summary>
    /// Start and Step page the items (Step 0: all of them); Sync sends every item, not only the
    /// ones not yet transmitted; UpdateDatetime dates the archive (none: now); ListID is the price
    /// group of the scales' PLU lists to send (none: all).
    /// </summary>
    public class SendVariationsRequest : IReturn<SendVariationsResponse>
    {
        public bool SendRemote { get; set; }
        public int Start { get; set; }
        public int Step { get; set; }
        public bool Sync { get; set; }
        public DateTime? UpdateDatetime { get; set; }
        public long? ListID { get; set; }
    }

    public class SendVariationsResponse : ResponseBase
    {
        public bool Sent { get; set; }
        public string SendVariationCashPath { get; set; }
        public string SendVariationBalancePath { get; set; }
        /// <summary>
        /// The remote servers have to be synchronised too.
        /// </summary>
        public bool SyncRemote { get; set; }
        /// <summary>
        /// Not nullable: a response built from an exception leaves it at DateTime.MinValue.
        /// </summary>
        public DateTime SyncDateTime { get; set; }
        public SendVariationsResponse() { }
        public SendVariationsResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// All five values are positional, and cashPath and balancePath are both strings, so
        /// passing them in swapped order still compiles.
        /// </summary>
        public SendVariationsResponse(bool sent, string cashPath, string balancePath, bool syncRemote, DateTime syncDateTime)
        {
            Sent = sent;
            SendVariationCashPath = cashPath;
            SendVariationBalancePath = balancePath;
            SyncRemote = syncRemote;
            SyncDateTime = syncDateTime;
        }
    }

    public class DeleteSendVariationsArchiveRequest : IReturn<DeleteSendVariationsArchiveResponse>
    {
        /// <summary>
        /// Spelled with a capital T here and with a lowercase t in
        /// SendVariationsRequest.UpdateDatetime; unlike that one it is not nullable.
        /// </summary>
        public DateTime UpdateDateTime { get; set; }
    }

    public class DeleteSendVariationsArchiveResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteSendVariationsArchiveResponse() { }
        public DeleteSendVariationsArchiveResponse(Exception ex) : base(ex) { }
        public DeleteSendVariationsArchiveResponse(bool deleted) { Deleted = deleted; }
    }

    public class GetBagRequest : IReturn<GetBagResponse>
    {
        /// <summary>
        /// Both are int, unlike the long ids the other requests use.
        /// </summary>
        public int BalanceGroup { get; set; }
        public int BagNo { get; set; }
    }

    public class GetBagResponse : ResponseBase
    {
        public BagModel BagModel { get; set; }
        public GetBagResponse() { }
        public GetBagResponse(Exception ex) : base(ex) { }
        public GetBagResponse(BagModel bagModel) { BagModel = bagModel; }
    }
}
