<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.jl_insert" MasterPageFile="~/profile/profile.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>上传简历</h3> <a href="jl_list.aspx">简历库</a>
<table>
<tr><td>操作人</td><td><asp:TextBox ID="txt_opname" runat="server" ReadOnly="true" /></td></tr>
<tr><td>简历来源</td><td><asp:DropDownList ID="ddl_jlsource" runat="server" /></td></tr>
<tr><td>简历1</td><td><asp:FileUpload ID="fu1" runat="server" /> 备注 <asp:TextBox ID="txt_filename1" runat="server" /></td></tr>
<tr><td>简历2</td><td><asp:FileUpload ID="fu2" runat="server" /> 备注 <asp:TextBox ID="txt_filename2" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="btn_upload" runat="server" Text="上传" OnClick="btn_upload_Click" /></td></tr>
</table>
</asp:Content>
