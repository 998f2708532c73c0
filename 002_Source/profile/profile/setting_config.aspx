<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.setting_config" %>
<!DOCTYPE html>
<html><head id="Head1" runat="server"><meta charset="utf-8" /><title>选项设置</title></head>
<body><form id="form1" runat="server">
<asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="id" AutoGenerateColumns="false">
<Columns><asp:CommandField ShowEditButton="true" ShowDeleteButton="true" EditText="编辑" DeleteText="删除" UpdateText="保存" CancelText="取消" /><asp:BoundField DataField="id" HeaderText="编号" ReadOnly="true" /><asp:BoundField DataField="type" HeaderText="类别" /><asp:BoundField DataField="name" HeaderText="名称" /><asp:BoundField DataField="orderid" HeaderText="排序" /></Columns>
</asp:GridView>
<h4>新增选项</h4>
<asp:DetailsView ID="DetailsView1" runat="server" DataSourceID="SqlDataSource1" DefaultMode="Insert" AutoGenerateRows="false">
<Fields><asp:TemplateField HeaderText="类别"><InsertItemTemplate><asp:DropDownList ID="ddl_type" runat="server" SelectedValue='<%# Bind("type") %>'>
<asp:ListItem Value="office">办公地点(office)</asp:ListItem><asp:ListItem Value="title">职务(title)</asp:ListItem><asp:ListItem Value="study">学历(study)</asp:ListItem><asp:ListItem Value="position">职称(position)</asp:ListItem><asp:ListItem Value="rank">职级(rank)</asp:ListItem><asp:ListItem Value="idcardtype">证件类型(idcardtype)</asp:ListItem><asp:ListItem Value="politics">政治面貌(politics)</asp:ListItem><asp:ListItem Value="jianlisource">简历来源(jianlisource)</asp:ListItem><asp:ListItem Value="contractstatus">合同状态(contractstatus)</asp:ListItem>
</asp:DropDownList></InsertItemTemplate></asp:TemplateField>
<asp:BoundField DataField="name" HeaderText="名称" /><asp:BoundField DataField="orderid" HeaderText="排序" />
<asp:CommandField ShowInsertButton="true" InsertText="添加" ShowCancelButton="false" /></Fields></asp:DetailsView>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:connectionstring %>"
 SelectCommand="select id, type, name, orderid from hr_config order by type, orderid, id"
 InsertCommand="insert into hr_config (type, name, orderid) values (@type, @name, isnull(@orderid, 0))"
 UpdateCommand="update hr_config set type=@type, name=@name, orderid=isnull(@orderid, 0) where id=@id"
 DeleteCommand="delete from hr_config where id=@id" />
</form></body></html>
