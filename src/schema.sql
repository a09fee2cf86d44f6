-- The database's tables, in their plainest form: what CDataReadWrite's SQL names.
CREATE TABLE Settings (
    UserName TEXT COLLATE NOCASE,
    SpeechVoiceName TEXT COLLATE NOCASE,
    TimeNotifyInterval INTEGER,
    TermsAccepted BOOLEAN NOT NULL DEFAULT 0
);
INSERT INTO Settings (TermsAccepted) VALUES (0);

CREATE TABLE Register (
    Data1 TEXT,
    Data2 TEXT
);

CREATE TABLE Users (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    UserName TEXT COLLATE NOCASE,
    Password TEXT,
    Fname TEXT COLLATE NOCASE,
    Lname TEXT COLLATE NOCASE,
    Yearborn TEXT,
    Gender TEXT COLLATE NOCASE,
    Grade TEXT COLLATE NOCASE,
    LastWordList TEXT COLLATE NOCASE,
    LastLoginDatetime DATETIME
);

CREATE TABLE WordList (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Word TEXT COLLATE NOCASE,
    Synonyms TEXT COLLATE NOCASE,
    Definition TEXT COLLATE NOCASE,
    WordListGroup TEXT COLLATE NOCASE,
    Keywords TEXT COLLATE NOCASE,
    PronunciationUrl TEXT COLLATE NOCASE,
    PronouncedAs TEXT COLLATE NOCASE,
    UsageExamples TEXT COLLATE NOCASE,
    MyNotes TEXT COLLATE NOCASE,
    UserName TEXT COLLATE NOCASE,
    Reviewed INTEGER DEFAULT 0,
    DifficultyLevel INTEGER DEFAULT 0,
    InsertDatetime DATETIME DEFAULT (datetime('now', 'localtime'))
);

CREATE TABLE WordListShared (
    WordListGroup TEXT COLLATE NOCASE
);

CREATE TABLE PracticeTest (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TestId INTEGER,
    UserId INTEGER,
    WordListGroup TEXT COLLATE NOCASE,
    NbrOfWordsInTestSelected INTEGER,
    NbrOfWordsCompleted INTEGER,
    NbrOfWordsCorrect INTEGER,
    StartTime DATETIME,
    EndTime DATETIME
);

CREATE TABLE PracticeTestDetails (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TestId INTEGER,
    WordNumber INTEGER,
    TestWord TEXT COLLATE NOCASE,
    EnteredWord TEXT COLLATE NOCASE,
    InsertDatetime DATETIME DEFAULT (datetime('now', 'localtime'))
);
