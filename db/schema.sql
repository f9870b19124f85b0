-- Tables of the system schema (the [SystemEntity] maps) and of the client schemas, with only the
-- columns that some job reads or writes. Idempotent.
SET client_min_messages = warning;

CREATE SCHEMA IF NOT EXISTS norrevan;

CREATE SEQUENCE IF NOT EXISTS norrevan.clients_seq START 1000;
CREATE TABLE IF NOT EXISTS norrevan.clients (
    id integer PRIMARY KEY DEFAULT nextval('norrevan.clients_seq'),
    clientname varchar(255),
    maps_current integer NOT NULL DEFAULT 0,
    maps_max integer NOT NULL DEFAULT 0,
    users_current integer NOT NULL DEFAULT 0,
    users_max integer NOT NULL DEFAULT 0,
    features_current integer NOT NULL DEFAULT 0,
    features_max integer NOT NULL DEFAULT 0,
    upload_current bigint NOT NULL DEFAULT 0,
    upload_max bigint NOT NULL DEFAULT 0,
    clientscheme varchar(255),
    aws_bucket varchar(255),
    aws_key varchar(255),
    aws_secret varchar(255),
    logo varchar(255),
    plan varchar(50),
    locked boolean NOT NULL DEFAULT false,
    expires timestamp NOT NULL DEFAULT now(),
    created timestamp NOT NULL DEFAULT now(),
    extra_tools varchar(255)
);

CREATE SEQUENCE IF NOT EXISTS norrevan.users_seq;
CREATE TABLE IF NOT EXISTS norrevan.users (
    id integer PRIMARY KEY DEFAULT nextval('norrevan.users_seq'),
    username varchar(255),
    userlogin varchar(255) NOT NULL UNIQUE,
    userpassword varchar(255),
    userrole varchar(50),
    datum varchar(50),
    unitdistance varchar(50),
    unitperimeter varchar(50),
    unitarea varchar(50),
    coordinateformat varchar(50),
    coordinateinitialformat varchar(50),
    usensewformat boolean NOT NULL DEFAULT false,
    azimutformat varchar(50),
    userdescription varchar(255),
    usergroup varchar(255),
    userclient integer REFERENCES norrevan.clients (id),
    useremail varchar(255)
);

CREATE TABLE IF NOT EXISTS norrevan.sessions (
    id serial PRIMARY KEY,
    client integer,
    userlogin varchar(255),
    ip varchar(255),
    sessionid varchar(64),
    created timestamp,
    expires timestamp,
    details text,
    app varchar(50)
);

CREATE TABLE IF NOT EXISTS norrevan.resetpasswordrequests (
    id serial PRIMARY KEY,
    userid integer REFERENCES norrevan.users (id),
    requestdate timestamp,
    expireddate timestamp,
    code varchar(64),
    expired boolean NOT NULL DEFAULT false
);

CREATE SEQUENCE IF NOT EXISTS norrevan.billing_seq;
CREATE TABLE IF NOT EXISTS norrevan.billing (
    id integer PRIMARY KEY DEFAULT nextval('norrevan.billing_seq'),
    client integer REFERENCES norrevan.clients (id),
    token varchar(255),
    active boolean NOT NULL DEFAULT false,
    billing_id varchar(255),
    status varchar(255),
    plan varchar(50),
    users integer NOT NULL DEFAULT 0,
    features integer NOT NULL DEFAULT 0,
    scenarios integer NOT NULL DEFAULT 0,
    storage bigint NOT NULL DEFAULT 0,
    accepted boolean NOT NULL DEFAULT false,
    created timestamp,
    billing_period varchar(50),
    billing_frequency integer NOT NULL DEFAULT 0,
    billing_value double precision NOT NULL DEFAULT 0,
    billing_description varchar(255),
    billing_start_date timestamp,
    next_billing_date timestamp,
    debt_amount double precision NOT NULL DEFAULT 0,
    debt_billing_date timestamp,
    debt_billing_fails integer NOT NULL DEFAULT 0
);

CREATE SEQUENCE IF NOT EXISTS norrevan.payments_seq;
CREATE TABLE IF NOT EXISTS norrevan.payments (
    id integer PRIMARY KEY DEFAULT nextval('norrevan.payments_seq'),
    client integer REFERENCES norrevan.clients (id),
    billing_id varchar(255),
    plan varchar(50),
    value double precision NOT NULL DEFAULT 0,
    create_date timestamp,
    start_date timestamp,
    expire_date timestamp
);

CREATE TABLE IF NOT EXISTS norrevan.jobconfig (
    key varchar(255) PRIMARY KEY,
    value varchar(255)
);
INSERT INTO norrevan.jobconfig (key, value) VALUES ('BILLING_RUN_DATE', ''), ('BILLING_RUN_CLIENT', '')
    ON CONFLICT (key) DO NOTHING;

CREATE TABLE IF NOT EXISTS norrevan.jobqueue (
    id serial PRIMARY KEY,
    queuetype varchar(255),
    request text,
    client integer,
    requester varchar(255),
    complete boolean NOT NULL DEFAULT false,
    success boolean,
    response text,
    startdate timestamp,
    enddate timestamp
);

CREATE SEQUENCE IF NOT EXISTS norrevan.webmaps_seq;
CREATE TABLE IF NOT EXISTS norrevan.webmaps (
    id integer PRIMARY KEY DEFAULT nextval('norrevan.webmaps_seq'),
    mapclient integer REFERENCES norrevan.clients (id),
    mapid integer NOT NULL,
    mapkey bigint NOT NULL
);

CREATE OR REPLACE FUNCTION norrevan.utmzone(geometry) RETURNS integer AS $$
    SELECT CASE WHEN ST_Y($1) < 0 THEN 32700 ELSE 32600 END + ceil((ST_X($1) + 180) / 6)::integer
$$ LANGUAGE sql IMMUTABLE STRICT;

-- Client 42's schema, the client of SyncManager's list that the tests and the example use.
CREATE SCHEMA IF NOT EXISTS gcclient42;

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

-- SyncManager's point layers of client 42: "Ambulante" 1614, "Bar e Restaurantes" 1615, "Calçadas" 1616,
-- "Publicidade" 1617 and "Terrenos Baldios" 1618. Each layer (the id the SyncLib sends as targetLayer)
-- lies over the point feature of the same id, with the columns it sends; 1618 sends datecol01 only.
CREATE TEMP TABLE seedcolumns (id, columnname, columntype) AS
    SELECT l, c, t FROM generate_series(1614, 1618) AS l, (VALUES ('datecol01', 'D'), ('textcol01', 'S')) AS v (c, t)
    WHERE l < 1618 OR c = 'datecol01';
INSERT INTO gcclient42.features (id, geomtype, tablescheme, tablename, tablesequence, rowsequence)
    SELECT l, 'POINT', 'gcclient42', 'featurerows', 'featurerows_id_seq', 'featurerows_row_seq'
    FROM generate_series(1614, 1618) AS l
    ON CONFLICT (id) DO NOTHING;
INSERT INTO gcclient42.featurecolumns (featureid, columnname)
    SELECT s.id, s.columnname FROM (SELECT id, 'featurerowid' AS columnname FROM seedcolumns
        UNION SELECT id, columnname FROM seedcolumns) AS s
    WHERE NOT EXISTS (SELECT 1 FROM gcclient42.featurecolumns f WHERE f.featureid = s.id);
INSERT INTO gcclient42.layers (id, mapid, featureid) SELECT l, 0, l FROM generate_series(1614, 1618) AS l ON CONFLICT (id) DO NOTHING;
DO $$ BEGIN
    PERFORM setval(pg_get_serial_sequence('gcclient42.layers', 'id'), GREATEST(1618, (SELECT max(id) FROM gcclient42.layers)));
END $$;
INSERT INTO gcclient42.layercolumns (layerid, columnname, columntype)
    SELECT s.id, s.columnname, s.columntype FROM seedcolumns s
    WHERE NOT EXISTS (SELECT 1 FROM gcclient42.layercolumns c WHERE c.layerid = s.id);
DROP TABLE seedcolumns;

CREATE TABLE IF NOT EXISTS gcclient42.photos (
    id serial PRIMARY KEY,
    filename varchar(255),
    description text,
    filepath varchar(255),
    encodedname varchar(255),
    filesize integer,
    dateupload timestamp,
    feature integer,
    rowid integer,
    parent integer,
    epochstamp bigint,
    deleted boolean NOT NULL DEFAULT false
);
