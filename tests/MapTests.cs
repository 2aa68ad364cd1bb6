/*
 * Drives one CustomMap through its Android renderer, from first display to disposal. It adds three
 * pins and checks their markers, then clicks one of them. It moves the camera and compares the
 * region reported back to the form against the native projection. Last, it toggles the my-location
 * layer. MapReady is a static event and the pin popup comes through MessagingCenter, so both are
 * subscribed before the renderer exists.
 */
using System;
using System.Linq;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Enum;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Models.Classes;
using StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Tests
{
    public class MapTests
    {
        [Fact]
        public void MapShowsPinsSelectsClickedPinAndReportsRegion()
        {
            int ready = 0;
            CustomPinDto shown = null;
            // Subscribed before the form is created so that the first ready signal is counted; the
            // count must reach exactly 1 when the map is shown.
            CustomMap.MapReady += () => ready++;
            // The renderer publishes the clicked pin under the "ShowWindow" message, and the
            // handler keeps the last one.
            MessagingCenter.Subscribe<CustomPinDto>(this, "ShowWindow", p => shown = p);
            var form = new CustomMap();
            var renderer = TestApp.Show<CustomMapRenderer>(form);
            var map = renderer.Control.Map;
            // A freshly shown map has fired MapReady once, has its compass off, and starts at
            // latitude 19.4325424 with zoom 15.
            Assert.Equal((1, false, 19.4325424, 15f), (ready, map.UiSettings.CompassEnabled, map.CameraTarget.Latitude, map.CameraZoom));

            // Pin i sits at (19.4 + i/100, -99.1 - i/100), so the pin latitudes are 19.40, 19.41
            // and 19.42. The first pin is a Stand and the other two are Points.
            var pins = new[] { TypeOfPin.Stand, TypeOfPin.Point, TypeOfPin.Point }.Select((t, i) => new CustomPinDto { Type = t, Pin = new Pin { Position = new Position(19.4 + i / 100.0, -99.1 - i / 100.0) } }).ToList();
            // Adding runs on the main thread because the renderer rebuilds its markers from the
            // collection's change events.
            MainThread.Send(() => pins.ForEach(form.CustomPinList.Add));
            // Markers keep the insertion order, and each marker id is the pin's Identifier, which
            // is how a click is mapped back to its pin.
            Assert.Equal(pins.Select(p => p.Identifier), map.Markers.Select(m => m.Id));
            Assert.Equal(new[] { Resource.Drawable.stand_pin, Resource.Drawable.point_pin, Resource.Drawable.point_pin }, map.Markers.Select(m => m.Options.Icon.ResourceId));
            // After the pins are placed the camera latitude is 19.41, the centre of the 19.40 to
            // 19.42 range, checked to 9 decimals.
            Assert.Equal(19.41, map.CameraTarget.Latitude, 9);

            MainThread.Send(() => map.ClickMarker(map.Markers[1]));
            Assert.Same(pins[1], shown);
            MainThread.Send(() => form.CenterMap(new Position(20, -100), 14));
            // The empty send flushes work the camera move queued on the main thread, so
            // ActualRegion is updated before it is read.
            MainThread.Send(() => { });
            var b = map.Projection.VisibleRegion.LatLngBounds;
            var r = form.ActualRegion;
            Assert.Equal((b.Center.Latitude, -100.0), (r.Location.Latitude, r.Location.Longitude));
            // The expected distance is the mean Earth radius 6371008.8 m × cos(centre latitude) ×
            // the longitude gap in radians between the centre (-100) and the west edge, that is,
            // half the visible width along the centre parallel.
            Assert.Equal(6371008.8 * Math.Cos(b.Center.Latitude * Math.PI / 180) * (-100 - b.Southwest.Longitude) * Math.PI / 180, r.Distance, 1.0);
            // ActualMapSpan is simply northeast minus southwest of the visible bounds, in degrees.
            Assert.Equal((b.Northeast.Latitude - b.Southwest.Latitude, b.Northeast.Longitude - b.Southwest.Longitude), (form.ActualMapSpan.LatitudeDegrees, form.ActualMapSpan.LongitudeDegrees));

            // Two location changes after enabling raise MapReady only once more, so the count goes
            // from 1 to 2.
            MainThread.Send(() => { CustomMap.MyPositionEnabled(true); map.ChangeMyLocation(); map.ChangeMyLocation(); });
            Assert.Equal((true, 2), (map.MyLocationEnabled, ready));
            // After Dispose the renderer no longer reacts to the static MyPositionEnabled
            // delegate, so passing false leaves the layer enabled.
            MainThread.Send(() => { renderer.Dispose(); CustomMap.MyPositionEnabled?.Invoke(false); });
            Assert.True(map.MyLocationEnabled);
        }
    }
}
