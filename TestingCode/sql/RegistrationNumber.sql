-- The table that registration.RegistrationDbToolsMySql reads and writes.
CREATE TABLE IF NOT EXISTS RegistrationNumber (
  ID BIGINT NOT NULL PRIMARY KEY,
  RegoNumber VARCHAR(24) NOT NULL,
  DateAdded DATETIME(6) NOT NULL,
  DateUpdated DATETIME(6) NOT NULL,
  ProgramName VARCHAR(100) NOT NULL,
  Count INT NOT NULL
);
