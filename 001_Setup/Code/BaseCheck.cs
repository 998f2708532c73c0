/*
 * Probes the machine for setup prerequisites and prepares SQL Server for the installed
 * application. IIS counts as present when the IIS manager executable exists under the system
 * directory. .NET 3.5 or 4 counts as installed when the Install value under the NDP registry key
 * is "1". ChangeMSSQLSecurity runs a batch file shipped in the application's app_data folder, and
 * SetDbUserNameAndPwd creates or updates a SQL login and makes it owner of one database. Each
 * method catches exceptions and logs them through Common.WriteLog, so a failed probe reads as
 * false and a failed action gives the caller no signal.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Resources;

namespace Setup.Code
{
    //基本检测
    public class BaseCheck
    {
        //检查IIS
        public static bool CheckIIS()
        {
            try
            {
                // Common.Root has its trailing backslash removed, so a system directory of
                // C:\Windows\system32 gives C:\Windows\system32\inetsrv\inetmgr.exe.
                string filename = Common.Root + "\\inetsrv\\inetmgr.exe";
                if (File.Exists(filename))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
                return false;
            }
        }


        //检查是否安装.net 3.5
        public static bool IsNet35Exists()
        {
            return CheckNetExist("v3.5");
        }

        //检查是否安装.net 4
        public static bool IsNet4Exists()
        {
            return CheckNetExist("v4");
        }

        /// <summary>
        /// Recognises only the strings "v3.5" and "v4"; any other value skips both branches and
        /// returns false. A missing registry key makes OpenSubKey return null, so the next call
        /// throws, and the catch turns that into false as well.
        /// </summary>
        private static bool CheckNetExist(string ver)
        {
            try
            {
                RegistryKey lm = Registry.LocalMachine;
                RegistryKey dotnet = lm.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\");

                if (ver == "v3.5")
                {
                    string val = dotnet.OpenSubKey("v3.5").GetValue("Install").ToString();
                    if (val == "1")
                        return true;
                    else
                        return false;
                }

                if (ver == "v4")
                {
                    // Version 4 keeps its Install flag one level deeper, in the full subkey, while
                    // 3.5 stores it directly under v3.5.
                    string val = dotnet.OpenSubKey("v4\\full").GetValue("Install").ToString();
                    if (val == "1")
                        return true;
                    else
                        return false;
                }

            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
            }
            return false;
        }

        //修改验证模式
        public static void ChangeMSSQLSecurity(bool isSqlExpress)
        {
            try
            {
                string path = "";
                // The path is relative to AppName, so it resolves against the process's current
                // directory.
                if (isSqlExpress)
                    path = Path.Combine(Common.AppName, "app_data", "MSSQLEXPRESS.BAT");
                else
                    path = Path.Combine(Common.AppName, "app_data", "MSSQL.BAT");
               
                Process process = new Process();
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.FileName = path;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                // Blocks until the batch file finishes, so the caller continues only after the
                // security change has run.
                process.WaitForExit();
                process.Close();
            }
            catch(Exception ex)
            {
                Common.WriteLog(ex.Message);
            }
        }
        //创建sql账户并指定db操作权限
        public static void SetDbUserNameAndPwd(string conn, string db, string username, string password)
        {

            //1、create login username with password='password'
            string s1 = " \r\nUSE master " +
                        "\r\nDECLARE @sql nvarchar(max) " +
                        "\r\nIF NOT EXISTS (SELECT * FROM master.dbo.syslogins WHERE loginname = @username) " +
                        "\r\nBEGIN " +
                        "\r\n        SET @sql = N'create login ' + QUOTENAME(@username) + N' with password=N''' + REPLACE(@password, N'''', N'''''') + N'''' " +
                        "\r\n        EXEC(@sql) " +
                        "\r\nEND  " +
                        "\r\nelse" +
                        "\r\nbegin" +
                        "\r\n SET @sql = N'alter login ' + QUOTENAME(@username) + N' with password=N''' + REPLACE(@password, N'''', N'''''') + N'''' " +
                        "\r\n EXEC(@sql) " +
                        "\r\nend" +
                        "\r\n \r\n";

            //2、授权登录用户对数据库的访问
            string s2 = " \r\nUSE [" + (db ?? "").Replace("]", "]]") + "] " +
                        "\r\nEXEC sp_grantdbaccess @username";

            //3、授权登录用户拥有dbowner角色权限
            string s3 = " \r\nUSE [" + (db ?? "").Replace("]", "]]") + "] " +
                        "\r\nEXEC sp_addrolemember N'db_owner', @username  ";

            // CREATE LOGIN and ALTER LOGIN accept no variables, so the server splices the name and
            // password into dynamic SQL. QUOTENAME brackets the name and REPLACE doubles each
            // single quote, so a password of it's becomes the literal N'it''s'. The values
            // themselves arrive as command parameters. If the login already exists, only its
            // password is reset.
            try
            {
                using (System.Data.SqlClient.SqlConnection myConn = new System.Data.SqlClient.SqlConnection(conn))
                {
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(s1);
                    cmd.Parameters.AddWithValue("@username", username ?? "");
                    cmd.Parameters.AddWithValue("@password", password ?? "");
                    cmd.Connection = myConn;
                    myConn.Open();
                    cmd.ExecuteNonQuery();
                    myConn.Close();
                }
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
                return;   // 没有登录名, 授权无从谈起
            }


            // The grant and the role change each use a fresh connection and their own try, so if
            // one fails, for example because the user already exists in the database, it is logged
            // and the next step still runs. A null db gives USE [], and any ] in the name is
            // doubled so it cannot close the bracket early.
            try
            {
                using (System.Data.SqlClient.SqlConnection myConn = new System.Data.SqlClient.SqlConnection(conn))
                {
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(s2);
                    cmd.Parameters.AddWithValue("@username", username ?? "");
                    cmd.Connection = myConn;
                    myConn.Open();
                    cmd.ExecuteNonQuery();
                    myConn.Close();
                }
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
            }


            try
            {
                using (System.Data.SqlClient.SqlConnection myConn = new System.Data.SqlClient.SqlConnection(conn))
                {
                    // Adding to db_owner needs the database user made by sp_grantdbaccess, which
                    // is why this step runs last.
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(s3);
                    cmd.Parameters.AddWithValue("@username", username ?? "");
                    cmd.Connection = myConn;
                    myConn.Open();
                    cmd.ExecuteNonQuery();
                    myConn.Close();
                }
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
            }

        }


    }
}
