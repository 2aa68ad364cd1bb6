/*
 * Opens the phone dialer and an email composer through Android intents started from the
 * Xamarin.Forms context, and is registered as the IContact dependency. The two SendMailito
 * overloads build the same intent; one uses a fixed subject and the other takes the subject as a
 * parameter.
 */
using System;
using Android.Content;
using Android.Net;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies.Contact))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies
{
    public class Contact : IContact
    {
        public event Action<bool> SuccessAction;

        public void MakeCall(string phone)
        {
            // ActionView on a tel: URI shows the number in the dialer, and the user still has to
            // place the call.
            Android.Net.Uri uri = Android.Net.Uri.Parse($"tel:{phone}");
            Intent intent = new Intent(Intent.ActionView, uri);
            global::Xamarin.Forms.Forms.Context.StartActivity(intent);

            // True is raised as soon as the activity starts, before the user places or cancels the
            // call.
            this.SuccessAction(true); 
        }

        public void SendMailito(string mail)
        {
            Intent email = new Intent(Intent.ActionView);
            email.SetType("text/plain");
            email.SetType("message/rfc822");
            // Android's SetData clears any type set before it, so apps are matched against the
            // mailto: URI.
            email.SetData(Android.Net.Uri.Parse("mailto:"));
            email.PutExtra(Intent.ExtraEmail, new string[] { mail });
            email.PutExtra(Intent.ExtraSubject, "Contacto Empresarial");
            email.PutExtra(Intent.ExtraText, "");
            email.PutExtra(Intent.ExtraHtmlText, true);

            global::Xamarin.Forms.Forms.Context.StartActivity(Intent.CreateChooser(email, "Email"));
        }

        public void SendMailito(string mail, string subject)
        {
            Intent email = new Intent(Intent.ActionView);
            email.SetType("text/plain");
            email.SetType("message/rfc822");
            email.SetData(Android.Net.Uri.Parse("mailto:"));
            email.PutExtra(Intent.ExtraEmail, new string[] { mail });
            email.PutExtra(Intent.ExtraSubject, subject);
            email.PutExtra(Intent.ExtraText, "");
            email.PutExtra(Intent.ExtraHtmlText, true);

            global::Xamarin.Forms.Forms.Context.StartActivity(Intent.CreateChooser(email, "Email"));
        }
    }
}
