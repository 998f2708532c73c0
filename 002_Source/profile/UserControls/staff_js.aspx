<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.UserControls.staff_js" ContentType="text/javascript" %>
function setAvtor(url){var n=url.split('/').pop();document.getElementById('avtor_url').value=n;document.getElementById('img_avtor').src='../uploads/staff/'+n;}
<asp:PlaceHolder ID="pl_new" runat="server">var isnew=true;</asp:PlaceHolder><asp:PlaceHolder ID="pl_edit" runat="server">var isnew=false;</asp:PlaceHolder>
