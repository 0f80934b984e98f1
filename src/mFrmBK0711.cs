/*
 * Runs the inventory-count screen. On load it reads BK0711.xml and the process command line into
 * the shared definition arrays in ModBK0711_Main, and lets the user mark stores and departments in
 * two grids. The grids are copied into the global tables gdtbTenpo and gdtbBumon, and the stores
 * whose TANA_FLAG is 1 become the targets of the per-store steps. Most of those steps hand the
 * form's NpgsqlTransaction to a shared object before calling it, and each step stops at the first
 * store whose call returns false. Aggregate rows from the gFrm集計明細 dialog are merged into gdtbMain
 * or gdtbBumonG through global scratch fields.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Npgsql;

namespace BK0711
{
	public partial class mFrmBK0711 : Form
	{
		/// <summary>
		/// Fixed slot numbers in the definition arrays. C_担当者 and C_レポート pick gudt項目Data entries,
		/// and C_レジ also picks the detail flag in the aggregate form's gPara明細.
		/// </summary>
		private const int C_担当者 = 11;
		private const int C_レポート = 14;
		private const int C_レジ = 15;

		/// <summary>
		/// Transaction shared by the per-store steps. It is assigned to gobjTanakan or gobjZaitz
		/// right before their calls, so each of those calls runs inside it.
		/// </summary>
		private NpgsqlTransaction mtrnOracle;
		/// <summary>
		/// Screen definition deserialized from BK0711.xml on load. Each Xml… property is one
		/// comma-separated definition string.
		/// </summary>
		private cls共通.mclsXml画面定義 mXml画面定義;
		/// <summary>
		/// Argument part of the process command line, kept from load so it can be split into
		/// gudtCommandData.
		/// </summary>
		private string mstrCommand;

		private void mFrmBK0711_Load(object sender, EventArgs e)
		{
			// The path is resolved against the application base directory, not the working
			// directory. If the file is missing, File.OpenRead throws and the form does not finish
			// loading.
			using (var objStream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BK0711.xml")))
			{
				mXml画面定義 = (cls共通.mclsXml画面定義)new XmlSerializer(typeof(cls共通.mclsXml画面定義)).Deserialize(objStream);
			}
			// Interaction.Command returns the command-line arguments as one string, without the
			// program name.
			mstrCommand = Interaction.Command();
			// This fills gudt項目Data and gudtCommandData, and the next lines read both arrays, so
			// this call must stay ahead of them.
			subXml_to_項目Data();
			// 起動コマンドの1番目は担当者コード
			ModBK0711_Main.gFrmプリント範囲.CntHP.mcntHP_NAME[8] = ModBK0711_Main.gudtCommandData[1].mstrCommand;
			// Slot 0 is filled from the Xmlタイトル definition, so the window caption is that
			// definition's trimmed name field.
			Text = ModBK0711_Main.gudt項目Data[0].mstrName;
			subgdtbMain_New_Set();
			subgdtbBumonG_New_Set();
			sub画面初期化();
		}

		private void mFrmBK0711_KeyDown(object sender, KeyEventArgs e)
		{
			// F10 starts the update run and F12 closes the form. Every other key is ignored here.
			switch (e.KeyCode)
			{
				case Keys.F10:
					sub更新実行処理();
					break;
				case Keys.F12:
					Close();
					break;
			}
		}

		// 店舗設定：店舗マスターを一覧に読込
		private void sub店舗設定()
		{
			// TANA_FLAG is the only column the user can edit; it marks a store for the count.
			sub一覧設定(dgvTenpo, ModBK0711_Main.gobjTenpo.fnc店舗一覧_get(ModBK0711_Main.gintIni会社), "TANA_FLAG");
		}

		// 一覧にマスターを表示し、strFlag の列だけ入力可にする
		private void sub一覧設定(DataGridView dgv, DataTable tbl, string strFlag)
		{
			dgv.DataSource = tbl;
			foreach (DataGridViewColumn objCol in dgv.Columns)
			{
				// The result is that every column except strFlag is read-only, including key
				// columns such as TENPOCD.
				objCol.ReadOnly = objCol.Name != strFlag;
			}
		}

		// 0 = 実行可、1 = 対象店舗なし、2 = 対象部門なし
		private int Fnc実行前条件チェック()
		{
			// EndEdit commits a cell that is still being edited, so the checks below see the
			// user's latest flag values.
			dgvTenpo.EndEdit();
			dgvBumon.EndEdit();
			// Only a TANA_FLAG of exactly 1 counts as a target store, which matches the filter in
			// Fnc対象店舗取得.
			if (!dgvTenpo.Rows.Cast<DataGridViewRow>().Any(r => Conversions.ToInteger(r.Cells["TANA_FLAG"].Value) == 1))
			{
				return 1;
			}
			// A department counts when its TA_FLAG is anywhere from 1 through 4 inclusive. For
			// example, a grid whose flags are all 0 or 5 returns 2.
			if (!dgvBumon.Rows.Cast<DataGridViewRow>().Any(r => Conversions.ToInteger(r.Cells["TA_FLAG"].Value) >= 1 & Conversions.ToInteger(r.Cells["TA_FLAG"].Value) <= 4))
			{
				return 2;
			}
			return 0;
		}

		/// <summary>
		/// Replaces gdtbTenpo with a fresh two-column copy of every grid row, including unflagged
		/// ones. The DataTable converts the cell values to int.
		/// </summary>
		private void sub店舗設定_To_gdtbTenpo()
		{
			// The old table is disposed and replaced, so anything still holding a reference to the
			// previous gdtbTenpo will not see the new rows.
			ModBK0711_Main.gdtbTenpo.Dispose();
			ModBK0711_Main.gdtbTenpo = new DataTable();
			ModBK0711_Main.gdtbTenpo.Columns.Add("TENPOCD", typeof(int));
			ModBK0711_Main.gdtbTenpo.Columns.Add("TANA_FLAG", typeof(int));
			foreach (DataGridViewRow objRow in dgvTenpo.Rows)
			{
				ModBK0711_Main.gdtbTenpo.Rows.Add(objRow.Cells["TENPOCD"].Value, objRow.Cells["TANA_FLAG"].Value);
			}
		}

		/// <summary>
		/// Rebuilds gdtbBumon from the department grid with BUMON as the primary key. A department
		/// code that appears twice in the grid makes Rows.Add throw a ConstraintException.
		/// </summary>
		private void sub部門設定_To_gdtbBumon()
		{
			ModBK0711_Main.gdtbBumon.Dispose();
			ModBK0711_Main.gdtbBumon = new DataTable();
			ModBK0711_Main.gdtbBumon.PrimaryKey = new DataColumn[] { ModBK0711_Main.gdtbBumon.Columns.Add("BUMON", typeof(int)) };
			ModBK0711_Main.gdtbBumon.Columns.Add("TA_FLAG", typeof(int));
			foreach (DataGridViewRow objRow in dgvBumon.Rows)
			{
				ModBK0711_Main.gdtbBumon.Rows.Add(objRow.Cells["BUMON"].Value, objRow.Cells["TA_FLAG"].Value);
			}
		}

		// 棚卸対象（TANA_FLAG 1）の店舗コード
		private int[] Fnc対象店舗取得()
		{
			// DataTable.Select filters the rows, and LINQ then projects the store codes. When no
			// store is flagged the array is empty, and the All calls in the steps below return
			// true without doing anything.
			return ModBK0711_Main.gdtbTenpo.Select("TANA_FLAG = 1").Select(r => Conversions.ToInteger(r["TENPOCD"])).ToArray();
		}

		// 棚卸管理：対象店舗の棚卸日付と期首日付（mtrnOracle の中で）
		private bool Fnc棚卸管理設定()
		{
			// gobjTanakan is shared, so the transaction has to be attached to it again here before
			// use.
			var objT = ModBK0711_Main.gobjTanakan;
			objT.mtrnOracle = mtrnOracle;
			// All short-circuits, so the first store whose Fnc棚卸管理_Set returns false stops the
			// loop. The stores after it are left untouched and the method returns false.
			return Fnc対象店舗取得().All(intTenpo => objT.Fnc棚卸管理_Set(ModBK0711_Main.gintIni会社, intTenpo, ModBK0711_Main.gintDate, ModBK0711_Main.gintDateK));
		}

		// 前回棚卸削除：対象店舗の同じ棚卸日付の在庫ＴＲ（mtrnOracle の中で）
		private bool Fnc前回棚卸削除()
		{
			// gobjZaitz is shared, so it gets the transaction here before any delete runs.
			var objZ = ModBK0711_Main.gobjZaitz;
			objZ.mtrnOracle = mtrnOracle;
			return Fnc対象店舗取得().All(intTenpo =>
			{
				// Fields are cleared for each store so that values from the previous iteration or
				// an earlier caller cannot leak into this store's delete key.
				objZ.sub在庫ＴＲ_clear();
				objZ.mintZKAISYA = ModBK0711_Main.gintIni会社;
				objZ.mintZSDATE = ModBK0711_Main.gintDate;
				objZ.mintZTENPO = intTenpo;
				// A false result from the delete ends the loop at this store and makes the whole
				// method return false.
				return objZ.Fnc在庫ＴＲ_Delete();
			});
		}

		/// <summary>
		/// 棚卸在庫
		/// </summary>
		private bool Fnc棚卸在庫取得_Main()
		{
			// Sets up the shared aggregate dialog, shows it modally, and on OK merges its output
			// into gdtbMain as type 4. This adds to the TAKOSU, TAUKEI and TAUKEIS columns.
			bool blnReturn = true;
			var mFrm集計 = ModBK0711_Main.gFrm集計明細;
			// subPara_new comes first so that parameters left over from an earlier use of the
			// shared dialog are reset before the settings below are applied.
			mFrm集計.subPara_new();
			mFrm集計.gintDataTableNo = 1;
			mFrm集計.gintBaraType = 1;
			mFrm集計.gPara基本[3].intGroup = 0;
			mFrm集計.gPara基本[6].intGroup = 1;
			mFrm集計.gPara基本[10].intGroup = 2;
			mFrm集計.gPara基本[1].blnWhereFlag = true;
			mFrm集計.gPara基本[1].lngFrom = ModBK0711_Main.gintDate;
			// From and To are both gintDate, so this condition covers a single day.
			mFrm集計.gPara基本[1].lngTo = ModBK0711_Main.gintDate;
			mFrm集計.gPara基本[3].blnWhereFlag = true;
			mFrm集計.gPara基本[3].lngFrom = Conversions.ToInteger(txtTenpoFrom.Text);
			// The store range comes from the two text boxes. Conversions.ToInteger throws if
			// either box holds text that is not numeric.
			mFrm集計.gPara基本[3].lngTo = Conversions.ToInteger(txtTenpoTo.Text);
			// 棚卸在庫
			mFrm集計.gPara取得[42].blnGetFlag = true;
			mFrm集計.gPara取得[42].intTotal41 = 1;
			mFrm集計.gPara明細[1].blnGetFlag = true;
			mFrm集計.gPara明細[2].blnGetFlag = true;
			mFrm集計.gPara明細[3].blnGetFlag = true;
			mFrm集計.gPara明細[C_レジ].blnGetFlag = true;

			mFrm集計.ShowDialog();
			// A cancelled dialog merges nothing into gdtbMain and makes the method return false.
			if (!mFrm集計.gblnCancel)
			{
				SubDtbTable_To_GdtbMain(4);
			}
			else
			{
				blnReturn = false;
			}

			return blnReturn;
		}

		// 棚卸履歴：対象店舗ごとに1行（mtrnOracle の中で）
		private bool Fnc棚卸履歴セット()
		{
			var objT = ModBK0711_Main.gobjTanakan;
			objT.mtrnOracle = mtrnOracle;
			// Slot 8 holds the first command-line part, written in the load handler. A value that
			// is not numeric makes ToLong throw before any history row is inserted.
			long lngTanto = Conversions.ToLong(ModBK0711_Main.gFrmプリント範囲.CntHP.mcntHP_NAME[8]);
			// One history row is inserted per target store, stamped with gintDate, the operator
			// code, the terminal and gstrPGMID. All stops at the first failed insert.
			return Fnc対象店舗取得().All(intTenpo => objT.Fnc棚卸履歴_Insert(ModBK0711_Main.gintIni会社, intTenpo, ModBK0711_Main.gintDate, lngTanto, ModBK0711_Main.gintIni端末, ModBK0711_Main.gstrPGMID));
		}

		// 店舗の棚卸日付更新（mtrnOracle の中で）
		private bool FncTenpo_更新終了_set()
		{
			// Writes gintDate as the count date for each target store. This step does not set a
			// transaction itself, and it also stops at the first store whose update returns false.
			return Fnc対象店舗取得().All(intTenpo => ModBK0711_Main.gobjTenpo.Fnc棚卸日付_Update(ModBK0711_Main.gintIni会社, intTenpo, ModBK0711_Main.gintDate));
		}

		private void subXml_to_項目Data()
		{
			ModBK0711_Main.gudt項目Data[0].mintHome = C_レポート;

			// Each Xml… property is split on commas, and the second argument picks the slot it
			// fills. Slots 0 through 15 go to gudt項目Data, 1 and 2 to the check-box and radio
			// arrays, and 1 through 4 to the report headers.
			string[] strData = Strings.Split(mXml画面定義.Xmlタイトル, ",");
			sub各項目定義変換処理(strData, 0);

			strData = Strings.Split(mXml画面定義.Xml店舗, ",");
			sub各項目定義変換処理(strData, 1);

			strData = Strings.Split(mXml画面定義.Xml年月, ",");
			sub各項目定義変換処理(strData, 2);

			strData = Strings.Split(mXml画面定義.Xml日付, ",");
			sub各項目定義変換処理(strData, 3);

			strData = Strings.Split(mXml画面定義.Xml大分類, ",");
			sub各項目定義変換処理(strData, 4);

			strData = Strings.Split(mXml画面定義.Xml分類, ",");
			sub各項目定義変換処理(strData, 5);

			strData = Strings.Split(mXml画面定義.Xml部門, ",");
			sub各項目定義変換処理(strData, 6);

			strData = Strings.Split(mXml画面定義.Xml仕入先, ",");
			sub各項目定義変換処理(strData, 7);

			strData = Strings.Split(mXml画面定義.Xmlメーカー, ",");
			sub各項目定義変換処理(strData, 8);

			strData = Strings.Split(mXml画面定義.Xml商品, ",");
			sub各項目定義変換処理(strData, 9);

			strData = Strings.Split(mXml画面定義.Xml得意先, ",");
			sub各項目定義変換処理(strData, 10);

			strData = Strings.Split(mXml画面定義.Xml担当者, ",");
			sub各項目定義変換処理(strData, C_担当者);

			strData = Strings.Split(mXml画面定義.Xmlクラス, ",");
			sub各項目定義変換処理(strData, 12);

			strData = Strings.Split(mXml画面定義.Xml委託, ",");
			sub各項目定義変換処理(strData, 13);

			strData = Strings.Split(mXml画面定義.Xmlレポート, ",");
			sub各項目定義変換処理(strData, C_レポート);

			strData = Strings.Split(mXml画面定義.Xmlレジ, ",");
			sub各項目定義変換処理(strData, C_レジ);

			strData = Strings.Split(mXml画面定義.Xmlチェック1, ",");
			subチェックボックス定義変換処理(strData, 1);

			strData = Strings.Split(mXml画面定義.Xmlチェック2, ",");
			subチェックボックス定義変換処理(strData, 2);

			strData = Strings.Split(mXml画面定義.Xmlラジオ1, ",");
			subラジオボックス定義変換処理(strData, 1);

			strData = Strings.Split(mXml画面定義.Xmlラジオ2, ",");
			subラジオボックス定義変換処理(strData, 2);

			strData = Strings.Split(mXml画面定義.Xml帳票ヘッダーA, ",");
			sub帳票ヘッダー項目定義変換処理(strData, 1);

			strData = Strings.Split(mXml画面定義.Xml帳票ヘッダーB, ",");
			sub帳票ヘッダー項目定義変換処理(strData, 2);

			strData = Strings.Split(mXml画面定義.Xml帳票ヘッダーC, ",");
			sub帳票ヘッダー項目定義変換処理(strData, 3);

			strData = Strings.Split(mXml画面定義.Xml帳票ヘッダーD, ",");
			sub帳票ヘッダー項目定義変換処理(strData, 4);

			ModBK0711_Main.gstrPrinterNm = mXml画面定義.Xmlプリンター;

			// The command line is split the same way and goes last. Its first part is the operator
			// code read by the load handler.
			strData = Strings.Split(mstrCommand, ",");
			subＣｏｍｍａｎｄ項目定義変換処理(strData);
		}

		/// <summary>
		/// Copies up to five command-line parts into gudtCommandData[1..5] (the array index is the
		/// part number plus one). Parts past the fifth are ignored, and slots with no part keep
		/// their previous values.
		/// </summary>
		private void subＣｏｍｍａｎｄ項目定義変換処理(string[] strData)
		{
			int i = 0;
			int endIndex = Information.UBound(strData, 1);
			for (i = Information.LBound(strData, 1); i <= endIndex; i++)
			{
				switch (i)
				{
					case 0:
						ModBK0711_Main.gudtCommandData[1].mstrCommand = strData[0];
						break;
					case 1:
						ModBK0711_Main.gudtCommandData[2].mstrCommand = strData[1];
						break;
					case 2:
						ModBK0711_Main.gudtCommandData[3].mstrCommand = strData[2];
						break;
					case 3:
						ModBK0711_Main.gudtCommandData[4].mstrCommand = strData[3];
						break;
					case 4:
						ModBK0711_Main.gudtCommandData[5].mstrCommand = strData[4];
						break;
				}
			}
		}

		/// <summary>
		/// Copies comma-separated values 1 through 30 into header names 1 through 30 of slot intI,
		/// unchanged.
		/// </summary>
		private void sub帳票ヘッダー項目定義変換処理(string[] strData, int intI)
		{
			// Index 0 is never read. Definitions need at least 31 comma-separated values, or the
			// indexing throws IndexOutOfRangeException.
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm1 = strData[1];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm2 = strData[2];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm3 = strData[3];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm4 = strData[4];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm5 = strData[5];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm6 = strData[6];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm7 = strData[7];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm8 = strData[8];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm9 = strData[9];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm10 = strData[10];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm11 = strData[11];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm12 = strData[12];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm13 = strData[13];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm14 = strData[14];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm15 = strData[15];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm16 = strData[16];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm17 = strData[17];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm18 = strData[18];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm19 = strData[19];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm20 = strData[20];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm21 = strData[21];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm22 = strData[22];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm23 = strData[23];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm24 = strData[24];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm25 = strData[25];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm26 = strData[26];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm27 = strData[27];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm28 = strData[28];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm29 = strData[29];
			ModBK0711_Main.gudt帳票ヘッダー項目Data[intI].mstrHeaderNm30 = strData[30];
		}

		/// <summary>
		/// Each definition needs at least 31 values, and index 0 is not read. Values 1 to 6
		/// describe the group box, and each following block of four is one check box: a visibility
		/// flag, its X and Y, and its caption.
		/// </summary>
		private void subチェックボックス定義変換処理(string[] strData, int intI)
		{
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintFlag = Conversions.ToInteger(strData[1]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mstrGbxNm = strData[2];
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintLocationX = Conversions.ToInteger(strData[3]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintLocationY = Conversions.ToInteger(strData[4]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintSizeWidth = Conversions.ToInteger(strData[5]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintSizeHeight = Conversions.ToInteger(strData[6]);
			// Conversions.ToBoolean accepts "True"/"False" or numeric text, where non-zero means
			// true. Any other text throws.
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mblnchkNm1Flag = Conversions.ToBoolean(strData[7]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintchkNm1_X = Conversions.ToInteger(strData[8]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintchkNm1_Y = Conversions.ToInteger(strData[9]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mstrchkNm1 = strData[10];
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mblnchkNm2Flag = Conversions.ToBoolean(strData[11]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintchkNm2_X = Conversions.ToInteger(strData[12]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintchkNm2_Y = Conversions.ToInteger(strData[13]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mstrchkNm2 = strData[14];
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mblnchkNm3Flag = Conversions.ToBoolean(strData[15]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintchkNm3_X = Conversions.ToInteger(strData[16]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintchkNm3_Y = Conversions.ToInteger(strData[17]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mstrchkNm3 = strData[18];
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mblnchkNm4Flag = Conversions.ToBoolean(strData[19]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintchkNm4_X = Conversions.ToInteger(strData[20]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintchkNm4_Y = Conversions.ToInteger(strData[21]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mstrchkNm4 = strData[22];
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mblnchkNm5Flag = Conversions.ToBoolean(strData[23]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintchkNm5_X = Conversions.ToInteger(strData[24]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintchkNm5_Y = Conversions.ToInteger(strData[25]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mstrchkNm5 = strData[26];
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mblnchkNm6Flag = Conversions.ToBoolean(strData[27]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintchkNm6_X = Conversions.ToInteger(strData[28]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mintchkNm6_Y = Conversions.ToInteger(strData[29]);
			ModBK0711_Main.gudtチェックボックス項目Data[intI].mstrchkNm6 = strData[30];
		}

		/// <summary>
		/// Radio definitions use the same 31-value layout as the check-box definitions: six
		/// group-box values, then six blocks of flag, X, Y and caption.
		/// </summary>
		private void subラジオボックス定義変換処理(string[] strData, int intI)
		{
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintFlag = Conversions.ToInteger(strData[1]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mstrGbxNm = strData[2];
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintLocationX = Conversions.ToInteger(strData[3]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintLocationY = Conversions.ToInteger(strData[4]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintSizeWidth = Conversions.ToInteger(strData[5]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintSizeHeight = Conversions.ToInteger(strData[6]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mblnchkNm1Flag = Conversions.ToBoolean(strData[7]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintchkNm1_X = Conversions.ToInteger(strData[8]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintchkNm1_Y = Conversions.ToInteger(strData[9]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mstrchkNm1 = strData[10];
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mblnchkNm2Flag = Conversions.ToBoolean(strData[11]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintchkNm2_X = Conversions.ToInteger(strData[12]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintchkNm2_Y = Conversions.ToInteger(strData[13]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mstrchkNm2 = strData[14];
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mblnchkNm3Flag = Conversions.ToBoolean(strData[15]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintchkNm3_X = Conversions.ToInteger(strData[16]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintchkNm3_Y = Conversions.ToInteger(strData[17]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mstrchkNm3 = strData[18];
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mblnchkNm4Flag = Conversions.ToBoolean(strData[19]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintchkNm4_X = Conversions.ToInteger(strData[20]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintchkNm4_Y = Conversions.ToInteger(strData[21]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mstrchkNm4 = strData[22];
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mblnchkNm5Flag = Conversions.ToBoolean(strData[23]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintchkNm5_X = Conversions.ToInteger(strData[24]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintchkNm5_Y = Conversions.ToInteger(strData[25]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mstrchkNm5 = strData[26];
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mblnchkNm6Flag = Conversions.ToBoolean(strData[27]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintchkNm6_X = Conversions.ToInteger(strData[28]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mintchkNm6_Y = Conversions.ToInteger(strData[29]);
			ModBK0711_Main.gudtラジオボックス項目Data[intI].mstrchkNm6 = strData[30];
		}

		/// <summary>
		/// Each definition needs at least 19 values, and index 0 is not read. Only the name is
		/// trimmed; the note contents and the two memo strings are kept as they are.
		/// </summary>
		private void sub各項目定義変換処理(string[] strData, int intI)
		{
			ModBK0711_Main.gudt項目Data[intI].mstrName = Strings.Trim(strData[1]);
			ModBK0711_Main.gudt項目Data[intI].mintFlag = Conversions.ToInteger(strData[2]);
			ModBK0711_Main.gudt項目Data[intI].mintKey = Conversions.ToInteger(strData[3]);
			ModBK0711_Main.gudt項目Data[intI].mintPosX = Conversions.ToInteger(strData[4]);
			ModBK0711_Main.gudt項目Data[intI].mintPosY = Conversions.ToInteger(strData[5]);
			ModBK0711_Main.gudt項目Data[intI].mintIndex = Conversions.ToInteger(strData[6]);
			ModBK0711_Main.gudt項目Data[intI].mintTabStop = Conversions.ToInteger(strData[7]);
			ModBK0711_Main.gudt項目Data[intI].mintHome = Conversions.ToInteger(strData[8]);
			ModBK0711_Main.gudt項目Data[intI].mintOrder = Conversions.ToInteger(strData[9]);
			ModBK0711_Main.gudt項目Data[intI].mintNoteFlag = Conversions.ToInteger(strData[10]);
			ModBK0711_Main.gudt項目Data[intI].mstrNoteContents = strData[11];
			ModBK0711_Main.gudt項目Data[intI].mintToTxtFlag = Conversions.ToInteger(strData[12]);
			// The initial From/To values are read as long, not int, so codes wider than the int
			// range still fit.
			ModBK0711_Main.gudt項目Data[intI].mlngInitFrom = Conversions.ToLong(strData[13]);
			ModBK0711_Main.gudt項目Data[intI].mlngInitTo = Conversions.ToLong(strData[14]);
			ModBK0711_Main.gudt項目Data[intI].mintNnsMaxByte = Conversions.ToInteger(strData[15]);
			ModBK0711_Main.gudt項目Data[intI].mintCopyFlag = Conversions.ToInteger(strData[16]);
			ModBK0711_Main.gudt項目Data[intI].mstrMemo1 = strData[17];
			ModBK0711_Main.gudt項目Data[intI].mstrMemo2 = strData[18];
		}

		/// <summary>
		/// Folds every row of the dialog's gudtOutTable_1 into a global table. Types 1 and 2 go to
		/// department totals in gdtbBumonG, types 3 and 4 go to item totals in gdtbMain, and any
		/// other type is skipped.
		/// </summary>
		private void SubDtbTable_To_GdtbMain(int intType)
		{
			DataRow rowOut;
			// 行カウンタ
			int intRow = 0;
			int intRowMax = 0;

			Frm集計明細.mFrm集計明細 frmObjFrom = ModBK0711_Main.gFrm集計明細;

			intRowMax = frmObjFrom.gudtOutTable_1.Rows.Count;
			int endIndex = intRowMax - 1;
			for (intRow = 0; intRow <= endIndex; intRow++)
			{

				rowOut = frmObjFrom.gudtOutTable_1.Rows[intRow];

				switch (intType)
				{

					// 製品在庫情報
					case 1:
						subRowData_Bumon_Syori(intType, rowOut);
						break;

					// 仕入情報
					case 2:
						subRowData_Bumon_Syori(intType, rowOut);
						break;

					// 中分類
					case 3:
						subRowData_Main_Syori(intType, rowOut);
						break;

					// 商品
					case 4:
						subRowData_Main_Syori(intType, rowOut);
						break;
				}
			}
		}

		// データテーブルへの追加処理（メイン）
		private void subRowData_Main_Syori(int intType, DataRow dROW)
		{
			object[] arrKey = new object[4];
			DataRow RowM;

			//トータル用
			ModBK0711_Main.gintTenpo = Conversions.ToInteger(dROW["GTENPO"]);
			ModBK0711_Main.gintBumon = Conversions.ToInteger(dROW["GBUMON"]);
			ModBK0711_Main.glngJan = Conversions.ToLong(dROW["GSYOHN"]);
			// MKUBN is always 0 on this path, so rows here never share a key with rows that carry
			// another MKUBN.
			ModBK0711_Main.gintMkubn = 0;

			ModBK0711_Main.gdecKosu = Conversions.ToDecimal(dROW["TOT1_KOSU"]);
			ModBK0711_Main.gdecDKEI = Conversions.ToDecimal(dROW["TOT1_DKEI"]);
			ModBK0711_Main.gdecUKEI = Conversions.ToDecimal(dROW["TOT1_UKEI"]);
			ModBK0711_Main.gdecUKEIS = Conversions.ToDecimal(dROW["TOT1_UKEI_S"]);

			arrKey[0] = ModBK0711_Main.gintTenpo;
			arrKey[1] = ModBK0711_Main.gintBumon;
			arrKey[2] = ModBK0711_Main.glngJan;
			arrKey[3] = ModBK0711_Main.gintMkubn;

			// Rows.Find needs gdtbMain's primary key to be four columns matching TENPO, BUMON, JAN
			// and MKUBN in this order. A repeated key adds to the existing row instead of creating
			// a new one.
			RowM = ModBK0711_Main.gdtbMain.Rows.Find(arrKey);
			if (RowM == null)
			{
				RowM = ModBK0711_Main.gdtbMain.NewRow();

				RowM["TENPO"] = ModBK0711_Main.gintTenpo;
				RowM["BUMON"] = ModBK0711_Main.gintBumon;
				RowM["JAN"] = ModBK0711_Main.glngJan;
				RowM["MKUBN"] = ModBK0711_Main.gintMkubn;

				// Item details are looked up only for a new row, only when gintIniMATE is 2, and
				// never for JAN 0.
				if (ModBK0711_Main.gintIniMATE == 2 & ModBK0711_Main.glngJan != 0)
				{
					subSyohn_Get(ModBK0711_Main.gintTenpo, ModBK0711_Main.glngJan, RowM);
				}

				// The new row is filled before Rows.Add, so the sums start from the row's initial
				// TYKOSU/TAKOSU values. For example, output rows with TOT1_KOSU 3 and 2 for the
				// same key end up as one row whose TAKOSU has grown by 5.
				subMain_UpDate(intType, RowM);
				ModBK0711_Main.gdtbMain.Rows.Add(RowM);
			}
			else
			{
				subMain_UpDate(intType, RowM);
			}
		}

		// データテーブルへの追加処理（メイン）
		private void subMain_UpDate(int intType, DataRow RowM)
		{
			// Type 3 adds into the TY columns and type 4 into the TA columns. Any other type
			// changes nothing, although the row is still created or found.
			switch (intType)
			{

				// 前月在庫用
				case 3:
					RowM["TYKOSU"] = Conversions.ToDecimal(RowM["TYKOSU"]) + ModBK0711_Main.gdecKosu;
					RowM["TYUKEI"] = Conversions.ToDecimal(RowM["TYUKEI"]) + ModBK0711_Main.gdecUKEI;
					RowM["TYUKEIS"] = Conversions.ToDecimal(RowM["TYUKEIS"]) + ModBK0711_Main.gdecUKEIS;
					break;

				// 当月在庫用
				case 4:
					RowM["TAKOSU"] = Conversions.ToDecimal(RowM["TAKOSU"]) + ModBK0711_Main.gdecKosu;
					RowM["TAUKEI"] = Conversions.ToDecimal(RowM["TAUKEI"]) + ModBK0711_Main.gdecUKEI;
					RowM["TAUKEIS"] = Conversions.ToDecimal(RowM["TAUKEIS"]) + ModBK0711_Main.gdecUKEIS;
					break;
			}
		}

		// データテーブルへの追加処理（部門）
		private void subRowData_Bumon_Syori(int intType, DataRow dROW)
		{
			object[] arrKey = new object[2];
			DataRow Rowb;

			// トータル用
			ModBK0711_Main.gintTenpo = Conversions.ToInteger(dROW["GTENPO"]);
			ModBK0711_Main.gintBumon = Conversions.ToInteger(dROW["GBUMON"]);

			switch (intType)
			{
				// 製品在庫用　売単価
				case 1:
					ModBK0711_Main.gdecDKEI = Conversions.ToDecimal(dROW["SZAI_TA_DKEI"]);
					ModBK0711_Main.gdecUKEI = Conversions.ToDecimal(dROW["SZAI_TA_UKEI"]);
					break;
				case 2:
					ModBK0711_Main.gdecDKEI = Conversions.ToDecimal(dROW["SIRALL_DKEI"]);
					// For type 2 the UKEI amount is SIRALL_UKEI plus URIALL_UNEBIK. For example,
					// 1000 and 50 add 1050 to UKEI.
					ModBK0711_Main.gdecUKEI = Conversions.ToDecimal(dROW["SIRALL_UKEI"]) + Conversions.ToDecimal(dROW["URIALL_UNEBIK"]);
					break;
			}

			arrKey[0] = ModBK0711_Main.gintTenpo;
			arrKey[1] = ModBK0711_Main.gintBumon;

			// Rows.Find needs gdtbBumonG's primary key to be TENPO and BUMON in this order, so
			// there is one total row per store and department.
			Rowb = ModBK0711_Main.gdtbBumonG.Rows.Find(arrKey);
			if (Rowb == null)
			{
				Rowb = ModBK0711_Main.gdtbBumonG.NewRow();
				Rowb["TENPO"] = ModBK0711_Main.gintTenpo;
				Rowb["BUMON"] = ModBK0711_Main.gintBumon;
				// GENKARITU starts at 0 and stays 0 if the department lookup in subBumon_Get
				// fails.
				Rowb["GENKARITU"] = 0;

				// The department rate is looked up once, when the store/department row is first
				// created. Later rows for the same pair only add amounts.
				subBumon_Get(ModBK0711_Main.gintBumon, Rowb);

				subBumonG_UpDate(intType, Rowb);
				ModBK0711_Main.gdtbBumonG.Rows.Add(Rowb);
			}
			else
			{
				subBumonG_UpDate(intType, Rowb);
			}
		}

		/// <summary>
		/// intType is not used here. Both types add the current global DKEI and UKEI into the same
		/// two columns.
		/// </summary>
		private void subBumonG_UpDate(int intType, DataRow Rowb)
		{
			Rowb["DKEI"] = Conversions.ToDecimal(Rowb["DKEI"]) + ModBK0711_Main.gdecDKEI;
			Rowb["UKEI"] = Conversions.ToDecimal(Rowb["UKEI"]) + ModBK0711_Main.gdecUKEI;
		}

		private void subBumon_Get(int intCD, DataRow RowB)
		{
			clsBUMON.mclsBUMON objCls = ModBK0711_Main.gobjBumon;
			// The shared gobjBumon is cleared first so that earlier lookup keys do not carry into
			// this one.
			objCls.sub部門_Clear_All();
			objCls.mudtBUMON[0].mintKAISYA = ModBK0711_Main.gintIni会社;
			objCls.mudtBUMON[0].mintCD = intCD;

			if (objCls.fnc部門_get())
			{
				// The stored rate is divided by 100. For example, 35 becomes 0.35, and RITU is
				// then given the same value.
				RowB["GENKARITU"] = objCls.mudtBUMON[0].mdecGENKARITU / 100;

				RowB["RITU"] = Conversions.ToDecimal(RowB["GENKARITU"]);
			}
		}
	}
}
