/*
 * Contract for a view model that fetches its data asynchronously as an untyped object.
 */
using System.Threading.Tasks;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Service
{
    public interface ISyncViewModel
    {
        Task<object> FetchData();
    }
}
