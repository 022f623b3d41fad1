-- OnlineFIRegistrationDataBase: every table and column the pages use (T-SQL for SQL Server).
CREATE TABLE dbo.Users (UserID INT IDENTITY(1,1) PRIMARY KEY, UserName NVARCHAR(50), Password NVARCHAR(50), Email NVARCHAR(100), Aadhaar NVARCHAR(20));
CREATE TABLE dbo.PanRecord (PanID INT IDENTITY(1,1) PRIMARY KEY, PNumber NVARCHAR(20));
CREATE TABLE dbo.DLRecord (DLID INT IDENTITY(1,1) PRIMARY KEY, DLNumber NVARCHAR(20));
CREATE TABLE dbo.PassportRecord (PassportID INT IDENTITY(1,1) PRIMARY KEY, PassNumber NVARCHAR(20));
CREATE TABLE dbo.StolenMobComplaint (StolenMobID INT IDENTITY(1,1) PRIMARY KEY, FullName NVARCHAR(100), DOB NVARCHAR(20), Gender NVARCHAR(20),
    Email NVARCHAR(100), IDProof NVARCHAR(50), IDNumber NVARCHAR(50), AltMobile NVARCHAR(20), Address NVARCHAR(500), State NVARCHAR(50),
    City NVARCHAR(50), Pin NVARCHAR(10), DOO NVARCHAR(20), POO NVARCHAR(200), StateOO NVARCHAR(50), CityOO NVARCHAR(50), Company NVARCHAR(50),
    Model NVARCHAR(50), IMEI NVARCHAR(20), Mobile NVARCHAR(20), SPN NVARCHAR(50), BriefDes NVARCHAR(4000), ComplainNum INT);
CREATE TABLE dbo.ComplaintData (ComplainID INT IDENTITY(1,1) PRIMARY KEY, ComplainNum INT, FullName NVARCHAR(100), Mobile NVARCHAR(20),
    Subject NVARCHAR(50), SubDes NVARCHAR(4000));
CREATE TABLE dbo.UpdateStatus (UpdateID INT IDENTITY(1,1) PRIMARY KEY, FullName NVARCHAR(100), Mobile NVARCHAR(20), Subject NVARCHAR(50),
    SubDes NVARCHAR(4000), UpStatus NVARCHAR(500), ComplainNum INT);

-- Sample data: no page adds users or ID records.
INSERT INTO dbo.Users (UserName, Password, Email, Aadhaar) VALUES ('ravi', 'ravi@123', 'ravi.kumar@gmail.com', '123456789012');
INSERT INTO dbo.PanRecord (PNumber) VALUES ('ABCDE1234F');
INSERT INTO dbo.DLRecord (DLNumber) VALUES ('MH0120150001234');
INSERT INTO dbo.PassportRecord (PassNumber) VALUES ('J8369854');
