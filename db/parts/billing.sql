-- Billing, payment history and background jobs (BillingBus, JobBus). Idempotent.
SET client_min_messages = warning;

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
