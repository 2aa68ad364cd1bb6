/*
 * Sets the menu toggle icon in the flyout page's toolbar on Android to show whether menu alerts
 * are pending. After each layout pass it finds the current activity's action bar and checks every
 * image-button child. When the detail page's navigation stack holds only the root page, it sets
 * the badged icon if PreferencesService.MenuBadge is above zero and the plain icon otherwise.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.Widget;

using Plugin.CurrentActivity;

using Xamarin.Forms;

using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.App;
using Button = Android.Widget.Button;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using ImageButton = Android.Widget.ImageButton;

[assembly: Xamarin.Forms.ExportRenderer(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Views.MasterHomePage), typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders.MasterHomePageRenderer))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders
{
    public class MasterHomePageRenderer : Xamarin.Forms.Platform.Android.AppCompat.MasterDetailPageRenderer
    {
        #region Privates

        /// <summary>
        /// Looked up from the current activity on each access, so it is null when that activity has
        /// no action_bar view.
        /// </summary>
        private Toolbar Toolbar =>
        CrossCurrentActivity.Current.Activity.FindViewById<Toolbar>(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Resource.Id.action_bar);

        #endregion

        public MasterHomePageRenderer(Context context) : base(context)
        { }

        /// <summary>
        /// Runs on every layout, so a change in the badge count shows up after the next relayout.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            var toolbar = Toolbar;

            if (toolbar != null)
            {
                for (int i = 0; i < toolbar.ChildCount; i++)
                {
                    if (toolbar.GetChildAt(i) is ImageButton imgToggle)
                    {
                        // MainPage is cast to FlyoutPage here; any other main page type makes the
                        // cast throw.
                        var currentPage = ((FlyoutPage)Application.Current.MainPage).Detail;

                        //Only the root page shows the menu icon.
                        if (currentPage.Navigation.NavigationStack.Count == 1)
                        {
                            int icon = PreferencesService.MenuBadge > 0 ? Resource.Drawable.ic_toolbar_badge : Resource.Drawable.ic_toolbar;
                            imgToggle.SetImageDrawable(CrossCurrentActivity.Current.AppContext.GetDrawable(icon));
                        }
                    }
                }
            }
        }
    }
}
