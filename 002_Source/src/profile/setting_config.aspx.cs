/*
 * Each load of this settings page removes the hrconfig cache entry, so nothing stays cached under
 * that key once the page has been opened.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace profile.profile
{
    public partial class setting_config : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Cache.Remove("hrconfig");
        }
    }
}
