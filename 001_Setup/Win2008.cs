/*
 * Configures IIS through Microsoft.Web.Administration: it allows the ASP.NET 4 ISAPI entry, adds
 * or removes applications under Default Web Site, creates or removes application pools, and binds
 * an application to a pool. Each method opens its own ServerManager, edits the server
 * configuration and commits before disposing it, so calls share no state. Methods that act on an
 * existing application look it up by "/" plus the name, so it must have been created first.
 * Failures are logged through Common.WriteLog; only the two application methods report them by
 * returning false.
 */
using System;
using System.Collections.Generic;
using Microsoft.Web.Administration;

namespace Setup
{
    //win2008系统
    public class Win2008
    {

        //启用.net4
        public static void EnableNet4()
        {
            try
            {
                using (ServerManager manager = new ServerManager())
                {
                    Configuration config = manager.GetApplicationHostConfiguration();
                    // Entries in isapiCgiRestriction decide which ISAPI and CGI handlers IIS may
                    // run; the ASP.NET 4 entry is found by its exact description text.
                    ConfigurationSection section = config.GetSection("system.webServer/security/isapiCgiRestriction");
                    ConfigurationElementCollection collection = section.GetCollection();
                    foreach (ConfigurationElement item in collection)
                    {
                        string path = item["path"].ToString();
                        string allowed = item["allowed"].ToString();
                        string desc = item["description"].ToString();
                        string groupid = item["groupId"].ToString();
                        if (desc =="ASP.NET v4.0.30319")
                        {
                            item["allowed"] = true;
                        }
                    }
                    // Changes are committed even when no entry matched, which leaves the
                    // configuration as it was.
                    manager.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
            }
        }

        #region 虚拟目录

        /// <summary>
        /// 删除虚拟目录
        /// </summary>
        /// <returns></returns>
        public static bool DeleteVdir(string vDirName)
        {
            try
            {
                using (ServerManager serverManager = new ServerManager())
                {
                    Site site = serverManager.Sites["Default Web Site"];
                    // Applications are keyed by virtual path, so a vDirName of shop refers to
                    // /shop.
                    Application application = site.Applications["/" + vDirName];
                    site.Applications.Remove(application);
                    serverManager.CommitChanges();
                }
                return true;

            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
                return false;
            }
        }
        

        /// <summary>
        /// 创建虚拟目录
        /// </summary>
        /// <returns></returns>
        public static bool CreateVdir(string vdir,string phydir)
        {
            try
            {
                using (ServerManager serverManager = new ServerManager())
                {
                    Site site = serverManager.Sites["Default Web Site"];
                    // phydir becomes the physical path of the new application's root virtual
                    // directory, under the path "/" plus vdir.
                    site.Applications.Add("/" + vdir, phydir);
                    serverManager.CommitChanges();
                }
                return true;
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
                return false;
            }
        }


        /// <summary>
        /// 删除应用程序池
        /// </summary>
        /// <returns></returns>
        public static  void DeleteAppPool(string appPoolName)
        {
            try
            {
                using (ServerManager serverManager = new ServerManager())
                {
                    ApplicationPool ap = serverManager.ApplicationPools[appPoolName];
                    serverManager.ApplicationPools.Remove(ap);
                    serverManager.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
            }
        }
        /// <summary>
        /// 创建应用程序池
        /// </summary>
        /// <returns></returns>
        public static void CreateAppPool(string appPoolName)
        {
            //先删除
            DeleteAppPool(appPoolName);
            // Removing any existing pool first lets a rerun start from a fresh pool; if no pool
            // exists, the delete's failure is only logged.
            try
            {
                using (ServerManager serverManager = new ServerManager())
                {
                    serverManager.ApplicationPools.Add(appPoolName);
                    ApplicationPool newAP = serverManager.ApplicationPools[appPoolName];
                    // The pool runs the integrated pipeline on the .NET 4 runtime, and
                    // Enable32BitAppOnWin64 lets 32-bit code run in it on 64-bit Windows.
                    newAP.ManagedPipelineMode = ManagedPipelineMode.Integrated;
                    newAP.Enable32BitAppOnWin64 = true;
                    newAP.ManagedRuntimeVersion = "v4.0";
                    serverManager.CommitChanges();
                    // Recycle is called only after the commit, so the pool restarts after its new
                    // settings are saved.
                    newAP.Recycle();
                }
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
            }

        }
        /// <summary>
        /// 虚拟目录赋给应用程序池
        /// </summary>
        /// <returns></returns>
        public static void AssignVDirToAppPool(string vdir, string appPoolName)
        {
            try
            {
                using (ServerManager serverManager = new ServerManager())
                {
                    Site site = serverManager.Sites["Default Web Site"];
                    Application vdirObj = site.Applications["/"+vdir];
                    // The pool name is stored as given and is not checked against the pool list
                    // here.
                    vdirObj.ApplicationPoolName = appPoolName;
                    serverManager.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex.Message);
            }
        }
        #endregion
    }
}
