/*
 * Maps a horizontal tap to a rating position. It intercepts every touch, splits the width into
 * equal cells separated by the column spacing, and passes the 1-based index of the touched cell to
 * SetSelectedPosition.
 */
using Android.Content;
using Android.Views;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls.RatingControl), typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Controls.RatingControlAndroid))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Controls
{
    public class RatingControlAndroid : ViewRenderer
    {      
        public RatingControlAndroid(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            var x = e.GetX();
            var y = e.GetY();

            var ratingControl = (this.Element as RatingControl);
            var elementsCount = ratingControl.Children.Count;
            var columnSpacing = ratingControl.ColumnSpacing;

            // Cell width is what is left after removing the gaps. For example, Width 300 with 3
            // children and spacing 10 gives (300 - 20) / 3 = 93.33, so the cells span 0–93.33,
            // 103.33–196.67 and 206.67–300. A touch at x = 150 selects 2, and x = 98 hits a gap
            // and selects nothing.
            var canvasWidth = (Width - (columnSpacing * (elementsCount - 1))) / elementsCount;

            var start = 0d;
            var end = canvasWidth;

            for (double i = 1; i <= elementsCount; i++)
            {
                if (x >= start + (columnSpacing * (i-1))  && x <= end + (columnSpacing * (i-1)))
                {
                    ratingControl.SetSelectedPosition((int)i);
                    break;
                }

                start = end;
                end =  canvasWidth * (i + 1);
            }


            return true;
        }

        /// <summary>
        /// Returning true routes every touch to OnTouchEvent here instead of to the child views.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return true;
        }
    }
}
