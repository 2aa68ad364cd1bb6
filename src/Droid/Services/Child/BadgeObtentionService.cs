/*
 * Fetches pending-item counts, shows their sum as the launcher badge and posts a notification when
 * the sum has grown. Process expects an Android Context in args[0]. It adds three counts from the
 * badge response to the unread notifications, applies the total through ShortcutBadger, and
 * notifies about the rise over SettingsService.TotalPendingData. That total then becomes the new
 * baseline. A response that is not a successful badge response clears the launcher badge instead.
 * Exceptions are reported to App Center Crashes rather than thrown to the caller.
 */
using System;
using System.Threading.Tasks;

using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.App;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Service;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Response;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Services;

using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using ME.Leolin.Shortcutbadger;
using Microsoft.AppCenter.Crashes;
using TaskStackBuilder = AndroidX.Core.App.TaskStackBuilder;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Services.Child
{
    public class BadgeObtentionService : ISyncNative
    {
        #region Fields

        /// <summary>
        /// A total of zero posts no notification.
        /// </summary>
        private const int EMPTY = 0;

        /// <summary>
        /// Alternating off and on durations in milliseconds, beginning with a delay.
        /// </summary>
        private readonly long[] VIBRATION_SEQUENCE = { 100L, 100L, 100L, 500L, 1000L };

        /// <summary>
        /// Channel of the notification; Android 8 and later drop a notification without one.
        /// </summary>
        private const string CHANNEL_ID = "pending_elements";

        #endregion

        #region Constructors

        public BadgeObtentionService() 
        { 
        }

        public BadgeObtentionService(ISyncViewModel dataModel)
            : base(dataModel)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// args[0] must be an Android Context; it is cast again each time it is used.
        /// </summary>
        public override async Task Process(params object[] args)
        {
            try
            {
                var response = await Model.FetchData();

                if (response is GetBadgeResponse badge && badge.Success)
                {
                    // For example, 2 invoice mismatches, 1 order balance, 0 reports and 3 unread
                    // notifications give 6.
                    int totalAlertsPending = badge.BadgeData.Badge.InvoiceMismatchCount +
                        badge.BadgeData.Badge.PendingOrderBalanceCount +
                        badge.BadgeData.Badge.PendingReportCount +
                        PreferencesService.UnreadNotifications;

                    try
                    {
                        // ApplyCountOrThrow throws when the badge cannot be set. The catch then
                        // falls back to a notification carrying the full total and leaves
                        // TotalPendingData unchanged.
                        ShortcutBadger.ApplyCountOrThrow((Context)args[0], totalAlertsPending);
                        // With a stored baseline of 4 and a new total of 6, newPending is 2, so
                        // the message reports 2 new items while the notification number is 6. A
                        // drop to 3 posts nothing.
                        int newPending = totalAlertsPending - SettingsService.TotalPendingData;

                        if (newPending > 0)
                        {
                            ShowNotification($"Tienes {newPending} nuevos elementos pendientes en la aplicación.", (Context)args[0], totalAlertsPending);
                        }
                        // Stored even when nothing was posted, so the next rise is measured from
                        // the latest total, including after a drop.
                        SettingsService.TotalPendingData = totalAlertsPending;
                    }
                    catch (Exception e)
                    {
                        Crashes.TrackError(e);
                        ShowNotification($"Tienes {totalAlertsPending} elementos pendientes en la aplicación.", (Context)args[0], totalAlertsPending);
                    }
                }
                else
                {
                    try
                    {
                        // If the badge cannot be removed, all of this app's notifications are
                        // cancelled instead.
                        ShortcutBadger.RemoveCount((Context)args[0]);
                    }
                    catch (Exception e)
                    {
                        Crashes.TrackError(e);
                        NotificationManager notificationManager = (NotificationManager)((Context)args[0]).GetSystemService(Context.NotificationService);
                        notificationManager.CancelAll();
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Builds a notification that opens MainActivity with its parent back stack. The fixed id
        /// 102 makes each call replace the previous notification instead of adding another.
        /// </summary>
        private void ShowNotification(string message, Context context, int badge)
        {
            if (badge == EMPTY)
            {
                return;
            }

            try
            {
                var resultIntent = new Intent(context, typeof(MainActivity));

                TaskStackBuilder stackBuilder = TaskStackBuilder.Create(context);
                stackBuilder.AddParentStack(Java.Lang.Class.FromType(typeof(MainActivity)));
                stackBuilder.AddNextIntent(resultIntent);

                // Request code 0 with UpdateCurrent keeps reusing a single PendingIntent and
                // refreshes its contents.
                PendingIntent resultPendingIntent = stackBuilder.GetPendingIntent(0, (int)PendingIntentFlags.UpdateCurrent);

                var bigTextStyle = new NotificationCompat.BigTextStyle();
                bigTextStyle.BigText(message);
                bigTextStyle.SetSummaryText("Elementos pendientes");

                var builder = new NotificationCompat.Builder(context, CHANNEL_ID)
                    .SetAutoCancel(true)
                    .SetContentIntent(resultPendingIntent)
                    .SetContentTitle("Elementos pendientes")
                    .SetNumber(badge)
                    .SetStyle(bigTextStyle)
                    .SetSmallIcon(Resource.Drawable.icon_notify)
                    .SetVibrate(VIBRATION_SEQUENCE)
                    .SetContentText(message);

                var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                // Channels exist only from Android 8 on. The channel is created before Notify on
                // every call, and creating one with an existing id does not add a duplicate.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    notificationManager.CreateNotificationChannel(new NotificationChannel(CHANNEL_ID, "Elementos pendientes", NotificationImportance.Default));
                }
                notificationManager.Notify(102, builder.Build());
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        #endregion
    }
}
