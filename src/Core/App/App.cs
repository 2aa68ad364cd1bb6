using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Views;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.App
{
    /// <summary>
    /// The Forms application. The platform passes the screen in pixels with its density; the
    /// size is kept in dp, e.g. 1080 px at density 3 is 360 dp.
    /// </summary>
    public class App : Xamarin.Forms.Application
    {
        public App(int width, int height, float density)
        {
            Density = density;
            ScreenWidth = width / density;
            ScreenHeight = height / density;
            MainPage = new MasterHomePage();
        }

        public static double ScreenWidth { get; private set; }

        public static double ScreenHeight { get; private set; }

        public static float Density { get; private set; }
    }
}
