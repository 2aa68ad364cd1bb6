/*
 * Platform contract giving the file path of the SQLite database.
 */
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts
{
    public interface ISQLiteServices
    {
        string GetDataBasePath();
    }
}
