<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/profile/Staff.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder2" runat="server">
<asp:XmlDataSource ID="xk" runat="server" XPath="k/i"><Data><k><i id="edu" n="教育经历" /><i id="works" n="工作经历" /><i id="tech" n="技术职称" /><i id="promote" n="调动晋升" /><i id="jc" n="奖惩记录" /><i id="other" n="体检及其他" /></k></Data></asp:XmlDataSource>
<asp:Repeater ID="rpt_kinds" runat="server" DataSourceID="xk"><ItemTemplate>
<h4><%# XPath("@n") %> <a target="ed" href="_edit_update.aspx?types=<%# XPath("@id") %>&staffid=<%: Request.QueryString["staffid"] %>">添加</a></h4>
<asp:HiddenField ID="t" runat="server" Value='<%# XPath("@id") %>' />
<asp:SqlDataSource ID="ds" runat="server" ConnectionString="<%$ ConnectionStrings:connectionstring %>" SelectCommand="select * from hr_6 where staffid=@staffid and types=@types order by from1">
<SelectParameters><asp:QueryStringParameter Name="staffid" QueryStringField="staffid" Type="Int32" /><asp:ControlParameter Name="types" ControlID="t" PropertyName="Value" /></SelectParameters></asp:SqlDataSource>
<table border="1"><asp:Repeater runat="server" DataSourceID="ds"><ItemTemplate><tr><td><%# Eval("from1","{0:yyyy-MM-dd}") %> ~ <%# Eval("to1","{0:yyyy-MM-dd}") %></td><td><%# Eval("school") %></td><td><%# Eval("company") %></td><td><%# Eval("degree") %></td><td><%# Eval("majorin") %></td><td><%# Eval("note") %></td>
<td><a href="<%# Eval("attach1") %>"><%# Eval("filename1") %></a> <a href="<%# Eval("attach2") %>"><%# Eval("filename2") %></a></td>
<td><a target="ed" href="_edit_update.aspx?types=<%# Eval("types") %>&staffid=<%# Eval("staffid") %>&id=<%# Eval("id") %>">编辑</a></td></tr></ItemTemplate></asp:Repeater></table>
</ItemTemplate></asp:Repeater>
<iframe name="ed" style="width:100%;height:320px;border:0"></iframe>
</asp:Content>
