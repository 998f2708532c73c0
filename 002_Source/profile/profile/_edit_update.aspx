<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.hr_1_edu" MasterPageFile="~/profile/Simple.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table>
<tr><td><asp:Label ID="lbl_from1text" runat="server" Text="起止日期" /></td><td><asp:TextBox ID="from1" runat="server" /> ~ <asp:TextBox ID="to1" runat="server" /></td></tr>
<tr><td><asp:Label ID="lbl_school" runat="server" /></td><td><asp:TextBox ID="school" runat="server" /></td></tr>
<tr><td><asp:Label ID="lbl_company" runat="server" /></td><td><asp:TextBox ID="company" runat="server" /></td></tr>
<tr><td><asp:Label ID="lbl_degree" runat="server" /></td><td><asp:TextBox ID="degree" runat="server" /></td></tr>
<tr><td><asp:Label ID="lbl_majorin" runat="server" /></td><td><asp:TextBox ID="majorin" runat="server" /></td></tr>
<tr><td>附件</td><td><asp:FileUpload ID="f1" runat="server" /> <asp:FileUpload ID="f2" runat="server" /></td></tr>
<tr><td>备注</td><td><asp:TextBox ID="note" runat="server" TextMode="MultiLine" /></td></tr>
</table>
<asp:Button ID="btn_add" runat="server" Text="添加" OnClick="btn_add_Click" /><asp:Button ID="btn_update" runat="server" Text="保存" OnClick="btn_update_Click" />
</asp:Content>
