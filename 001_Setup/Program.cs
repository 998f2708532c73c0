// Console start of the installer: runs the real steps in order, one line each.
// Usage (from the folder holding the web root): Setup.exe <admin connection string> <database> <login> <password>
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Setup.Code;

namespace Setup
{
    static class Program
    {
        /// <summary>
        /// Report returns ok unchanged so that one call can both print a step and decide whether
        /// setup goes on.
        /// </summary>
        static bool Report(string step, bool ok) { Console.WriteLine(step + ": " + (ok ? "OK" : "FAILED")); return ok; }

        // Void steps only signal failure through errorlog.txt: print what they logged meanwhile; true when nothing was.
        static bool Run(string step, Action action)
        {
            // Only lines added after this point count. The prefix "日志：" is three characters, so
            // "日志：boom" is printed as "boom".
            int before = File.Exists("errorlog.txt") ? File.ReadAllLines("errorlog.txt").Length : 0;
            action();
            var logged = File.Exists("errorlog.txt") ? File.ReadAllLines("errorlog.txt").Skip(before).Where(l => l.StartsWith("日志：")).Select(l => l.Substring(3)).ToList() : null;
            Console.WriteLine(step + ": " + (logged == null || logged.Count == 0 ? "done" : "logged " + string.Join(" | ", logged)));
            return logged == null || logged.Count == 0;
        }

        static int Main(string[] args)
        {
            if (args.Length != 4) { Console.Error.WriteLine("usage: Setup.exe <admin connection string> <database> <login> <password>"); return 2; }
            string admin = args[0], db = args[1], app = Common.AppName;
            // A missing IIS or .NET 4 is only reported and does not stop setup.
            Report("CheckIIS", BaseCheck.CheckIIS());
            Report("IsNet4Exists", BaseCheck.IsNet4Exists());
            if (!Report("CheckDb", Common.CheckDb(admin))) return 1;
            // On a first install the database does not exist yet, so an error here is expected and
            // does not stop setup.
            Run("DeleteDatabase", () => Common.DeleteDatabase(admin, db));
            // a step that the later ones rest on stops the setup when it fails
            if (!Report("CreateDatabase", Common.CreateDatabase(admin, db))) return 1;
            // The script runs inside the new database: the admin string is reused with only
            // InitialCatalog changed.
            if (!Run("RunSql", () => Common.RunSql(new SqlConnectionStringBuilder(admin) { InitialCatalog = db }.ConnectionString))) return 1;
            if (!Run("SetDbUserNameAndPwd", () => BaseCheck.SetDbUserNameAndPwd(admin, db, args[2], args[3]))) return 1;
            Run("ChangeMSSQLSecurity", () => BaseCheck.ChangeMSSQLSecurity(false));
            // The site keeps the admin server but logs in with the SQL login created above.
            var site = new SqlConnectionStringBuilder { DataSource = new SqlConnectionStringBuilder(admin).DataSource, InitialCatalog = db, UserID = args[2], Password = args[3] };
            if (!Report("WriteWebConfig", Common.WriteWebConfig(Path.Combine(app, "web.config"), site.ConnectionString, app))) return 1;
            Run("EnableNet4", Win2008.EnableNet4);
            Run("CreateAppPool", () => Win2008.CreateAppPool(app));
            // GetFullPath resolves app against the current directory, which must hold the web
            // root.
            if (!Report("CreateVdir", Win2008.CreateVdir(app, Path.GetFullPath(app)))) return 1;
            Run("AssignVDirToAppPool", () => Win2008.AssignVDirToAppPool(app, app));
            Report("SetPathRights uploads", Common.SetPathRights(Path.Combine(app, "uploads")));
            Report("SetPathRights temp", Common.SetPathRights(Path.Combine(app, "temp")));
            return 0;
        }
    }
}
