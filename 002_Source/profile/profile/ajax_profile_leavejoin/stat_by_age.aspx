<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.ajax_profile_leavejoin.stat_by_age" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>统计</title></head>
<body><form id="form1" runat="server">
<h4><asp:Label ID="lbl_title" runat="server" /></h4>
<table id="gv_list" runat="server" border="1" cellpadding="3" style="border-collapse:collapse"></table>
</form></body></html>
