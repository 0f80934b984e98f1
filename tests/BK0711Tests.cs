/*
 * xUnit integration tests that run against the PostgreSQL database named in BK0711.ini. Each test
 * rebuilds data for company 1, stores 901 and 902, then starts the real form and calls its F10
 * method through reflection. A UI timer answers each modal dialog as it appears. Results are
 * checked in ZAITZ, TANAKAN, TANARIREKI, TENPO and the log. Tests share one database and static
 * globals, which is why parallel runs are disabled above.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BK0711;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BK0711.Tests
{
	public class BK0711Tests
	{
		/// <summary>
		/// Reaches the form's private controls and its private F10 method.
		/// </summary>
		private const BindingFlags C_Flags = BindingFlags.Instance | BindingFlags.NonPublic;
		private const int C_Date = 20250331;
		private const string C_Stores = "TENPO IN (901, 902)";
		/// <summary>
		/// Unlike the program's parser, this needs the line to begin exactly with "DB=" and trims
		/// nothing. First throws InvalidOperationException when no such line exists.
		/// </summary>
		private static readonly string mstrDB = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BK0711.ini"))
			.First(l => l.StartsWith("DB=")).Substring(3);

		/// <summary>
		/// Uses a fresh connection per call and names parameters p0, p1 and so on. A string with
		/// several statements runs as one batch, and the first result is returned.
		/// </summary>
		private static object Db(string strSQL, params object[] aobjPara)
		{
			using (var cnn = new NpgsqlConnection(mstrDB))
			using (var cmd = new NpgsqlCommand(strSQL, cnn))
			{
				cnn.Open();
				for (int i = 0; i < aobjPara.Length; i++)
				{
					cmd.Parameters.AddWithValue("p" + i, aobjPara[i]);
				}
				return cmd.ExecuteScalar();
			}
		}

		// Stores 901 and 902 of company 1: opening count at 2024/04/01 (the fiscal-year start of
		// 2025/03/31 with 期首 4, month-end closing), movements, a loss and the count on 2025/03/31.
		private static void subTestData()
		{
			// Month-end closing with 期首 4 puts the year of 2025/03/31 at 2024/04/01, and lock 0
			// makes product lookups use TENPO 0.
			Db("INSERT INTO SYSTM VALUES (1, 4, 31, 0) ON CONFLICT (KAISYA) DO UPDATE SET KISYU = 4, SIMEBI = 31, SYOHN_LOCK = 0");
			// Deletes are limited to the test stores, departments and products, so other data in
			// the database stays.
			Db("DELETE FROM TENPO WHERE KAISYA = 1 AND CD IN (901, 902); DELETE FROM BUMON WHERE KAISYA = 1 AND CD BETWEEN 91 AND 94;" +
				" DELETE FROM SYOHN WHERE KAISYA = 1 AND CD IN (9100000000011, 9200000000028); DELETE FROM ZAITZ WHERE KAISYA = 1 AND " + C_Stores +
				"; DELETE FROM TRNTZ WHERE KAISYA = 1 AND " + C_Stores + "; DELETE FROM TANAKAN WHERE KAISYA = 1 AND " + C_Stores +
				"; DELETE FROM TANARIREKI WHERE KAISYA = 1 AND " + C_Stores);
			Db("INSERT INTO TENPO VALUES (1, 901, 'テスト店A', 1, 0), (1, 902, 'テスト店B', 1, 0)");
			// Department 94 has only an opening count and no count row. Department 93 has no
			// product master row. The expected rows reflect both cases.
			Db("INSERT INTO BUMON VALUES (1, 91, '部門1', 60, 1), (1, 92, '部門2', 70, 2), (1, 93, '部門3', 0, 3), (1, 94, '部門4', 50, 4)");
			Db("INSERT INTO SYOHN VALUES (1, 0, 9100000000011, 'T-91', 1, 2, 3, '赤', 'S'), (1, 0, 9200000000028, 'T-92', 4, 5, 6, '青', 'M')");
			Db("INSERT INTO ZAITZ (KAISYA, SDATE, TENPO, BUMON, JAN, MKUBN, TAKOSU, TADKEI, TADKEIS, TAUKEI, TAUKEIS) VALUES" +
				" (1, 20240401, 901, 91, 9100000000011, 0, 10, 6000, 6000, 10000, 10000), (1, 20240401, 902, 91, 9100000000011, 0, 5, 3000, 3000, 5000, 5000)");
			Db("INSERT INTO TRNTZ VALUES (1, 20240401, 901, 91, 9100000000011, 41, 10, 6000, 10000, 10000, 0)," +
				" (1, 20250301, 901, 91, 9100000000011, 7, 5, 3000, 5000, 5000, 0), (1, 20250302, 901, 91, 9100000000011, 8, -1, -600, -1000, -1000, 0)," +
				" (1, 20250310, 901, 91, 9100000000011, 1, -3, 0, -3000, -2700, 300), (1, 20250320, 901, 91, 9100000000011, 11, 1, 0, 1000, 1000, 0)," +
				" (1, 20250321, 901, 91, 9100000000011, 9, -1, 0, -1000, -1000, 0), (1, 20250331, 901, 91, 9100000000011, 42, 9, 0, 9000, 9000, 0)," +
				" (1, 20240401, 901, 92, 9200000000028, 41, 4, 2800, 4000, 4000, 0), (1, 20250331, 901, 92, 9200000000028, 42, 3, 0, 3000, 3000, 0)," +
				" (1, 20240401, 901, 93, 93, 41, 2, 0, 600, 600, 0), (1, 20250331, 901, 93, 93, 42, 2, 0, 600, 600, 0)," +
				" (1, 20240401, 901, 94, 94, 41, 1, 0, 500, 500, 0)," +
				" (1, 20240401, 902, 91, 9100000000011, 41, 5, 3000, 5000, 5000, 0), (1, 20250321, 902, 91, 9100000000011, 10, 1, 0, 1000, 1000, 0)," +
				" (1, 20250331, 902, 91, 9100000000011, 42, 6, 0, 6000, 6000, 0)");
		}

		// Starts the program as Main joins it, shows the screen and sets the count date, the store
		// range, the staff code and the store marks.
		private static mFrmBK0711 FncOpen(params int[] aintMarked)
		{
			// Reinitialises everything, opening a new connection and replacing every shared
			// object, as Main would.
			ModBK0711_Main.sub初期処理();
			var frm = new mFrmBK0711();
			// Show plus DoEvents lets Load fill its defaults and grids before the fields below
			// overwrite them.
			frm.Show();
			Application.DoEvents();
			// Staff code 101 is what the runs write as TANTO and print in the log.
			ModBK0711_Main.gFrmプリント範囲.CntHP.mcntHP_NAME[8] = "101";
			((TextBox)Field(frm, "txtDate")).Text = "2025/03/31";
			((TextBox)Field(frm, "txtTenpoFrom")).Text = "901";
			((TextBox)Field(frm, "txtTenpoTo")).Text = "902";
			foreach (DataGridViewRow objRow in ((DataGridView)Field(frm, "dgvTenpo")).Rows)
			{
				// Stores not listed get 0, so FncOpen() with no arguments marks none.
				objRow.Cells["TANA_FLAG"].Value = aintMarked.Contains(Convert.ToInt32(objRow.Cells["TENPOCD"].Value)) ? 1 : 0;
			}
			return frm;
		}

		private static object Field(object obj, string strName)
		{
			// A wrong name makes GetField return null and this line throw NullReferenceException.
			return obj.GetType().GetField(strName, C_Flags).GetValue(obj);
		}

		// Runs F10's method, answering each modal dialog in turn; returns the texts they showed.
		private static List<string> FncRun(mFrmBK0711 frm, params DialogResult[] audtAnswer)
		{
			var lstText = new List<string>();
			var queAnswer = new Queue<DialogResult>(audtAnswer);
			// A WinForms timer ticks on the UI thread, so it still fires while a modal dialog runs
			// its own message loop.
			var tmr = new Timer { Interval = 100 };
			tmr.Tick += (s, e) =>
			{
				var frmTop = Application.OpenForms[Application.OpenForms.Count - 1];
				// When gblnFrmDisp is false, the aggregation form runs and closes by itself, so it
				// must not use up an answer.
				bool blnAuto = frmTop == ModBK0711_Main.gFrm集計明細 && !ModBK0711_Main.gFrm集計明細.gblnFrmDisp;
				if (frmTop != frm && frmTop.Visible && !blnAuto && queAnswer.Count > 0)
				{
					// Takes a message box's private text when the form has one. Otherwise it takes
					// the title, which is how "集計明細" appears in the expected list.
					lstText.Add((string)frmTop.GetType().GetField("msgbox_text", C_Flags)?.GetValue(frmTop) ?? frmTop.Text);
					// Setting DialogResult on a modal form closes it with that answer.
					frmTop.DialogResult = queAnswer.Dequeue();
				}
			};
			tmr.Start();
			try
			{
				// Exceptions from the method arrive wrapped in TargetInvocationException.
				frm.GetType().GetMethod("sub更新実行処理", C_Flags).Invoke(frm, null);
			}
			finally
			{
				tmr.Dispose();
			}
			// Fails if fewer dialogs appeared than answers given.
			Assert.Empty(queAnswer);
			return lstText;
		}

		/// <summary>
		/// concat_ws skips NULLs, so a NULL and an empty string print the same. Rows are sorted by
		/// the whole joined string.
		/// </summary>
		private static List<string> FncZaitz()
		{
			var lst = new List<string>();
			using (var cnn = new NpgsqlConnection(mstrDB))
			using (var cmd = new NpgsqlCommand("SELECT concat_ws(',', TENPO, BUMON, JAN, MKUBN, TYKOSU, TYDKEI, TYDKEIS, TYUKEI, TYUKEIS, TAKOSU, TADKEI, TADKEIS, TAUKEI, TAUKEIS," +
				" HINBAN, COLONO, SIZENO, KISETU, COLOR, SSIZE, TTNMTNO, TPGMID) FROM ZAITZ WHERE KAISYA = 1 AND SDATE = @p0 AND " + C_Stores + " ORDER BY 1", cnn))
			{
				cnn.Open();
				cmd.Parameters.AddWithValue("p0", C_Date);
				using (var rdr = cmd.ExecuteReader())
				{
					while (rdr.Read())
					{
						lst.Add(rdr.GetString(0));
					}
				}
			}
			return lst;
		}

		private static long FncCount(string strSQL)
		{
			// count(*) is bigint, hence Int64.
			return Convert.ToInt64(Db("SELECT count(*) FROM " + strSQL));
		}

		[Fact]
		public void 起動_画面に定義とマスターを表示()
		{
			subTestData();
			ModBK0711_Main.sub初期処理();
			using (var frm = new mFrmBK0711())
			{
				frm.Show();
				Application.DoEvents();
				// Checks the Load defaults: today's date, stores 1 to 9999, and the grids filled
				// from the store and department lists.
				Assert.Equal("棚卸更新", frm.Text);
				Assert.Equal(DateTime.Today.ToString("yyyy/MM/dd"), ((TextBox)Field(frm, "txtDate")).Text);
				Assert.Equal("1", ((TextBox)Field(frm, "txtTenpoFrom")).Text);
				Assert.Equal("9999", ((TextBox)Field(frm, "txtTenpoTo")).Text);
				var dgvTenpo = (DataGridView)Field(frm, "dgvTenpo");
				Assert.Contains(dgvTenpo.Rows.Cast<DataGridViewRow>(), r => Convert.ToInt32(r.Cells["TENPOCD"].Value) == 901 && (string)r.Cells["NAME"].Value == "テスト店A" && Convert.ToInt32(r.Cells["TANA_FLAG"].Value) == 1);
				var dgvBumon = (DataGridView)Field(frm, "dgvBumon");
				Assert.Contains(dgvBumon.Rows.Cast<DataGridViewRow>(), r => Convert.ToInt32(r.Cells["BUMON"].Value) == 94 && Convert.ToInt32(r.Cells["TA_FLAG"].Value) == 4);
				Assert.Equal(4, ModBK0711_Main.gint期首);
			}
		}

		/// <summary>
		/// Cases traced through mcls日付管理. 20260325 after the 20th closes in April, so its year
		/// starts 20260321. 20260320 stays in March, so its year starts 20250321. 20260401 with
		/// month-end closing starts its own year.
		/// </summary>
		[Theory]
		[InlineData(4, 31, 20260331, 20250401)]
		[InlineData(4, 20, 20260325, 20260321)]
		[InlineData(4, 20, 20260320, 20250321)]
		[InlineData(4, 31, 20260401, 20260401)]
		public void 日付管理_年度開始日(int int期首, int int締日, int intDate, int intExpected)
		{
			var objDTM = new cls共通.mcls日付管理 { mint期首 = int期首, mint締日 = int締日, mintStartDate = intDate, mintEndDate = intDate };
			objDTM.Fnc日付範囲取得();
			objDTM.Fnc年月範囲取得();
			Assert.Equal(intExpected, objDTM.mintStart年日付);
		}

		[Fact]
		public void 更新実行_在庫TRと履歴を作成し再実行で置換()
		{
			subTestData();
			string strLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BK0711.log");
			int intLog = File.Exists(strLog) ? File.ReadAllLines(strLog).Length : 0;
			string[] astrExpected =
			{
				"901,91,9100000000011,0,9,5287,5463,9000,9300,9,5287,5287,9000,9000,T-91,1,2,3,赤,S,1,BK0711",
				"901,92,9200000000028,0,4,2800,2800,4000,4000,4,2800,2800,4000,4000,T-92,4,5,6,青,M,1,BK0711",
				"901,93,93,0,2,0,0,600,600,0,0,0,0,0,,0,0,0,,,1,BK0711",
				"902,91,9100000000011,0,6,3600,3600,6000,6000,6,3600,3600,6000,6000,T-91,1,2,3,赤,S,1,BK0711",
			};
			using (var frm = FncOpen(901, 902))
			{
				// The three dialogs are the confirmation, the aggregation form and the completion
				// message. The answers Yes, OK and OK go to them in that order.
				Assert.Equal(new[] { "棚卸更新処理を実行してもよいですか。？", "集計明細", "棚卸更新処理は正常終了しました。" },
					FncRun(frm, DialogResult.Yes, DialogResult.OK, DialogResult.OK));
				Assert.Equal(astrExpected, FncZaitz());
				// KDATE 20240401 is the fiscal-year start of the count date under 期首 4 and
				// month-end closing.
				Assert.Equal(2L, FncCount("TANAKAN WHERE KAISYA = 1 AND SDATE = 20250331 AND KDATE = 20240401 AND " + C_Stores));
				Assert.Equal(2L, FncCount("TANARIREKI WHERE KAISYA = 1 AND SDATE = 20250331 AND TANTO = 101 AND TTNMTNO = 1 AND TPGMID = 'BK0711' AND " + C_Stores));
				Assert.Equal(2L, FncCount("TENPO WHERE KAISYA = 1 AND TANA_DATE = 20250331 AND CD IN (901, 902)"));
				var astrLog = File.ReadAllLines(strLog).Skip(intLog).ToArray();
				Assert.Equal(2, astrLog.Length);
				// Only the first of the two log lines is checked, and it shows the store padded to
				// five digits.
				Assert.EndsWith(",BK0711,棚卸更新店舗 : 00901,棚卸更新日付 : 2025/03/31,担当者 : 101", astrLog[0]);
				Assert.Contains(((DataGridView)Field(frm, "dgvTenpo")).Rows.Cast<DataGridViewRow>(), r => Convert.ToInt32(r.Cells["TANA_DATE"].Value) == C_Date);

				// A second identical run must leave exactly the same stock rows and still only two
				// TANAKAN rows.
				FncRun(frm, DialogResult.Yes, DialogResult.OK, DialogResult.OK);
				Assert.Equal(astrExpected, FncZaitz());
				Assert.Equal(2L, FncCount("TANAKAN WHERE KAISYA = 1 AND " + C_Stores));
			}
		}

		[Fact]
		public void 更新実行_対象なしは中止()
		{
			subTestData();
			using (var frm = FncOpen())
			{
				// No store marked, so only the confirmation and the no-store message appear.
				Assert.Equal(new[] { "棚卸更新処理を実行してもよいですか。？", "棚卸対象の店舗が設定されていません。" }, FncRun(frm, DialogResult.Yes, DialogResult.OK));
			}
			using (var frm = FncOpen(901))
			{
				foreach (DataGridViewRow objRow in ((DataGridView)Field(frm, "dgvBumon")).Rows)
				{
					objRow.Cells["TA_FLAG"].Value = 0;
				}
				// Store 901 is marked but every department flag is 0, which stops the run with the
				// department message. Both aborted runs must write nothing.
				Assert.Equal(new[] { "棚卸更新処理を実行してもよいですか。？", "棚卸対象の部門が設定されていません。" }, FncRun(frm, DialogResult.Yes, DialogResult.OK));
			}
			Assert.Equal(0L, FncCount("TANAKAN WHERE KAISYA = 1 AND " + C_Stores));
			Assert.Empty(FncZaitz());
		}

		[Fact]
		public void 更新実行_キャンセルは異常終了()
		{
			subTestData();
			using (var frm = FncOpen(901, 902))
			{
				// Cancelling the aggregation form ends the run as abnormal, and no stock rows are
				// written.
				Assert.Equal("棚卸更新処理は異常終了しました。", FncRun(frm, DialogResult.Yes, DialogResult.Cancel, DialogResult.OK).Last());
			}
			Assert.Empty(FncZaitz());
		}

		[Fact]
		public void 更新実行_書込失敗はロールバックし次の実行は成功()
		{
			subTestData();
			// Store 902 is not marked: its record of the count date is neither deleted nor written.
			string strRow902 = "902,91,9100000000011,0,0,0,0,0,0,99,0,0,0,0,,0,0,0,,,0,";
			// Only TAKOSU is given. The other columns take their defaults, which appear in
			// strRow902 as zeros and empties.
			Db("INSERT INTO ZAITZ (KAISYA, SDATE, TENPO, BUMON, JAN, MKUBN, TAKOSU) VALUES (1, 20250331, 902, 91, 9100000000011, 0, 99)");
			using (var frm = FncOpen(901))
			{
				// The history of store 901 fails to write, after its stock records.
				Db("ALTER TABLE TANARIREKI DROP CONSTRAINT IF EXISTS TANARIREKI_TEST; ALTER TABLE TANARIREKI ADD CONSTRAINT TANARIREKI_TEST CHECK (TENPO <> 901) NOT VALID");
				try
				{
					Assert.Equal("棚卸更新処理は異常終了しました。", FncRun(frm, DialogResult.Yes, DialogResult.OK, DialogResult.OK).Last());
				}
				finally
				{
					// lock_timeout of 5000 ms makes the drop fail instead of waiting indefinitely
					// if a transaction still holds the table.
					Db("SET lock_timeout = 5000; ALTER TABLE TANARIREKI DROP CONSTRAINT TANARIREKI_TEST");
				}
				// Store 901's deleted and inserted stock rows were rolled back with the failed
				// history insert.
				Assert.Equal(new[] { strRow902 }, FncZaitz());
				Assert.Equal(0L, FncCount("TANARIREKI WHERE KAISYA = 1 AND " + C_Stores));
				Assert.Equal(0L, FncCount("TANAKAN WHERE KAISYA = 1 AND " + C_Stores));
				Assert.Equal(0L, FncCount("TENPO WHERE KAISYA = 1 AND TANA_DATE <> 0 AND CD IN (901, 902)"));

				// The same run now succeeds. Store 901's three rows plus the untouched 902 row
				// make four.
				Assert.Equal("棚卸更新処理は正常終了しました。", FncRun(frm, DialogResult.Yes, DialogResult.OK, DialogResult.OK).Last());
				Assert.Contains(strRow902, FncZaitz());
				Assert.Equal(4, FncZaitz().Count);
				// A cancelled run after a committed one keeps what that one wrote.
				Assert.Equal("棚卸更新処理は異常終了しました。", FncRun(frm, DialogResult.Yes, DialogResult.Cancel, DialogResult.OK).Last());
				Assert.Equal(4, FncZaitz().Count);
			}
		}
	}
}
