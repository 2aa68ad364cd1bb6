/*
 * Registered for every ContentPage. After the base handling, it calls ShowHideIcon at three
 * lifecycle points: element change, visibility change and inflation.
 */
using Android.Runtime;
using Android.Views;
using Android.Util;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ContentPage), typeof(ToolbarRender))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders {
	public class ToolbarRender : PageRenderer  {
		protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
		{
			base.OnElementChanged(e);
			ShowHideIcon();
		}

		/// <summary>
		/// Android calls this when this view or one of its ancestors changes visibility;
		/// changedView tells which one.
		/// </summary>
		protected override void OnVisibilityChanged(Android.Views.View changedView, [GeneratedEnum] ViewStates visibility)
		{
			base.OnVisibilityChanged(changedView, visibility);
			ShowHideIcon();
		}

		protected override void OnFinishInflate()
		{
			base.OnFinishInflate();
			ShowHideIcon();
		}
        
		private void ShowHideIcon()
		{

		}
	}
}
