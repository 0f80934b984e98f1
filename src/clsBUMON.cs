/*
 * Reads the department master over the shared connection. fnc部門_get fills the rate of the single
 * row whose key the caller put in mudtBUMON[0]. fnc部門一覧_get returns all of a company's departments
 * as a table for the screen grid.
 */
using System.Data;
using Npgsql;

namespace clsBUMON
{
	// 部門マスター（BUMON）
	public class mclsBUMON
	{
		public struct udtBUMON
		{
			public int mintKAISYA;
			public int mintCD;
			public decimal mdecGENKARITU;
		}

		/// <summary>
		/// Only element 0 is ever read or written here. sub部門_Clear_All resets it to defaults.
		/// </summary>
		public udtBUMON[] mudtBUMON = new udtBUMON[1];
		private NpgsqlConnection mcnn;

		public mclsBUMON(NpgsqlConnection cnn)
		{
			mcnn = cnn;
		}

		public void sub部門_Clear_All()
		{
			mudtBUMON = new udtBUMON[1];
		}

		// mudtBUMON[0] の会社・コードで1件読込
		public bool fnc部門_get()
		{
			// The caller sets KAISYA and CD in element 0 first. When no row matches, it returns
			// false and leaves GENKARITU unchanged. A NULL rate makes GetDecimal throw.
			using (var cmd = new NpgsqlCommand("SELECT GENKARITU FROM BUMON WHERE KAISYA = @KAISYA AND CD = @CD", mcnn))
			{
				cmd.Parameters.AddWithValue("KAISYA", mudtBUMON[0].mintKAISYA);
				cmd.Parameters.AddWithValue("CD", mudtBUMON[0].mintCD);
				using (var rdr = cmd.ExecuteReader())
				{
					if (!rdr.Read())
					{
						return false;
					}
					mudtBUMON[0].mdecGENKARITU = rdr.GetDecimal(0);
				}
			}
			return true;
		}

		// 部門一覧（画面の部門設定）
		public DataTable fnc部門一覧_get(int intKAISYA)
		{
			var tbl = new DataTable();
			// The quoted aliases keep the upper-case column names the grids and tests look up,
			// such as BUMON and TA_FLAG. Without quotes PostgreSQL would fold them to lower case.
			using (var cmd = new NpgsqlCommand("SELECT CD AS \"BUMON\", NAME AS \"NAME\", TA_FLAG AS \"TA_FLAG\" FROM BUMON WHERE KAISYA = @KAISYA ORDER BY CD", mcnn))
			{
				cmd.Parameters.AddWithValue("KAISYA", intKAISYA);
				new NpgsqlDataAdapter(cmd).Fill(tbl);
			}
			return tbl;
		}
	}
}
