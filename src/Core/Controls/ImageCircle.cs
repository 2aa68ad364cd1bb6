/*
 * Image subclass whose ImageSrc bindable property copies each new value into the inherited Source.
 */
using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls
{
    /// <summary>
    /// A round image; setting ImageSrc shows it.
    /// </summary>
    public class ImageCircle : Image
    {
        /// <summary>
        /// The callback runs only when the value changes, and null clears Source. Setting Source
        /// directly does not update ImageSrc, so the two can differ.
        /// </summary>
        public static readonly BindableProperty ImageSrcProperty =
            BindableProperty.Create(nameof(ImageSrc), typeof(ImageSource), typeof(ImageCircle), null,
                propertyChanged: (b, o, n) => ((ImageCircle)b).Source = (ImageSource)n);

        public ImageSource ImageSrc
        {
            get => (ImageSource)GetValue(ImageSrcProperty);
            set => SetValue(ImageSrcProperty, value);
        }
    }
}
