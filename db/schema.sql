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

-- Client 42's schema, the client of SyncManager's list that the tests and the example use.
CREATE SCHEMA IF NOT EXISTS gcclient42;
