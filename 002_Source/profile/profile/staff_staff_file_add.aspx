<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.staff_staff_file_add" MasterPageFile="~/profile/Simple.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
类别 <asp:RadioButtonList ID="rbl_types" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Selected="True">合同</asp:ListItem><asp:ListItem>证件</asp:ListItem><asp:ListItem>其他</asp:ListItem></asp:RadioButtonList>
<asp:RequiredFieldValidator ID="rf" runat="server" ControlToValidate="rbl_types" ErrorMessage="请选择类别" /><br />
文件 <asp:FileUpload ID="FileUpload1" runat="server" /> 名称 <asp:TextBox ID="txt_name" runat="server" />
<asp:Button ID="Button1" runat="server" Text="上传" OnClick="btn_upload_Click" />
</asp:Content>
