namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Enum
{
    /// <summary>
    /// Kinds of file attached to an expense report.
    /// </summary>
    public enum ExpensesReportFileType
    {
        Image,
        Pdf,
        Xml
    }
}
