-- Sample rows of the example; loading them again changes nothing.
INSERT INTO parametry (nazev, hodnota) VALUES ('ZobrazeníČasu', 'h') ON CONFLICT DO NOTHING;
INSERT INTO pracovnici (os_cislo, prijmeni, jmeno, kmen_str, datum_nastupu, datum_vystupu) VALUES
    (1, 'Novák', 'Jan', '100', '2015-03-01', NULL),
    (2, 'Svobodová', 'Eva', '100', '2018-09-01', NULL),
    (3, 'Dvořák', 'Petr', '200', '2012-01-15', '2020-06-30'),
    (4, 'Nováková', 'Marie', '200', '2021-05-01', NULL)
ON CONFLICT DO NOTHING;
