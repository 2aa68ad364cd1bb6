/*
 * Label subclass adding a float SpacingLetter bindable property with a default of 0. The class
 * only stores the value and applies nothing itself.
 */
using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls
{
    public class SpacingLetterLabel : Label
    {
        /// <summary>
        /// The default must be the float literal 0f. A plain 0 is an int and fails the type check
        /// that BindableProperty.Create makes on defaults.
        /// </summary>
        public static readonly BindableProperty SpacingLetterProperty =
            BindableProperty.Create(nameof(SpacingLetter), typeof(float), typeof(SpacingLetterLabel), 0f);

        /// <summary>
        /// Letter spacing in ems.
        /// </summary>
        public float SpacingLetter
        {
            get => (float)GetValue(SpacingLetterProperty);
            set => SetValue(SpacingLetterProperty, value);
        }
    }
}
