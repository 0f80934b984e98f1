-- Sample data for trying BK0711 (company 1): loaded by "stubs/mate-db.sh sample", which resets company 1.
-- Dates follow today: the opening count at the fiscal-year start (期首 4, month-end closing), movements
-- and the counted stock today, so the screen's default date runs as it opens.
SELECT to_char(current_date, 'YYYYMMDD')::int AS today,
       to_char(date_trunc('year', current_date - interval '3 months') + interval '3 months', 'YYYYMMDD')::int AS kisyu \gset
DELETE FROM SYSTM WHERE KAISYA = 1; DELETE FROM TENPO WHERE KAISYA = 1; DELETE FROM BUMON WHERE KAISYA = 1;
DELETE FROM SYOHN WHERE KAISYA = 1; DELETE FROM ZAITZ WHERE KAISYA = 1; DELETE FROM TRNTZ WHERE KAISYA = 1;
DELETE FROM TANAKAN WHERE KAISYA = 1; DELETE FROM TANARIREKI WHERE KAISYA = 1;
INSERT INTO SYSTM VALUES (1, 4, 31, 0);
INSERT INTO TENPO VALUES (1, 1, '本店', 1, 0), (1, 2, '駅前店', 1, 0);
INSERT INTO BUMON VALUES (1, 10, '婦人服', 60, 1), (1, 20, '紳士服', 70, 1), (1, 30, '雑貨', 0, 1);
INSERT INTO SYOHN VALUES (1, 0, 4900000000011, 'W-1001', 1, 2, 3, 'ホワイト', 'M'), (1, 0, 4900000000028, 'W-1002', 2, 3, 3, 'ブラック', 'L'),
  (1, 0, 4900000000035, 'M-2001', 5, 4, 1, 'ネイビー', 'LL'), (1, 0, 4900000000042, 'Z-3001', 0, 0, 0, '', '');
-- opening count (a former run's output)
INSERT INTO ZAITZ (KAISYA, SDATE, TENPO, BUMON, JAN, MKUBN, TAKOSU, TADKEI, TADKEIS, TAUKEI, TAUKEIS) VALUES
  (1, :kisyu, 1, 10, 4900000000011, 0, 10, 6000, 6000, 10000, 10000), (1, :kisyu, 1, 20, 4900000000035, 0, 4, 5600, 5600, 8000, 8000),
  (1, :kisyu, 2, 10, 4900000000028, 0, 5, 4500, 4500, 7500, 7500), (1, :kisyu, 2, 30, 4900000000042, 0, 20, 0, 0, 6000, 6000);
-- stock, purchases, sales with markdown, transfer, loss, counted stock
INSERT INTO TRNTZ (KAISYA, SDATE, TENPO, BUMON, JAN, KUBUN, KOSU, DKEI, UKEI, UKEI_S, UNEBIK) VALUES
  (1, :kisyu, 1, 10, 4900000000011, 41, 10, 6000, 10000, 10000, 0), (1, :kisyu, 1, 20, 4900000000035, 41, 4, 5600, 8000, 8000, 0),
  (1, :kisyu, 2, 10, 4900000000028, 41, 5, 4500, 7500, 7500, 0), (1, :kisyu, 2, 30, 4900000000042, 41, 20, 0, 6000, 6000, 0),
  (1, :today, 1, 10, 4900000000011, 7, 5, 3000, 5000, 5000, 0), (1, :today, 1, 10, 4900000000011, 1, -3, 0, -3000, -2700, 300),
  (1, :today, 1, 20, 4900000000035, 7, 2, 2800, 4000, 4000, 0), (1, :today, 1, 20, 4900000000035, 9, -1, 0, -2000, -2000, 0),
  (1, :today, 2, 20, 4900000000035, 10, 1, 0, 2000, 2000, 0), (1, :today, 2, 10, 4900000000028, 11, 1, 0, 1500, 1500, 0),
  (1, :today, 1, 10, 4900000000011, 42, 11, 0, 11000, 11000, 0), (1, :today, 1, 20, 4900000000035, 42, 5, 0, 10000, 10000, 0),
  (1, :today, 2, 10, 4900000000028, 42, 4, 0, 6000, 6000, 0), (1, :today, 2, 20, 4900000000035, 42, 1, 0, 2000, 2000, 0),
  (1, :today, 2, 30, 4900000000042, 42, 18, 0, 5400, 5400, 0);
