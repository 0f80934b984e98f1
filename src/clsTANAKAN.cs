/*
 * Writes the count-management and count-history tables. Both methods share FncExecute, which binds
 * the three common keys plus any named extras and runs inside mtrnOracle when the caller has set
 * it.
 */
using Npgsql;

namespace clsTANAKAN
{
	// 棚卸管理（TANAKAN）・棚卸履歴（TANARIREKI）
	public class mclsTANAKAN
	{
		/// <summary>
		/// Set by the caller so these writes join its transaction. In the failing-write test,
		/// nothing from the run remains afterwards.
		/// </summary>
		public NpgsqlTransaction mtrnOracle;
		private NpgsqlConnection mcnn;

		public mclsTANAKAN(NpgsqlConnection cnn)
		{
			mcnn = cnn;
		}

		// 棚卸管理：同じ会社・店舗・日付の行は置き換える
		public bool Fnc棚卸管理_Set(int intKAISYA, int intTENPO, int intSDATE, int intKDATE)
		{
			// ON CONFLICT needs a unique key on (KAISYA, TENPO, SDATE). Because it updates KDATE
			// instead of adding a row, a rerun for the same date still leaves two rows for two
			// stores.
			return FncExecute("INSERT INTO TANAKAN (KAISYA, TENPO, SDATE, KDATE) VALUES (@KAISYA, @TENPO, @SDATE, @KDATE)" +
				" ON CONFLICT (KAISYA, TENPO, SDATE) DO UPDATE SET KDATE = EXCLUDED.KDATE", intKAISYA, intTENPO, intSDATE, ("KDATE", intKDATE));
		}

		// 棚卸履歴：1行追加（mtrnOracle の中で）
		public bool Fnc棚卸履歴_Insert(int intKAISYA, int intTENPO, int intSDATE, long lngTANTO, int intTTNMTNO, string strTPGMID)
		{
			return FncExecute("INSERT INTO TANARIREKI (KAISYA, TENPO, SDATE, TANTO, TTNMTNO, TPGMID, UPD_DATE) VALUES (@KAISYA, @TENPO, @SDATE, @TANTO, @TTNMTNO, @TPGMID, now())",
				intKAISYA, intTENPO, intSDATE, ("TANTO", lngTANTO), ("TTNMTNO", intTTNMTNO), ("TPGMID", strTPGMID));
		}

		/// <summary>
		/// Extras are name/value pairs bound after the three keys. Only NpgsqlException becomes
		/// false, and other exceptions propagate. After a failed statement, PostgreSQL rejects
		/// further commands in that transaction until it is rolled back.
		/// </summary>
		private bool FncExecute(string strSQL, int intKAISYA, int intTENPO, int intSDATE, params (string, object)[] aobjPara)
		{
			try
			{
				using (var cmd = new NpgsqlCommand(strSQL, mcnn, mtrnOracle))
				{
					cmd.Parameters.AddWithValue("KAISYA", intKAISYA);
					cmd.Parameters.AddWithValue("TENPO", intTENPO);
					cmd.Parameters.AddWithValue("SDATE", intSDATE);
					foreach (var objPara in aobjPara)
					{
						cmd.Parameters.AddWithValue(objPara.Item1, objPara.Item2);
					}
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
