CREATE TABLE vwreg (
   vwEstId varchar(20) NOT NULL,
   vwMesId bigint NOT NULL,
   vwTotal bigint NULL,
   vwMesDescC varchar(20) NULL,
   vwMesOrd smallint NULL,
   TIPCONS nchar(5) NOT NULL,
   vwEstNom varchar(100) NULL,
   vwEstCol varchar(20) NULL
);
