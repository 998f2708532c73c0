<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.learning_detail_list" MasterPageFile="~/profile/learning.master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder2" runat="server">
<h3>培训记录</h3>
<div>课程名称 <asp:TextBox ID="txt_coursename" runat="server" /> 日期 <asp:TextBox ID="txt_from" runat="server" />-<asp:TextBox ID="txt_to" runat="server" />
<asp:Button ID="btn_search" runat="server" Text="查询" OnClick="btn_search_Click" /></div>
<asp:ListView ID="lv_lists" runat="server" OnPagePropertiesChanging="lv_lists_PagePropertiesChanging">
<LayoutTemplate><table border="1"><tr><th>编号</th><th>课程编号</th><th>课程名称</th><th>类型</th><th>时长</th><th>地点</th><th>组织</th><th>讲师</th><th>日期</th></tr>
<tr id="itemPlaceholder" runat="server" /></table></LayoutTemplate>
<ItemTemplate><tr><td><%# Eval("id") %></td><td><%# Eval("courseno") %></td><td><%# Eval("coursename") %></td><td><%# Eval("coursetype") %></td><td><%# Eval("during") %></td><td><%# Eval("place") %></td><td><%# Eval("organize") %></td><td><%# Eval("teacher") %></td><td><%# Eval("datetime", "{0:yyyy-MM-dd}") %></td></tr></ItemTemplate>
<EmptyDataTemplate>没有数据</EmptyDataTemplate>
</asp:ListView>
<asp:DataPager ID="DataPager1" runat="server" PagedControlID="lv_lists" PageSize="20"><Fields><asp:NextPreviousPagerField ShowFirstPageButton="true" ShowLastPageButton="true" FirstPageText="首页" PreviousPageText="上页" NextPageText="下页" LastPageText="末页" /></Fields></asp:DataPager>
</asp:Content>
