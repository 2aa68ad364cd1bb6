/*
 * Supplies the app's version name, read from the package manager entry for the app's own package
 * with no extra flags.
 */
using Android.Content.PM;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies.AppInfo))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies
{
    public class AppInfo: IAppInfo
    {
        public string Version => CrossCurrentActivity.Current.AppContext.PackageManager.GetPackageInfo
            (CrossCurrentActivity.Current.AppContext.PackageName, 0).VersionName;
    }
}
