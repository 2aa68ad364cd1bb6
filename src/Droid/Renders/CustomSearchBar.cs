/*
 * Switches the native text field of NumericSearchBar to the number input class so the soft
 * keyboard opens in numeric mode.
 */
using Android.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls.NumericSearchBar), typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders.CustomSearchBar))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders
{
    public class CustomSearchBar : SearchBarRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);

            // ClassNumber without decimal or signed flags requests plain digits only.
            Control.SetInputType(InputTypes.ClassNumber);
        }
    }
}
