<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.joinleave_province2" MasterPageFile="~/profile/joinleave.master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder2" runat="server">
<script src="joinleave_stat.js"></script>
<h3>离职人员省份统计</h3>
<table>
<tr><td>统计方式</td><td><asp:RadioButtonList ID="ddl_timetypes" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" AutoPostBack="true" OnSelectedIndexChanged="ddl_timetypes_SelectedIndexChanged"><asp:ListItem Value="year" Selected="True">按年</asp:ListItem><asp:ListItem Value="month">按月</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>时间</td><td><asp:PlaceHolder ID="pl_year" runat="server"><asp:DropDownList ID="ddl_fromyear" runat="server" /><asp:DropDownList ID="ddl_frommonth" runat="server" /> 至 <asp:DropDownList ID="ddl_toyear" runat="server" /><asp:DropDownList ID="ddl_tomonth" runat="server" /></asp:PlaceHolder></td></tr>
<tr><td>部门</td><td><asp:CheckBoxList ID="cb_depts" runat="server" DataTextField="dept" DataValueField="dept" RepeatDirection="Horizontal" RepeatColumns="6" /></td></tr>
<tr><td>省份</td><td><asp:CheckBoxList ID="cb_province2" runat="server" RepeatDirection="Horizontal" RepeatColumns="8" /></td></tr>
</table>
<input type="button" value="统计" onclick="jl_stat('stat_by_province2.aspx', {provinces: 'cb_province2'})" />
<iframe id="ifr_stat" width="100%" height="400" frameborder="0"></iframe>
</asp:Content>
