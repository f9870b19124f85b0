-- Features of client 42 and the table their rows live in (GCGeomService), the layers over them,
-- and norrevan.utmzone. Only the columns some job reads or writes. Idempotent.
SET client_min_messages = warning;

-- SRID of the WGS84 UTM zone of a point: 326zz north of the equator, 327zz south of it.
CREATE OR REPLACE FUNCTION norrevan.utmzone(geometry) RETURNS integer AS $$
    SELECT CASE WHEN ST_Y($1) < 0 THEN 32700 ELSE 32600 END + ceil((ST_X($1) + 180) / 6)::integer
$$ LANGUAGE sql IMMUTABLE STRICT;

CREATE SEQUENCE IF NOT EXISTS gcclient42.features_seq START 100000;
CREATE TABLE IF NOT EXISTS gcclient42.features (
    id integer PRIMARY KEY DEFAULT nextval('gcclient42.features_seq'),
    geomtype varchar(50),
    tablescheme varchar(255),
    tablename varchar(255),
    tablesequence varchar(255),
    rowsequence varchar(255)
);

CREATE TABLE IF NOT EXISTS gcclient42.featurecolumns (
    id serial PRIMARY KEY,
    featureid integer,
    columnname varchar(255)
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

-- The rows of the features that name it; features.tablesequence numbers id, rowsequence featurerowid.
CREATE SEQUENCE IF NOT EXISTS gcclient42.featurerows_id_seq;
CREATE SEQUENCE IF NOT EXISTS gcclient42.featurerows_row_seq;
CREATE TABLE IF NOT EXISTS gcclient42.featurerows (
    id integer PRIMARY KEY,
    featurerowid integer NOT NULL,
    featureid integer NOT NULL,
    epochstamp bigint,
    deleted boolean NOT NULL DEFAULT false,
    filecount integer NOT NULL DEFAULT 0,
    photocount integer NOT NULL DEFAULT 0,
    linkcount integer NOT NULL DEFAULT 0,
    measure double precision,
    the_geom geometry(Geometry, 4326),
    textcol01 varchar(255),
    textcol02 varchar(255),
    datecol01 date,
    numbercol01 double precision
);

-- SyncManager's point layer "Ambulante" of client 42: layer 1614 (the id the SyncLib sends as
-- targetLayer) over point feature 1614, with the columns it sends (datecol01, textcol01).
INSERT INTO gcclient42.features (id, geomtype, tablescheme, tablename, tablesequence, rowsequence)
    VALUES (1614, 'POINT', 'gcclient42', 'featurerows', 'featurerows_id_seq', 'featurerows_row_seq')
    ON CONFLICT (id) DO NOTHING;
INSERT INTO gcclient42.featurecolumns (featureid, columnname)
    SELECT 1614, c FROM unnest(ARRAY['featurerowid', 'datecol01', 'textcol01']) AS c
    WHERE NOT EXISTS (SELECT 1 FROM gcclient42.featurecolumns WHERE featureid = 1614);
INSERT INTO gcclient42.layers (id, mapid, featureid) VALUES (1614, 0, 1614) ON CONFLICT (id) DO NOTHING;
SELECT setval(pg_get_serial_sequence('gcclient42.layers', 'id'), GREATEST(1614, (SELECT max(id) FROM gcclient42.layers)));
INSERT INTO gcclient42.layercolumns (layerid, columnname, columntype)
    SELECT 1614, c, t FROM (VALUES ('datecol01', 'D'), ('textcol01', 'S')) AS v (c, t)
    WHERE NOT EXISTS (SELECT 1 FROM gcclient42.layercolumns WHERE layerid = 1614);
