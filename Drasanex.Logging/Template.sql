-- The empty log store that SQLiteLogPersistence copies: the build turns this file into the resource Drasanex.Logging.Template.db3.
CREATE TABLE [Log] (
    [Id] GUID NOT NULL PRIMARY KEY,
    [RunningNumber] INTEGER NOT NULL,
    [Date] INTEGER NOT NULL,
    [Thread] NVARCHAR(30),
    [Level] INT NOT NULL,
    [Logger] NVARCHAR(255),
    [Brief] NVARCHAR(200),
    [Message] TEXT,
    [Exception] TEXT,
    [StackTrace] TEXT,
    [EraId] INTEGER,
    [RunId] INTEGER,
    [SessionId] GUID,
    [PersonKey] NVARCHAR(50),
    [ResponderMoldId] GUID,
    [ResponderId] GUID,
    [MetaModelSource] INT,
    [MetaModelKey] NVARCHAR(500)
);
CREATE INDEX [IX_Log_RunningNumber] ON [Log] ([RunningNumber]);
CREATE TABLE [Info] (
    [Counter] INTEGER NOT NULL,
    [Error] INT NOT NULL,
    [Fatal] INT NOT NULL
);
INSERT INTO [Info] ([Counter], [Error], [Fatal]) VALUES (0, 0, 0);
