-- The tag table, in the column order of the Full Export header.
CREATE TABLE IF NOT EXISTS tblSonicTagsField (
    Code varchar(50),
    FullID varchar(50),
    Period varchar(50),
    SeqNumber varchar(50),
    UserID varchar(50),
    Activated timestamp,
    Activator varchar(50),
    Tagged timestamp,
    Tagger varchar(50),
    SiteName varchar(50),
    TagVendor varchar(50),
    Comment varchar(255),
    TComment varchar(255),
    TSiteName varchar(50),
    TUserID varchar(50),
    TSeqNumber varchar(50)
);
