<%@ Page Language="C#" AutoEventWireup="true" Inherits="learning.learning.staff_staff_addeditprofile" MasterPageFile="~/profile/Staff.Master" %>
<%@ Register Src="~/UserControls/staff_bottom.ascx" TagPrefix="uc" TagName="staff_bottom" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder2" runat="server">
<script src="../UserControls/staff_js.aspx?staffid=<%: staffid %>"></script>
<p><asp:Label ID="lbl_avtor" runat="server" Text="头像" /> <img id="img_avtor" src="<%: avtor %>" alt="" width="100" />
<input type="file" accept="image/*" onchange="upAvtor(this)" /><input type="hidden" name="avtor_url" id="avtor_url" value="" /></p>
<script>function upAvtor(f){var d=new FormData();d.append('file',f.files[0]);fetch('_uploadfile.ashx',{method:'POST',body:d,credentials:'same-origin'}).then(function(r){return r.json();}).then(function(j){setAvtor(j.id);});}</script>
<asp:Panel ID="pnl" runat="server"><table>
<tr><td>姓名</td><td><asp:TextBox ID="displayname" runat="server" /><asp:Label ID="Label1" runat="server" Text="*" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="displayname" ErrorMessage="请填写姓名" /></td></tr>
<tr><td>英文名</td><td><asp:TextBox ID="enname" runat="server" /></td></tr>
<tr><td>工号</td><td><asp:TextBox ID="staffcode" runat="server" /></td></tr>
<tr><td>职务类型</td><td><asp:DropDownList ID="ddl_title" runat="server" /></td></tr>
<tr><td>部门</td><td><asp:DropDownList ID="ddl_deptid" runat="server" /><asp:RequiredFieldValidator ID="rf_dept" runat="server" ControlToValidate="ddl_deptid" ErrorMessage="请选择部门" /></td></tr>
<tr><td>性别</td><td><asp:RadioButtonList ID="rbl_sex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>民族</td><td><asp:TextBox ID="nation" runat="server" /></td></tr>
<tr><td>办公地点</td><td><asp:DropDownList ID="ddl_office" runat="server" /></td></tr>
<tr><td>邮箱</td><td><asp:TextBox ID="email" runat="server" /></td></tr>
<tr><td>手机</td><td><asp:TextBox ID="mobile" runat="server" /></td></tr>
<tr><td>电话</td><td><asp:TextBox ID="tel" runat="server" /></td></tr>
<tr><td>传真</td><td><asp:TextBox ID="fax" runat="server" /></td></tr>
<tr><td>证件类型</td><td><asp:DropDownList ID="ddl_idcardtype" runat="server" /></td></tr>
<tr><td>证件号码</td><td><asp:TextBox ID="idcard" runat="server" /></td></tr>
<tr><td>出生日期</td><td><asp:TextBox ID="dt_birthday" runat="server" /> 年龄 <asp:Label ID="age" runat="server" /></td></tr>
<tr><td>籍贯</td><td><asp:TextBox ID="province2" runat="server" /></td></tr>
<tr><td>户籍地址</td><td><asp:TextBox ID="address2" runat="server" /></td></tr>
<tr><td>国籍</td><td><asp:TextBox ID="country" runat="server" /></td></tr>
<tr><td>入职日期</td><td><asp:TextBox ID="dt_joinin" runat="server" /></td></tr>
<tr><td>离职日期</td><td><asp:TextBox ID="dt_leavedate" runat="server" /></td></tr>
<tr><td>离职原因</td><td><asp:TextBox ID="leavereason" runat="server" /></td></tr>
<tr><td>状态</td><td><asp:RadioButtonList ID="rbl_status" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>在职</asp:ListItem><asp:ListItem>离职</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>用工性质</td><td><asp:RadioButtonList ID="rbl_prop" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>正式</asp:ListItem><asp:ListItem>试用</asp:ListItem><asp:ListItem>实习</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>招聘来源</td><td><asp:DropDownList ID="ddl_jianlisource" runat="server" /></td></tr>
<tr><td>职称</td><td><asp:DropDownList ID="ddl_position" runat="server" /></td></tr>
<tr><td>职级</td><td><asp:DropDownList ID="ddl_rank" runat="server" /></td></tr>
<tr><td>政治面貌</td><td><asp:DropDownList ID="ddl_politics" runat="server" /></td></tr>
<tr><td>试用开始</td><td><asp:TextBox ID="dt_shiyongstart" runat="server" /></td></tr>
<tr><td>试用结束</td><td><asp:TextBox ID="dt_shiyongend" runat="server" /></td></tr>
<tr><td>转正日期</td><td><asp:TextBox ID="dt_zzdate" runat="server" /></td></tr>
<tr><td>合同开始</td><td><asp:TextBox ID="dt_htstart" runat="server" /></td></tr>
<tr><td>合同结束</td><td><asp:TextBox ID="dt_htend" runat="server" /></td></tr>
<tr><td>首次工作日期</td><td><asp:TextBox ID="dt_firstworkdate" runat="server" /></td></tr>
<tr><td>毕业学校</td><td><asp:TextBox ID="graduate" runat="server" /></td></tr>
<tr><td>专业</td><td><asp:TextBox ID="majorin" runat="server" /></td></tr>
<tr><td>学历</td><td><asp:DropDownList ID="ddl_study" runat="server" /></td></tr>
<tr><td>婚姻</td><td><asp:RadioButtonList ID="rbl_marry" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>未婚</asp:ListItem><asp:ListItem>已婚</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>子女</td><td><asp:RadioButtonList ID="rbl_haschild" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>无</asp:ListItem><asp:ListItem>有</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>血型</td><td><asp:TextBox ID="blood" runat="server" /></td></tr>
<tr><td>私人手机</td><td><asp:TextBox ID="privatemobile" runat="server" /></td></tr>
<tr><td>私人邮箱</td><td><asp:TextBox ID="privateemail" runat="server" /></td></tr>
<tr><td>登录名</td><td><asp:TextBox ID="username" runat="server" /></td></tr>
<tr><td>QQ</td><td><asp:TextBox ID="qq" runat="server" /></td></tr>
<tr><td>微信</td><td><asp:TextBox ID="weixin" runat="server" /></td></tr>
<tr><td>现住址</td><td><asp:TextBox ID="address" runat="server" /></td></tr>
<tr><td>紧急联系人</td><td><asp:TextBox ID="urgentcontactpeople" runat="server" /></td></tr>
<tr><td>紧急联系电话</td><td><asp:TextBox ID="urgentcontacttel" runat="server" /></td></tr>
<tr><td>紧急联系人2</td><td><asp:TextBox ID="urgentcontactpeople2" runat="server" /></td></tr>
<tr><td>紧急联系电话2</td><td><asp:TextBox ID="urgentcontacttel2" runat="server" /></td></tr>
<tr><td>社保类型</td><td><asp:RadioButtonList ID="rbl_shebaotype" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>城镇</asp:ListItem><asp:ListItem>农村</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>社保号</td><td><asp:TextBox ID="shebaono" runat="server" /></td></tr>
<tr><td>医保号</td><td><asp:TextBox ID="yibaono" runat="server" /></td></tr>
<tr><td>公积金号</td><td><asp:TextBox ID="gjjno" runat="server" /></td></tr>
<tr><td>开户银行</td><td><asp:TextBox ID="bankname" runat="server" /></td></tr>
<tr><td>银行卡号</td><td><asp:TextBox ID="bankcardno" runat="server" /></td></tr>
<tr><td>合同编号</td><td><asp:TextBox ID="contractno" runat="server" /></td></tr>
<tr><td>合同归属</td><td><asp:TextBox ID="contractbelongto" runat="server" /></td></tr>
<tr><td>档案编号</td><td><asp:TextBox ID="profilecode" runat="server" /></td></tr>
<tr><td>备注</td><td><asp:TextBox ID="note" runat="server" TextMode="MultiLine" /></td></tr>
</table></asp:Panel>
<asp:PlaceHolder ID="ph_new" runat="server"><asp:Button ID="add" runat="server" Text="保存" OnClick="add_Click" /></asp:PlaceHolder>
<asp:PlaceHolder ID="ph_edit" runat="server"><asp:Button ID="update" runat="server" Text="保存" OnClick="update_Click" />
<asp:Button ID="del" runat="server" Text="删除" OnClick="del_Click" CausesValidation="false" OnClientClick="return confirm('确定删除?');" />
<a href="detail.aspx?staffid=<%: staffid %>" target="_blank">查看</a> <a href="print.aspx?staffid=<%: staffid %>" target="_blank">打印</a> <a href="Pdf_Action.aspx?staffid=<%: staffid %>">PDF</a></asp:PlaceHolder>
<uc:staff_bottom ID="staff_bottom1" runat="server" />
</asp:Content>
