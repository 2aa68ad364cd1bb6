using System.Threading.Tasks;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Base;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Configuration;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Service;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Request;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Response;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.ViewModels
{
    /// <summary>
    /// Data of the badge sync job: the pending counts from the server, or null when the call failed.
    /// </summary>
    public class BadgeViewModel : ISyncViewModel
    {
        public async Task<object> FetchData()
        {
            var viewModel = BaseViewModel.Instance;
            return await viewModel.RunSafeWithResult(() => viewModel.RestDataService.Get<ExpenseRestRequest, GetBadgeResponse>(
                viewModel.CancellationTokenSource, new ExpenseRestRequest(), Config.EndpointBadge, Config.UrlEdg).Result);
        }
    }
}
