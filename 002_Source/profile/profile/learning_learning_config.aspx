<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.learning_learning_config" MasterPageFile="~/profile/learning.master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder2" runat="server">
<style>.btn-success{font-weight:bold;background:#5cb85c;color:#fff}.weekday{background:#eee}#tbl_cal td,#tbl_cal th{border:1px solid #ccc;text-align:center}</style>
<h3>培训日历 <asp:Label ID="lbl_y_m" runat="server" /></h3>
<div>年份 <asp:DropDownList ID="ddl_year" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_year_SelectedIndexChanged" />
类型 <asp:DropDownList ID="ddl_coursetype" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_coursetype_SelectedIndexChanged"><asp:ListItem Value="">--</asp:ListItem><asp:ListItem>通用类</asp:ListItem><asp:ListItem>专业类</asp:ListItem><asp:ListItem>管理类</asp:ListItem></asp:DropDownList>
<a href="Pdf_Action.aspx?t=learning_calendar&amp;dt=<%= lbl_y_m.Text %>-1" target="_blank">导出PDF</a></div>
<div><asp:PlaceHolder ID="ph_month" runat="server">
<asp:LinkButton ID="lb_m1" runat="server" CommandArgument="1" OnClick="lbm_click" Text="1月" />
<asp:LinkButton ID="lb_m2" runat="server" CommandArgument="2" OnClick="lbm_click" Text="2月" />
<asp:LinkButton ID="lb_m3" runat="server" CommandArgument="3" OnClick="lbm_click" Text="3月" />
<asp:LinkButton ID="lb_m4" runat="server" CommandArgument="4" OnClick="lbm_click" Text="4月" />
<asp:LinkButton ID="lb_m5" runat="server" CommandArgument="5" OnClick="lbm_click" Text="5月" />
<asp:LinkButton ID="lb_m6" runat="server" CommandArgument="6" OnClick="lbm_click" Text="6月" />
<asp:LinkButton ID="lb_m7" runat="server" CommandArgument="7" OnClick="lbm_click" Text="7月" />
<asp:LinkButton ID="lb_m8" runat="server" CommandArgument="8" OnClick="lbm_click" Text="8月" />
<asp:LinkButton ID="lb_m9" runat="server" CommandArgument="9" OnClick="lbm_click" Text="9月" />
<asp:LinkButton ID="lb_m10" runat="server" CommandArgument="10" OnClick="lbm_click" Text="10月" />
<asp:LinkButton ID="lb_m11" runat="server" CommandArgument="11" OnClick="lbm_click" Text="11月" />
<asp:LinkButton ID="lb_m12" runat="server" CommandArgument="12" OnClick="lbm_click" Text="12月" />
</asp:PlaceHolder></div>
<table id="tbl_cal" runat="server" ClientIDMode="Static" cellspacing="0"></table>
<p>全：全体人员 初：新入职或者初级人员 中：中层与中级管理人员 高：高层与高级管理人员</p>
</asp:Content>
