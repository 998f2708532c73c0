<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.Reportng_Data" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>报表</title></head>
<body style="margin:0"><form id="form1" runat="server">
<a href="reporting_intro.aspx" target="_top">人事概况</a> |
<a href="reporting_data_age.aspx" target="_top">年龄与工龄</a> |
<a href="reporting_data_sex.aspx" target="_top">性别</a> |
<a href="reporting_data_study.aspx" target="_top">学历</a> |
<a href="reporting_prop.aspx" target="_top">用工性质</a> |
<a href="contract_list.aspx" target="_top">合同</a>
</form></body></html>
