-- Quariza.UAMS database (SQLite). Create with: sqlite3 uams.db < schema.sql
-- Columns are declared int, bit, datetime, float and varchar only, so that Mono.Data.Sqlite
-- returns Int32, Boolean, DateTime, Double and String.

CREATE TABLE IdSequence (
    Name varchar(64) PRIMARY KEY,
    NextId int NOT NULL
);

CREATE TABLE UserAccount (
    Id int PRIMARY KEY,
    DomainName varchar(255) NOT NULL COLLATE NOCASE,
    UserName varchar(255) NOT NULL COLLATE NOCASE,
    EmailAddress varchar(255) NOT NULL DEFAULT '',
    IsEnabled bit NOT NULL DEFAULT 1,
    IsActive bit NOT NULL DEFAULT 1,
    DisabledUntil datetime
);

CREATE TABLE UserAccountHistory (
    Id int PRIMARY KEY,
    UserAccountId int NOT NULL,
    ActionId int NOT NULL,
    ActionResultId int NOT NULL,
    ActionDate datetime NOT NULL,
    Text varchar(1024)
);

CREATE TABLE ChallengeQuestion (
    Id int PRIMARY KEY,
    Text varchar(1024) NOT NULL,
    DisplayOrder int NOT NULL,
    Active bit NOT NULL
);

CREATE TABLE QuestionAnswer (
    Id int PRIMARY KEY,
    UserAccountId int NOT NULL,
    ChallengeQuestionId int NOT NULL,
    Text varchar(1024) NOT NULL,
    DisplayOrder int NOT NULL
);

CREATE TABLE ChallengePolicy (
    UserChoosesQuestions bit NOT NULL,
    NumberOfQuestions int NOT NULL,
    LimitNumberOfChallenges bit NOT NULL,
    MaxNumberOfChallenges int NOT NULL,
    TimeInterval int NOT NULL,
    LockOutPeriod int NOT NULL,
    QuestionOptionsLastUpdateDate datetime NOT NULL
);

CREATE TABLE PasswordResetUsagePolicy (
    MaxNumberOfResets int NOT NULL,
    TimeInterval int NOT NULL,
    LockOutPeriod int NOT NULL
);

CREATE TABLE LoggingPolicy (
    LoggingLevel int NOT NULL,
    LogFile varchar(255) NOT NULL
);

CREATE TABLE EMailListenerSettings (
    EMailSystem varchar(16) PRIMARY KEY,
    Server varchar(255) NOT NULL,
    ServerUserName varchar(255) NOT NULL,
    ServerUserPassword varchar(255) NOT NULL,
    Mailbox varchar(255) NOT NULL,
    Password varchar(255) NOT NULL,
    FromName varchar(255) NOT NULL,
    FromAddress varchar(255) NOT NULL,
    Active bit NOT NULL
);

CREATE TABLE WorkOrderTemplate (
    UserAccountEvent varchar(64) NOT NULL,
    EventStatus varchar(16) NOT NULL,
    Requestor varchar(255) NOT NULL,
    RequestorFallback varchar(255) NOT NULL,
    AssignedTechnician varchar(255) NOT NULL,
    Priority varchar(64) NOT NULL,
    Type varchar(64) NOT NULL,
    SubType varchar(64) NOT NULL,
    Category varchar(64) NOT NULL,
    Summary varchar(255) NOT NULL,
    Description varchar(4000) NOT NULL,
    Hours float NOT NULL,
    Resolution varchar(4000) NOT NULL,
    Active bit NOT NULL,
    PRIMARY KEY (UserAccountEvent, EventStatus)
);

CREATE TABLE EMailTemplate (
    EMailSystem varchar(16) NOT NULL,
    UserAccountEvent varchar(64) NOT NULL,
    EventStatus varchar(16) NOT NULL,
    Recipient varchar(255) NOT NULL,
    Subject varchar(255) NOT NULL,
    Message varchar(4000) NOT NULL,
    Active bit NOT NULL,
    PRIMARY KEY (EMailSystem, UserAccountEvent, EventStatus)
);

-- Settings read and saved by the settings jobs.

INSERT INTO ChallengePolicy (UserChoosesQuestions, NumberOfQuestions, LimitNumberOfChallenges, MaxNumberOfChallenges, TimeInterval, LockOutPeriod, QuestionOptionsLastUpdateDate)
VALUES (1, 2, 1, 3, 300, 5, '2020-01-01 00:00:00');

INSERT INTO PasswordResetUsagePolicy (MaxNumberOfResets, TimeInterval, LockOutPeriod) VALUES (3, 24, 1);

-- LoggingLevel: 0 Robust, 1 ErrorOnly, 2 NoLogging
INSERT INTO LoggingPolicy (LoggingLevel, LogFile) VALUES (0, 'uams.log');

INSERT INTO EMailListenerSettings (EMailSystem, Server, ServerUserName, ServerUserPassword, Mailbox, Password, FromName, FromAddress, Active)
VALUES ('SMTP', 'localhost', '', '', '', '', 'Self-Service', 'selfservice@example.com', 1);
INSERT INTO EMailListenerSettings (EMailSystem, Server, ServerUserName, ServerUserPassword, Mailbox, Password, FromName, FromAddress, Active)
VALUES ('MAPI', 'localhost', '', '', 'selfservice', '', 'Self-Service', 'selfservice@example.com', 1);

INSERT INTO WorkOrderTemplate (UserAccountEvent, EventStatus, Requestor, RequestorFallback, AssignedTechnician, Priority, Type, SubType, Category, Summary, Description, Hours, Resolution, Active)
VALUES ('OnAccountUnlock', 'success', '%UserName%', 'Help Desk', 'Help Desk Admin', 'Low', 'Account', 'Lockout', 'Unlock', 'Self-service account unlock',
        '%UserName% (%LoginDomain%\%LoginUserName%) unlocked the account by self-service.', 0.25, 'Account unlocked by self-service.', 1);
INSERT INTO WorkOrderTemplate (UserAccountEvent, EventStatus, Requestor, RequestorFallback, AssignedTechnician, Priority, Type, SubType, Category, Summary, Description, Hours, Resolution, Active)
VALUES ('OnAccountUnlock', 'failure', '%UserName%', 'Help Desk', 'Help Desk Admin', 'High', 'Account', 'Lockout', 'Unlock', 'Self-service account unlock failed',
        '%UserName% (%LoginDomain%\%LoginUserName%) could not unlock the account.', 0.0, '', 1);
INSERT INTO WorkOrderTemplate (UserAccountEvent, EventStatus, Requestor, RequestorFallback, AssignedTechnician, Priority, Type, SubType, Category, Summary, Description, Hours, Resolution, Active)
VALUES ('OnPasswordReset', 'success', '%UserName%', 'Help Desk', 'Help Desk Admin', 'Low', 'Account', 'Password', 'Reset', 'Self-service password reset',
        '%UserName% (%LoginDomain%\%LoginUserName%) reset the password by self-service.', 0.25, 'Password reset by self-service.', 1);
INSERT INTO WorkOrderTemplate (UserAccountEvent, EventStatus, Requestor, RequestorFallback, AssignedTechnician, Priority, Type, SubType, Category, Summary, Description, Hours, Resolution, Active)
VALUES ('OnPasswordReset', 'failure', '%UserName%', 'Help Desk', 'Help Desk Admin', 'High', 'Account', 'Password', 'Reset', 'Self-service password reset failed',
        '%UserName% (%LoginDomain%\%LoginUserName%) could not reset the password.', 0.0, '', 1);
INSERT INTO WorkOrderTemplate (UserAccountEvent, EventStatus, Requestor, RequestorFallback, AssignedTechnician, Priority, Type, SubType, Category, Summary, Description, Hours, Resolution, Active)
VALUES ('OnPasswordReset', 'misuse', '%UserName%', 'Help Desk', 'Help Desk Admin', 'High', 'Account', 'Password', 'Misuse', 'Self-service password reset misuse',
        '%UserName% (%LoginDomain%\%LoginUserName%) reached the password reset limit; the account is disabled.', 0.0, '', 1);

INSERT INTO EMailTemplate (EMailSystem, UserAccountEvent, EventStatus, Recipient, Subject, Message, Active) VALUES
    ('SMTP', 'OnPasswordReset', 'success', '', 'Your password was reset', 'Dear %UserName%, the password of %LoginDomain%\%LoginUserName% was reset.', 1),
    ('SMTP', 'OnPasswordReset', 'failure', '', 'Your password was not reset', 'Dear %UserName%, the password of %LoginDomain%\%LoginUserName% could not be reset, or the account was locked after too many resets.', 1),
    ('SMTP', 'OnAccountUnlock', 'success', '', 'Your account was unlocked', 'Dear %UserName%, the account %LoginDomain%\%LoginUserName% was unlocked.', 1),
    ('SMTP', 'OnAccountUnlock', 'failure', '', 'Your account was not unlocked', 'Dear %UserName%, the account %LoginDomain%\%LoginUserName% could not be unlocked.', 1),
    ('SMTP', 'OnRegisterUserAccount', 'success', '', 'You are registered', 'Dear %UserName%, %LoginDomain%\%LoginUserName% is registered for self-service.', 1),
    ('SMTP', 'OnRegisterUserAccount', 'failure', '', 'Your registration changed', 'Dear %UserName%, the registration of %LoginDomain%\%LoginUserName% was changed.', 1),
    ('MAPI', 'OnPasswordReset', 'success', '', 'Password reset', 'The password of %LoginDomain%\%LoginUserName% (%UserName%) was reset.', 1),
    ('MAPI', 'OnPasswordReset', 'failure', '', 'Password reset failed', 'The password of %LoginDomain%\%LoginUserName% (%UserName%) was not reset.', 1),
    ('MAPI', 'OnAccountUnlock', 'success', '', 'Account unlocked', 'The account %LoginDomain%\%LoginUserName% (%UserName%) was unlocked.', 1),
    ('MAPI', 'OnAccountUnlock', 'failure', '', 'Account unlock failed', 'The account %LoginDomain%\%LoginUserName% (%UserName%) was not unlocked.', 1),
    ('MAPI', 'OnRegisterUserAccount', 'success', '', 'Registered', '%LoginDomain%\%LoginUserName% (%UserName%) registered for self-service.', 1),
    ('MAPI', 'OnRegisterUserAccount', 'failure', '', 'Registration changed', '%LoginDomain%\%LoginUserName% (%UserName%) changed the registration.', 1);
