/*
 * Subclass of the Xamarin.Forms Switch that adds four string bindable properties: thumb and
 * background names for the on and off states. The class only stores these names and draws nothing
 * itself. Any visual effect depends on a renderer that reads them.
 */
using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls
{
    /// <summary>
    /// A switch drawn with images; each property is the name of a drawable.
    /// </summary>
    public class FancySwitch : Switch
    {
        /// <summary>
        /// Each property is registered through the private Create helper and keyed by the name of
        /// its CLR property.
        /// </summary>
        public static readonly BindableProperty OnThumbProperty = Create(nameof(OnThumb));
        public static readonly BindableProperty OffThumbProperty = Create(nameof(OffThumb));
        public static readonly BindableProperty OnBackImageProperty = Create(nameof(OnBackImage));
        public static readonly BindableProperty OffBackImageProperty = Create(nameof(OffBackImage));

        public string OnThumb
        {
            get => (string)GetValue(OnThumbProperty);
            set => SetValue(OnThumbProperty, value);
        }

        public string OffThumb
        {
            get => (string)GetValue(OffThumbProperty);
            set => SetValue(OffThumbProperty, value);
        }

        public string OnBackImage
        {
            get => (string)GetValue(OnBackImageProperty);
            set => SetValue(OnBackImageProperty, value);
        }

        public string OffBackImage
        {
            get => (string)GetValue(OffBackImageProperty);
            set => SetValue(OffBackImageProperty, value);
        }

        /// <summary>
        /// Shared factory. Every property is a string owned by FancySwitch with a null default, so
        /// an image name that was never set reads as null.
        /// </summary>
        static BindableProperty Create(string name) => BindableProperty.Create(name, typeof(string), typeof(FancySwitch), null);
    }
}
