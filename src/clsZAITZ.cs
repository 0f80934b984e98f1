/*
 * One ZAITZ stock row is held as public fields. The caller clears them, fills them, sets the
 * transaction, then calls insert or delete. Both go through FncExecute, which binds every field
 * each time, so whatever a previous row left in a field is written unless cleared.
 */
using System;
using Npgsql;

namespace clsZAITZ
{
	// 在庫ＴＲ（ZAITZ）
	public class mclsZAITZ
	{
		/// <summary>
		/// Assigned by the caller so inserts and deletes join its transaction and can be rolled
		/// back together.
		/// </summary>
		public NpgsqlTransaction mtrnOracle;
		public int mintZKAISYA;
		public int mintZSDATE;
		public int mintZTENPO;
		public int mintZBUMON;
		public long mlngZJAN;
		public int mintZMKUBN;
		// 帳簿在庫
		public decimal mdecZTYKosu, mdecZTYDkei, mdecZTYDkeis, mdecZTYUkei, mdecZTYUkeis;
		// 棚卸在庫
		public decimal mdecZTAKosu, mdecZTADkei, mdecZTADkeis, mdecZTAUkei, mdecZTAUkeis;
		public string mstrHINBAN;
		public int mintCOLONO;
		public int mintSIZENO;
		public int mintKISETU;
		public string mstrCOLOR;
		public string mstrSSIZE;
		public int mintTTNMTNO;
		public string mstrTPGMID;
		private NpgsqlConnection mcnn;

		public mclsZAITZ(NpgsqlConnection cnn)
		{
			mcnn = cnn;
		}

		/// <summary>
		/// Call before filling each row, otherwise attributes of the previous product stay in
		/// place. Strings become "" rather than null, so a product without a master row is written
		/// with empty HINBAN, COLOR and SSIZE.
		/// </summary>
		public void sub在庫ＴＲ_clear()
		{
			mintZKAISYA = 0; mintZSDATE = 0; mintZTENPO = 0; mintZBUMON = 0; mlngZJAN = 0; mintZMKUBN = 0;
			mdecZTYKosu = 0; mdecZTYDkei = 0; mdecZTYDkeis = 0; mdecZTYUkei = 0; mdecZTYUkeis = 0;
			mdecZTAKosu = 0; mdecZTADkei = 0; mdecZTADkeis = 0; mdecZTAUkei = 0; mdecZTAUkeis = 0;
			mstrHINBAN = ""; mintCOLONO = 0; mintSIZENO = 0; mintKISETU = 0; mstrCOLOR = ""; mstrSSIZE = "";
			mintTTNMTNO = 0; mstrTPGMID = "";
		}

		// 1件追加（mtrnOracle の中で）
		public bool Fnc在庫ＴＲ_Data_Set()
		{
			// Adds a row and never replaces one. To rewrite a store's records for a date, call
			// Fnc在庫ＴＲ_Delete with the same KAISYA, SDATE and TENPO first.
			return FncExecute("INSERT INTO ZAITZ (KAISYA, SDATE, TENPO, BUMON, JAN, MKUBN, TYKOSU, TYDKEI, TYDKEIS, TYUKEI, TYUKEIS, TAKOSU, TADKEI, TADKEIS, TAUKEI, TAUKEIS, HINBAN, COLONO, SIZENO, KISETU, COLOR, SSIZE, TTNMTNO, TPGMID)" +
				" VALUES (@KAISYA, @SDATE, @TENPO, @BUMON, @JAN, @MKUBN, @TYKOSU, @TYDKEI, @TYDKEIS, @TYUKEI, @TYUKEIS, @TAKOSU, @TADKEI, @TADKEIS, @TAUKEI, @TAUKEIS, @HINBAN, @COLONO, @SIZENO, @KISETU, @COLOR, @SSIZE, @TTNMTNO, @TPGMID)");
		}

		// 会社・日付・店舗の在庫ＴＲを削除
		public bool Fnc在庫ＴＲ_Delete()
		{
			// Filters on KAISYA, SDATE and TENPO only, so every department and product of that
			// store and date goes.
			return FncExecute("DELETE FROM ZAITZ WHERE KAISYA = @KAISYA AND SDATE = @SDATE AND TENPO = @TENPO");
		}

		/// <summary>
		/// Returns false only for NpgsqlException, and other exceptions propagate.
		/// </summary>
		private bool FncExecute(string strSQL)
		{
			try
			{
				using (var cmd = new NpgsqlCommand(strSQL, mcnn, mtrnOracle))
				{
					var p = cmd.Parameters;
					// AddWithValue infers the type from the field: int to integer, long JAN to
					// bigint, decimal to numeric, string to text.
					p.AddWithValue("KAISYA", mintZKAISYA); p.AddWithValue("SDATE", mintZSDATE); p.AddWithValue("TENPO", mintZTENPO);
					p.AddWithValue("BUMON", mintZBUMON); p.AddWithValue("JAN", mlngZJAN); p.AddWithValue("MKUBN", mintZMKUBN);
					p.AddWithValue("TYKOSU", mdecZTYKosu); p.AddWithValue("TYDKEI", mdecZTYDkei); p.AddWithValue("TYDKEIS", mdecZTYDkeis);
					p.AddWithValue("TYUKEI", mdecZTYUkei); p.AddWithValue("TYUKEIS", mdecZTYUkeis);
					p.AddWithValue("TAKOSU", mdecZTAKosu); p.AddWithValue("TADKEI", mdecZTADkei); p.AddWithValue("TADKEIS", mdecZTADkeis);
					p.AddWithValue("TAUKEI", mdecZTAUkei); p.AddWithValue("TAUKEIS", mdecZTAUkeis);
					p.AddWithValue("HINBAN", mstrHINBAN); p.AddWithValue("COLONO", mintCOLONO); p.AddWithValue("SIZENO", mintSIZENO);
					p.AddWithValue("KISETU", mintKISETU); p.AddWithValue("COLOR", mstrCOLOR); p.AddWithValue("SSIZE", mstrSSIZE);
					p.AddWithValue("TTNMTNO", mintTTNMTNO); p.AddWithValue("TPGMID", mstrTPGMID);
					cmd.ExecuteNonQuery();
				}
				return true;
			}
			catch (NpgsqlException)
			{
				return false;
			}
		}
	}
}
