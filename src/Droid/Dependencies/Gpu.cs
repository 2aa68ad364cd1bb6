using Android.App;
using Android.Provider;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies.Gpu))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies
{
    public class Gpu : IGpu
    {
        public bool AnimationIsSupport => AreAnimationsEnabled();


        private bool AreAnimationsEnabled()
        {
            // A setting missing from the device reads as 0, which counts as animations disabled.
            var scale = Settings.Global.GetFloat(Application.Context.ContentResolver,
                                                    Android.Provider.Settings.Global.AnimatorDurationScale, 0f);
            // Any scale other than 0 (animations off), such as 0.5x or 2x, counts as enabled.
            return scale != 0;
        }
    }
}
