/*
 * Builds the database file path by joining the user profile special folder with Conf.DBName and
 * hands that path to SqliteConnectionManager.Initialize.
 */
using TellaRa.Configuration;
using TellaRa.SQLiteData;
using System;
using System.IO;

namespace TellaRa.Droid.Utils
{
    public static class SQLiteHelper
    {
        public static void InitializeSqlConnection()
        {
            var path = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                Conf.DBName
            );

            SqliteConnectionManager.Initialize(path);
        }
    }
}
