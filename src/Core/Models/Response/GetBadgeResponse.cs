/*
 * Nested response shape: Success plus BadgeData, which wraps one Badge holding three counts.
 * BadgeData and Badge have no initializers, so they stay null unless they are filled, and readers
 * must check them before reading the counts.
 */
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Response
{
    /// <summary>
    /// Pending counts shown on the app badge.
    /// </summary>
    public class GetBadgeResponse : ExpenseRestResponse
    {
        public bool Success { get; set; }

        public BadgeData BadgeData { get; set; }
    }

    public class BadgeData
    {
        public Badge Badge { get; set; }
    }

    public class Badge
    {
        public int InvoiceMismatchCount { get; set; }

        public int PendingOrderBalanceCount { get; set; }

        public int PendingReportCount { get; set; }
    }
}
