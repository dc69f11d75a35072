CREATE TABLE IF NOT EXISTS SearchKeyword (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    keyword nvarchar,
    ip_address nchar,
    user_agent nchar,
    created_at datetime NOT NULL
);
