CREATE TABLE [dbo].[Alumnos] (
    [Matricula] NVARCHAR (20) NOT NULL PRIMARY KEY,
    [Nombre] NVARCHAR (50), [APaterno] NVARCHAR (50), [AMaterno] NVARCHAR (50), [RFC] NVARCHAR (13), [CURP] NVARCHAR (18),
    [Sexo] NVARCHAR (10), [clv_estado] INT, [clv_municipio] INT, [clv_localidad] NVARCHAR (10)
);
CREATE TABLE [dbo].[Maestros] (
    [Nomina] NVARCHAR (20) NOT NULL PRIMARY KEY,
    [Nombre] NVARCHAR (50), [APaterno] NVARCHAR (50), [AMaterno] NVARCHAR (50), [RFC] NVARCHAR (13), [CURP] NVARCHAR (18),
    [Sexo] NVARCHAR (10), [clv_estado] INT, [clv_municipio] INT, [clv_localidad] NVARCHAR (10)
);
CREATE TABLE [dbo].[Directivos] (
    [Nomina] NVARCHAR (20) NOT NULL PRIMARY KEY,
    [Nombre] NVARCHAR (50), [APaterno] NVARCHAR (50), [AMaterno] NVARCHAR (50), [RFC] NVARCHAR (13), [CURP] NVARCHAR (18),
    [Sexo] NVARCHAR (10), [clv_estado] INT, [clv_municipio] INT, [clv_localidad] NVARCHAR (10)
);
CREATE TABLE [dbo].[AspNetUsers] (
    [Id] NVARCHAR (128) NOT NULL PRIMARY KEY,
    [Email] NVARCHAR (256) NULL,
    [EmailConfirmed] BIT NOT NULL,
    [PasswordHash] NVARCHAR (256) NULL,
    [SecurityStamp] NVARCHAR (256) NULL,
    [PhoneNumber] NVARCHAR (256) NULL,
    [PhoneNumberConfirmed] BIT NOT NULL,
    [TwoFactorEnabled] BIT NOT NULL,
    [LockoutEndDateUtc] DATETIME NULL,
    [LockoutEnabled] BIT NOT NULL,
    [AccessFailedCount] INT NOT NULL,
    [UserName] NVARCHAR (256) NOT NULL UNIQUE
);
CREATE TABLE [dbo].[AspNetUserLogins] (
    [LoginProvider] NVARCHAR (128) NOT NULL,
    [ProviderKey] NVARCHAR (128) NOT NULL,
    [UserId] NVARCHAR (128) NOT NULL REFERENCES [AspNetUsers] ([Id]),
    PRIMARY KEY ([LoginProvider], [ProviderKey], [UserId])
);
