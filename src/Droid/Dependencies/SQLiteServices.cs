/*
 * Gives the SQLite database location as data.db in the app's Personal folder. Only the path is
 * built here, and no file is created.
 */
using System;
using System.IO;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies.SQLiteServices))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies
{
    public class SQLiteServices : ISQLiteServices
    {
        public string GetDataBasePath()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            return Path.Combine(folderPath, "data.db");
        }
    }
}
