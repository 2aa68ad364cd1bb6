using System;
using System.Collections.ObjectModel;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Object;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Models.Classes;
using Xamarin.Forms.Maps;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls
{
    /// <summary>
    /// A map of CustomPinList; the renderer writes back the visible span and region.
    /// </summary>
    public class CustomMap : Map
    {
        /// <summary>
        /// Invoke to turn the user's location layer on or off.
        /// </summary>
        public static Action<bool> MyPositionEnabled;

        /// <summary>
        /// Raised when the native map is ready.
        /// </summary>
        public static event Action MapReady;

        public static void Ready() => MapReady?.Invoke();

        /// <summary>
        /// Set by the renderer: moves the camera to a position and zoom level.
        /// </summary>
        public Action<Position, double> CenterMap { get; set; }

        public ObservableCollection<CustomPinDto> CustomPinList { get; } = new ObservableCollection<CustomPinDto>();

        public MapSpan ActualMapSpan { get; set; }

        public RegionDto ActualRegion { get; set; }
    }
}
