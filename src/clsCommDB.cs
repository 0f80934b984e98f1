/*
 * Looks up message texts by two numbers and appends time-stamped lines to the log file whose path
 * the caller must set first.
 */
using System;
using System.IO;
using Microsoft.VisualBasic;
using Npgsql;

namespace clsCommDB
{
	// メッセージマスター（MSG）とログ出力
	public class mclsCommDB
	{
		public string mstrMsg_1 = "";
		public string mstrLogFile;
		private NpgsqlConnection mcnn;

		public mclsCommDB(NpgsqlConnection cnn)
		{
			mcnn = cnn;
		}

		public bool FncGET_MSG(int intNo1, int intNo2)
		{
			using (var cmd = new NpgsqlCommand("SELECT MSG_1 FROM MSG WHERE NO1 = @NO1 AND NO2 = @NO2", mcnn))
			{
				cmd.Parameters.AddWithValue("NO1", intNo1);
				cmd.Parameters.AddWithValue("NO2", intNo2);
				// ExecuteScalar gives null when no row matches, which returns false and keeps the
				// previous mstrMsg_1. A NULL MSG_1 comes back as DBNull, and the string cast would
				// throw.
				object objMsg = cmd.ExecuteScalar();
				if (objMsg == null)
				{
					return false;
				}
				mstrMsg_1 = (string)objMsg;
			}
			return true;
		}

		public void psbログ出力(string strText)
		{
			// Writes lines like "2025/03/31 10:00:00,text". AppendAllText creates the file if it
			// does not exist.
			File.AppendAllText(mstrLogFile, Strings.Format(DateTime.Now, "yyyy/MM/dd HH:mm:ss") + "," + strText + Environment.NewLine);
		}
	}
}
