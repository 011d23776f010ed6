-- The dictionaries of PhonoWriter: the schema and a small seed dictionary for each language.
-- The build turns this file into Contents/Resources/dictionaries_v2.db with sqlite3.
-- The fuzzy keys are those that Fuzzy.Current computes for each word.
PRAGMA foreign_keys = ON;

CREATE TABLE languages (id INTEGER PRIMARY KEY, iso TEXT NOT NULL, label TEXT NOT NULL);
CREATE TABLE definitions (id INTEGER PRIMARY KEY, text TEXT NOT NULL, source INTEGER NOT NULL DEFAULT 0);
CREATE TABLE images (id INTEGER PRIMARY KEY, file_name TEXT NOT NULL, is_updated INTEGER NOT NULL DEFAULT 0);
CREATE TABLE words (
    id INTEGER PRIMARY KEY,
    language INTEGER NOT NULL REFERENCES languages (id),
    text TEXT NOT NULL,
    occurrence INTEGER NOT NULL DEFAULT 0,
    fuzzy TEXT NOT NULL,
    definition INTEGER REFERENCES definitions (id),
    image INTEGER REFERENCES images (id),
    UNIQUE (language, text)
);
CREATE INDEX words_fuzzy ON words (language, fuzzy);
CREATE TABLE alternatives (id INTEGER PRIMARY KEY, word INTEGER NOT NULL REFERENCES words (id), text TEXT NOT NULL);
CREATE TABLE relationships (
    first INTEGER NOT NULL REFERENCES words (id),
    next INTEGER NOT NULL REFERENCES words (id),
    occurrence INTEGER NOT NULL DEFAULT 1,
    PRIMARY KEY (first, next)
);

INSERT INTO languages (id, iso, label) VALUES (1, 'fr', 'Français'), (2, 'de', 'Deutsch'), (3, 'en', 'English'), (4, 'es', 'Español'), (5, 'it', 'Italiano');


INSERT INTO definitions (id, text) VALUES
    (1, 'Bâtiment où l''on habite.'),
    (2, 'Petit animal domestique qui miaule.'),
    (3, 'Animal domestique qui aboie.'),
    (4, 'Image prise avec un appareil photo.'),
    (5, 'A building where people live.'),
    (6, 'A small pet animal that meows.'),
    (7, 'A pet animal that barks.'),
    (8, 'A picture taken with a camera.'),
    (9, 'A word said to greet someone.'),
    (10, 'Ein Gebäude, in dem man wohnt.'),
    (11, 'Edificio donde vive la gente.'),
    (12, 'Edificio dove si abita.');

INSERT INTO images (id, file_name) VALUES
    (1, 'maison.png'),
    (2, 'chat.png'),
    (3, 'chien.png'),
    (4, 'house.png'),
    (5, 'cat.png'),
    (6, 'dog.png'),
    (7, 'haus.png'),
    (8, 'casa.png'),
    (9, 'gatto.png');

INSERT INTO words (language, text, occurrence, fuzzy, definition, image) VALUES
    (1, 'le', 900, 'l', NULL, NULL),
    (1, 'la', 880, 'la', NULL, NULL),
    (1, 'les', 700, 'l', NULL, NULL),
    (1, 'un', 650, 'i', NULL, NULL),
    (1, 'une', 600, 'un', NULL, NULL),
    (1, 'et', 850, 'e', NULL, NULL),
    (1, 'est', 500, 'e', NULL, NULL),
    (1, 'je', 450, 'j', NULL, NULL),
    (1, 'il', 420, 'il', NULL, NULL),
    (1, 'elle', 300, 'el', NULL, NULL),
    (1, 'nous', 250, 'nu', NULL, NULL),
    (1, 'maison', 120, 'mezo', 1, 1),
    (1, 'chat', 110, 'xa', 2, 2),
    (1, 'chats', 40, 'xa', NULL, NULL),
    (1, 'chien', 100, 'xii', 3, 3),
    (1, 'photo', 60, 'foto', 4, NULL),
    (1, 'photographie', 20, 'fotografi', NULL, NULL),
    (1, 'manger', 80, 'maje', NULL, NULL),
    (1, 'mangé', 30, 'maje', NULL, NULL),
    (1, 'bateau', 50, 'bato', NULL, NULL),
    (1, 'école', 90, 'ekol', NULL, NULL),
    (1, 'enfant', 85, 'afa', NULL, NULL),
    (1, 'jouer', 70, 'jue', NULL, NULL),
    (1, 'bonjour', 95, 'bojur', NULL, NULL),
    (1, 'merci', 90, 'mersi', NULL, NULL),
    (1, 'pomme', 40, 'pom', NULL, NULL),
    (1, 'voiture', 75, 'vwtur', NULL, NULL),
    (1, 'livre', 65, 'livr', NULL, NULL),
    (1, 'lire', 60, 'lir', NULL, NULL),
    (1, 'écrire', 55, 'ekrir', NULL, NULL),
    (1, 'beau', 45, 'bo', NULL, NULL),
    (1, 'grand', 70, 'gra', NULL, NULL),
    (1, 'petit', 80, 'peti', NULL, NULL),
    (1, 'fleur', 35, 'fleur', NULL, NULL),
    (1, 'soleil', 40, 'solel', NULL, NULL),
    (1, 'ami', 50, 'ami', NULL, NULL),
    (3, 'the', 950, '3', NULL, NULL),
    (3, 'a', 900, 'a', NULL, NULL),
    (3, 'and', 880, 'a53', NULL, NULL),
    (3, 'is', 600, 'a2', NULL, NULL),
    (3, 'i', 700, 'a', NULL, NULL),
    (3, 'you', 650, 'a', NULL, NULL),
    (3, 'he', 400, '', NULL, NULL),
    (3, 'she', 380, '2', NULL, NULL),
    (3, 'we', 350, '', NULL, NULL),
    (3, 'house', 120, '2', 5, 4),
    (3, 'cat', 110, '23', 6, 5),
    (3, 'dog', 105, '32', 7, 6),
    (3, 'photo', 60, '13', 8, NULL),
    (3, 'photograph', 25, '13261', NULL, NULL),
    (3, 'phone', 70, '15', NULL, NULL),
    (3, 'eat', 80, 'a3', NULL, NULL),
    (3, 'boat', 45, '13', NULL, NULL),
    (3, 'school', 95, '24', NULL, NULL),
    (3, 'child', 85, '243', NULL, NULL),
    (3, 'children', 60, '24365', NULL, NULL),
    (3, 'play', 75, '14', NULL, NULL),
    (3, 'hello', 90, '4', 9, NULL),
    (3, 'help', 88, '41', NULL, NULL),
    (3, 'hell', 5, '4', NULL, NULL),
    (3, 'thank', 80, '352', NULL, NULL),
    (3, 'apple', 40, 'a14', NULL, NULL),
    (3, 'car', 70, '26', NULL, NULL),
    (3, 'book', 65, '12', NULL, NULL),
    (3, 'read', 60, '63', NULL, NULL),
    (3, 'write', 55, '63', NULL, NULL),
    (3, 'beautiful', 45, '1314', NULL, NULL),
    (3, 'big', 70, '12', NULL, NULL),
    (3, 'small', 65, '254', NULL, NULL),
    (3, 'flower', 35, '146', NULL, NULL),
    (3, 'sun', 40, '25', NULL, NULL),
    (3, 'friend', 50, '1653', NULL, NULL),
    (3, 'world', 70, '643', NULL, NULL),
    (3, 'word', 60, '63', NULL, NULL),
    (3, 'work', 75, '62', NULL, NULL),
    (2, 'der', 900, '36', NULL, NULL),
    (2, 'die', 880, '3', NULL, NULL),
    (2, 'das', 850, '32', NULL, NULL),
    (2, 'und', 870, 'a53', NULL, NULL),
    (2, 'ist', 600, 'a23', NULL, NULL),
    (2, 'ich', 650, 'a2', NULL, NULL),
    (2, 'du', 400, '3', NULL, NULL),
    (2, 'er', 380, 'a6', NULL, NULL),
    (2, 'sie', 500, '2', NULL, NULL),
    (2, 'wir', 350, '6', NULL, NULL),
    (2, 'haus', 120, '2', 10, 7),
    (2, 'katze', 110, '232', NULL, NULL),
    (2, 'hund', 100, '53', NULL, NULL),
    (2, 'foto', 60, '13', NULL, NULL),
    (2, 'essen', 80, 'a25', NULL, NULL),
    (2, 'boot', 40, '13', NULL, NULL),
    (2, 'schule', 90, '24', NULL, NULL),
    (2, 'kind', 85, '253', NULL, NULL),
    (2, 'spielen', 70, '2145', NULL, NULL),
    (2, 'hallo', 90, '4', NULL, NULL),
    (2, 'danke', 85, '352', NULL, NULL),
    (2, 'apfel', 40, 'a14', NULL, NULL),
    (2, 'auto', 75, 'a3', NULL, NULL),
    (2, 'buch', 65, '12', NULL, NULL),
    (2, 'lesen', 60, '425', NULL, NULL),
    (2, 'schreiben', 55, '2615', NULL, NULL),
    (2, 'schön', 50, '25', NULL, NULL),
    (2, 'groß', 70, '262', NULL, NULL),
    (2, 'klein', 65, '245', NULL, NULL),
    (2, 'blume', 35, '145', NULL, NULL),
    (2, 'sonne', 40, '25', NULL, NULL),
    (2, 'freund', 50, '1653', NULL, NULL),
    (4, 'el', 900, 'a4', NULL, NULL),
    (4, 'la', 880, '4', NULL, NULL),
    (4, 'los', 700, '42', NULL, NULL),
    (4, 'un', 650, 'a5', NULL, NULL),
    (4, 'una', 600, 'a5', NULL, NULL),
    (4, 'y', 850, 'a', NULL, NULL),
    (4, 'es', 600, 'a2', NULL, NULL),
    (4, 'yo', 450, 'a', NULL, NULL),
    (4, 'casa', 120, '22', 11, 8),
    (4, 'gato', 110, '23', NULL, NULL),
    (4, 'perro', 100, '16', NULL, NULL),
    (4, 'foto', 60, '13', NULL, NULL),
    (4, 'comer', 80, '256', NULL, NULL),
    (4, 'barco', 45, '162', NULL, NULL),
    (4, 'escuela', 90, 'a24', NULL, NULL),
    (4, 'niño', 85, '55', NULL, NULL),
    (4, 'jugar', 70, '226', NULL, NULL),
    (4, 'hola', 95, '4', NULL, NULL),
    (4, 'gracias', 90, '2622', NULL, NULL),
    (4, 'manzana', 40, '5525', NULL, NULL),
    (4, 'coche', 75, '22', NULL, NULL),
    (4, 'libro', 65, '416', NULL, NULL),
    (4, 'leer', 60, '46', NULL, NULL),
    (4, 'escribir', 55, 'a2616', NULL, NULL),
    (4, 'bonito', 45, '153', NULL, NULL),
    (4, 'grande', 70, '2653', NULL, NULL),
    (4, 'pequeño', 65, '125', NULL, NULL),
    (4, 'flor', 35, '146', NULL, NULL),
    (4, 'sol', 40, '24', NULL, NULL),
    (4, 'amigo', 50, 'a52', NULL, NULL),
    (5, 'il', 900, 'a4', NULL, NULL),
    (5, 'la', 880, '4', NULL, NULL),
    (5, 'un', 650, 'a5', NULL, NULL),
    (5, 'una', 600, 'a5', NULL, NULL),
    (5, 'e', 850, 'a', NULL, NULL),
    (5, 'è', 600, 'a', NULL, NULL),
    (5, 'io', 450, 'a', NULL, NULL),
    (5, 'tu', 400, '3', NULL, NULL),
    (5, 'casa', 120, '22', 12, NULL),
    (5, 'gatto', 110, '23', NULL, 9),
    (5, 'cane', 100, '25', NULL, NULL),
    (5, 'foto', 60, '13', NULL, NULL),
    (5, 'mangiare', 80, '5526', NULL, NULL),
    (5, 'barca', 45, '162', NULL, NULL),
    (5, 'scuola', 90, '24', NULL, NULL),
    (5, 'bambino', 85, '1515', NULL, NULL),
    (5, 'giocare', 70, '226', NULL, NULL),
    (5, 'ciao', 95, '2', NULL, NULL),
    (5, 'grazie', 90, '262', NULL, NULL),
    (5, 'mela', 40, '54', NULL, NULL),
    (5, 'macchina', 75, '525', NULL, NULL),
    (5, 'libro', 65, '416', NULL, NULL),
    (5, 'leggere', 60, '426', NULL, NULL),
    (5, 'scrivere', 55, '2616', NULL, NULL),
    (5, 'bello', 45, '14', NULL, NULL),
    (5, 'grande', 70, '2653', NULL, NULL),
    (5, 'piccolo', 65, '124', NULL, NULL),
    (5, 'fiore', 35, '16', NULL, NULL),
    (5, 'sole', 40, '24', NULL, NULL),
    (5, 'amico', 50, 'a52', NULL, NULL);

INSERT INTO alternatives (word, text)
SELECT id, 'batteau' FROM words WHERE language = 1 AND text = 'bateau'
UNION ALL SELECT id, 'foto' FROM words WHERE language = 1 AND text = 'photo'
UNION ALL SELECT id, 'freind' FROM words WHERE language = 3 AND text = 'friend'
UNION ALL SELECT id, 'foto' FROM words WHERE language = 3 AND text = 'photo'
UNION ALL SELECT id, 'photo' FROM words WHERE language = 2 AND text = 'foto'
UNION ALL SELECT id, 'fotografía' FROM words WHERE language = 4 AND text = 'foto'
UNION ALL SELECT id, 'fotografia' FROM words WHERE language = 5 AND text = 'foto';

INSERT INTO relationships (first, next, occurrence)
SELECT f.id, n.id, 3 FROM words f, words n WHERE f.language = 1 AND n.language = 1 AND f.text = 'le' AND n.text = 'chat'
UNION ALL SELECT f.id, n.id, 2 FROM words f, words n WHERE f.language = 1 AND n.language = 1 AND f.text = 'le' AND n.text = 'chien'
UNION ALL SELECT f.id, n.id, 3 FROM words f, words n WHERE f.language = 1 AND n.language = 1 AND f.text = 'la' AND n.text = 'maison'
UNION ALL SELECT f.id, n.id, 1 FROM words f, words n WHERE f.language = 1 AND n.language = 1 AND f.text = 'bonjour' AND n.text = 'merci'
UNION ALL SELECT f.id, n.id, 3 FROM words f, words n WHERE f.language = 3 AND n.language = 3 AND f.text = 'the' AND n.text = 'cat'
UNION ALL SELECT f.id, n.id, 2 FROM words f, words n WHERE f.language = 3 AND n.language = 3 AND f.text = 'the' AND n.text = 'dog'
UNION ALL SELECT f.id, n.id, 1 FROM words f, words n WHERE f.language = 3 AND n.language = 3 AND f.text = 'the' AND n.text = 'house'
UNION ALL SELECT f.id, n.id, 2 FROM words f, words n WHERE f.language = 3 AND n.language = 3 AND f.text = 'hello' AND n.text = 'world'
UNION ALL SELECT f.id, n.id, 5 FROM words f, words n WHERE f.language = 3 AND n.language = 3 AND f.text = 'thank' AND n.text = 'you'
UNION ALL SELECT f.id, n.id, 2 FROM words f, words n WHERE f.language = 2 AND n.language = 2 AND f.text = 'der' AND n.text = 'hund'
UNION ALL SELECT f.id, n.id, 2 FROM words f, words n WHERE f.language = 4 AND n.language = 4 AND f.text = 'el' AND n.text = 'gato'
UNION ALL SELECT f.id, n.id, 2 FROM words f, words n WHERE f.language = 5 AND n.language = 5 AND f.text = 'il' AND n.text = 'gatto';
