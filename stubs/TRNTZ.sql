-- Stand-in movement table read by the Frm集計明細 stand-in (the suite's aggregation engine is not rebuilt).
-- Figures are signed as they change the stock; loss (KUBUN 11) is positive. KUBUN: 1 sale, 7 purchase,
-- 8 return, 9 transfer out, 10 transfer in, 11 loss, 41 stock, 42 counted stock.
CREATE TABLE IF NOT EXISTS TRNTZ (KAISYA int NOT NULL, SDATE int NOT NULL, TENPO int NOT NULL, BUMON int NOT NULL, JAN bigint NOT NULL, KUBUN int NOT NULL,
  KOSU numeric NOT NULL DEFAULT 0, DKEI numeric NOT NULL DEFAULT 0, UKEI numeric NOT NULL DEFAULT 0, UKEI_S numeric NOT NULL DEFAULT 0, UNEBIK numeric NOT NULL DEFAULT 0);
