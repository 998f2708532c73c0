<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.jl_list" MasterPageFile="~/profile/profile.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>简历库</h3> <a href="staff_jl_insert.aspx">上传简历</a>
<p>文件名 <asp:TextBox ID="txt_title" runat="server" /> 备注 <asp:TextBox ID="txt_note" runat="server" />
上传日期 <asp:TextBox ID="txt_from" runat="server" placeholder="yyyy-mm-dd" /> 至 <asp:TextBox ID="txt_to" runat="server" placeholder="yyyy-mm-dd" />
<asp:Button ID="Button2" runat="server" Text="查询" OnClick="btn_search_Click" />
<asp:LinkButton ID="btn_del" runat="server" Text="删除选中" OnClick="btnDel_Click" OnClientClick="return confirm('确定删除选中的简历?');" /></p>
<asp:ListView ID="ListView1" runat="server">
<LayoutTemplate><table border="1" cellpadding="3" style="border-collapse:collapse">
<tr><th></th><th>文件名</th><th>备注</th><th>简历来源</th><th>上传人</th><th>上传日期</th></tr>
<tr id="itemPlaceholder" runat="server" /></table></LayoutTemplate>
<ItemTemplate><tr><td><input type="checkbox" name="hf_ids" value="<%# Eval("id") %>" /></td>
<td><a href="Binn.ashx?id=<%# Eval("docid") %>&amp;guid=<%# Eval("guid") %>" target="_blank"><%# Server.HtmlEncode(Eval("filename") + "") %></a></td>
<td><%# Server.HtmlEncode(Eval("note") + "") %></td><td><%# Eval("jianlisource") %></td><td><%# Eval("opusername") %></td><td><%# Eval("adddate", "{0:yyyy-MM-dd HH:mm}") %></td></tr></ItemTemplate>
<EmptyDataTemplate>没有简历</EmptyDataTemplate>
</asp:ListView>
<asp:DataPager ID="DataPager1" runat="server" PagedControlID="ListView1" PageSize="20"><Fields><asp:NumericPagerField /></Fields></asp:DataPager>
</asp:Content>
