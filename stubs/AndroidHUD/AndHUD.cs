// Stand-in for AndHUD (namespace AndroidHUD): the loading HUD prints when shown and dismissed.
using Android.Content;
using StandIn;

namespace AndroidHUD
{
    public enum MaskType
    {
        Clear = 2
    }

    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        public void Show(Context context, string status, int progress, MaskType maskType) => AndroidDevice.Print($"HUD: {status}");

        public void Dismiss(Context context) => AndroidDevice.Print("HUD dismissed");
    }
}
