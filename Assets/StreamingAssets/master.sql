-- The master database (ORMAccessMst), made into master.db where that is missing.
-- mst_level: the total stars that reach each level and its reward (item_type 0 = diamonds).
CREATE TABLE mst_level (id INTEGER PRIMARY KEY, star INTEGER NOT NULL, item_num INTEGER NOT NULL, item_type INTEGER NOT NULL);
INSERT INTO mst_level VALUES
	(1, 0, 0, 0), (2, 6, 1, 0), (3, 15, 1, 0), (4, 27, 2, 0), (5, 42, 2, 0), (6, 60, 2, 0),
	(7, 81, 3, 0), (8, 105, 3, 0), (9, 132, 3, 0), (10, 162, 4, 0), (11, 195, 4, 0), (12, 231, 5, 0);
-- mst_cat: stage_no is how a cat is met: n > 0 clearing stage n, -1 shown once owned (events, roulette),
-- -2 bought (cat22), -3 born from mixing with condition_patterns1 chances in a thousand.
CREATE TABLE mst_cat (id INTEGER PRIMARY KEY, image_id INTEGER NOT NULL, stage_no INTEGER NOT NULL, condition_patterns1 INTEGER NOT NULL, description TEXT, description_en TEXT);
INSERT INTO mst_cat VALUES
	(1, 1, 1, 0, 'ステージ1をクリアするとなかまになるよ。', 'Clear stage 1 to meet this cat.'),
	(2, 2, 3, 0, 'ステージ3をクリアするとなかまになるよ。', 'Clear stage 3 to meet this cat.'),
	(3, 3, 5, 0, 'ステージ5をクリアするとなかまになるよ。', 'Clear stage 5 to meet this cat.'),
	(4, 4, 8, 0, 'ステージ8をクリアするとなかまになるよ。', 'Clear stage 8 to meet this cat.'),
	(5, 5, 11, 0, 'ステージ11をクリアするとなかまになるよ。', 'Clear stage 11 to meet this cat.'),
	(6, 6, 14, 0, 'ステージ14をクリアするとなかまになるよ。', 'Clear stage 14 to meet this cat.'),
	(7, 7, 17, 0, 'ステージ17をクリアするとなかまになるよ。', 'Clear stage 17 to meet this cat.'),
	(8, 8, 20, 0, 'ステージ20をクリアするとなかまになるよ。', 'Clear stage 20 to meet this cat.'),
	(9, 9, 24, 0, 'ステージ24をクリアするとなかまになるよ。', 'Clear stage 24 to meet this cat.'),
	(10, 10, 28, 0, 'ステージ28をクリアするとなかまになるよ。', 'Clear stage 28 to meet this cat.'),
	(11, 11, 32, 0, 'ステージ32をクリアするとなかまになるよ。', 'Clear stage 32 to meet this cat.'),
	(12, 12, 36, 0, 'ステージ36をクリアするとなかまになるよ。', 'Clear stage 36 to meet this cat.'),
	(13, 13, 40, 0, 'ステージ40をクリアするとなかまになるよ。', 'Clear stage 40 to meet this cat.'),
	(14, 14, 45, 0, 'ステージ45をクリアするとなかまになるよ。', 'Clear stage 45 to meet this cat.'),
	(15, 15, -1, 0, 'イベントで会えるかも。', 'You may meet it in an event.'),
	(16, 16, -1, 0, 'ルーレットで会えるかも。', 'You may meet it on the roulette.'),
	(17, 17, -1, 0, 'イベントで会えるかも。', 'You may meet it in an event.'),
	(18, 18, -3, 300, 'ミックスで生まれるかも。', 'It may be born from mixing.'),
	(19, 19, -3, 200, 'ミックスで生まれるかも。', 'It may be born from mixing.'),
	(20, 20, -3, 100, 'ミックスで生まれるかも。', 'It may be born from mixing.'),
	(21, 21, -3, 50, 'ミックスで生まれるかも。', 'It may be born from mixing.'),
	(22, 22, -2, 0, 'このにゃんこは買えるよ。', 'This cat can be bought.');
