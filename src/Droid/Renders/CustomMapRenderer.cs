/*
 * Shows a CustomMap's pins as Google Maps markers and reports the camera position back to the
 * Forms control. OnElementChanged keeps the element and subscribes to its CustomPinList, and
 * OnMapReady configures the GoogleMap and installs CenterMap as the element's callback. Pin-list
 * changes and the first VisibleRegion change redraw every marker through PutPinsOnMapRender, which
 * stores each marker's id on its pin and then fits the camera around the pins. A marker click
 * finds its pin by that id and publishes it through MessagingCenter. Each camera change writes
 * ActualMapSpan and ActualRegion back to the element.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Enum;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Object;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Models.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;
using Location = Android.Locations.Location;

[assembly: ExportRenderer(typeof(CustomMap), typeof(CustomMapRenderer))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders
{
    public class CustomMapRenderer : MapRenderer, IOnMapReadyCallback
    {
        /// <summary>
        /// Set on the first OnMapReady and kept for later calls; CenterMap checks it for null
        /// before moving the camera.
        /// </summary>
        private GoogleMap map;
        /// <summary>
        /// The pins most recently drawn, taken from the element's list; MapMarkerClick searches it
        /// for marker ids.
        /// </summary>
        private ObservableCollection<CustomPinDto> customPinList;
        private CustomPinDto selectedPin;
        private CustomMap formsMap;
        /// <summary>
        /// True once a non-empty list has been drawn; after that, VisibleRegion changes no longer
        /// trigger redraws.
        /// </summary>
        private bool isDrawn;
        /// <summary>
        /// The starting camera target, used with DEFAULT_ZOOM, which is also the zoom applied when
        /// a marker is clicked.
        /// </summary>
        public const double DEFAULT_LATITUDE = 19.4325424;
        public const double DEFAULT_LONGITUDE = -99.1333212;
        public const int DEFAULT_ZOOM = 15;
        /// <summary>
        /// Lets the location-change handler call CustomMap.Ready only for the first fix.
        /// </summary>
        private bool firstTime = true;
        /// <summary>
        /// Holds the exact delegate added to the static event, so Dispose can remove it.
        /// </summary>
        private Action<bool> myPositionEnabled;


        public CustomMapRenderer(Context context) : base(context)
        {
            AutoPackage = false;
        }

        /// <summary>
        /// Any add, remove or reset clears the map and redraws all markers from the sender's list.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            customPinList = ((ObservableCollection<CustomPinDto>)sender);
            PutPinsOnMapRender();
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);
            // A detach (null NewElement) leaves formsMap pointing at the previous element.
            if (e.NewElement != null)
            {
                formsMap = (CustomMap)e.NewElement;
                formsMap.CustomPinList.CollectionChanged += OnCollectionChanged;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                CustomMap.MyPositionEnabled -= myPositionEnabled;
            base.Dispose(disposing);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every change reaches the base renderer. VisibleRegion changes also draw the pins,
            // until they have been drawn once.
            base.OnElementPropertyChanged(sender, e);
            if (sender != null && e.PropertyName.Equals("VisibleRegion") && !isDrawn)
            {
                CustomMap customMap = (CustomMap)sender;
                customPinList = customMap.CustomPinList;
                PutPinsOnMapRender();
            }
        }

        /// <summary>
        /// Map setup runs only on the first call; the CenterMap swap and Ready check below run on
        /// every call.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            if (map == null)
            {
                map = googleMap;
                // Hides the built-in zoom buttons, compass, my-location button and map toolbar.
                map.UiSettings.ZoomControlsEnabled = false;
                map.UiSettings.CompassEnabled = false;
                map.UiSettings.MyLocationButtonEnabled = false;
                map.UiSettings.MapToolbarEnabled = false;

                map.MoveCamera(
                        CameraUpdateFactory.NewLatLngZoom(
                            new LatLng(DEFAULT_LATITUDE, DEFAULT_LONGITUDE),
                            DEFAULT_ZOOM
                            )
                        );

                // These handlers are attached inside the null check, so repeated OnMapReady calls
                // do not add them twice.
                map.MarkerClick += MapMarkerClick;
                map.CameraChange += MapOnCameraChange;
                // The static delegate lets go of this renderer and its map at Dispose.
                CustomMap.MyPositionEnabled += myPositionEnabled = (active) => {
                    
                    map.MyLocationEnabled = active;

                };
                // Added once; Ready is signalled on the first location fix.
                map.MyLocationChange += (s, e) => {
                    if (firstTime)
                    {
                        firstTime = false;
                        CustomMap.Ready();

                    }
                };
            }

            // The previous callback is read before it is replaced. Ready is signalled here only
            // when the element had none, as on its first hookup, and not when a later call
            // replaces this renderer's own callback.
            Action<Position, double> lastCenterMap = formsMap.CenterMap;
            formsMap.CenterMap = CenterMap;

            if (lastCenterMap == null)
                CustomMap.Ready();

        }

        /// <summary>
        /// Clear removes all existing markers before each pin gets a new one, titled with its label
        /// and using its address as the snippet. With an empty list the map is cleared, isDrawn
        /// stays false and the camera is not moved.
        /// </summary>
        void PutPinsOnMapRender()
        {
            map.Clear();
            if (customPinList.Any())
            {

                foreach (var pin in customPinList)
                {
                    var marker = new MarkerOptions()
                        .SetPosition(new LatLng(pin.Pin.Position.Latitude, pin.Pin.Position.Longitude))
                        .SetTitle(pin.Pin.Label)
                        .SetSnippet(pin.Pin.Address);
                    // Stand pins use the stand icon; every other type uses the point icon.
                    if (pin.Type == TypeOfPin.Stand)
                    {
                        marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.stand_pin));
                    }
                    else
                    {
                        marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.point_pin));
                    }
                    // Each redraw gives the pins new marker ids; MapMarkerClick matches on these.
                    pin.Identifier = map.AddMarker(marker).Id;
                }
                isDrawn = true;
            }
            CoverAllMarkers();
        }

        /// <summary>
        /// First throws if no pin in customPinList carries the clicked marker's id. Otherwise the
        /// camera centres on the marker at DEFAULT_ZOOM and the pin is sent under "ShowWindow",
        /// with the pin itself as the sender.
        /// </summary>
        void MapMarkerClick(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            var clickedMarker = e.Marker;
            selectedPin = customPinList.First(x => x.Identifier == clickedMarker.Id);
            map.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(clickedMarker.Position, DEFAULT_ZOOM));
            MessagingCenter.Send(selectedPin, "ShowWindow");
        }





        /// <summary>
        /// Installed as formsMap.CenterMap, so shared code can animate the camera. The zoom is cast
        /// to float, and calls made before the map is set do nothing.
        /// </summary>
        void CenterMap(Position position, double zoom)
        {
            if (map != null)
            {
                CameraUpdate newPosition = CameraUpdateFactory.NewLatLngZoom(new LatLng(position.Latitude, position.Longitude), (float)zoom);
                map.AnimateCamera(newPosition);
            }
        }

        void CoverAllMarkers()
        {
            var builder = new LatLngBounds.Builder();

            // With zero or one pin the camera stays where it is.
            if (customPinList != null && customPinList.Count > 1)
            {
                
                foreach (var position in customPinList.Select(pin => new LatLng(pin.Pin.Position.Latitude, pin.Pin.Position.Longitude)))
                {
                    builder.Include(position);
                }
                // The 20 is the padding in pixels around the bounding box of all pins.
                CameraUpdate cu = CameraUpdateFactory.NewLatLngBounds(builder.Build(), 20);
                map.AnimateCamera(cu);
            }
            
        }

        void MapOnCameraChange(object sender, GoogleMap.CameraChangeEventArgs cameraChangeEventArgs)
        {

            // Turns the visible region into values the element can read: a MapSpan and a centre
            // with a distance.
            var region = map.Projection.VisibleRegion;
            var left = region.LatLngBounds.Southwest.Longitude;
            //location at the center of the map
            Location mapCenter = new Location("center")
            {
                Latitude = region.LatLngBounds.Center.Latitude,
                Longitude = region.LatLngBounds.Center.Longitude,
            };
            //coordinates where the location is center latitude but leftmost longitude
            Location mapLeftCenter = new Location("center")
            {
                Latitude = mapCenter.Latitude,
                Longitude = left,
            };

            // Spans are the north-east minus the south-west coordinates. For example, bounds SW
            // (10.0, 20.0) and NE (10.2, 20.4) give centre (10.1, 20.2) with spans of 0.2°
            // latitude and 0.4° longitude.
            var actualMapSpan = new MapSpan(new Position(region.LatLngBounds.Center.Latitude, region.LatLngBounds.Center.Longitude), region.LatLngBounds.Northeast.Latitude - region.LatLngBounds.Southwest.Latitude, region.LatLngBounds.Northeast.Longitude - left);
            formsMap.ActualMapSpan = actualMapSpan;

            // DistanceTo returns metres, so this is half the visible width, measured along the
            // centre's latitude.
            float distanceWidth = mapCenter.DistanceTo(mapLeftCenter);

            var regionInfo = new RegionDto
            {

                Location = new LocationDto
                {
                    Latitude = region.LatLngBounds.Center.Latitude,
                    Longitude = region.LatLngBounds.Center.Longitude
                },
                Distance = distanceWidth
            };

            formsMap.ActualRegion = regionInfo;
        }
    }
}
