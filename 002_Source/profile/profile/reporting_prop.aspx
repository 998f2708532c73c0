<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.reporting_prop" MasterPageFile="~/profile/profile.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<iframe src="reportng_data.aspx" width="100%" height="30" frameborder="0"></iframe>
<h3>用工性质统计</h3>
<div>部门 <asp:TextBox ID="txt_dept_name" runat="server" ClientIDMode="Static" ReadOnly="true" />
<asp:TextBox ID="txt_dept_key" runat="server" ClientIDMode="Static" Text="0" style="display:none" />
<a href="#" onclick="window.open('_pop_dept_select.aspx','dept','width=400,height=500');return false;">选择部门</a>
<a href="#" onclick="txt_dept_key.value='0';txt_dept_name.value='';return false;">全部</a>
职务 <asp:DropDownList ID="ddl_title" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">--</asp:ListItem></asp:DropDownList>
职称 <asp:DropDownList ID="ddl_position" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">--</asp:ListItem></asp:DropDownList>
学历 <asp:DropDownList ID="ddl_study" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">--</asp:ListItem></asp:DropDownList>
状态 <asp:DropDownList ID="ddl_status" runat="server"><asp:ListItem Value="">--</asp:ListItem><asp:ListItem Selected="True">在职</asp:ListItem><asp:ListItem>离职</asp:ListItem></asp:DropDownList>
<asp:Button ID="btn_search" runat="server" Text="统计" /></div>
<asp:GridView ID="gv_prop" runat="server" DataSourceID="ds_prop" AutoGenerateColumns="false" EmptyDataText="没有数据"><Columns><asp:BoundField DataField="prop" HeaderText="用工性质" /><asp:BoundField DataField="c" HeaderText="人数" /></Columns></asp:GridView>
<asp:SqlDataSource ID="ds_prop" runat="server" ConnectionString="<%$ ConnectionStrings:connectionstring %>" CancelSelectOnNullParameter="false"
 SelectCommand="select prop, count(*) as c from v_profile where (@dept='0' or ','+@dept+',' like '%,'+cast(deptid as varchar(20))+',%') and (@title is null or title=@title) and (@position is null or position=@position) and (@study is null or study=@study) and (@status is null or status=@status) group by prop order by count(*) desc">
<SelectParameters>
<asp:ControlParameter Name="dept" ControlID="txt_dept_key" PropertyName="Text" DefaultValue="0" />
<asp:ControlParameter Name="title" ControlID="ddl_title" PropertyName="SelectedValue" />
<asp:ControlParameter Name="position" ControlID="ddl_position" PropertyName="SelectedValue" />
<asp:ControlParameter Name="study" ControlID="ddl_study" PropertyName="SelectedValue" />
<asp:ControlParameter Name="status" ControlID="ddl_status" PropertyName="SelectedValue" />
</SelectParameters></asp:SqlDataSource>
</asp:Content>
