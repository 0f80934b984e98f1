/*
 * Ten string slots, all null until set. It has no visible controls.
 */
using System.Windows.Forms;

namespace cntHaedPanel
{
	// ヘッダーパネル：[8] は担当者コード
	public class mcntHaedPanel : UserControl
	{
		public string[] mcntHP_NAME = new string[10];
	}
}
