// 入职离职统计: 按筛选条件拼出 ajax_profile_leavejoin/stat_by_xxx.aspx 的参数, 结果在 iframe ifr_stat 中显示
function jl_el(id) { return document.querySelector('[id$="' + id + '"]'); }
// 选中项: 复选框取标签文字, 单选按钮取值; 以;分隔
function jl_checked(ids) {
    var s = '';
    ids.split(',').forEach(function (id) {
        var l = jl_el(id) ? jl_el(id).getElementsByTagName('input') : [];
        for (var i = 0; i < l.length; i++) if (l[i].checked) {
            var lb = document.querySelector('label[for="' + l[i].id + '"]');
            s += (l[i].type == 'radio' || !lb ? l[i].value : lb.textContent) + ';';
        }
    });
    return s;
}
// page: stat_by_xxx.aspx; params: {参数名: 控件id(以,分隔)}
function jl_stat(page, params) {
    var timetype = jl_checked('ddl_timetypes').replace(';', '') || 'year', m1 = jl_el('ddl_frommonth'), m2 = jl_el('ddl_tomonth');
    var year1 = jl_el('ddl_fromyear').value, year2 = jl_el('ddl_toyear').value;
    if (timetype == 'month') { year1 += '-' + (m1 ? m1.value : 1); year2 += '-' + (m2 ? m2.value : 12); }
    var url = 'ajax_profile_leavejoin/' + page + '?timetype=' + timetype + '&year1=' + year1 + '&year2=' + year2
        + '&depts=' + encodeURIComponent(jl_checked('cb_depts'));
    for (var p in params) url += '&' + p + '=' + encodeURIComponent(jl_checked(params[p]));
    document.getElementById('ifr_stat').src = url;
}
