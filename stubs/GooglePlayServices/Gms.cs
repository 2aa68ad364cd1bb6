// Stand-in for Xamarin.GooglePlayServices (Basement, Maps): availability comes from StandIn.FormsHost; GoogleMap holds camera, markers and settings, computes its visible region (Web Mercator) and raises its events on camera moves or host calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Widget;
using StandIn;

namespace Android.Gms.Common
{
    public class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        /// <summary>
        /// Ignores the context and returns a value set by the host rather than checking the device.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => FormsHost.PlayServicesStatus;
        public bool IsUserResolvableError(int errorCode) => errorCode is 1 or 2 or 3 or 18;

        /// <summary>
        /// Names only six codes. The real method knows many more, and here all of them read as
        /// UNKNOWN_ERROR_CODE.
        /// </summary>
        public string GetErrorString(int errorCode) => errorCode switch
        {
            0 => "SUCCESS",
            1 => "SERVICE_MISSING",
            2 => "SERVICE_VERSION_UPDATE_REQUIRED",
            3 => "SERVICE_DISABLED",
            9 => "SERVICE_INVALID",
            18 => "SERVICE_UPDATING",
            _ => "UNKNOWN_ERROR_CODE"
        };
    }
}

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapView : FrameLayout
    {
        public MapView(Context context) : base(context) => Map = new GoogleMap(this);
        public GoogleMap Map { get; }
        public void GetMapAsync(IOnMapReadyCallback callback) => MainThread.Post(() => callback.OnMapReady(Map));
    }

    public sealed class GoogleMap
    {
        readonly MapView view;
        int next;
        internal GoogleMap(MapView view) => this.view = view;
        public UiSettings UiSettings { get; } = new UiSettings();
        public bool MyLocationEnabled { get; set; }
        public List<Marker> Markers { get; } = new List<Marker>();
        public LatLng CameraTarget { get; private set; } = new LatLng(0, 0);
        public float CameraZoom { get; private set; } = 2;
        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public event EventHandler<CameraChangeEventArgs> CameraChange;
        public event EventHandler<MyLocationChangeEventArgs> MyLocationChange;

        /// <summary>
        /// Applies the camera at once with no animation, for AnimateCamera too, and queues
        /// CameraChange to the main thread.
        /// </summary>
        public void MoveCamera(CameraUpdate update)
        {
            (CameraTarget, CameraZoom) = update.Apply(this);
            MainThread.Post(() => CameraChange?.Invoke(this, new CameraChangeEventArgs()));
        }

        public void AnimateCamera(CameraUpdate update) => MoveCamera(update);
        public void Clear() => Markers.Clear();

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker("m" + next++, options);
            Markers.Add(marker);
            return marker;
        }

        /// <summary>
        /// ClickMarker and ChangeMyLocation exist only here, so a host can raise events that real
        /// maps raise from touches and location fixes.
        /// </summary>
        public void ClickMarker(Marker marker) => MarkerClick?.Invoke(this, new MarkerClickEventArgs(marker));
        public void ChangeMyLocation() => MyLocationChange?.Invoke(this, new MyLocationChangeEventArgs());

        (int W, int H) Size => view.Width > 0 ? (view.Width, view.Height) : (AndroidDevice.WidthPixels, AndroidDevice.HeightPixels);
        double PixelsPerRadian(double zoom) => 256 * Math.Pow(2, zoom) * view.Resources.DisplayMetrics.Density / (2 * Math.PI);
        static double Y(double latitude) => Math.Log(Math.Tan(Math.PI / 4 + latitude * Math.PI / 360));
        static double Latitude(double y) => Math.Atan(Math.Sinh(y)) * 180 / Math.PI;

        /// <summary>
        /// Flat Web Mercator estimate from view size, zoom and density, with no tilt or bearing;
        /// longitudes are not wrapped at ±180.
        /// </summary>
        public Projection Projection
        {
            get
            {
                var (w, h) = Size;
                var s = PixelsPerRadian(CameraZoom);
                var y = Y(CameraTarget.Latitude);
                var dx = w / 2.0 / s * 180 / Math.PI;
                return new Projection(new VisibleRegion(new LatLngBounds(
                    new LatLng(Latitude(y - h / 2.0 / s), CameraTarget.Longitude - dx),
                    new LatLng(Latitude(y + h / 2.0 / s), CameraTarget.Longitude + dx))));
            }
        }

        internal float ZoomToFit(LatLngBounds bounds, int padding)
        {
            var (w, h) = Size;
            var s = Math.Min((w - 2 * padding) / ((bounds.Northeast.Longitude - bounds.Southwest.Longitude) * Math.PI / 180), (h - 2 * padding) / (Y(bounds.Northeast.Latitude) - Y(bounds.Southwest.Latitude)));
            return (float)Math.Clamp(Math.Log2(s / PixelsPerRadian(0)), 2, 21);
        }

        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(Marker marker) => Marker = marker;
            public Marker Marker { get; }
        }

        public class CameraChangeEventArgs : EventArgs
        {
        }

        public class MyLocationChangeEventArgs : EventArgs
        {
        }
    }

    public class UiSettings
    {
        public bool ZoomControlsEnabled { get; set; }
        public bool CompassEnabled { get; set; } = true;
        public bool MyLocationButtonEnabled { get; set; } = true;
        public bool MapToolbarEnabled { get; set; } = true;
    }

    public class Projection
    {
        internal Projection(VisibleRegion region) => VisibleRegion = region;
        public VisibleRegion VisibleRegion { get; }
    }

    public sealed class CameraUpdate
    {
        internal readonly Func<GoogleMap, (LatLng, float)> Apply;
        internal CameraUpdate(Func<GoogleMap, (LatLng, float)> apply) => Apply = apply;
    }

    public class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(m => (latLng, zoom));
        /// <summary>
        /// With no view size, this falls back to the device pixels, where Google Maps throws
        /// IllegalStateException.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate(m => (bounds.Center, m.ZoomToFit(bounds, padding)));
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Stores the values as given, unlike Google Maps, which clamps latitude to ±90 and wraps
        /// longitude into [-180, 180).
        /// </summary>
        public LatLng(double latitude, double longitude) => (Latitude, Longitude) = (latitude, longitude);
        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => $"lat/lng: ({Latitude},{Longitude})";
    }

    public class LatLngBounds : Java.Lang.Object
    {
        public LatLngBounds(LatLng southwest, LatLng northeast) => (Southwest, Northeast) = (southwest, northeast);
        public LatLng Southwest { get; }
        public LatLng Northeast { get; }
        public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);

        public class Builder
        {
            readonly List<LatLng> points = new List<LatLng>();

            public Builder Include(LatLng point)
            {
                points.Add(point);
                return this;
            }

            public LatLngBounds Build() => new LatLngBounds(
                new LatLng(points.Min(p => p.Latitude), points.Min(p => p.Longitude)),
                new LatLng(points.Max(p => p.Latitude), points.Max(p => p.Longitude)));
        }
    }

    public class VisibleRegion : Java.Lang.Object
    {
        internal VisibleRegion(LatLngBounds bounds) => LatLngBounds = bounds;
        public LatLngBounds LatLngBounds { get; }
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public BitmapDescriptor Icon { get; private set; }
        public MarkerOptions SetPosition(LatLng position) => Set(() => Position = position);
        public MarkerOptions SetTitle(string title) => Set(() => Title = title);
        public MarkerOptions SetSnippet(string snippet) => Set(() => Snippet = snippet);
        public MarkerOptions SetIcon(BitmapDescriptor icon) => Set(() => Icon = icon);

        MarkerOptions Set(Action change)
        {
            change();
            return this;
        }
    }

    public class Marker : Java.Lang.Object
    {
        internal Marker(string id, MarkerOptions options) => (Id, Options) = (id, options);
        public string Id { get; }
        public MarkerOptions Options { get; }
        public LatLng Position => Options.Position;
    }

    public class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(int resourceId) => ResourceId = resourceId;
        public int ResourceId { get; }
    }

    public class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor(resourceId);
    }
}
