-- Schema of the Galoap store (SQLite), run by GaloapEntities each time it opens the database.
CREATE TABLE IF NOT EXISTS "Game" (
    "GameID" INTEGER PRIMARY KEY AUTOINCREMENT,
    "Title" nvarchar NOT NULL,
    "Description" nvarchar,
    "Logo" nvarchar,
    "JSLibrary" nvarchar
);
CREATE TABLE IF NOT EXISTS "User" (
    "UserID" INTEGER PRIMARY KEY AUTOINCREMENT,
    "Name" nvarchar,
    "LastName" nvarchar,
    "NickName" nvarchar NOT NULL,
    "Email" nvarchar NOT NULL,
    "Password" nvarchar NOT NULL,
    "BirthDate" datetime,
    "Sex" bit,
    "Nationality" nvarchar,
    "AD" nvarchar
);
CREATE TABLE IF NOT EXISTS "UserGame" (
    "UserID" integer NOT NULL REFERENCES "User" ("UserID"),
    "GameID" integer NOT NULL REFERENCES "Game" ("GameID"),
    "ranking" real NOT NULL,
    PRIMARY KEY ("UserID", "GameID")
);
CREATE TABLE IF NOT EXISTS "GameSession" (
    "GameSessionID" INTEGER PRIMARY KEY AUTOINCREMENT,
    "Type" nvarchar NOT NULL,
    "Level" int NOT NULL,
    "Score" int NOT NULL,
    "Terminated" bit NOT NULL,
    "Date" datetime NOT NULL,
    "GameID" integer REFERENCES "Game" ("GameID"),
    "UserID" integer REFERENCES "User" ("UserID")
);
CREATE TABLE IF NOT EXISTS "Question" (
    "QuestionID" INTEGER PRIMARY KEY AUTOINCREMENT,
    "Type" nvarchar NOT NULL,
    "Level" int,
    "GameID" integer REFERENCES "Game" ("GameID")
);
CREATE TABLE IF NOT EXISTS "Answer" (
    "AnswerID" INTEGER PRIMARY KEY AUTOINCREMENT,
    "Type" nvarchar NOT NULL,
    "Counter" int NOT NULL,
    "Truth" bit NOT NULL,
    "Data" nvarchar,
    "QuestionID" integer REFERENCES "Question" ("QuestionID")
);
CREATE TABLE IF NOT EXISTS "Document" (
    "DocumentID" INTEGER PRIMARY KEY AUTOINCREMENT,
    "Type" nvarchar NOT NULL,
    "URL" nvarchar,
    "Phrase" nvarchar
);
CREATE TABLE IF NOT EXISTS "GameSessionAnswer" (
    "GameSessionID" integer NOT NULL REFERENCES "GameSession" ("GameSessionID"),
    "AnswerID" integer NOT NULL REFERENCES "Answer" ("AnswerID"),
    PRIMARY KEY ("GameSessionID", "AnswerID")
);
CREATE TABLE IF NOT EXISTS "QuestionDocument" (
    "QuestionID" integer NOT NULL REFERENCES "Question" ("QuestionID"),
    "DocumentID" integer NOT NULL REFERENCES "Document" ("DocumentID"),
    PRIMARY KEY ("QuestionID", "DocumentID")
);
