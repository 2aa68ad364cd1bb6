// Stand-in for Plugin.CurrentActivity: tracks the current activity and the application context.
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }

        Context AppContext { get; }

        void Init(Application application);

        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivity();

        class CurrentActivity : ICurrentActivity
        {
            Application application;

            public Activity Activity { get; set; }

            public Context AppContext => application ?? Application.Context;

            public void Init(Application application) => this.application = application;

            /// <summary>
            /// Only the activity is stored; the plugin also registers lifecycle callbacks so
            /// Activity follows later activities.
            /// </summary>
            public void Init(Activity activity, Bundle bundle) => Activity = activity;
        }
    }
}
