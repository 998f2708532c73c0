<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.contract_list" MasterPageFile="~/profile/profile.Master" %>
<asp:Content ContentPlaceHolderID="head" runat="server"><style>.cwarning td{color:red}</style></asp:Content>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>合同管理</h3>
<div>合同编号 <asp:TextBox ID="txt_contractno" runat="server" /> 姓名 <asp:TextBox ID="txt_username" runat="server" />
合同名称 <asp:TextBox ID="txt_contractname" runat="server" /> 到期日至 <asp:TextBox ID="txt_expireto" runat="server" />
状态 <asp:DropDownList ID="ddl_state" runat="server" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="ddl_state_SelectedIndexChanged"><asp:ListItem Value="">--</asp:ListItem></asp:DropDownList>
<asp:Button ID="btn_search" runat="server" Text="查询" OnClick="btn_search_Click" /></div>
<asp:ListView ID="lv_lists" runat="server" OnItemDataBound="lv_lists_ItemDataBound" OnItemCommand="lv_lists_ItemCommand" OnPagePropertiesChanging="DataPager1_PagePropertiesChanging">
<LayoutTemplate><table border="1"><tr><th>合同编号</th><th>姓名</th><th>合同名称</th><th>开始日期</th><th>到期日期</th><th>状态</th></tr>
<tr id="itemPlaceholder" runat="server" /></table></LayoutTemplate>
<ItemTemplate><tr<%# Warning(Eval("contractstatus"), Eval("endtime")) %>><td><%# Eval("contractno") %></td><td><%# Eval("displayname") %></td><td><%# Eval("contractname") %></td><td><%# FormatDate(Eval("starttime")) %></td><td><%# FormatDate(Eval("endtime")) %></td><td><%# Eval("contractstatus") %></td></tr></ItemTemplate>
<EmptyDataTemplate>没有数据</EmptyDataTemplate>
</asp:ListView>
<asp:DataPager ID="DataPager1" runat="server" PagedControlID="lv_lists" PageSize="20"><Fields><asp:NextPreviousPagerField ShowFirstPageButton="true" ShowLastPageButton="true" FirstPageText="首页" PreviousPageText="上页" NextPageText="下页" LastPageText="末页" /></Fields></asp:DataPager>
</asp:Content>
