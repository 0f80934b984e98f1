/*
 * Bottom panel with a message line, a progress bar and the F10/F12 buttons. The buttons are public
 * so the form wires their clicks. Callers set mcntFPstrMsg or mcntFPintPbar and then call
 * cntsubFP_Disp.
 */
using System.Drawing;
using System.Windows.Forms;

namespace cntFkeyPanel
{
	// ファンクションキーパネル：メッセージ、進捗、F10 実行・F12 終了
	public class mcntFkeyPanel : UserControl
	{
		// [0] 最大値、[1] 現在値
		public int[] mcntFPintPbar = new int[2];
		public string mcntFPstrMsg = "";
		public Button btnF10 = new Button { Text = "F10 実行", Size = new Size(90, 30), Location = new Point(410, 30) };
		public Button btnF12 = new Button { Text = "F12 終了", Size = new Size(90, 30), Location = new Point(510, 30) };
		private Label lblMsg = new Label { Location = new Point(5, 5), Size = new Size(390, 20) };
		private ProgressBar pbr = new ProgressBar { Location = new Point(5, 30), Size = new Size(390, 20) };

		public mcntFkeyPanel()
		{
			Height = 65;
			Controls.AddRange(new Control[] { lblMsg, pbr, btnF10, btnF12 });
		}

		// 5 = メッセージ表示、6 = 進捗表示
		public void cntsubFP_Disp(int intType)
		{
			switch (intType)
			{
				case 5:
					lblMsg.Text = mcntFPstrMsg;
					break;
				case 6:
					// Maximum is set before Value because a Value above Maximum throws
					// ArgumentOutOfRangeException.
					pbr.Maximum = mcntFPintPbar[0];
					pbr.Value = mcntFPintPbar[1];
					break;
			}
			Refresh();
		}
	}
}
