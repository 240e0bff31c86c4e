-- A sample of the American Standard Version (1901, public domain): Genesis 1:1-5.
INSERT INTO bible (bookid, chapter, verse, content) VALUES
(1, 1, 1, 'In the beginning God created the heavens and the earth.'),
(1, 1, 2, 'And the earth was waste and void; and darkness was upon the face of the deep: and the Spirit of God moved upon the face of the waters.'),
(1, 1, 3, 'And God said, Let there be light: and there was light.'),
(1, 1, 4, 'And God saw the light, that it was good: and God divided the light from the darkness.'),
(1, 1, 5, 'And God called the light Day, and the darkness he called Night. And there was evening and there was morning, one day.');
