/*
 * Shared helpers for the setup program: file logging, system and working directory paths, IIS
 * folder permissions, database creation and removal, web.config rewriting, and running the
 * application's SQL script. The AppName app setting names the folder holding app_data and the
 * script file, and both are resolved relative to the current directory. Most members are static
 * and open their own connections, so they share no state beyond that setting and errorlog.txt. The
 * methods that touch files, IIS or SQL Server catch exceptions, log the message, and report
 * failure by returning false or by returning quietly.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Configuration;
using System.Security.AccessControl;
using System.Data.SqlClient;
using Microsoft.Web.Administration;

namespace Setup
{
    class Common
    {
        //日志
        public static void WriteLog(string msg)
        {
            try
            {
                // errorlog.txt is a relative path, so entries are appended to that file in the
                // current directory after any earlier ones. Any failure while logging is swallowed
                // by the empty catch.
                FileStream file = new FileStream("errorlog.txt", FileMode.Append);
                StreamWriter writer = new StreamWriter(file);
                writer.WriteLine("****************************************************************");
                writer.WriteLine("日期:" + DateTime.Now);
                writer.WriteLine("日志：" + msg);
                writer.WriteLine("****************************************************************");
                // Closing the writer also flushes the buffered lines and closes the underlying
                // FileStream.
                writer.Close();
            }
            catch
            { }
        }

 

        


        //系统目录，如：c:\windows\system32
        public static string Root
        {
            get
            {
                string dir = System.Environment.SystemDirectory;
                // Dropping a trailing backslash lets callers append segments that begin with one,
                // as in Root + "\inetsrv\...".
                if (dir.EndsWith("\\"))
                {
                    dir = dir.Substring(0, dir.Length - 1);
                }
                return dir;
            }
        }
        //当前目录，如：c:\program files\departname\app
        public static string CurrentPath
        {
            get
            {
                string dir = System.Environment.CurrentDirectory;
                if (dir.EndsWith("\\"))
                {
                    dir = dir.Substring(0, dir.Length - 1);
                }
                return dir;
            }

        }
        //内建帐户
        public static bool SetPathRights(string pathname)
        {
            try
            {
                string account = "IIS_IUSRS";
                DirectoryInfo directory = new DirectoryInfo(pathname);
                if ((directory.Attributes & FileAttributes.ReadOnly) != 0)
                {
                    directory.Attributes = FileAttributes.Normal;
                }
                DirectorySecurity accessControl = directory.GetAccessControl();
                // Grants IIS_IUSRS full control. ObjectInherit with ContainerInherit and no
                // propagation flags makes the rule apply to the folder itself and be inherited by
                // its files and subfolders.
                accessControl.AddAccessRule(new FileSystemAccessRule(account, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                directory.SetAccessControl(accessControl);
                return true;
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
                return false;
            }

        }
     

        #region 数据库

        /// <summary>
        /// 验证数据库连接
        /// </summary>
        /// <returns></returns>
        public static bool CheckDb(string conn)
        {
            try
            {
                // Success means only that a connection could be opened with these settings; on
                // failure the error text goes to the log.
                SqlConnection myConn = new SqlConnection(conn);
                myConn.Open();
                myConn.Close();
                return true;
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 删除数据库
        /// </summary>
        public static void DeleteDatabase(string conn,string dbname)
        {
            // The name is bracketed with any ] doubled, so a name a]b becomes [a]]b]; the
            // backup-history procedure receives the raw name as a parameter instead. SINGLE_USER
            // WITH ROLLBACK IMMEDIATE rolls back and disconnects other sessions, so DROP DATABASE
            // is not blocked by open connections.
            string sql = string.Format("EXEC msdb.dbo.sp_delete_database_backuphistory @database_name = @dbname; ALTER DATABASE [{0}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE; DROP DATABASE [{0}]", (dbname ?? "").Replace("]", "]]"));
            try
            {
                using (System.Data.SqlClient.SqlConnection myConn = new System.Data.SqlClient.SqlConnection(conn))
                {
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql);
                    cmd.Parameters.AddWithValue("@dbname", dbname ?? "");
                    cmd.Connection = myConn;
                    myConn.Open();
                    cmd.ExecuteNonQuery();
                    myConn.Close();
                }
               
            }
            catch (Exception ex)
            {
                // Failure is only logged, so the caller cannot tell whether the database was
                // removed.
                Common.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 创建数据库
        /// </summary>
        /// <returns></returns>
        public static bool CreateDatabase(string conn, string dbname)
        {
            // Uses the same bracketing rule as DeleteDatabase. No file options are given, so the
            // database gets the server's defaults.
            string sql = string.Format("CREATE DATABASE [{0}] ", (dbname ?? "").Replace("]", "]]"));
            try
            {
         
                using (System.Data.SqlClient.SqlConnection myConn = new System.Data.SqlClient.SqlConnection(conn))
                {
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql);
                    cmd.Connection = myConn;
                    myConn.Open();
                    cmd.ExecuteNonQuery();
                    myConn.Close();
                }
             
                return true;
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
                return false;
            }
        }
    
        #endregion

       

        #region 站点配置
        public static string AppName
        {
            // A missing AppName key makes ToString throw a NullReferenceException.
            get{return ConfigurationManager.AppSettings["AppName"].ToString();}
        }
        public static string SqlScript
        {
            // With AppName shop this gives shop\app_data\shop.sql, relative to the current
            // directory.
            get { return Path.Combine(AppName, "app_data", AppName + ".sql"); }
        }


        //修改web.config配置
        public static bool WriteWebConfig(string FileName, string conn,string appname)
        {
            try
            {
                bool flag = false;
                XmlDocument doc = new XmlDocument();
                doc.Load(FileName);

                // Only the first add element under connectionStrings whose name matches
                // connectionstring, in any letter case, is updated. A missing section or name
                // attribute throws, and the method then returns false.
                foreach (XmlNode node in doc["configuration"]["connectionStrings"].ChildNodes)
                {
                    if (node.Name == "add")
                    {
                        if (node.Attributes["name"].Value.ToLower() == "connectionstring")
                        {
                            node.Attributes["connectionString"].Value = conn;
                            flag = true;
                            break;
                        }
                    }
                }

                foreach (XmlNode node in doc["configuration"]["appSettings"].ChildNodes)
                {
                    if (node.Name == "add")
                    {
                        if (node.Attributes["key"].Value.ToLower() == "apppath")
                        {
                            // An appname of shop is stored as /shop/.
                            node.Attributes["value"].Value = "/" + appname + "/";
                            flag = true;
                            break;
                        }
                    }
                }
            



                // The file is saved even when neither entry was found. The method returns true if
                // at least one of the two entries was changed.
                doc.Save(FileName);
                return flag;
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
                return false;
            }
        }
        //从数据库连接上获取server
        public void FillDatabaseInfo(string connectionstring)
        {
            try
            {
                string part;
                string servername;//服务器名
                string databasename;//数据库名
                // Each ;-separated part is tested with a case-insensitive substring match, and the
                // text after the first = is trimmed; a part Server=.\SQLEXPRESS yields
                // .\SQLEXPRESS.
                string[] arr = connectionstring.Split(';');

                for (int i = 0; i < arr.Length; i++)
                {
                    part = arr[i];
                    //IP
                    if (part.ToLower().IndexOf("server") >= 0)
                    {
                        servername = part.Split('=')[1].Trim();
                    }
                    else if (part.ToLower().IndexOf("database") >= 0)
                    {
                        databasename = part.Split('=')[1].Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
            }
        }


        //创建表
        public static void RunSql(string con)
        {
            string path = SqlScript;
            System.Data.SqlClient.SqlConnection connection = null;  //We put this outside the using if we want to control 
            //weither connection should be closed or not.
            try
            {
       
                // The script path is computed before the try, so a missing AppName setting escapes
                // this method, while a missing script file is caught and logged.
                using (StreamReader file = new StreamReader(path))
                {
                    connection = new System.Data.SqlClient.SqlConnection(con);
                    connection.Open();

                    while (!file.EndOfStream)
                    {
                        StringBuilder sb = new StringBuilder();
                        System.Data.SqlClient.SqlCommand cmd = connection.CreateCommand();
                        // Reads lines into the current batch until it reaches a line that equals
                        // GO once trimmed, in any letter case, or the end of the file. GO is a
                        // client-side batch separator, not T-SQL, so it is never sent. A line such
                        // as GO 2 does not match and stays in the batch.
                        while (!file.EndOfStream)
                        {
                            string line = file.ReadLine();
                            if (line != null && line.ToUpper().Trim().Equals("GO"))
                                break;

                            sb.AppendLine(line);
                        }

                        if (sb.ToString().Trim() == "")
                            continue;   // 连续两个 GO 之间没有语句
                        cmd.CommandText = sb.ToString();
                        // CommandTimeout is in seconds, so 30000 allows each batch more than eight
                        // hours.
                        cmd.CommandTimeout = 30000;
                        // Batches run in file order on one connection. The first one that fails
                        // stops the rest, and batches that already ran stay applied.
                        cmd.ExecuteNonQuery();
                    }
                }

             
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
            }
            finally
            { //In case some error occurs while executing commands.
                if (connection != null)
                {
                    try
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                    catch { }
                }
            }
        }

        #endregion
    }
}
