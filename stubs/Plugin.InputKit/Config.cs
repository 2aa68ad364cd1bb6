// Stand-in for Plugin.InputKit's Android setup: Init has nothing to prepare here.
using Android.Content;
using Android.OS;

namespace Plugin.InputKit.Platforms.Droid
{
    public static class Config
    {
        public static void Init(Context context, Bundle savedInstanceState)
        {
        }
    }
}
