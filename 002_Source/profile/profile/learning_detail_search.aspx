<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.learning_detail_search" MasterPageFile="~/profile/learning.master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder2" runat="server">
<h3>签到查询</h3>
<div>课程 <asp:TextBox ID="txt_coursename" runat="server" /> 姓名 <asp:TextBox ID="txt_name" runat="server" /> 日期 <asp:TextBox ID="txt_from" runat="server" />-<asp:TextBox ID="txt_to" runat="server" />
<asp:Button ID="btn_search" runat="server" Text="查询" OnClick="btn_search_Click" /></div>
<asp:ListView ID="lv_lists" runat="server">
<LayoutTemplate><table border="1"><tr><th>课程编号</th><th>课程名称</th><th>日期</th><th>时长</th><th>讲师</th><th>姓名</th><th>账号</th><th>部门</th></tr>
<tr id="itemPlaceholder" runat="server" /></table></LayoutTemplate>
<ItemTemplate><tr><td><%# Eval("courseno") %></td><td><%# Eval("coursename") %></td><td><%# Eval("datetime", "{0:yyyy-MM-dd}") %></td><td><%# Eval("during") %></td><td><%# Eval("teacher") %></td><td><%# Eval("displayname") %></td><td><%# Eval("username") %></td><td><%# Eval("dept") %></td></tr></ItemTemplate>
<EmptyDataTemplate>没有数据</EmptyDataTemplate>
</asp:ListView>
<asp:DataPager ID="DataPager1" runat="server" PagedControlID="lv_lists" PageSize="100"><Fields><asp:NumericPagerField /></Fields></asp:DataPager>
</asp:Content>
