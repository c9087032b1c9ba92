-- Schema of the app's SQLite database (App_Data/MasterWebApp.db); start.sh creates the database from it when missing.
CREATE TABLE t_client (
    client_s INTEGER PRIMARY KEY AUTOINCREMENT,
    client_c INTEGER,
    client_name TEXT,
    client_email TEXT,
    client_phone1 TEXT,
    username TEXT,
    password TEXT,
    statusID INTEGER
);

CREATE TABLE t_membership (
    membership_s INTEGER PRIMARY KEY AUTOINCREMENT,
    client_id INTEGER REFERENCES t_client (client_s),
    membership_date_start DATETIME,
    membership_date_end DATETIME,
    membership_finshed BOOLEAN,
    membership_note TEXT
);

CREATE VIEW VClientMembership AS
SELECT m.membership_s, m.client_id, c.client_name, m.membership_date_start, m.membership_date_end,
       m.membership_finshed, m.membership_note
FROM t_membership m JOIN t_client c ON c.client_s = m.client_id;

CREATE TABLE TScheduleDates (
    dateID INTEGER PRIMARY KEY AUTOINCREMENT,
    scheduleDate DATETIME,
    scheduleDayAr TEXT,
    scheduleDayEn TEXT
);

CREATE TABLE TScheduleTimes (
    scheduleTimeID INTEGER PRIMARY KEY AUTOINCREMENT,
    scheduleTimeAr TEXT,
    scheduleTimeEn TEXT,
    visitCount INTEGER
);

CREATE TABLE TSchState (
    schStateID INTEGER PRIMARY KEY AUTOINCREMENT,
    schStateAr TEXT,
    schStateEn TEXT
);

CREATE TABLE TSchedules (
    scheduleID INTEGER PRIMARY KEY AUTOINCREMENT,
    clientID INTEGER REFERENCES t_client (client_s),
    scheduleDate DATETIME,
    scheduleTimeID INTEGER REFERENCES TScheduleTimes (scheduleTimeID),
    statusID INTEGER,
    schStateID INTEGER REFERENCES TSchState (schStateID),
    used INTEGER,
    dateEnter DATETIME
);

-- The next seven days from the day the database is made.
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 7),
days(w, ar, en) AS (VALUES ('0', 'الأحد', 'Sunday'), ('1', 'الاثنين', 'Monday'), ('2', 'الثلاثاء', 'Tuesday'),
    ('3', 'الأربعاء', 'Wednesday'), ('4', 'الخميس', 'Thursday'), ('5', 'الجمعة', 'Friday'), ('6', 'السبت', 'Saturday'))
INSERT INTO TScheduleDates (scheduleDate, scheduleDayAr, scheduleDayEn)
SELECT datetime('now', 'start of day', '+' || i || ' day'), ar, en
FROM n JOIN days ON w = strftime('%w', 'now', '+' || i || ' day');

INSERT INTO TScheduleTimes (scheduleTimeAr, scheduleTimeEn, visitCount) VALUES
    ('10:00 - 12:00 صباحا', '10:00 - 12:00 AM', 3),
    ('04:00 - 06:00 مساء', '04:00 - 06:00 PM', 1);

INSERT INTO TSchState (schStateAr, schStateEn) VALUES ('جديد', 'New'), ('تم الحضور', 'Attended');
