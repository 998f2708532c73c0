<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.Pop_Dept" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>选择部门</title></head>
<body><form id="form1" runat="server">
<asp:TreeView ID="tv_dept" runat="server" ShowCheckBoxes="All" ShowLines="true" />
<asp:TextBox ID="txt_myid" runat="server" style="display:none" />
<input type="button" id="btn_set" runat="server" value="确定" onclick="setDept()" />
<input type="button" value="关闭" onclick="window.close()" />
<script>
// 树的每个复选框: 同一行的链接 href="#部门id"
function nodes() {
    var r = [], l = document.getElementById('<%= tv_dept.ClientID %>').getElementsByTagName('input');
    for (var i = 0; i < l.length; i++) {
        if (l[i].type != 'checkbox') continue;
        var a = l[i].parentNode, tr = a; while (tr && tr.tagName != 'TR') tr = tr.parentNode;
        var links = (tr || a).getElementsByTagName('a');
        for (var j = 0; j < links.length; j++) {
            var h = links[j].getAttribute('href') || '';
            if (h.charAt(0) == '#') { r.push({ cb: l[i], id: h.substring(1), name: links[j].textContent }); break; }
        }
    }
    return r;
}
function field(w, name) { var l = w.document.querySelectorAll('[id$="' + name + '"]'); return l.length ? l[0] : null; }
// 非管理员只能选自己管理的部门(txt_myid)
var isadmin = <%= isadmin %>, myid = ',' + document.getElementById('<%= txt_myid.ClientID %>').value;
var op = window.opener && !window.opener.closed ? window.opener : null;
var key = op && field(op, 'txt_dept_key') ? ',' + field(op, 'txt_dept_key').value.replace(/;/g, ',') + ',' : '';
nodes().forEach(function (n) {
    if (key.indexOf(',' + n.id + ',') >= 0) n.cb.checked = true;
    if (!isadmin && myid != ',' && myid.indexOf(',' + n.id + ',') < 0) { n.cb.checked = false; n.cb.disabled = true; }
});
// 选中的部门写回打开本页的页面: txt_dept_key(编号, 以,分隔) txt_dept_name(名称)
function setDept() {
    var ids = '', names = '';
    nodes().forEach(function (n) { if (n.cb.checked) { ids += n.id + ','; names += n.name + ','; } });
    if (ids == '') ids = '0';
    names = names.replace(/,$/, '');
    if (op && op.setDept) op.setDept(ids, names);
    else if (op) { if (field(op, 'txt_dept_key')) field(op, 'txt_dept_key').value = ids; if (field(op, 'txt_dept_name')) field(op, 'txt_dept_name').value = names; }
    window.close();
}
</script>
</form></body></html>
