<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.learning_learning_list" MasterPageFile="~/profile/learning.master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder2" runat="server">
<h3>课程</h3>
<div>课程名称 <asp:TextBox ID="txt_coursename" runat="server" />
面向 <asp:DropDownList ID="ddl_faceto" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_faceto_SelectedIndexChanged"><asp:ListItem Value="">--</asp:ListItem><asp:ListItem>全体人员</asp:ListItem><asp:ListItem>新入职或者初级人员</asp:ListItem><asp:ListItem>中层与中级管理人员</asp:ListItem><asp:ListItem>高层与高级管理人员</asp:ListItem></asp:DropDownList>
类型 <asp:DropDownList ID="ddl_coursetype" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_coursetype_SelectedIndexChanged"><asp:ListItem Value="">--</asp:ListItem><asp:ListItem>通用类</asp:ListItem><asp:ListItem>专业类</asp:ListItem><asp:ListItem>管理类</asp:ListItem></asp:DropDownList>
<asp:Button ID="btn_search" runat="server" Text="查询" OnClick="btn_search_Click" /></div>
<asp:ListView ID="lv_lists" runat="server" OnPagePropertiesChanging="lv_lists_PagePropertiesChanging" OnItemDataBound="lv_lists_ItemDataBound" OnItemCommand="lv_lists_ItemCommand">
<LayoutTemplate><table border="1"><tr><th>课程编号</th><th>课程名称</th><th>类型</th><th>面向</th><th>讲师</th><th>时长</th></tr>
<tr id="itemPlaceholder" runat="server" /></table></LayoutTemplate>
<ItemTemplate><tr><td><%# Eval("courseno") %></td><td><%# Eval("coursename") %></td><td><%# Eval("coursetype") %></td><td><%# Eval("faceto") %></td><td><%# Eval("teacher") %></td><td><%# Eval("during") %></td></tr></ItemTemplate>
<EmptyDataTemplate>没有数据</EmptyDataTemplate>
</asp:ListView>
<asp:DataPager ID="DataPager1" runat="server" PagedControlID="lv_lists" PageSize="20"><Fields><asp:NextPreviousPagerField ShowFirstPageButton="true" ShowLastPageButton="true" FirstPageText="首页" PreviousPageText="上页" NextPageText="下页" LastPageText="末页" /></Fields></asp:DataPager>
</asp:Content>
