/*
 * Reads one product row into mudtSYOHN[0], keyed by the company, store and code the caller sets
 * there. mintSyohnTenpoLock decides whether the store takes part in the key. On a miss it returns
 * false and leaves the earlier values in place.
 */
using Npgsql;

namespace clsSYOHN
{
	// 商品マスター（SYOHN）
	public class mclsSYOHN
	{
		public struct udtSYOHN
		{
			public int mintKAISYA;
			public int mintTENPO;
			public long mlngCD;
			public string mstrHINBAN;
			public int mintCOLONO;
			public int mintSIZENO;
			public int mintKISETU;
			public string mstrCOLOR;
			public string mstrSSIZE;
		}

		// 1 = 店舗別商品（TENPO は店舗）、以外は全店共通（TENPO = 0）
		public int mintSyohnTenpoLock;
		/// <summary>
		/// Only element 0 is used. sub商品_Clear_All resets it, so stale attributes from an earlier
		/// product do not remain.
		/// </summary>
		public udtSYOHN[] mudtSYOHN = new udtSYOHN[1];
		private NpgsqlConnection mcnn;

		public mclsSYOHN(NpgsqlConnection cnn)
		{
			mcnn = cnn;
		}

		public void sub商品_Clear_All()
		{
			mudtSYOHN = new udtSYOHN[1];
		}

		// mudtSYOHN[0] の会社・店舗・JANで1件読込
		public bool fnc商品_get()
		{
			// A NULL in any text column makes GetString throw, and a NULL in any number column
			// makes GetInt32 throw.
			using (var cmd = new NpgsqlCommand("SELECT HINBAN, COLONO, SIZENO, KISETU, COLOR, SSIZE FROM SYOHN WHERE KAISYA = @KAISYA AND TENPO = @TENPO AND CD = @CD", mcnn))
			{
				cmd.Parameters.AddWithValue("KAISYA", mudtSYOHN[0].mintKAISYA);
				// With lock 1 and TENPO 901, it searches rows of store 901. With any other lock
				// value, it searches TENPO 0, which is where the test products are stored.
				cmd.Parameters.AddWithValue("TENPO", mintSyohnTenpoLock == 1 ? mudtSYOHN[0].mintTENPO : 0);
				cmd.Parameters.AddWithValue("CD", mudtSYOHN[0].mlngCD);
				using (var rdr = cmd.ExecuteReader())
				{
					if (!rdr.Read())
					{
						return false;
					}
					mudtSYOHN[0].mstrHINBAN = rdr.GetString(0);
					mudtSYOHN[0].mintCOLONO = rdr.GetInt32(1);
					mudtSYOHN[0].mintSIZENO = rdr.GetInt32(2);
					mudtSYOHN[0].mintKISETU = rdr.GetInt32(3);
					mudtSYOHN[0].mstrCOLOR = rdr.GetString(4);
					mudtSYOHN[0].mstrSSIZE = rdr.GetString(5);
				}
			}
			return true;
		}
	}
}
