-- Stand-in for SQL Server's full-text predicate CONTAINS(column, key), which PostgreSQL lacks.
-- SearchServices' SQL calls Contains(docfile.Doc, :key) unchanged; this function answers true
-- where the key's UTF-8 bytes occur in the stored document. It is no full-text index.
CREATE OR REPLACE FUNCTION contains(doc bytea, key text) RETURNS boolean
    LANGUAGE sql IMMUTABLE AS $$ SELECT position(convert_to(key, 'UTF8') in doc) > 0 $$;
