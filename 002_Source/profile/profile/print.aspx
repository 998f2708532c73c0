<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.print" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>员工档案</title>
<script>function doc(){var a=document.createElement('a');a.href='data:application/msword;charset=utf-8,'+encodeURIComponent(document.documentElement.outerHTML);a.download='staff.doc';a.click();}</script></head>
<body><form id="form1" runat="server">
<asp:Panel ID="pnl" runat="server"><table border="1">
<tr><td>姓名</td><td><asp:Label ID="displayname" runat="server" /></td></tr>
<tr><td>英文名</td><td><asp:Label ID="enname" runat="server" /></td></tr>
<tr><td>工号</td><td><asp:Label ID="staffcode" runat="server" /></td></tr>
<tr><td>头像</td><td><asp:Literal ID="lbl_avtor" runat="server" /></td></tr>
<tr><td>职务类型</td><td><asp:Label ID="title" runat="server" /></td></tr>
<tr><td>部门</td><td><asp:Label ID="dept" runat="server" /></td></tr>
<tr><td>登录名</td><td><asp:Label ID="username" runat="server" /></td></tr>
<tr><td>性别</td><td><asp:Label ID="sex" runat="server" /></td></tr>
<tr><td>年龄</td><td><asp:Literal ID="age" runat="server" /></td></tr>
<tr><td>办公地点</td><td><asp:Label ID="office" runat="server" /></td></tr>
<tr><td>邮箱</td><td><asp:Label ID="email" runat="server" /></td></tr>
<tr><td>手机</td><td><asp:Label ID="mobile" runat="server" /></td></tr>
<tr><td>电话</td><td><asp:Label ID="tel" runat="server" /></td></tr>
<tr><td>职称</td><td><asp:Label ID="position" runat="server" /></td></tr>
<tr><td>学历</td><td><asp:Label ID="study" runat="server" /></td></tr>
<tr><td>招聘来源</td><td><asp:Label ID="jianlisource" runat="server" /></td></tr>
<tr><td>首次工作日期</td><td><asp:Label ID="firstworkdate" runat="server" /></td></tr>
<tr><td>国籍</td><td><asp:Label ID="country" runat="server" /></td></tr>
<tr><td>民族</td><td><asp:Label ID="nation" runat="server" /></td></tr>
<tr><td>政治面貌</td><td><asp:Label ID="politics" runat="server" /></td></tr>
<tr><td>试用开始</td><td><asp:Label ID="dt_shiyongstart" runat="server" /></td></tr>
<tr><td>籍贯</td><td><asp:Label ID="province2" runat="server" /></td></tr>
<tr><td>出生日期</td><td><asp:Label ID="dt_birthday" runat="server" /></td></tr>
<tr><td>专业</td><td><asp:Label ID="majorin" runat="server" /></td></tr>
<tr><td>试用结束</td><td><asp:Label ID="dt_shiyongend" runat="server" /></td></tr>
<tr><td>用工性质</td><td><asp:Label ID="prop" runat="server" /></td></tr>
<tr><td>职级</td><td><asp:Label ID="rank" runat="server" /></td></tr>
<tr><td>状态</td><td><asp:Label ID="status" runat="server" /></td></tr>
<tr><td>转正日期</td><td><asp:Label ID="zzdate" runat="server" /></td></tr>
<tr><td>毕业学校</td><td><asp:Label ID="graduate" runat="server" /></td></tr>
<tr><td>入职日期</td><td><asp:Label ID="dt_joinin" runat="server" /></td></tr>
<tr><td>离职日期</td><td><asp:Label ID="dt_leavedate" runat="server" /></td></tr>
<tr><td>婚姻</td><td><asp:Label ID="marry" runat="server" /></td></tr>
<tr><td>血型</td><td><asp:Label ID="blood" runat="server" /></td></tr>
<tr><td>子女</td><td><asp:Label ID="haschild" runat="server" /></td></tr>
<tr><td>证件类型</td><td><asp:Label ID="idcardtype" runat="server" /></td></tr>
<tr><td>证件号码</td><td><asp:Label ID="idcard" runat="server" /></td></tr>
<tr><td>私人邮箱</td><td><asp:Label ID="privateemail" runat="server" /></td></tr>
<tr><td>私人手机</td><td><asp:Label ID="privatemobile" runat="server" /></td></tr>
<tr><td>紧急联系人</td><td><asp:Label ID="urgentcontactpeople" runat="server" /></td></tr>
<tr><td>紧急联系电话</td><td><asp:Label ID="urgentcontacttel" runat="server" /></td></tr>
<tr><td>紧急联系人2</td><td><asp:Label ID="urgentcontactpeople2" runat="server" /></td></tr>
<tr><td>紧急联系电话2</td><td><asp:Label ID="urgentcontacttel2" runat="server" /></td></tr>
<tr><td>现住址</td><td><asp:Label ID="address" runat="server" /></td></tr>
<tr><td>户籍地址</td><td><asp:Label ID="address2" runat="server" /></td></tr>
<tr><td>QQ</td><td><asp:Label ID="qq" runat="server" /></td></tr>
<tr><td>社保类型</td><td><asp:Label ID="shebaotype" runat="server" /></td></tr>
<tr><td>社保号</td><td><asp:Label ID="shebaono" runat="server" /></td></tr>
<tr><td>医保号</td><td><asp:Label ID="yibaono" runat="server" /></td></tr>
<tr><td>公积金号</td><td><asp:Label ID="gjjno" runat="server" /></td></tr>
<tr><td>档案编号</td><td><asp:Label ID="profilecode" runat="server" /></td></tr>
<tr><td>合同编号</td><td><asp:Label ID="contractno" runat="server" /></td></tr>
<tr><td>开户银行</td><td><asp:Label ID="bankname" runat="server" /></td></tr>
<tr><td>银行卡号</td><td><asp:Label ID="bankcardno" runat="server" /></td></tr>
<tr><td>备注</td><td><asp:Label ID="note" runat="server" /></td></tr>
<tr><td>教育经历</td><td><asp:Literal ID="edu" runat="server" /></td></tr>
<tr><td>工作经历</td><td><asp:Literal ID="works" runat="server" /></td></tr>
<tr><td>技术职称</td><td><asp:Literal ID="tech" runat="server" /></td></tr>
<tr><td>调动晋升</td><td><asp:Literal ID="promote" runat="server" /></td></tr>
<tr><td>奖惩记录</td><td><asp:Literal ID="jc" runat="server" /></td></tr>
<tr><td>体检及其他</td><td><asp:Literal ID="other" runat="server" /></td></tr>
</table></asp:Panel>
</form></body></html>
