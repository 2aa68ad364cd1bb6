/*
 * Writes a message to standard output with the prefix placed directly before it.
 */
using System;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.ShowConsole
{
    public static class DebugConsole
    {
        public static void Print(string message, string prefix) => Console.WriteLine($"{prefix}{message}");
    }
}
