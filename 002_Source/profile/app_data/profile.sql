CREATE TABLE hr_dept (id int IDENTITY(1,1) PRIMARY KEY, pid int NOT NULL DEFAULT 0, deptname nvarchar(200) NULL, orderid int NULL DEFAULT 0, path nvarchar(200) NULL, fulldeptname nvarchar(1000) NULL)
GO
CREATE TABLE hr_deptadmin (id int IDENTITY(1,1) PRIMARY KEY, uid int NOT NULL, deptid int NOT NULL)
GO
CREATE TABLE hr_profiles (staffid int IDENTITY(1,1) PRIMARY KEY,
 displayname nvarchar(100) NULL, enname nvarchar(100) NULL, staffcode nvarchar(50) NULL, title nvarchar(100) NULL,
 deptid int NULL, dept nvarchar(200) NULL, sex nvarchar(10) NULL, nation nvarchar(50) NULL, office nvarchar(100) NULL,
 email nvarchar(200) NULL, mobile nvarchar(50) NULL, tel nvarchar(50) NULL, fax nvarchar(50) NULL,
 idcardtype nvarchar(50) NULL, idcard nvarchar(50) NULL, birthday datetime NULL, province2 nvarchar(50) NULL,
 address2 nvarchar(200) NULL, country nvarchar(50) NULL, joinin datetime NULL, leavedate datetime NULL,
 leavereason nvarchar(200) NULL, leavetype nvarchar(50) NULL, status nvarchar(20) NULL, prop nvarchar(20) NULL,
 jianlisource nvarchar(100) NULL, position nvarchar(100) NULL, rank nvarchar(100) NULL, politics nvarchar(50) NULL,
 duty nvarchar(100) NULL, qualification nvarchar(100) NULL,
 shiyongstart datetime NULL, shiyongend datetime NULL, zzdate datetime NULL, htstart datetime NULL, htend datetime NULL,
 firstworkdate datetime NULL, graduate nvarchar(200) NULL, majorin nvarchar(200) NULL, study nvarchar(50) NULL,
 marry nvarchar(20) NULL, haschild nvarchar(20) NULL, blood nvarchar(20) NULL, privatemobile nvarchar(50) NULL,
 privateemail nvarchar(200) NULL, username nvarchar(100) NULL, pwd nvarchar(100) NULL, roles nvarchar(500) NULL,
 qq nvarchar(50) NULL, weixin nvarchar(100) NULL, address nvarchar(200) NULL,
 urgentcontactpeople nvarchar(100) NULL, urgentcontacttel nvarchar(50) NULL,
 urgentcontactpeople2 nvarchar(100) NULL, urgentcontacttel2 nvarchar(50) NULL,
 shebaotype nvarchar(50) NULL, shebaono nvarchar(100) NULL, yibaono nvarchar(100) NULL, gjjno nvarchar(100) NULL,
 bankname nvarchar(200) NULL, bankcardno nvarchar(100) NULL, contractno nvarchar(100) NULL,
 contractbelongto nvarchar(200) NULL, profilecode nvarchar(100) NULL, note nvarchar(max) NULL, avtor nvarchar(500) NULL,
 opusername nvarchar(100) NULL, opuid int NULL, opdate datetime NULL, lastopusername nvarchar(100) NULL,
 lastupdate datetime NULL, isdelete int NOT NULL DEFAULT 0)
GO
CREATE VIEW v_profile AS SELECT p.*, d.fulldeptname FROM hr_profiles p LEFT JOIN hr_dept d ON p.deptid = d.id
GO
CREATE TABLE hr_6 (id int IDENTITY(1,1) PRIMARY KEY, staffid int NOT NULL, types nvarchar(20) NULL,
 from1 datetime NULL, to1 datetime NULL, school nvarchar(200) NULL, company nvarchar(200) NULL, degree nvarchar(200) NULL,
 majorin nvarchar(200) NULL, note nvarchar(max) NULL, attach1 nvarchar(500) NULL, attach2 nvarchar(500) NULL,
 filename1 nvarchar(200) NULL, filename2 nvarchar(200) NULL)
GO
CREATE TABLE hr_history (id int IDENTITY(1,1) PRIMARY KEY, uid int NOT NULL, edu nvarchar(max) NULL, works nvarchar(max) NULL,
 tech nvarchar(max) NULL, promote nvarchar(max) NULL, jc nvarchar(max) NULL, other nvarchar(max) NULL)
GO
CREATE TABLE hr_docs (id int IDENTITY(1,1) PRIMARY KEY, staffid int NULL, samaccount nvarchar(200) NULL, history image NULL,
 filename nvarchar(200) NULL, ext nvarchar(200) NULL, length int NULL, contenttype nvarchar(200) NULL, size float NULL,
 doctype nvarchar(200) NULL, docname nvarchar(200) NULL, docno nvarchar(200) NULL, isdelete int NOT NULL DEFAULT 0,
 guid nvarchar(100) NULL)
GO
CREATE TABLE hr_jl_database (id int IDENTITY(1,1) PRIMARY KEY, adddate datetime NULL, opusername nvarchar(100) NULL,
 docid int NULL, note nvarchar(500) NULL, filename nvarchar(200) NULL, jianlisource nvarchar(100) NULL,
 isdelete int NOT NULL DEFAULT 0)
GO
CREATE TABLE hr_config (id int IDENTITY(1,1) PRIMARY KEY, type nvarchar(50) NOT NULL, name nvarchar(200) NOT NULL,
 orderid int NOT NULL DEFAULT 0)
GO
CREATE TABLE hr_contracts (id int IDENTITY(1,1) PRIMARY KEY, staffid int NULL, displayname nvarchar(100) NULL,
 contractno nvarchar(100) NULL, contractname nvarchar(200) NULL, starttime datetime NULL, endtime datetime NULL,
 contractstatus nvarchar(50) NULL, note nvarchar(max) NULL, isdelete int NOT NULL DEFAULT 0)
GO
CREATE TABLE hr_courses (id int IDENTITY(1,1) PRIMARY KEY, courseno nvarchar(50) NULL, coursename nvarchar(200) NULL,
 coursetype nvarchar(50) NULL, faceto nvarchar(100) NULL, teacher nvarchar(100) NULL, during nvarchar(50) NULL,
 note nvarchar(max) NULL, isdelete int NOT NULL DEFAULT 0)
GO
CREATE TABLE hr_courses_detail (id int IDENTITY(1,1) PRIMARY KEY, courseno nvarchar(50) NULL, coursename nvarchar(200) NULL,
 coursetype nvarchar(50) NULL, faceto nvarchar(100) NULL, during nvarchar(50) NULL, place nvarchar(200) NULL,
 organize nvarchar(200) NULL, teacher nvarchar(100) NULL, datetime datetime NULL)
GO
CREATE TABLE hr_learning_users (id int IDENTITY(1,1) PRIMARY KEY, lid int NOT NULL, uid int NOT NULL)
GO
CREATE TABLE staff_images (id int IDENTITY(1,1) PRIMARY KEY, staffid int NOT NULL, title nvarchar(200) NULL,
 url nvarchar(500) NULL, adddate datetime NULL)
GO
INSERT INTO hr_config (type, name, orderid) VALUES (N'office', N'北京', 1)
INSERT INTO hr_config (type, name, orderid) VALUES (N'office', N'上海', 2)
INSERT INTO hr_config (type, name, orderid) VALUES (N'office', N'广州', 3)
INSERT INTO hr_config (type, name, orderid) VALUES (N'office', N'深圳', 4)
INSERT INTO hr_config (type, name, orderid) VALUES (N'title', N'管理人员', 1)
INSERT INTO hr_config (type, name, orderid) VALUES (N'title', N'技术人员', 2)
INSERT INTO hr_config (type, name, orderid) VALUES (N'title', N'销售人员', 3)
INSERT INTO hr_config (type, name, orderid) VALUES (N'title', N'行政人员', 4)
INSERT INTO hr_config (type, name, orderid) VALUES (N'study', N'博士', 1)
INSERT INTO hr_config (type, name, orderid) VALUES (N'study', N'硕士', 2)
INSERT INTO hr_config (type, name, orderid) VALUES (N'study', N'本科', 3)
INSERT INTO hr_config (type, name, orderid) VALUES (N'study', N'大专', 4)
INSERT INTO hr_config (type, name, orderid) VALUES (N'study', N'高中', 5)
INSERT INTO hr_config (type, name, orderid) VALUES (N'position', N'高级', 1)
INSERT INTO hr_config (type, name, orderid) VALUES (N'position', N'中级', 2)
INSERT INTO hr_config (type, name, orderid) VALUES (N'position', N'初级', 3)
INSERT INTO hr_config (type, name, orderid) VALUES (N'position', N'无', 4)
INSERT INTO hr_config (type, name, orderid) VALUES (N'rank', N'一级', 1)
INSERT INTO hr_config (type, name, orderid) VALUES (N'rank', N'二级', 2)
INSERT INTO hr_config (type, name, orderid) VALUES (N'rank', N'三级', 3)
INSERT INTO hr_config (type, name, orderid) VALUES (N'idcardtype', N'身份证', 1)
INSERT INTO hr_config (type, name, orderid) VALUES (N'idcardtype', N'护照', 2)
INSERT INTO hr_config (type, name, orderid) VALUES (N'idcardtype', N'港澳通行证', 3)
INSERT INTO hr_config (type, name, orderid) VALUES (N'politics', N'中共党员', 1)
INSERT INTO hr_config (type, name, orderid) VALUES (N'politics', N'共青团员', 2)
INSERT INTO hr_config (type, name, orderid) VALUES (N'politics', N'群众', 3)
INSERT INTO hr_config (type, name, orderid) VALUES (N'jianlisource', N'招聘网站', 1)
INSERT INTO hr_config (type, name, orderid) VALUES (N'jianlisource', N'内部推荐', 2)
INSERT INTO hr_config (type, name, orderid) VALUES (N'jianlisource', N'校园招聘', 3)
INSERT INTO hr_config (type, name, orderid) VALUES (N'jianlisource', N'猎头', 4)
INSERT INTO hr_config (type, name, orderid) VALUES (N'contractstatus', N'有效', 1)
INSERT INTO hr_config (type, name, orderid) VALUES (N'contractstatus', N'到期', 2)
INSERT INTO hr_config (type, name, orderid) VALUES (N'contractstatus', N'终止', 3)
GO
INSERT INTO hr_profiles (username, displayname, roles, pwd) VALUES (N'admin', N'管理员', N'administrators', N'0192023A7BBD73250516F069DF18B500')
