/*
 * The empty subclasses of Entry, Picker and SearchBar exist only as distinct types. DecimalEntry
 * also starts with the numeric keyboard.
 */
using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls
{
    // Controls that only pick their own renderer.

    public class CustomEntry : Entry
    {
    }

    public class CustomEntryLogin : Entry
    {
    }

    public class CustomEntryCif : Entry
    {
    }

    public class DecimalEntry : Entry
    {
        public DecimalEntry()
        {
            // Set in the constructor, so a Keyboard given later in XAML or code replaces it.
            Keyboard = Keyboard.Numeric;
        }
    }

    public class BorderlessPicker : Picker
    {
    }

    public class NumericSearchBar : SearchBar
    {
    }
}
