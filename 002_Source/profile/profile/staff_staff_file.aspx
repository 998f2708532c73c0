<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/profile/Staff.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder2" runat="server">
<asp:SqlDataSource ID="ds_docs" runat="server" ConnectionString="<%$ ConnectionStrings:connectionstring %>" SelectCommand="select id, guid, docname, filename, doctype, size, samaccount from hr_docs where staffid=@staffid and isdelete=0 order by id desc">
<SelectParameters><asp:QueryStringParameter Name="staffid" QueryStringField="staffid" Type="Int32" /></SelectParameters></asp:SqlDataSource>
<table border="1"><tr><th>类别</th><th>名称</th><th>文件</th><th>大小(KB)</th><th>上传人</th></tr>
<asp:Repeater ID="rpt_docs" runat="server" DataSourceID="ds_docs"><ItemTemplate><tr><td><%# Eval("doctype") %></td><td><a href="Binn.ashx?id=<%# Eval("id") %>&guid=<%# Eval("guid") %>" target="_blank"><%# Eval("docname") %></a></td><td><%# Eval("filename") %></td><td><%# Eval("size","{0:0.#}") %></td><td><%# Eval("samaccount") %></td></tr></ItemTemplate></asp:Repeater></table>
<iframe src="staff_staff_file_add.aspx?staffid=<%: Request.QueryString["staffid"] %>" style="width:100%;height:200px;border:0"></iframe>
</asp:Content>
