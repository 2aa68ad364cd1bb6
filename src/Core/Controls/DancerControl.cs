using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls
{
    /// <summary>
    /// An image the user drags; it is moved by translation from where the drag started.
    /// </summary>
    public class DancerControl : Image
    {
        double startTranslationX, startTranslationY;

        public void PrepareForMoving()
        {
            startTranslationX = TranslationX;
            startTranslationY = TranslationY;
            Opacity = 0.7;
        }

        /// <summary>
        /// x and y are where the control's layout position would be after the drag.
        /// </summary>
        public void DragTo(double x, double y)
        {
            TranslationX = startTranslationX + x - X;
            TranslationY = startTranslationY + y - Y;
        }

        public void FinishMoving() => Opacity = 1;
    }
}
