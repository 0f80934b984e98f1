/*
 * Startup and shared state for the stocktaking update. Main first runs sub初期処理, which reads
 * key=value lines from BK0711.ini and opens one PostgreSQL connection. It hands that connection to
 * every master and transaction object, creates the two helper forms, and loads the company's SYSTM
 * settings. Only after that does it start the main form. The static arrays, DataTables and work
 * fields are process-wide, so every screen and helper that reads them sees the same values.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Npgsql;

namespace BK0711
{
	// 棚卸更新 共通モジュール
	public static class ModBK0711_Main
	{
		/// <summary>
		/// Describes one screen item. The array at gudt項目Data holds 18 of them, and every field
		/// starts at its default (null strings, zeros) until assigned.
		/// </summary>
		public struct udt項目Data
		{
			public string mstrName;
			public int mintFlag;
			public int mintKey;
			public int mintPosX;
			public int mintPosY;
			public int mintIndex;
			public int mintTabStop;
			public int mintHome;
			public int mintOrder;
			public int mintNoteFlag;
			public string mstrNoteContents;
			public int mintToTxtFlag;
			public long mlngInitFrom;
			public long mlngInitTo;
			public int mintNnsMaxByte;
			public int mintCopyFlag;
			public string mstrMemo1;
			public string mstrMemo2;
		}

		public struct udtCommandData
		{
			public string mstrCommand;
		}

		public struct udt帳票ヘッダー項目Data
		{
			public string mstrHeaderNm1, mstrHeaderNm2, mstrHeaderNm3, mstrHeaderNm4, mstrHeaderNm5;
			public string mstrHeaderNm6, mstrHeaderNm7, mstrHeaderNm8, mstrHeaderNm9, mstrHeaderNm10;
			public string mstrHeaderNm11, mstrHeaderNm12, mstrHeaderNm13, mstrHeaderNm14, mstrHeaderNm15;
			public string mstrHeaderNm16, mstrHeaderNm17, mstrHeaderNm18, mstrHeaderNm19, mstrHeaderNm20;
			public string mstrHeaderNm21, mstrHeaderNm22, mstrHeaderNm23, mstrHeaderNm24, mstrHeaderNm25;
			public string mstrHeaderNm26, mstrHeaderNm27, mstrHeaderNm28, mstrHeaderNm29, mstrHeaderNm30;
		}

		// チェックボックス・ラジオボックス共通
		public struct udtボックス項目Data
		{
			public int mintFlag;
			public string mstrGbxNm;
			public int mintLocationX, mintLocationY, mintSizeWidth, mintSizeHeight;
			public bool mblnchkNm1Flag, mblnchkNm2Flag, mblnchkNm3Flag, mblnchkNm4Flag, mblnchkNm5Flag, mblnchkNm6Flag;
			public int mintchkNm1_X, mintchkNm2_X, mintchkNm3_X, mintchkNm4_X, mintchkNm5_X, mintchkNm6_X;
			public int mintchkNm1_Y, mintchkNm2_Y, mintchkNm3_Y, mintchkNm4_Y, mintchkNm5_Y, mintchkNm6_Y;
			public string mstrchkNm1, mstrchkNm2, mstrchkNm3, mstrchkNm4, mstrchkNm5, mstrchkNm6;
		}

		/// <summary>
		/// The box-definition arrays below each have three entries of the shared box struct. Check
		/// boxes and radio boxes use separate arrays of the same type.
		/// </summary>
		public static udt項目Data[] gudt項目Data = new udt項目Data[18];
		public static udtCommandData[] gudtCommandData = new udtCommandData[6];
		public static udt帳票ヘッダー項目Data[] gudt帳票ヘッダー項目Data = new udt帳票ヘッダー項目Data[5];
		public static udtボックス項目Data[] gudtチェックボックス項目Data = new udtボックス項目Data[3];
		public static udtボックス項目Data[] gudtラジオボックス項目Data = new udtボックス項目Data[3];
		public static string gstrPrinterNm = "";
		/// <summary>
		/// Program ID, also written as TPGMID into the history and stock rows the tests check.
		/// </summary>
		public const string gstrPGMID = "BK0711";

		// 集計行の作業域
		public static int gintTenpo;
		public static int gintBumon;
		public static int gintMkubn;
		public static long glngJan;
		public static decimal gdecKosu;
		public static decimal gdecDKEI;
		public static decimal gdecUKEI;
		public static decimal gdecUKEIS;

		public static DataTable gdtbMain = new DataTable();
		public static DataTable gdtbBumonG = new DataTable();
		public static DataTable gdtbBumon = new DataTable();
		public static DataTable gdtbTenpo = new DataTable();

		// INI・システムマスター
		public static int gintIni会社;
		public static int gintIni端末;
		public static int gintIniMATE;
		public static int gintSyohnTenpoLock;
		/// <summary>
		/// 期首 and 締日 keep their earlier values (0 on first start) when SYSTM has no row for the
		/// company.
		/// </summary>
		public static int gint期首;
		public static int gint締日;
		public static int gintDate;
		public static int gintDateK;

		/// <summary>
		/// The single open connection is shared by every cls object and by the aggregation form.
		/// Nothing here closes it.
		/// </summary>
		public static NpgsqlConnection mcnnMate;
		public static clsBUMON.mclsBUMON gobjBumon;
		public static clsSYOHN.mclsSYOHN gobjSyohn;
		public static clsZAITZ.mclsZAITZ gobjZaitz;
		public static clsTENPO.mclsTENPO gobjTenpo;
		public static clsTANAKAN.mclsTANAKAN gobjTanakan;
		public static clsCommDB.mclsCommDB gobjCommDB;
		public static cls共通.mcls4Out5In gobj4Out5in;
		public static cls共通.mcls日付管理 gobj日付管理;
		public static Frm集計明細.mFrm集計明細 gFrm集計明細;
		public static Frmプリント範囲.mFrmプリント範囲 gFrmプリント範囲;

		/// <summary>
		/// WinForms requires a single-threaded apartment for dialogs, the clipboard and other
		/// COM-based features.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			// Runs before the main form is built, so the connection and shared objects already
			// exist when it loads.
			sub初期処理();
			Application.Run(new mFrmBK0711());
		}

		// INI読込、DB接続、共通オブジェクト作成、システムマスター読込
		public static void sub初期処理()
		{
			string strDB = "";
			// The default log name is made absolute under the program folder at the mcnnCommDB
			// setup below.
			string strLog = "BK0711.log";
			string strDir = AppDomain.CurrentDomain.BaseDirectory;
			// ReadAllLines throws FileNotFoundException if the INI is missing. Unknown keys are
			// ignored, and a repeated key overwrites the earlier value.
			foreach (string strLine in File.ReadAllLines(Path.Combine(strDir, "BK0711.ini")))
			{
				// InStr is 1-based and finds the first '=', so 0 means the line has none. Later
				// '=' characters stay in the value, which connection strings need. For example,
				// "会社 = 1" gives intPos 4, key "会社" and value "1".
				int intPos = Strings.InStr(strLine, "=");
				if (intPos == 0)
				{
					continue;
				}
				string strValue = Strings.Trim(Strings.Mid(strLine, intPos + 1));
				switch (Strings.Trim(Strings.Left(strLine, intPos - 1)))
				{
					case "DB":
						strDB = strValue;
						break;
					case "会社":
						// Conversions.ToInteger throws InvalidCastException when the value is not
						// numeric.
						gintIni会社 = Conversions.ToInteger(strValue);
						break;
					case "端末":
						gintIni端末 = Conversions.ToInteger(strValue);
						break;
					case "MATE":
						gintIniMATE = Conversions.ToInteger(strValue);
						break;
					case "LOG":
						strLog = strValue;
						break;
				}
			}

			mcnnMate = new NpgsqlConnection(strDB);
			// The connection is opened before the objects are created. They keep only this
			// reference and open no connection of their own.
			mcnnMate.Open();
			gobjBumon = new clsBUMON.mclsBUMON(mcnnMate);
			gobjSyohn = new clsSYOHN.mclsSYOHN(mcnnMate);
			gobjZaitz = new clsZAITZ.mclsZAITZ(mcnnMate);
			gobjTenpo = new clsTENPO.mclsTENPO(mcnnMate);
			gobjTanakan = new clsTANAKAN.mclsTANAKAN(mcnnMate);
			gobjCommDB = new clsCommDB.mclsCommDB(mcnnMate);
			// If LOG is an absolute path, Path.Combine returns it unchanged. Otherwise it is
			// placed beside the executable.
			gobjCommDB.mstrLogFile = Path.Combine(strDir, strLog);
			gobj4Out5in = new cls共通.mcls4Out5In();
			gobj日付管理 = new cls共通.mcls日付管理();
			gFrm集計明細 = new Frm集計明細.mFrm集計明細();
			gFrmプリント範囲 = new Frmプリント範囲.mFrmプリント範囲();

			// Uses the company from the INI, so 会社 must be read before this point.
			var objSYSTM = new clsSYSTM.mclsSYSTM(mcnnMate);
			objSYSTM.mintKAISYA = gintIni会社;
			if (objSYSTM.fncシステム_get())
			{
				gint期首 = objSYSTM.mintKISYU;
				gint締日 = objSYSTM.mintSIMEBI;
				// Only the module field is set here. gobjSyohn.mintSyohnTenpoLock is a separate
				// field that this line does not touch.
				gintSyohnTenpoLock = objSYSTM.mintSYOHN_LOCK;
			}
		}

		// 四捨五入（整数）
		public static decimal Fnc4Out5In(decimal decData)
		{
			// AwayFromZero rounds 2.5 to 3 and -2.5 to -3. Plain Math.Round would give 2 and -2.
			return Math.Round(decData, MidpointRounding.AwayFromZero);
		}
	}
}
