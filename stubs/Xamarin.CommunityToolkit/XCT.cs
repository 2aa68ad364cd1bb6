// Stand-in for Xamarin.CommunityToolkit's XCT initialiser: nothing to prepare here.
namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init()
        {
        }
    }
}
