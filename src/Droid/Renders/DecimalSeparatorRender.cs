/*
 * Normalizes what is typed into a DecimalEntry on Android. On each property change of a
 * numeric-keyboard entry, it limits keys to digits, dot and comma, and rewrites either separator
 * to the current culture's currency decimal separator. Text that no longer parses, or that has two
 * or more separators, is reverted to the last accepted value held in ParsedValue. Assigning
 * entry.Text raises another property change, so this handler then runs again on the rewritten
 * text.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid;


[assembly: Xamarin.Forms.ExportRenderer(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls.DecimalEntry), typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders.DecimalSeparatorRender))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders
{
	public class DecimalSeparatorRender : EntryRenderer
	{
        /// <summary>
        /// Used both by the key listener and by the last-character check, so a minus sign or any
        /// other character is refused.
        /// </summary>
        private const string ValidChars = "1234567890.,";

        private const string DOT_SEPARATOR = ".";
        private const string COMMA_SEPARATOR = ",";

        /// <summary>
        /// Last accepted text; it starts empty, so a first rejected input clears the entry.
        /// </summary>
        private string ParsedValue = string.Empty;

        /// <summary>
        /// Read once when the renderer is built, for example "," under a Spanish culture or "."
        /// under an English one.
        /// </summary>
        private readonly string CURRENCY_DECIMAL_SEPARATOR = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;

        public DecimalSeparatorRender(Context context) : base(context)
        { }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Control is object)
            {
                if (sender is Entry entry && entry.Keyboard == Keyboard.Numeric)
                {
                    // The key listener and the centering are reapplied on every property change,
                    // not only once.
                    Control.KeyListener = DigitsKeyListener.GetInstance(ValidChars);
                    Control.Gravity = GravityFlags.Center;

                    // The text is left untouched when its last character is not one of ValidChars.
                    if (!string.IsNullOrEmpty(entry.Text) && ValidChars.Contains(entry.Text.ToCharArray().Last()))
                    {
                        var entryForSeparator = entry.Text;

                        // Both replacements run, so dot and comma both become the culture's
                        // separator; with "," as the separator, "1.5" becomes "1,5".
                        if (entryForSeparator.Contains(DOT_SEPARATOR))
                        {
                            entryForSeparator = entryForSeparator.Replace(DOT_SEPARATOR, CURRENCY_DECIMAL_SEPARATOR);
                        }

                        if (entryForSeparator.Contains(COMMA_SEPARATOR))
                        {
                            entryForSeparator = entryForSeparator.Replace(COMMA_SEPARATOR, CURRENCY_DECIMAL_SEPARATOR);
                        }

                        // Separators are counted on the raw text before rewriting, so "1.2,"
                        // counts 2.
                        int separators = entry.Text.ToCharArray().Count(x => x.ToString() == DOT_SEPARATOR || x.ToString() == COMMA_SEPARATOR);
                        string lastChar = entry.Text.ToCharArray().Last().ToString();
                        // A trailing separator, as in "3.", is kept while the user is still typing
                        // the decimals.
                        if (lastChar == DOT_SEPARATOR || lastChar == COMMA_SEPARATOR)
                        {
                            //accept a trailing separator only if it is the only one
                            if (separators == 1)
                            {
                                ParsedValue = entryForSeparator;
                                entry.Text = entryForSeparator;
                                return;
                            }
                        }

                        // Parses the raw text under the current culture; a text with more than one
                        // separator is refused. On failure the previous good value is restored, so
                        // "1.2.3" or "1,2,3" falls back to "1.2".
                        if (separators < 2 && decimal.TryParse(entry.Text, out _))
                        {
                            ParsedValue = entryForSeparator;
                            entry.Text = entryForSeparator;
                        }
                        else
                        {
                            // Because ParsedValue already passed these checks, the change raised
                            // by this assignment accepts it and the text settles.
                            entry.Text = ParsedValue;
                        }
                    }
                }
            }
        }
    }
}
