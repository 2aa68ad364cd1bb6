using System;
using System.Threading;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Configuration;
using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Services
{
    /// <summary>
    /// Inactivity timer: Config.SessionAlertTime seconds after the last interaction it raises
    /// OnAlertSession, after Config.SessionTime seconds OnSessionExpired, both on the main thread.
    /// </summary>
    public class SessionManager
    {
        readonly Timer alertTimer;
        readonly Timer expiredTimer;

        SessionManager()
        {
            alertTimer = new Timer(_ => Raise(OnAlertSession));
            expiredTimer = new Timer(_ => Raise(OnSessionExpired));
        }

        public static SessionManager Instance { get; } = new SessionManager();

        public EventHandler OnSessionExpired { get; set; }

        public EventHandler OnAlertSession { get; set; }

        /// <summary>
        /// Starts both timers again from now.
        /// </summary>
        public void ExtendSession()
        {
            alertTimer.Change(TimeSpan.FromSeconds(Config.SessionAlertTime), Timeout.InfiniteTimeSpan);
            expiredTimer.Change(TimeSpan.FromSeconds(Config.SessionTime), Timeout.InfiniteTimeSpan);
        }

        void Raise(EventHandler handler) => Device.BeginInvokeOnMainThread(() => handler?.Invoke(this, EventArgs.Empty));
    }
}
