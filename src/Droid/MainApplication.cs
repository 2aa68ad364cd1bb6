/*
 * Registers itself for activity lifecycle callbacks so the current-activity plugin holds whichever
 * activity was most recently created, started or resumed; paused, stopped, saved and destroyed
 * events change nothing.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Plugin.CurrentActivity;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid
{

	//You can specify additional application information in this attribute
	[Application(AllowBackup =false)]
	public class MainApplication : Application, Application.IActivityLifecycleCallbacks
	{
		/// <summary>
		/// Android's runtime uses this constructor form to wrap the Java-created application
		/// object.
		/// </summary>
		public MainApplication(IntPtr handle, JniHandleOwnership transfer)
		  : base(handle, transfer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();
			RegisterActivityLifecycleCallbacks(this);
			CrossCurrentActivity.Current.Init(this);
		}

		public override void OnTerminate()
		{
			base.OnTerminate();
			UnregisterActivityLifecycleCallbacks(this);
		}

		public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
		{
			// Set on creation as well as on start and resume, so the plugin holds an activity
			// before it becomes visible.
			CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivityDestroyed(Activity activity)
		{

		}

		public void OnActivityPaused(Activity activity)
		{

		}

		public void OnActivityResumed(Activity activity)
		{
			CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
		{

		}

		public void OnActivityStarted(Activity activity)
		{
			CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivityStopped(Activity activity)
		{

		}
	}
}
