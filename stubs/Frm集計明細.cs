// Stand-in for the suite's aggregation engine (集計明細), which is not part of this project.
// It holds only the members BK0711 calls and aggregates the stand-in movement table TRNTZ
// (stubs/TRNTZ.sql) and the stock table ZAITZ with one parameterised query. The hints and the
// 明細 (detail) flags are accepted; the hints go into the query as comments, no detail columns
// are added.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Npgsql;

namespace Frm集計明細
{
	public class mFrm集計明細 : Form
	{
		public struct udtヒント { public string strHinto; }
		public struct udt基本 { public bool blnWhereFlag; public long lngFrom; public long lngTo; public int intGroup; }
		public struct udt取得 { public bool blnGetFlag; public int intTotal41; }
		public struct udt明細 { public bool blnGetFlag; }

		public int gintDataTableNo;
		public int gintBaraType;
		public int gintTanaDate;
		public bool gblnTanaFlag;
		public bool gblnFrmDisp;
		public bool gblnCancel;
		public udtヒント[] gParaヒント;
		public udt基本[] gPara基本;
		public udt取得[] gPara取得;
		public udt明細[] gPara明細;
		public DataTable gudtOutTable_1 = new DataTable();

		// 基本条件：番号 → TRNTZ の列、グループ列名
		private static readonly Dictionary<int, string[]> C_基本 = new Dictionary<int, string[]>
		{
			{ 1, new[] { "SDATE", "GSDATE" } }, { 3, new[] { "TENPO", "GTENPO" } },
			{ 6, new[] { "BUMON", "GBUMON" } }, { 10, new[] { "JAN", "GSYOHN" } },
		};
		// 取得区分：番号 → 列名の頭、読む KUBUN
		private static readonly Dictionary<int, (string, string)> C_取得 = new Dictionary<int, (string, string)>
		{
			{ 1, ("URI", "1") }, { 7, ("SIR", "7") }, { 8, ("HEN", "8") }, { 9, ("IDOS", "9") }, { 10, ("IDON", "10") },
			{ 11, ("LOSS", "11") }, { 41, ("ZAI", "41") }, { 42, ("TANA", "42") }, { 51, ("URIALL", "1") }, { 53, ("SIRALL", "7, 8") },
		};
		private static readonly string[] C_数値 = { "KOSU", "DKEI", "UKEI", "UKEI_S", "UNEBIK" };

		private Label lbl条件 = new Label { Location = new Point(10, 10), Size = new Size(460, 200) };
		private Button btn実行 = new Button { Text = "実行", DialogResult = DialogResult.OK, Location = new Point(290, 220) };
		private Button btnキャンセル = new Button { Text = "キャンセル", DialogResult = DialogResult.Cancel, Location = new Point(380, 220) };

		public mFrm集計明細()
		{
			Text = "集計明細";
			ClientSize = new Size(480, 260);
			Controls.AddRange(new Control[] { lbl条件, btn実行, btnキャンセル });
			subPara_new();
		}

		public void subPara_new()
		{
			gintDataTableNo = 0;
			gintBaraType = 0;
			gintTanaDate = 0;
			gblnTanaFlag = false;
			gblnFrmDisp = false;
			gblnCancel = false;
			gParaヒント = new udtヒント[20];
			gPara基本 = new udt基本[20];
			gPara取得 = new udt取得[60];
			gPara明細 = new udt明細[20];
			for (int i = 0; i < gPara基本.Length; i++)
			{
				gPara基本[i].intGroup = -1;
			}
		}

		// 表示ごとに条件を示すか、表示せずにすぐ集計して閉じる
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (!Visible)
			{
				return;
			}
			gblnCancel = false;
			if (gblnFrmDisp)
			{
				lbl条件.Text = string.Join(Environment.NewLine, C_基本.Where(k => gPara基本[k.Key].blnWhereFlag)
					.Select(k => k.Value[0] + " : " + gPara基本[k.Key].lngFrom + " ～ " + gPara基本[k.Key].lngTo)
					.Concat(C_取得.Where(k => gPara取得[k.Key].blnGetFlag).Select(k => k.Value.Item1)));
			}
			else
			{
				subRun();
				BeginInvoke((Action)Close);
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (gblnFrmDisp)
			{
				if (DialogResult == DialogResult.OK)
				{
					subRun();
				}
				else
				{
					gblnCancel = true;
				}
			}
		}

		private void subRun()
		{
			var cmd = new NpgsqlCommand { Connection = BK0711.ModBK0711_Main.mcnnMate };
			cmd.Parameters.AddWithValue("KAISYA", BK0711.ModBK0711_Main.gintIni会社);
			cmd.Parameters.AddWithValue("TANA", (long)(gintTanaDate != 0 ? gintTanaDate : gPara基本[1].lngFrom));
			string strDate = "";
			string strWhere = "";
			foreach (var k in C_基本.Where(k => gPara基本[k.Key].blnWhereFlag))
			{
				cmd.Parameters.AddWithValue("F" + k.Key, gPara基本[k.Key].lngFrom);
				cmd.Parameters.AddWithValue("T" + k.Key, gPara基本[k.Key].lngTo);
				string strCond = " AND " + k.Value[0] + " BETWEEN @F" + k.Key + " AND @T" + k.Key;
				if (k.Key == 1)
				{
					strDate = strCond;
				}
				else
				{
					strWhere += strCond;
				}
			}
			var lstGroup = C_基本.Where(k => gPara基本[k.Key].intGroup >= 0).OrderBy(k => gPara基本[k.Key].intGroup).Select(k => k.Value).ToList();
			var lstCol = lstGroup.Select(g => g[0] + " AS \"" + g[1] + "\"").ToList();
			var lst取得 = C_取得.Where(k => gPara取得[k.Key].blnGetFlag).ToList();
			// TOT1 の重み：41 は 1、他は intTotal41
			foreach (var k in lst取得)
			{
				cmd.Parameters.AddWithValue("W" + k.Key, k.Key == 41 ? 1 : gPara取得[k.Key].intTotal41);
			}
			foreach (string f in C_数値)
			{
				string strTot = "0";
				foreach (var k in lst取得)
				{
					string strSum = "COALESCE(SUM(CASE WHEN KUBUN IN (" + k.Value.Item2 + ") THEN " + f + " END), 0)";
					lstCol.Add(strSum + " AS \"" + k.Value.Item1 + "_" + f + "\"");
					strTot += " + @W" + k.Key + " * " + strSum;
				}
				lstCol.Add(strTot + " AS \"TOT1_" + f + "\"");
				if (gblnTanaFlag && f != "UNEBIK")
				{
					lstCol.Add("COALESCE(SUM(CASE WHEN KUBUN = -1 THEN " + f + " END), 0) AS \"SZAI_TA_" + f + "\"");
				}
			}
			// 在庫ＴＲの棚卸在庫は KUBUN -1 として同じ集計に入れる
			string strFrom = "SELECT SDATE, TENPO, BUMON, JAN, KUBUN, KOSU, DKEI, UKEI, UKEI_S, UNEBIK FROM TRNTZ WHERE KAISYA = @KAISYA" + strDate;
			if (gblnTanaFlag)
			{
				strFrom += " UNION ALL SELECT SDATE, TENPO, BUMON, JAN, -1, TAKOSU, TADKEI, TAUKEI, TAUKEIS, 0 FROM ZAITZ WHERE KAISYA = @KAISYA AND SDATE = @TANA";
			}
			cmd.CommandText = "SELECT " + string.Concat(gParaヒント.Select(h => h.strHinto)) + string.Join(", ", lstCol) +
				" FROM (" + strFrom + ") A WHERE 1 = 1" + strWhere +
				(lstGroup.Count > 0 ? " GROUP BY " + string.Join(", ", lstGroup.Select(g => g[0])) : "");
			gudtOutTable_1 = new DataTable();
			try
			{
				new NpgsqlDataAdapter(cmd).Fill(gudtOutTable_1);
			}
			catch (NpgsqlException)
			{
				gblnCancel = true;
			}
		}
	}
}
