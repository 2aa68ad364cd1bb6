// Stand-in for Xamarin.Forms.Maps (Position, MapSpan, Pin, Map), its Android MapRenderer and Xamarin.FormsMaps.Init: the Map's VisibleRegion follows the stand-in GoogleMap's camera.
using System;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        /// <summary>
        /// Only latitude is clamped here; Xamarin.Forms.Maps also clamps longitude to the range
        /// -180 to 180.
        /// </summary>
        public Position(double latitude, double longitude) => (Latitude, Longitude) = (Math.Clamp(latitude, -90, 90), longitude);
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class MapSpan
    {
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees) => (Center, LatitudeDegrees, LongitudeDegrees) = (center, Math.Clamp(latitudeDegrees, 0, 90), Math.Clamp(longitudeDegrees, 0, 180));
        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }
    }

    public class Pin
    {
        public Position Position { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
    }

    public class Map : View
    {
        MapSpan region;

        public MapSpan VisibleRegion
        {
            get => region;
            internal set
            {
                region = value;
                OnPropertyChanged();
            }
        }
    }
}

namespace Xamarin.Forms.Maps.Android
{
    public class MapRenderer : Platform.Android.ViewRenderer<Map, MapView>, IOnMapReadyCallback
    {
        public MapRenderer(Context context) : base(context) { }

        protected override MapView CreateNativeControl()
        {
            var view = new MapView(Context);
            view.Map.CameraChange += (s, e) =>
            {
                var b = view.Map.Projection.VisibleRegion.LatLngBounds;
                Element.VisibleRegion = new MapSpan(new Position(b.Center.Latitude, b.Center.Longitude), b.Northeast.Latitude - b.Southwest.Latitude, b.Northeast.Longitude - b.Southwest.Longitude);
            };
            return view;
        }

        protected override void OnElementChanged(Platform.Android.ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Control.GetMapAsync(this);
        }

        /// <summary>
        /// Empty here, so no pins, map type or initial region reach the GoogleMap, which the
        /// Xamarin.Forms.Maps renderer sets up once the map is ready.
        /// </summary>
        void IOnMapReadyCallback.OnMapReady(GoogleMap googleMap) { }
    }
}

namespace Xamarin
{
    public static class FormsMaps
    {
        public static void Init(Activity activity, Bundle bundle) => Registrar.Registered.Register(typeof(Map), typeof(MapRenderer));
    }
}
