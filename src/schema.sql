-- Tabulky AlriDor.WebControls (PostgreSQL); lze načíst opakovaně.
CREATE TABLE IF NOT EXISTS uzivatelske_nastaveni (
    os_cislo numeric,
    stranka text,
    klic text,
    hodnota text,
    PRIMARY KEY (os_cislo, stranka, klic)
);

CREATE TABLE IF NOT EXISTS nastaveni_gridu (
    klic text PRIMARY KEY,
    hodnota text
);

CREATE TABLE IF NOT EXISTS parametry (
    nazev text PRIMARY KEY,
    hodnota text
);

CREATE TABLE IF NOT EXISTS pracovnici (
    os_cislo numeric PRIMARY KEY,
    prijmeni text,
    jmeno text,
    kmen_str text,
    datum_nastupu date NOT NULL,
    datum_vystupu date
);
