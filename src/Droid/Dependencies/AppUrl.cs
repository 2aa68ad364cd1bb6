using System;
using System.Globalization;
using Android.App;
using Android.Content;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Configuration;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.ErrorHandling;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Enum;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Models.Classes;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies.AppUrl))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies
{
    public class AppUrl : IAppUrl
    {
        /// <summary>
        /// Formato de APP para waze.
        /// Primer parámetro: url Waze
        /// Segundo parámetro: latitud
        /// Tercer parámetro: longitud
        /// </summary>
        private const string WAZE_URL_QUERY = "{0}?ll={1},{2}&navigate=yes";

        /// <summary>
        /// Url para descargar la aplicación Waze desde la market/store de android
        /// </summary>
        private const string WAZE_URL_STORE = "market://details?id=com.waze";

        /// <summary>
        /// Exposes the store fallback used when Waze is not installed.
        /// </summary>
        public static string WazeStoreUrl
        {
            get { return WAZE_URL_STORE; }
        }

        
        /// <summary>
        /// Formato de APP para navegador de google maps.
        /// Primer parámetro: url google maps
        /// Segundo parámetro: latitud
        /// Tercer parámetro: longitud
        /// </summary>
        private const string GOOGLE_MAPS_QUERY = "{0}q={1},{2}&mode=d";
        
        /// <summary>
        /// Cadena de referencia a la cultura es-MX. Se usa para obtener el formato numérico de las coordenadas.
        /// </summary>
        private const string CULTURE_INFO_MX = "es-MX";
        
        
        
        /// <summary>
        /// Caracter de punto (Utilizado para concatenar a las latitudes y longitudes de los valores de los parámetros
        /// del formato de la URL. Ex: waze://?ll=latitud,longitud&amp;navigate=yes </summary>
        private const string DECIMAL_SEPARATOR = ".";

        /// <summary>
        /// Código de solicitud de activación de GPS para la pantalla de configuración.
        /// </summary>
        public const int GPS_SETTINGS_REQUEST_CODE = 1711;

        public void OpenAppUrl(string url,string nativeUrl)
        {
            // abrir coon nativo
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(nativeUrl));
            // NewTask is required because the application context, not an activity, starts the
            // intent.
            intent.AddFlags(ActivityFlags.NewTask);
            try
            {
                Application.Context.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                // No app handles the native URL: the fallback url is opened instead.
                LaunchApp(url, string.Empty);
            }
        }

        public void OpenAppShareMessage(Core.Models.Object.SharedMessage shareMessage)
        {
            // Subject and body are URI-encoded, so spaces, ampersands or question marks in them
            // don't change how the mailto URI is parsed.
            var uri = "mailto:" + shareMessage.Mail + "?subject=" + Android.Net.Uri.Encode(shareMessage.Subject) + "&body=" + Android.Net.Uri.Encode(shareMessage.Body);
            var intent = new Intent(Intent.ActionSendto);
            intent.SetFlags(ActivityFlags.NewTask);
            intent.SetData(Android.Net.Uri.Parse(uri));
            try
            {
                Application.Context.StartActivity(intent);
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                ExceptionCatcher.Process(e);
            }
        }


        public void OpenMapsUrl(MapNavigationType type, CustomPinDto pin)
        {
            // The es-MX number format is cloned and its decimal separator forced to a dot, so
            // coordinates always render as 19.4326 rather than 19,4326, which would break the
            // comma-separated lat,lng pair in the query.
            var nfi = new CultureInfo(CULTURE_INFO_MX, false).NumberFormat;
            nfi.NumberDecimalSeparator = DECIMAL_SEPARATOR;

            if (type == MapNavigationType.Waze)
            {
                // A null pin or Pin yields null coordinates, which string.Format writes as empty,
                // giving "ll=,&navigate=yes".
                var url = string.Format(WAZE_URL_QUERY, Config.WazeRoute, pin?.Pin?.Position.Latitude.ToString(nfi), pin?.Pin?.Position.Longitude.ToString(nfi));
                LaunchApp(url, WazeStoreUrl);
            }
            else if (type == MapNavigationType.GoogleMaps)
            {
                var url = string.Format(GOOGLE_MAPS_QUERY, Config.GoogleMapsAndroidRoute, pin?.Pin?.Position.Latitude.ToString(nfi), pin?.Pin?.Position.Longitude.ToString(nfi));
                // An empty fallback means a missing Google Maps app only logs the error; no store
                // page is opened.
                LaunchApp(url, string.Empty);
            }
        }

        /// <summary>
        /// Método que lanza la aplicación Waze o Google Maps
        /// en su versión para móviles en caso de que se encuentre en el dispositivo pero especificando el formato de la ruta.
        /// En caso de que NO se encuentre, lanza la url secundaria (si existe) para poder
        /// descargar la aplicación.
        /// </summary>
        private void LaunchApp(string primaryUrl, string secondaryUrl)
        {
            // Only ActivityNotFoundException is caught; any other launch failure propagates to the
            // caller.
            try
            {
                var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(primaryUrl));
                intent.AddFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(intent);
            }
            catch (ActivityNotFoundException e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                // Recursion ends after one step because the fallback call passes an empty
                // secondary URL.
                if (secondaryUrl != string.Empty) LaunchApp(secondaryUrl, string.Empty);
                ExceptionCatcher.Process(e);
            }
        }



        /// <summary>
        /// The result returns to the current Forms activity under GPS_SETTINGS_REQUEST_CODE, which
        /// MainActivity.OnActivityResult checks.
        /// </summary>
        public void OpenGpsSettingURL()
        {
            Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
            ((Activity)(global::Xamarin.Forms.Forms.Context)).StartActivityForResult(intent, GPS_SETTINGS_REQUEST_CODE);
        }

        public void RequestGPSPermission()
        {
            // The request is sent when the rationale should be shown or the permission is not
            // granted yet (the first request). Request code 1 identifies the result in the
            // activity callback.
            if (AndroidX.Core.App.ActivityCompat.ShouldShowRequestPermissionRationale(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity,
                Android.Manifest.Permission.AccessFineLocation) || AndroidX.Core.Content.ContextCompat.CheckSelfPermission(
                Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity, Android.Manifest.Permission.AccessFineLocation) != Android.Content.PM.Permission.Granted)
            {
                AndroidX.Core.App.ActivityCompat.RequestPermissions(
                    Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity, new string[] { Android.Manifest.Permission.AccessFineLocation }, 1);
            }
        }

        
    }
}
