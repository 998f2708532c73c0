using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace profile.profile
{
    public partial class _default : System.Web.UI.Page
    {
    }
}
