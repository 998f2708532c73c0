<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.setting_param" MasterPageFile="~/profile/Setting.Master" %>
<asp:Content ContentPlaceHolderID="maincontent" runat="server">
<h4>选项设置</h4>
<iframe src="setting_config.aspx" width="100%" height="600" frameborder="0"></iframe>
</asp:Content>
