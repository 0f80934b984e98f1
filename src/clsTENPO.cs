/*
 * Reads the store list for the screen grid and updates a store's last count date, inside
 * mtrnOracle when the caller sets it.
 */
using System.Data;
using Npgsql;

namespace clsTENPO
{
	// 店舗マスター（TENPO）
	public class mclsTENPO
	{
		public NpgsqlTransaction mtrnOracle;
		private NpgsqlConnection mcnn;

		public mclsTENPO(NpgsqlConnection cnn)
		{
			mcnn = cnn;
		}

		// 店舗一覧（画面の店舗設定）
		public DataTable fnc店舗一覧_get(int intKAISYA)
		{
			var tbl = new DataTable();
			// Quoted aliases keep TENPOCD, NAME, TANA_DATE and TANA_FLAG in upper case. These are
			// the grid column names, and the tests mark stores through TANA_FLAG.
			using (var cmd = new NpgsqlCommand("SELECT CD AS \"TENPOCD\", NAME AS \"NAME\", TANA_DATE AS \"TANA_DATE\", TANA_FLAG AS \"TANA_FLAG\" FROM TENPO WHERE KAISYA = @KAISYA ORDER BY CD", mcnn))
			{
				cmd.Parameters.AddWithValue("KAISYA", intKAISYA);
				new NpgsqlDataAdapter(cmd).Fill(tbl);
			}
			return tbl;
		}

		// 棚卸日付の更新（mtrnOracle の中で）
		public bool Fnc棚卸日付_Update(int intKAISYA, int intCD, int intDate)
		{
			try
			{
				// The affected-row count is ignored, so a store code that does not exist still
				// returns true.
				using (var cmd = new NpgsqlCommand("UPDATE TENPO SET TANA_DATE = @TANA_DATE WHERE KAISYA = @KAISYA AND CD = @CD", mcnn, mtrnOracle))
				{
					cmd.Parameters.AddWithValue("TANA_DATE", intDate);
					cmd.Parameters.AddWithValue("KAISYA", intKAISYA);
					cmd.Parameters.AddWithValue("CD", intCD);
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
