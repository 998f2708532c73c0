<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.staff_list" MasterPageFile="~/profile/profile.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div>
部门 <asp:TextBox ID="txt_dept_name" runat="server" ClientIDMode="Static" ReadOnly="true" />
<asp:TextBox ID="txt_dept_key" runat="server" ClientIDMode="Static" Text="0" style="display:none" />
<a href="#" onclick="window.open('_pop_dept_select.aspx','dept','width=400,height=500');return false;">选择部门</a>
<a href="#" onclick="txt_dept_key.value='0';txt_dept_name.value='';return false;">全部</a>
姓名 <asp:TextBox ID="txt_displayname" runat="server" />
学历 <asp:DropDownList ID="ddl_study" runat="server" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="ddl_study_SelectedIndexChanged"><asp:ListItem Value="">--</asp:ListItem></asp:DropDownList>
职称 <asp:DropDownList ID="ddl_position" runat="server" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="ddl_position_SelectedIndexChanged"><asp:ListItem Value="">--</asp:ListItem></asp:DropDownList>
性别 <asp:DropDownList ID="ddl_sex" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_sex_SelectedIndexChanged"><asp:ListItem Value="">--</asp:ListItem><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:DropDownList>
状态 <asp:DropDownList ID="ddl_status" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_status_SelectedIndexChanged"><asp:ListItem Value="">--</asp:ListItem><asp:ListItem>在职</asp:ListItem><asp:ListItem>离职</asp:ListItem></asp:DropDownList>
<br />入职 <asp:TextBox ID="txt_joinin1" runat="server" />-<asp:TextBox ID="txt_joinin2" runat="server" />
离职 <asp:TextBox ID="txt_leavedate1" runat="server" />-<asp:TextBox ID="txt_leavedate2" runat="server" />
合同到期 <asp:TextBox ID="txt_htend1" runat="server" />-<asp:TextBox ID="txt_htend2" runat="server" />
<asp:Button ID="search" runat="server" Text="查询" OnClick="search_Click" />
<asp:Button ID="export" runat="server" Text="导出" OnClick="export_Click" />
<a href="staff_staff_addeditprofile.aspx">新建档案</a>
</div>
<p>共 <asp:Literal ID="lt_total" runat="server" /> 人：正式 <asp:Literal ID="lt_quanzhi" runat="server" />，试用 <asp:Literal ID="lt_shiyong" runat="server" />，实习 <asp:Literal ID="lt_shixi" runat="server" />；本月生日 <asp:Literal ID="lt_shengri" runat="server" />，合同到期 <asp:Literal ID="lt_hetongdaoqi" runat="server" /></p>
<asp:ListView ID="lv_lists" runat="server" OnPagePropertiesChanging="lv_lists_PagePropertiesChanging">
<LayoutTemplate><table border="1"><tr><th>编号</th><th>姓名</th><th>英文名</th><th>性别</th><th>部门</th><th>职务</th><th>职称</th><th>学历</th><th>电话</th><th>入职日期</th><th>性质</th><th>状态</th><th></th></tr>
<tr id="itemPlaceholder" runat="server" /></table></LayoutTemplate>
<ItemTemplate><tr><td><%# Eval("staffcode") %></td><td><a href="staff_staff_addeditprofile.aspx?staffid=<%# Eval("staffid") %>"><%# Eval("displayname") %></a></td><td><%# Eval("enname") %></td><td><%# Eval("sex") %></td><td><%# Eval("fulldeptname") %></td><td><%# Eval("title") %></td><td><%# Eval("position") %></td><td><%# Eval("study") %></td><td><%# Eval("tel") %></td><td><%# FormatDate(Eval("joinin")) %></td><td><%# Eval("prop") %></td><td><%# Eval("status") %></td><td><a href="detail.aspx?staffid=<%# Eval("staffid") %>" target="_blank">查看</a></td></tr></ItemTemplate>
<EmptyDataTemplate>没有数据</EmptyDataTemplate>
</asp:ListView>
<asp:DataPager ID="DataPager1" runat="server" PagedControlID="lv_lists" PageSize="20"><Fields><asp:NextPreviousPagerField ShowFirstPageButton="true" ShowLastPageButton="true" FirstPageText="首页" PreviousPageText="上页" NextPageText="下页" LastPageText="末页" /></Fields></asp:DataPager>
</asp:Content>
