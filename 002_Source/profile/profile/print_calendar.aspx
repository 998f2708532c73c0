<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.learning_learning_config" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>培训日历</title><style>td,th{border:1px solid #999;text-align:center;font-size:12px}.weekday{background:#eee}</style></head>
<body>
<h3>培训日历 <asp:Label ID="lbl_y_m" runat="server" /></h3>
<asp:DropDownList ID="ddl_year" runat="server" Visible="false" />
<asp:DropDownList ID="ddl_coursetype" runat="server" Visible="false"><asp:ListItem Value="">--</asp:ListItem></asp:DropDownList>
<asp:PlaceHolder ID="ph_month" runat="server" Visible="false" />
<table id="tbl_cal" runat="server" cellspacing="0"></table>
<p>全：全体人员 初：新入职或者初级人员 中：中层与中级管理人员 高：高层与高级管理人员</p>
</body></html>
