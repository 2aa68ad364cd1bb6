/*
 * Platform contract for user feedback. A loading indicator is shown and dismissed by separate
 * calls. It also covers alerts, yes/no questions that return a bool, a text-input prompt, a toast
 * with an optional action and dismiss callback, and a badge.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts
{
    public interface INotification
    {
        void DisplayLoading(string msg);

        void DismissLoading();

        Task ShowAlert(string title, string msg);

        Task ShowAlert(string title, string msg, CancellationToken cancellation);

        Task<bool> ShowAsk(string title, string msg);

        Task<bool> ShowAsk(string title, string msg, string ok, string cancel);

        /// <summary>
        /// The optional strings all default to empty, not null.
        /// </summary>
        Task<string> ShowAlertInput(string title, string msg, string hint = "", string initialText = "", string cancel = "", string accept = "");

        void ShowToast(string msg, string actionName = "", Action onDismiss = null);

        void ShowBadge();
    }
}
