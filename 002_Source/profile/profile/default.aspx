<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile._default" MasterPageFile="~/profile/profile.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>人事档案管理</h3>
<ul>
<li><a href="staff_staff_list.aspx">员工档案</a> <a href="staff_staff_addeditprofile.aspx">新建档案</a></li>
<li><a href="dept_list.aspx">部门管理</a></li>
<li><a href="jl_list.aspx">简历库</a> <a href="staff_jl_insert.aspx">上传简历</a></li>
<li><a href="joinleave_treading.aspx">入离职统计</a></li>
<li><a href="reporting_intro.aspx">统计报表</a></li>
<li><a href="contract_list.aspx">合同管理</a></li>
<li><a href="learning_learning_list.aspx">培训管理</a></li>
<li><a href="setting_param.aspx">系统设置</a></li>
</ul>
</asp:Content>
