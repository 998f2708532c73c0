@echo off
rem SQL Server instance MSSQLSERVER: mixed authentication (LoginMode=2), then restart the service
for /f "tokens=3" %%i in ('reg query "HKLM\SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL" /v MSSQLSERVER') do set ID=%%i
reg add "HKLM\SOFTWARE\Microsoft\Microsoft SQL Server\%ID%\MSSQLServer" /v LoginMode /t REG_DWORD /d 2 /f
net stop MSSQLSERVER /y
net start MSSQLSERVER
