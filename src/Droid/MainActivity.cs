/*
 * Hosts the Xamarin.Forms app on Android as the launcher activity and also receives PDF and XML
 * files or links shared from other apps. OnCreate turns away rooted devices; on other devices it
 * initialises the plugins, loads the Forms Application with the screen size, requests runtime
 * permissions and passes the launch intent to ProcessFile, and OnNewIntent sends later intents
 * down the same path. ProcessFile copies an accepted file into a Temp folder and stores its
 * extension and path in SettingsService.ExternalFile, where a later transaction can pick it up.
 * SessionManager callbacks, user interaction and permission and activity results are routed
 * through here to the shared services.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Widget;
using Android.OS;
using Android.Util;

using Plugin.Permissions;

using AndroidX.Core.Content;
using AndroidX.Core.App;

using Microsoft.AppCenter.Crashes;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Android.Views;
using Plugin.CurrentActivity;

using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Services;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.ErrorHandling;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Base;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Object;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Resources;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.ViewModels;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Views;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Views.PopUps;

using ZXing.Net.Mobile.Android;

using Application = OBRIVIK.MOBILE.TICKET.XAM.V2.Core.App.App;
using Config = OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Configuration.Config;

using Microsoft.AppCenter.Analytics;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;


namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid
{

    // The filters accept view, pick, send and, for some, edit actions on PDF and XML data. They
    // match by file, content or web scheme with path patterns allowing zero to five dots before
    // the extension, or by MIME type alone. Whatever matches arrives in ProcessFile, which decides
    // by the intent's MIME type and not by these patterns.
    [IntentFilter(new[] {
    Android.Content.Intent.ActionView,
    Android.Content.Intent.ActionEdit,
    Android.Content.Intent.ActionPick,
    Android.Content.Intent.ActionSend
}, Categories = new[] {
    Android.Content.Intent.CategoryDefault,
    Android.Content.Intent.CategoryBrowsable,
    Android.Content.Intent.CategoryLauncher
}, DataSchemes = new[] {
    "file",
    "content"
}, DataHost = "*", DataMimeType = "*/*", DataPathPatterns = new[] { "*.pdf", ".*\\.pdf", ".*\\..*\\.pdf", ".*\\..*\\..*\\.pdf", ".*\\..*\\..*\\..*\\.pdf", ".*\\..*\\..*\\..*\\..*\\.pdf" }, Priority = 1, Icon = "@drawable/ic_launcher")]
    [IntentFilter(new[] {
    Android.Content.Intent.ActionView,
    Android.Content.Intent.ActionPick,
    Android.Content.Intent.ActionSend
}, Categories = new[] {
    Android.Content.Intent.CategoryDefault,
    Android.Content.Intent.CategoryBrowsable,
    Android.Content.Intent.CategoryLauncher
}, DataSchemes = new[] {
    "http",
    "https"
}, DataHost = "*", DataPathPatterns = new[] { "*.pdf", ".*\\.pdf", ".*\\..*\\.pdf", ".*\\..*\\..*\\.pdf", ".*\\..*\\..*\\..*\\.pdf", ".*\\..*\\..*\\..*\\..*\\.pdf" })]
    [IntentFilter(new[] {
    Android.Content.Intent.ActionView,
    Android.Content.Intent.ActionPick,
    Android.Content.Intent.ActionSend
}, Categories = new[] {
    Android.Content.Intent.CategoryDefault,
    Android.Content.Intent.CategoryBrowsable,
    Android.Content.Intent.CategoryLauncher
}, DataSchemes = new[] {
    "http",
    "https"
}, DataMimeType = "application/pdf")]
    [IntentFilter(new[] {
    Android.Content.Intent.ActionView,
    Android.Content.Intent.ActionEdit,
    Android.Content.Intent.ActionPick,
    Android.Content.Intent.ActionSend
}, Categories = new[] {
    Android.Content.Intent.CategoryDefault,
    Android.Content.Intent.CategoryBrowsable,
    Android.Content.Intent.CategoryLauncher
}, DataMimeType = "application/pdf")]
    [IntentFilter(new[] {
    Android.Content.Intent.ActionView,
    Android.Content.Intent.ActionEdit,
    Android.Content.Intent.ActionPick,
    Android.Content.Intent.ActionSend
}, Categories = new[] {
    Android.Content.Intent.CategoryDefault,
    Android.Content.Intent.CategoryBrowsable,
    Android.Content.Intent.CategoryLauncher
}, DataSchemes = new[] {
    "file",
    "content"
}, DataHost = "*", DataMimeType = "*/*", DataPathPatterns = new[] { "*.xml", ".*\\.xml", ".*\\..*\\.xml", ".*\\..*\\..*\\.xml", ".*\\..*\\..*\\..*\\.xml", ".*\\..*\\..*\\..*\\..*\\.xml" }, Priority = 1, Icon = "@drawable/ic_launcher", Label = "Empresarial")]
    [IntentFilter(new[] {
    Android.Content.Intent.ActionView,
    Android.Content.Intent.ActionEdit,
    Android.Content.Intent.ActionSend
}, Categories = new[] {
    Android.Content.Intent.CategoryDefault,
    Android.Content.Intent.CategoryBrowsable,
    Android.Content.Intent.CategoryLauncher
}, DataSchemes = new[] {
    "http",
    "https"
}, DataHost = "*", DataPathPatterns = new[] { "*.xml", ".*\\.xml", ".*\\..*\\.xml", ".*\\..*\\..*\\.xml", ".*\\..*\\..*\\..*\\.xml", ".*\\..*\\..*\\..*\\..*\\.xml" })]
    [IntentFilter(new[] {
    Android.Content.Intent.ActionView,
    Android.Content.Intent.ActionEdit,
    Android.Content.Intent.ActionSend
}, Categories = new[] {
    Android.Content.Intent.CategoryDefault,
    Android.Content.Intent.CategoryBrowsable,
    Android.Content.Intent.CategoryLauncher
}, DataSchemes = new[] {
    "http",
    "https"
}, DataMimeType = "text/xml")]
    [IntentFilter(new[] {
    Android.Content.Intent.ActionView,
    Android.Content.Intent.ActionEdit,
    Android.Content.Intent.ActionPick,
    Android.Content.Intent.ActionSend
}, Categories = new[] {
    Android.Content.Intent.CategoryDefault,
    Android.Content.Intent.CategoryBrowsable,
    Android.Content.Intent.CategoryLauncher
}, DataMimeType = "text/xml")]
    [Activity(Label = "Expense",
        Icon = "@drawable/ic_launcher",
        Theme = "@style/MainTheme.Splash",
        MainLauncher = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
        LaunchMode = LaunchMode.SingleTop)]
    public partial class MainActivity : FormsAppCompatActivity
    {
        // Tag for the Android log lines written while dumping the launch extras.
        private static readonly string TAG = "MainActivity";

        // These views are static, so every instance of this activity shares them. Each stays null
        // until assigned, and UpdateBadgeCount and HideNotificationIcon skip their work while
        // theirs is null.
        static ImageView icon = null;
        static TextView badgeView = null;
        static Android.Views.View customActionBarView = null;
        static AndroidX.AppCompat.Widget.Toolbar toolbar = null;

        // Points at the most recently created instance; it is assigned early in OnCreate, before
        // the root check.
        public static MainActivity ContextAct { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Any failure during start-up is reported to App Center and to ExceptionCatcher
            // instead of crashing the activity.
            try
            {
                // Replaces the splash theme named in the Activity attribute with the regular theme
                // before the base class builds its views.
                SetTheme(Resource.Style.MainTheme);

                // Both layout resources are assigned before base.OnCreate runs, so they are in
                // place when the Forms activity sets up its toolbar and tabs.
                FormsAppCompatActivity.ToolbarResource = Resource.Layout.toolbar;
                FormsAppCompatActivity.TabLayoutResource = Resource.Layout.tabs;
                base.OnCreate(savedInstanceState);
                Xamarin.Essentials.Platform.Init(this, savedInstanceState);

                // The fingerprint plugin resolves its activity through this closure, which
                // captures this instance.
                Plugin.Fingerprint.CrossFingerprint.SetCurrentActivityResolver(() => this);

                UserDialogs.Init(this);

                //link activity
                ContextAct = this;

                //handler unhandle Exception
                AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
                //asociar eventos
                SessionManager.Instance.OnSessionExpired = HandleSessionExpired;
                // Both session callbacks are replaced on every OnCreate, so the newest activity
                // instance receives the expiry and alert events.
                SessionManager.Instance.OnAlertSession = HandleSessionAlert;

                // On a rooted device all Forms initialisation is skipped and the task is closed
                // after a toast. Everything that follows depends on the Forms and plugin setup
                // done in this branch.
                if (Dependencies.RootUtil.isDeviceRooted() == false)
                {
                    Rg.Plugins.Popup.Popup.Init(this);
                    Xamarin.Forms.Forms.Init(this, savedInstanceState);
                    global::Xamarin.FormsMaps.Init(this, savedInstanceState);

                    SQLitePCL.Batteries_V2.Init();
                    ZXing.Net.Mobile.Forms.Android.Platform.Init();

                    Plugin.InputKit.Platforms.Droid.Config.Init(this, savedInstanceState);
                    new Xamarin.CommunityToolkit.Initializer.XCTInitCaller().CallInit();

                    // The Forms Application receives the raw pixel size and density; for example,
                    // a 1080 by 2340 screen at density 3 passes width 1080, height 2340 and
                    // density 3.
                    DisplayMetrics metrics = Resources.DisplayMetrics;
                    var density = metrics.Density;
                    var width = metrics.WidthPixels;
                    var height = metrics.HeightPixels;

                    LoadApplication(new Application(width, height, density));

                    // Logs every launch extra as a string for debugging. GetString yields null for
                    // extras that are not strings, and those appear empty in the log.
                    if (Intent.Extras != null)
                    {
                        foreach (var key in Intent.Extras.KeySet())
                        {
                            var value = Intent.Extras.GetString(key);
                            Android.Util.Log.Debug(TAG, "Key: {0} Value: {1}", key, value);
                        }
                    }
                    // RequestPermissions is async void and waits a second before it checks
                    // anything, so OnCreate does not wait for it; ProcessFile is likewise not
                    // awaited.
                    RequestPermissions();
                    // The launch intent is checked for a shared file; a normal launcher start
                    // carries ActionMain and is ignored there.
                    ProcessFile(this.Intent);
                    StartBadgeSync();
                }
                else
                {
                    // FinishAffinity closes this activity together with those below it in the same
                    // task.
                    Android.Widget.Toast.MakeText(this.ApplicationContext, "Los dispositivos Root no están soportados", Android.Widget.ToastLength.Long).Show();
                    this.FinishAffinity();
                }
            }
            catch(Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);

                ExceptionCatcher.Process(ex);
            }


            // This runs whether start-up succeeded, threw or was refused for root, so the
            // current-activity plugin is initialised with this activity in every case.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, savedInstanceState);

        }

        // The exception handler is a static event, so each activity removes its own at destroy.
        protected override void OnDestroy()
        {
            AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironment_UnhandledExceptionRaiser;
            base.OnDestroy();
        }

        // Call this only once MainPage is a MasterDetailPage whose Detail is a NavigationPage;
        // otherwise the casts throw. The handlers hide the notification icon when a page other
        // than HomePage is pushed and show it again when a pop returns to HomePage.
        public void ActiveNotificationNavigation()
        {
            var navigation = (NavigationPage)((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail;
            navigation.Pushed += (object sender, NavigationEventArgs e) =>
            {
                // The page type is read again from Application.Current when the event fires, not
                // from the captured navigation, so it follows whatever Detail is current at that
                // moment.
                var currentPage = ((NavigationPage)((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail).CurrentPage.GetType();
                if (currentPage != typeof(HomePage))
                {
                    this.HideNotificationIcon();
                }
            };

            navigation.Popped += (object sender, NavigationEventArgs e) =>
            {
                var currentPage = ((NavigationPage)((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail).CurrentPage.GetType();
                if (currentPage == typeof(HomePage))
                {
                    this.ShowNotificationIcon();
                }
            };
        }
        //In case you don't need the return value use this method instead
        Action<int, Result, Intent> resultCallback;
        // All three overloads store their callback in one shared field, so a later call replaces a
        // pending one. This overload starts the activity with plain StartActivity and no request
        // code.
        public void StartActivity(Type activityType, Action<int, Result, Intent> callback)
        {
            resultCallback = callback;
            this.StartActivity(new Intent(this, activityType));
        }

        //or this one if you want the control on the request code
        public void StartActivity(string action, int requestedCode, Action<int, Result, Intent> callback)
        {
            // The intent built here carries only the action, with no data or extras.
            resultCallback = callback;
            this.StartActivityForResult(new Intent(action), requestedCode);
        }
        //ofcourse you can use some arbitrary intent 
        public void StartActivity(Intent intent, int requestedCode, Action<int, Result, Intent> callback)
        {
            resultCallback = callback;
            this.StartActivityForResult(intent, requestedCode);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The stored callback is invoked for every result that reaches this activity, whatever
            // its request code, and it stays set after use.
            base.OnActivityResult(requestCode, resultCode, data);
            resultCallback?.Invoke(requestCode, resultCode, data);

            // Results from the GPS settings screen also ask the location subscriber to fetch again,
            // whatever the result code.
            if (requestCode == Dependencies.AppUrl.GPS_SETTINGS_REQUEST_CODE)
            {
                MessagingCenter.Send<string>("Location", "GetLocationAgain");
            }
        }

#region "attachment"

        // With LaunchMode.SingleTop, a share that arrives while this activity is on top comes here
        // instead of creating a new instance, and it takes the same file path as the launch
        // intent.
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            ProcessFile(intent);
        }

        // Runs fire-and-forget. Each rejection shows an alert and returns without touching
        // SettingsService.ExternalFile.
        private async void ProcessFile(Intent intent)
        {
            // Replacing the activity's Intent keeps this.Intent pointing at the newest shared
            // intent for any later reads.
            this.Intent = intent;
            if (this.Intent.Action == Intent.ActionEdit ||
                this.Intent.Action == Intent.ActionSend ||
                this.Intent.Action == Intent.ActionPick ||
                this.Intent.Action == Intent.ActionView)
            {
                // View and edit intents carry the URI in Data, while send intents usually put it
                // in the EXTRA_STREAM extra. A null from both means there is nothing to attach.
                var fileUri = this.Intent.Data ?? (Android.Net.Uri)this.Intent.GetParcelableExtra(Intent.ExtraStream);

                if (fileUri != null)
                {
                    // The Personal folder is the app's private files directory, and the copies go
                    // into its Temp subfolder.
                    string appData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    string tempDir = System.IO.Path.Combine(appData, "Temp");

                    if (!Directory.Exists(tempDir))
                    {
                        try
                        {
                            // A failed create is only reported; the later write then fails and
                            // shows the rejection alert.
                            Directory.CreateDirectory(tempDir);
                        }
                        catch (Exception ex)
                        {
                            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                        }
                    }

                    //get file name
                    string filename = $"{Guid.NewGuid()}.{this.Intent.Type?.Split('/').Last().Split('+').Last()}";

                    // The extension is taken from the intent's MIME type, after the last slash and
                    // then after the last plus. For example, "application/pdf" gives "pdf" and
                    // "application/rss+xml" gives "xml". A null type leaves the name ending in a
                    // dot, so the extension is empty and the file is rejected.
                    var extension = filename.Split('.').Last();

                    // A "text/plain" share is treated as XML and given a fresh name ending in that
                    // extension.
                    if (extension == "plain")
                    {
                        extension = "xml";
                        filename = $"{Guid.NewGuid()}.xml";
                    }

                    // The content resolver opens content and file URIs only, and a file inside this
                    // app's private folder is never attached.
                    bool readable = fileUri.Scheme == "content" ||
                        fileUri.Scheme == "file" && !new Java.IO.File(fileUri.Path).CanonicalPath.StartsWith(new Java.IO.File(appData).CanonicalPath + "/");

                    //verify file and extension
                    if (extension != "xml" && extension != "pdf" || !readable)
                    {
                        // Reached when the extension is neither xml nor pdf, or when the URI is
                        // not readable. Because && binds tighter than ||, any content URI passes,
                        // while a file URI passes only when its canonical path lies outside the
                        // private folder. An http or https URI, which the filters also accept,
                        // ends up here.
                        await Core.App.NotificationService.ShowAlert("Imposible adjuntar", "El archivo seleccionado no está permitido para ser adjuntando dentro de la aplicación.");
                        return;
                    }

                    // Each accepted file gets a new GUID name, so repeated shares never overwrite
                    // one another in Temp.
                    string fullPath = System.IO.Path.Combine(tempDir, filename);

                    // The whole stream is buffered in memory before the size check, so the limit
                    // applies to the bytes actually read, not to a reported size.
                    using (Stream attachment = ContentResolver.OpenInputStream(fileUri))
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            attachment.CopyTo(ms);
                            //show alert if file is longer that 2mb
                            if (ms.Length > 2097152)
                            {
                                // The limit is 2097152 bytes, which is 2 × 1024 × 1024. A file of
                                // exactly that size is still accepted, while a larger one is
                                // rejected before anything is written.
                                await Core.App.NotificationService.ShowAlert("Archivo demasiado grande", "El archivo es demasiado grande para ser adjuntado.");
                                return;
                            }

                            try
                            {
                                System.IO.File.WriteAllBytes(fullPath, ms.ToArray());
                            }
                            catch (Exception ex)
                            {
                                // A failed write is reported and shown to the user as the same
                                // rejection alert used for a disallowed file.
                                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                                await Core.App.NotificationService.ShowAlert("Imposible adjuntar", "El archivo seleccionado no está permitido para ser adjuntando dentro de la aplicación.");
                                return;
                            }
                        }
                    }

                    //Alert file prepared.
                    SettingsService.ExternalFile = extension + "|" + fullPath;
                    // ExternalFile holds the extension and full path joined by a pipe, for example
                    // "pdf|<Personal>/Temp/<guid>.pdf", and it replaces any earlier pending file.
                    // The alert then tells the user to choose a transaction.
                    await Core.App.NotificationService.ShowAlert("Archivo compartido", "Haz compartido un  " + extension + ", cuando selecciones una transacción podrás adjuntarlo.");
                }
            }
        }

#endregion

        // Waits one second, then requests only the listed permissions that are not yet granted,
        // through whichever activity the current-activity plugin holds. The results come back
        // through OnRequestPermissionsResult with request code 0.
        public async void RequestPermissions()
        {
            //verificando permisos
            await Task.Delay(1000);

            //All permissions: https://developer.android.com/reference/android/Manifest.permission#READ_CALENDAR
            string[] Permissions = { Android.Manifest.Permission.Camera,
                        Android.Manifest.Permission.ReadPhoneState,Android.Manifest.Permission.CallPhone,
                        Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.ManageDocuments,
                        "android.permission.MEDIA", "android.permission.READ_MEDIA_IMAGES",
                        Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.ReadExternalStorage
                    };


            var permissionNeeded = new List<string>();

            foreach (var permission in Permissions)
            {
                if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, permission) != Android.Content.PM.Permission.Granted)
                {
                    permissionNeeded.Add(permission);
                }
            }


            // Nothing is requested when every listed permission is already granted.
            if (permissionNeeded.Any())
            {
                CrossCurrentActivity.Current.Activity.RequestPermissions(permissionNeeded.ToArray(), 0);
            }

            //storage
            if (DeviceInfo.Platform == DevicePlatform.Android && DeviceInfo.Version.Major >= 13)
            {
                // When the reported Android version is 13 or above and either storage permission
                // is missing, the pair is requested again. This happens once through
                // ActivityCompat and once directly on the activity, both with request code 0.
                if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.AppContext, Android.Manifest.Permission.ReadExternalStorage) != Android.Content.PM.Permission.Granted ||
                ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.AppContext, Android.Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted)
                {
                    ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, new[] { Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage }, 0);
                    CrossCurrentActivity.Current.Activity.RequestPermissions(new[] { Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage }, 0);
                }
            }
        }

        // Reports Java-side unhandled exceptions to Insights as warnings, but only when Insights
        // is initialised. The event's Handled flag is left unchanged.
        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, Android.Runtime.RaiseThrowableEventArgs e)
        {
            if (Xamarin.Insights.IsInitialized)
            {
                Xamarin.Insights.Report(e.Exception, Xamarin.Insights.Severity.Warning);
            }

        }

        // Only whether the count is above zero reaches UpdateMenuBadge. The work runs on the main
        // thread, and any exception is tracked instead of thrown.
        void UpdateInternalBadge(BadgeUpdateDto badgeValue)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    this.UpdateMenuBadge(badgeValue.Count > 0);
                }
                catch (Exception ex)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                }
            });

        }
        // Moves to the main thread before calling UpdateBadgeCount, which posts to the UI thread
        // again on its own.
        void UpdateDirectBadge(int badgeValue)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    UpdateBadgeCount(badgeValue);
                }
                catch (Exception ex)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                }
            });
        }

        // Removes the custom badge view from the shared toolbar when one exists. It then stops
        // listening for "SetNotificationBadge" messages, which NotificationsViewModel sends with
        // an int payload.
        public void HideNotificationIcon()
        {
            if (customActionBarView != null)
            {
                try
                {
                    toolbar.RemoveView(customActionBarView);
                }
                catch (Exception ex)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                }
            }

            MessagingCenter.Unsubscribe<NotificationsViewModel, int>(this, "SetNotificationBadge");
        }

        // Every touch, key or trackball interaction calls ExtendSession on the shared
        // SessionManager.
        public override void OnUserInteraction()
        {
            base.OnUserInteraction();
            SessionManager.Instance.ExtendSession();
        }

        // Closes the terms popup if it is flagged as open, then the inactivity popup, and logs
        // out. A failure while closing is tracked, and the logout still runs.
        private async void HandleSessionExpired(object sender, EventArgs e)
        {
            try
            {
                if (TyCAcceptationPopUp.Instance.IsTyCPopUpActive)
                {
                    TyCAcceptationPopUp.Instance.IsTyCPopUpActive = false;
                    TyCAcceptationPopUp.Instance.ClosePopUp();
                }
                //cerrar ventana de popup
                InactivityPopUp.Instance.ClosePopUp();
            }
            catch(Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

            DoAppLogout();
        }
        // Shows the shared inactivity popup, with animation, when SessionManager invokes its alert
        // callback.
        private async void HandleSessionAlert(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(InactivityPopUp.Instance, true);
        }
        // Logout is handed to the shared BaseViewModel instance, and nothing is awaited here.
        private async void DoAppLogout()
        {
            BaseViewModel.Instance.GoToOutApp();
        }


        // Returns silently until badgeView exists. A count below 1 hides the badge, and a count
        // above Config.MaxBadgeCount shows AppResources.NotificationLimitExceeded instead of the
        // number; with a maximum of 99, for example, 150 shows that text and 7 shows "7".
        void UpdateBadgeCount(int newBadgeNumber)
        {
            if (badgeView == null)
                return;

            // update the UI from the main thread
            RunOnUiThread(() =>
            {

                if (newBadgeNumber < 1)
                {
                    // set badge to empty, if we don't have any notifications
                    badgeView.Visibility = ViewStates.Invisible;
                }
                else
                {
                    // show badge and update notificaiton #
                    badgeView.Visibility = ViewStates.Visible;
                    //increasing the size to which badge can grow
                    badgeView.Text = newBadgeNumber > Config.MaxBadgeCount ? AppResources.NotificationLimitExceeded : newBadgeNumber.ToString();
                }
            });
        }

        // When the flyout is closed and the detail is either not a NavigationPage or at its root
        // page, Back sends the whole task to the background instead of finishing the activity.
        // Every other case, including an open flyout, uses the default handling.
        public override void OnBackPressed()
        {
            var masterPage = Xamarin.Forms.Application.Current.MainPage as MasterDetailPage;
            if (masterPage != null)
            {
                if (!masterPage.IsPresented)
                {
                    var detail = masterPage.Detail as NavigationPage;
                    if (detail == null || detail.Navigation.NavigationStack.Count == 1)
                    {
                        MoveTaskToBack(true);
                        return;
                    }
                }
            }
            base.OnBackPressed();
        }

        // Forwards each permission result to Xamarin.Essentials, the base activity,
        // Plugin.Permissions and PermissionsHandler, in that order, so each of them sees the
        // outcome.
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        // Returns true only when Google Play Services reports success. A user-resolvable error is
        // only logged, while an unresolvable one also finishes this activity; both cases return
        // false.
        public bool IsPlayServicesAvailable()
        {
            int resultCode = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != Android.Gms.Common.ConnectionResult.Success)
            {
                if (Android.Gms.Common.GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    Android.Util.Log.Debug("Is Active GooglePlayServices: ", Android.Gms.Common.GoogleApiAvailability.Instance.GetErrorString(resultCode));
                else
                {
                    Android.Util.Log.Debug("Is Active GooglePlayServices: ", "This device is not supported");
                    Finish();
                }
                return false;
            }
            else
            {
                Android.Util.Log.Debug("Is Active GooglePlayServices: ", "Google Play Services is available.");
                return true;
            }
        }
    }
}
