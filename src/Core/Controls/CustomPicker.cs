using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls
{
    public class CustomPicker : Picker
    {
        public static readonly BindableProperty IsCardPickerProperty =
            BindableProperty.Create(nameof(IsCardPicker), typeof(bool), typeof(CustomPicker), false);

        /// <summary>
        /// A card picker has no background of its own.
        /// </summary>
        public bool IsCardPicker
        {
            get => (bool)GetValue(IsCardPickerProperty);
            set => SetValue(IsCardPickerProperty, value);
        }
    }
}
