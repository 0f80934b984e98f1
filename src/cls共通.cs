/*
 * Two value helpers share one pattern: inputs are set in public fields, one method is called, and
 * results are read from fields. mcls4Out5In rounds. mcls日付管理 turns a date into its closing month
 * and then into the first day of that month's fiscal year. The date class needs Fnc日付範囲取得 before
 * Fnc年月範囲取得, because the second reads the month the first stores.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace cls共通
{
	// 端数処理
	public class mcls4Out5In
	{
		public decimal mdecInData;
		// 1 = 四捨五入
		public int mintInType;
		// 小数点以下の桁数
		public int mintInKETA;
		public decimal mdecOutData;

		/// <summary>
		/// Any type other than 1 copies the input unchanged. With type 1 and 2 digits, 2.345
		/// becomes 2.35.
		/// </summary>
		public void sub4Out5In()
		{
			mdecOutData = mdecInData;
			if (mintInType == 1)
			{
				mdecOutData = Math.Round(mdecInData, mintInKETA, MidpointRounding.AwayFromZero);
			}
		}
	}

	// 日付管理（月度・年度）
	public class mcls日付管理
	{
		public int mint期首;
		// 31 = 月末締め
		public int mint締日;
		public int mintStartDate;
		public int mintEndDate;
		// 月度（yyyyMM）
		public int mintStart年月;
		// 年度開始日（yyyyMMdd）
		public int mintStart年日付;

		// 日付の月度：締日を過ぎた日は翌月度
		public bool Fnc日付範囲取得()
		{
			// Uses only mintStartDate and always returns true.
			mintStart年月 = Fnc月度取得(mintStartDate);
			return true;
		}

		// 開始月度の年度の開始日
		public bool Fnc年月範囲取得()
		{
			// Example with 期首 4 and 締日 20, month 202603. Month 3 < 4, so the year is 2025. April
			// 1, 2025 moves back a month to March 1 and forward 20 days to 20250321. With
			// month-end closing, 202603 gives 20250401.
			int intYear = mintStart年月 / 100;
			if (mintStart年月 % 100 < mint期首)
			{
				intYear -= 1;
			}
			DateTime dtmStart = new DateTime(intYear, mint期首, 1);
			if (mint締日 != 31)
			{
				dtmStart = dtmStart.AddMonths(-1).AddDays(mint締日);
			}
			mintStart年日付 = Conversions.ToInteger(Strings.Format(dtmStart, "yyyyMMdd"));
			return true;
		}

		private int Fnc月度取得(int intDate)
		{
			// A date with an impossible month makes DateTime throw ArgumentOutOfRangeException.
			// For example, 20260325 with 締日 20 has day 25 > 20, so it moves to 202604. 20260320
			// stays at 202603.
			DateTime dtmDate = new DateTime(intDate / 10000, intDate / 100 % 100, 1);
			if (mint締日 != 31 && intDate % 100 > mint締日)
			{
				dtmDate = dtmDate.AddMonths(1);
			}
			return dtmDate.Year * 100 + dtmDate.Month;
		}
	}

	// 画面定義（BK0711.xml）
	public class mclsXml画面定義
	{
		public string Xmlタイトル;
		public string Xml店舗;
		public string Xml年月;
		public string Xml日付;
		public string Xml大分類;
		public string Xml分類;
		public string Xml部門;
		public string Xml仕入先;
		public string Xmlメーカー;
		public string Xml商品;
		public string Xml得意先;
		public string Xml担当者;
		public string Xmlクラス;
		public string Xml委託;
		public string Xmlレポート;
		public string Xmlレジ;
		public string Xmlチェック1;
		public string Xmlチェック2;
		public string Xmlラジオ1;
		public string Xmlラジオ2;
		public string Xml帳票ヘッダーA;
		public string Xml帳票ヘッダーB;
		public string Xml帳票ヘッダーC;
		public string Xml帳票ヘッダーD;
		public string Xmlプリンター;
	}
}
