using System;
using Microsoft.AppCenter.Crashes;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.ShowConsole;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.ErrorHandling
{
    /// <summary>
    /// Reports a caught exception to App Center and the debug console.
    /// </summary>
    public static class ExceptionCatcher
    {
        public static void Process(Exception ex)
        {
            Crashes.TrackError(ex);
            DebugConsole.Print(ex.ToString(), "ExceptionCatcher: ");
        }
    }
}
