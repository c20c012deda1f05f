-- Stand-in for the ERP's SQL Server database: the tables and columns the library's SQL uses,
-- in PostgreSQL. TPDOC's first column is neither CODIGO nor TPDSAFT, because PostgreSQL reads
-- "TPDOC tdoc (NOLOCK)" as an alias that renames the first column.

CREATE TABLE TPDOC (
    DESCRICAO varchar(60),
    CODIGO varchar(10) PRIMARY KEY,
    TPDSAFT int
);

CREATE TABLE NOMSERIE (
    TIPODOC varchar(10),
    SERIE varchar(10),
    ORIGEM int,
    PRIMARY KEY (TIPODOC, SERIE)
);

CREATE TABLE u_Kapps_StockDocs (
    Stamp varchar(50) PRIMARY KEY,
    Syncr varchar(1) NOT NULL DEFAULT 'N',
    Status varchar(1)
);

CREATE TABLE u_Kapps_StockLines (
    Stamp varchar(50) PRIMARY KEY,
    InternalStampDoc varchar(50),
    OrigStampHeader varchar(50),
    Ref varchar(50),
    Warehouse varchar(20),
    Lot varchar(50),
    Qty numeric(18, 3),
    MovDate timestamp,
    Validade varchar(8),
    Syncr varchar(1) NOT NULL DEFAULT 'N',
    Status varchar(1),
    SyncrDate timestamp,
    SyncrUser varchar(50)
);

-- SQL Server's built-in GETDATE().
CREATE FUNCTION GETDATE() RETURNS timestamp AS 'SELECT localtimestamp' LANGUAGE sql;
