using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls
{
    /// <summary>
    /// A row of stars, one per column; SelectedPosition is the 1-based star touched last.
    /// </summary>
    public class RatingControl : Grid
    {
        public static readonly BindableProperty SelectedPositionProperty =
            BindableProperty.Create(nameof(SelectedPosition), typeof(int), typeof(RatingControl), 0, BindingMode.TwoWay);

        public int SelectedPosition
        {
            get => (int)GetValue(SelectedPositionProperty);
            set => SetValue(SelectedPositionProperty, value);
        }

        public void SetSelectedPosition(int position) => SelectedPosition = position;
    }
}
