-- Stand-in for the game server's data: master tables with rows, empty user tables, then the server's own tables.
CREATE TABLE mt_settings(id INTEGER PRIMARY KEY, ratio_serif_normal REAL, ratio_serif_quizz REAL, ap_max INTEGER, ap_min INTEGER, ap_increase INTEGER, setup INTEGER, time_increase_love INTEGER, time_increase_ap INTEGER, love_ratio_max REAL, love_ratio_min REAL, love_default REAL, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
-- times in seconds: one AP back every 60 s, love doubled for 600 s after a heart
INSERT INTO mt_settings(id, ratio_serif_normal, ratio_serif_quizz, ap_max, ap_min, ap_increase, setup, time_increase_love, time_increase_ap, love_ratio_max, love_ratio_min, love_default) VALUES(1, 70, 30, 5, 0, 1, 1, 600, 60, 100, 0, 0);

CREATE TABLE mt_master_value(master_id TEXT PRIMARY KEY, kind INTEGER, data_json TEXT, event_data_json TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, update_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_master_value(master_id, kind, data_json, event_data_json) VALUES('MV01', 1, '{"ap_max":5,"ap_increase":1,"time_increase_ap":60,"time_increase_love":600}', '{}');

CREATE TABLE mt_characters(character_id TEXT PRIMARY KEY, name TEXT, information TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_characters(character_id, name, information) VALUES('CHAR01', 'ひより', '春から同じクラスになった女の子。');

CREATE TABLE mt_ap_talk(ap_talk_id INTEGER PRIMARY KEY, character_id TEXT, ap INTEGER, number INTEGER, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_ap_talk(ap_talk_id, character_id, ap, number) VALUES(1, 'CHAR01', 1, 1);

CREATE TABLE mt_serif_normal(serif_normal_id TEXT PRIMARY KEY, ratio_random INTEGER, text TEXT, pattern INTEGER, love REAL, voice TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_serif_normal(serif_normal_id, ratio_random, text, pattern, love, voice) VALUES
('SN01', 30, 'おはよう！今日もいい天気だね。', 1, 0.5, 'sn01.wav'),
('SN02', 25, 'ねえ、最近どんな本を読んでるの？', 4, 0.5, 'sn02.wav'),
('SN03', 20, 'あなたと話していると、時間を忘れちゃう。', 5, 0.5, 'sn03.wav'),
('SN04', 15, 'ちょっと疲れちゃった…でも、もう少しがんばるね。', 6, 0.5, 'sn04.wav'),
('SN05', 10, 'また明日も会いに来てくれる？', 7, 0.5, 'sn05.wav');

CREATE TABLE mt_serif_quizz(quizz_id TEXT PRIMARY KEY, text_quizz TEXT, pattern INTEGER, voice TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_serif_quizz(quizz_id, text_quizz, pattern, voice) VALUES
('QZ01', 'わたしの好きな季節、どれだと思う？', 1, 'qz01.wav'),
('QZ02', 'ふたりが初めて話した場所、覚えてる？', 4, 'qz02.wav');

CREATE TABLE mt_serif_quizz_result(quizz_result_id INTEGER PRIMARY KEY, quizz_id TEXT, pattern INTEGER, text_choose TEXT, text_result TEXT, voice TEXT, love INTEGER, position INTEGER, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_serif_quizz_result(quizz_result_id, quizz_id, pattern, text_choose, text_result, voice, love, position) VALUES
(1, 'QZ01', 5, '春', '正解！桜の季節がいちばん好きなの。', 'qr0101.wav', 5, 1),
(2, 'QZ01', 6, '秋', 'おしい！秋も好きだけど、いちばんじゃないかな。', 'qr0102.wav', 2, 2),
(3, 'QZ01', 7, '夏', 'うーん、暑いのはちょっと苦手…。', 'qr0103.wav', -2, 3),
(4, 'QZ02', 5, '図書館', '覚えててくれたんだ！うれしい。', 'qr0201.wav', 5, 1),
(5, 'QZ02', 6, '駅前', 'そこは二回目に会った場所だよ。', 'qr0202.wav', 2, 2),
(6, 'QZ02', 7, '覚えてない', 'ひどい…ちゃんと覚えててほしかったな。', 'qr0203.wav', -3, 3);

CREATE TABLE mt_character_serif_normal(id INTEGER PRIMARY KEY, character_id TEXT, serif_normal_id TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_character_serif_normal(character_id, serif_normal_id) SELECT 'CHAR01', serif_normal_id FROM mt_serif_normal;
CREATE TABLE mt_character_serif_quizz(id INTEGER PRIMARY KEY, character_id TEXT, quizz_id TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_character_serif_quizz(character_id, quizz_id) SELECT 'CHAR01', quizz_id FROM mt_serif_quizz;

CREATE TABLE mt_stories(story_id TEXT PRIMARY KEY, story_title TEXT, story_description TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_stories(story_id, story_title, story_description) VALUES
('ST01', '第一章「はじまりの春」', 'ふたりが出会った春の物語。'),
('ST02', '第二章「夏の約束」', '花火の夜に交わした約束の物語。'),
('ST03', '第三章「秋の手紙」', '届かなかった手紙をめぐる物語。');

-- ratio is REAL so the client's ratio ='25' matches; movie_link as the tutorial's 1-A.mp4 (ST01, 25 %); sound_link gets the server's uploads URL in front when sent
CREATE TABLE mt_story_volums(story_volums_id TEXT PRIMARY KEY, volum_id TEXT, story_id TEXT, thumbnail_link TEXT, title TEXT, story_condition TEXT, video_condition TEXT, ratio REAL, movie_link TEXT, sound_link TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_story_volums(story_volums_id, volum_id, story_id, thumbnail_link, title, story_condition, video_condition, ratio, movie_link, sound_link)
SELECT 'SV' || substr(s.story_id, 3) || v.n, 'VL0' || v.n, s.story_id, lower(s.story_id) || '_vl0' || v.n || '.png', '第' || v.n || '話' || v.t, v.n * 25, v.n * 25, v.n * 25,
 (substr(s.story_id, 3) + 0) || '-' || char(64 + v.n) || '.mp4', 'sounds/' || lower(s.story_id) || '_vl0' || v.n || '.wav'
FROM mt_stories s, (SELECT 1 AS n, '「出会い」' AS t UNION ALL SELECT 2, '「すれ違い」' UNION ALL SELECT 3, '「告白」' UNION ALL SELECT 4, '「ふたりの未来」') v
ORDER BY s.story_id, v.n;

CREATE TABLE mt_news_event(id INTEGER PRIMARY KEY, title TEXT, description TEXT, image TEXT, url TEXT, date_from TEXT, date_to TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_news_event(id, title, description, image, url, date_from, date_to) VALUES
(1, '新ストーリー公開', 'いつも遊んでいただきありがとうございます。\n第三章「秋の手紙」を公開しました。', 'news01.png', '', '2024-04-01 00:00:00', '2099-12-31 23:59:59'),
(2, 'シリアルコードキャンペーン', 'シリアルコードを入力するとコインがもらえます。\nぜひお試しください。', 'news02.png', '', '2024-05-01 00:00:00', '2099-12-31 23:59:59');

CREATE TABLE mt_banner(id INTEGER PRIMARY KEY, banner_title TEXT, banner_img TEXT, banner_link TEXT, banner_description TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP, serial_code INTEGER);

-- effect: AP restored; ratio: love multiplier while the heart lasts
CREATE TABLE mt_items(item_id TEXT PRIMARY KEY, item_kind INTEGER, item_name TEXT, description TEXT, ratio REAL, effect INTEGER, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_items(item_id, item_kind, item_name, description, ratio, effect) VALUES
('IT01', 1, '元気ドリンク', 'APを5回復します。', 0, 5),
('IT02', 2, 'ハート', 'しばらくの間、好感度の上がり方が2倍になります。', 2, 0);

CREATE TABLE mt_exchange_coin_item(id INTEGER PRIMARY KEY, ec_id TEXT, coin INTEGER, item TEXT, quantity INTEGER, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_exchange_coin_item(id, ec_id, coin, item, quantity) VALUES(1, 'EC01', 1, 'IT01', 1), (2, 'EC02', 2, 'IT02', 1);

-- prices in yen; the coins each product gives are in sv_buy_coin
CREATE TABLE mt_buy_coin(id INTEGER PRIMARY KEY, name TEXT, coin_ios INTEGER, coin_android INTEGER, coin_appmart INTEGER, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_buy_coin(id, name, coin_ios, coin_android, coin_appmart) VALUES
(1, 'coin_1', 100, 100, 100), (2, 'coin_3', 300, 300, 300), (3, 'coin_5', 500, 500, 500), (4, 'coin_10', 1000, 1000, 1000), (5, 'coin_20', 2000, 2000, 2000);

CREATE TABLE mt_purchase_coin(id INTEGER PRIMARY KEY, name TEXT, pg INTEGER, buy_for_ios INTEGER, buy_for_android INTEGER, link_kind INTEGER, link TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, update_date TEXT DEFAULT CURRENT_TIMESTAMP);

CREATE TABLE mt_event_serial_code(event_id TEXT PRIMARY KEY, event_description TEXT, date_from TEXT, date_to TEXT, time_from TEXT, time_to TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_event_serial_code(event_id, event_description, date_from, date_to, time_from, time_to) VALUES
('EV01', 'コイン10枚プレゼント', '2024-04-01 00:00:00', '2099-12-31 23:59:59', '00:00:00', '23:59:59'),
('EV02', 'コイン5枚と元気ドリンク', '2024-04-01 00:00:00', '2099-12-31 23:59:59', '00:00:00', '23:59:59');
-- item_id COIN adds coins
CREATE TABLE mt_get_item_serial_code(id INTEGER PRIMARY KEY, event_id TEXT, item_id TEXT, quantity INTEGER, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO mt_get_item_serial_code(id, event_id, item_id, quantity) VALUES(1, 'EV01', 'COIN', 10), (2, 'EV02', 'COIN', 5), (3, 'EV02', 'IT01', 1);

-- user tables: column order is what the client's positional REPLACE INTO needs
CREATE TABLE tr_users(user_id INTEGER PRIMARY KEY, login_id TEXT, password TEXT, device_id TEXT, ap INTEGER, coin INTEGER, device_type INTEGER, tutorial INTEGER, story_id TEXT, last_update_ap TEXT DEFAULT '', last_update_love TEXT DEFAULT '', login_date TEXT, preview_login_date TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE tr_user_token(id INTEGER PRIMARY KEY, user_id INTEGER, token_value TEXT, quantity INTEGER DEFAULT 1, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE tr_user_items(id INTEGER PRIMARY KEY, user_id INTEGER, item_id TEXT, quantity INTEGER, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE tr_user_stories(id INTEGER PRIMARY KEY, user_id INTEGER, story_id TEXT, love_ratio REAL, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE tr_user_volums(id INTEGER PRIMARY KEY, user_id INTEGER, volum_id TEXT, story_id TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE tr_user_history(id INTEGER PRIMARY KEY, user_id INTEGER, story_info_id TEXT, act_flg INTEGER DEFAULT 1, create_date TEXT DEFAULT CURRENT_TIMESTAMP, updated_date TEXT DEFAULT CURRENT_TIMESTAMP);

-- server only (never sent to the client)
CREATE TABLE sv_serial_code(serial_code TEXT PRIMARY KEY, event_id TEXT, used_by INTEGER, used_date TEXT);
INSERT INTO sv_serial_code(serial_code, event_id, used_by, used_date) VALUES
('GIFT0001', 'EV01', NULL, NULL), ('GIFT0002', 'EV01', NULL, NULL), ('GIFT0003', 'EV02', NULL, NULL), ('USED0001', 'EV01', 0, '2024-04-01 00:00:00');
CREATE TABLE sv_buy_coin(name TEXT PRIMARY KEY, coin INTEGER);
INSERT INTO sv_buy_coin(name, coin) VALUES('coin_1', 1), ('coin_3', 3), ('coin_5', 6), ('coin_10', 14), ('coin_20', 30);
