-- Maps (scenarios) of client 42, their permission, layer and map-service rows, and the published
-- web maps of the system schema. Only the columns some job reads or writes. Idempotent.
SET client_min_messages = warning;

CREATE SEQUENCE IF NOT EXISTS norrevan.webmaps_seq;
CREATE TABLE IF NOT EXISTS norrevan.webmaps (
    id integer PRIMARY KEY DEFAULT nextval('norrevan.webmaps_seq'),
    mapclient integer REFERENCES norrevan.clients (id),
    mapid integer NOT NULL,
    mapkey bigint NOT NULL
);

CREATE TABLE IF NOT EXISTS gcclient42.maps (
    id serial PRIMARY KEY,
    mapname varchar(255),
    mapdescription text,
    mapgroups text,
    layers text,
    zoom integer NOT NULL DEFAULT 0,
    lat varchar(50),
    lng varchar(50),
    mapbase integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS gcclient42.mappermissions (
    id serial PRIMARY KEY,
    userid integer NOT NULL,
    mapid integer NOT NULL
);

CREATE TABLE IF NOT EXISTS gcclient42.layers (
    id serial PRIMARY KEY,
    mapid integer NOT NULL,
    featureid integer NOT NULL
);

CREATE TABLE IF NOT EXISTS gcclient42.layercolumns (
    id serial PRIMARY KEY,
    layerid integer,
    columnname varchar(255),
    defaultvalue text,
    columntype varchar(10)
);

CREATE TABLE IF NOT EXISTS gcclient42.mapservicelayers (
    id serial PRIMARY KEY,
    mapid integer NOT NULL
);

CREATE TABLE IF NOT EXISTS gcclient42.mapservicelayerfolders (
    id serial PRIMARY KEY,
    mapid integer NOT NULL
);
