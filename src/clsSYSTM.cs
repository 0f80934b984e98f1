/*
 * Reads the fiscal-year start month, closing day and product lock for mintKAISYA. The caller must
 * set mintKAISYA first. With no row it returns false and the fields keep their values.
 */
using Npgsql;

namespace clsSYSTM
{
	// システムマスター（SYSTM）
	public class mclsSYSTM
	{
		public int mintKAISYA;
		public int mintKISYU;
		public int mintSIMEBI;
		public int mintSYOHN_LOCK;
		private NpgsqlConnection mcnn;

		public mclsSYSTM(NpgsqlConnection cnn)
		{
			mcnn = cnn;
		}

		public bool fncシステム_get()
		{
			using (var cmd = new NpgsqlCommand("SELECT KISYU, SIMEBI, SYOHN_LOCK FROM SYSTM WHERE KAISYA = @KAISYA", mcnn))
			{
				cmd.Parameters.AddWithValue("KAISYA", mintKAISYA);
				using (var rdr = cmd.ExecuteReader())
				{
					if (!rdr.Read())
					{
						return false;
					}
					mintKISYU = rdr.GetInt32(0);
					mintSIMEBI = rdr.GetInt32(1);
					mintSYOHN_LOCK = rdr.GetInt32(2);
				}
			}
			return true;
		}
	}
}
