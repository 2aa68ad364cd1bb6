using System;
using System.Threading;
using System.Threading.Tasks;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.App;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.ErrorHandling;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Services;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Views;
using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Base
{
    public class BaseViewModel
    {
        static BaseViewModel instance;

        public BaseViewModel()
        {
            instance = this;
        }

        /// <summary>
        /// The view model created last.
        /// </summary>
        public static BaseViewModel Instance => instance ?? new BaseViewModel();

        public RestDataService RestDataService { get; } = new RestDataService();

        public CancellationTokenSource CancellationTokenSource { get; } = new CancellationTokenSource();

        /// <summary>
        /// Runs func off the main thread; a failure is reported and gives default(T).
        /// </summary>
        public async Task<T> RunSafeWithResult<T>(Func<T> func)
        {
            try
            {
                return await Task.Run(func);
            }
            catch (Exception ex)
            {
                ExceptionCatcher.Process(ex);
                return default;
            }
        }

        /// <summary>
        /// Logout: drops what the session holds and shows the start page again.
        /// </summary>
        public void GoToOutApp()
        {
            SettingsService.ExternalFile = null;
            PreferencesService.UnreadNotifications = 0;
            PreferencesService.MenuBadge = 0;
            Application.Current.MainPage = new MasterHomePage();
        }
    }
}
