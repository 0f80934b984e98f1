/*
 * A form that holds one header panel, created along with the form.
 */
using System.Windows.Forms;

namespace Frmプリント範囲
{
	// 印刷範囲画面：ヘッダーパネルを各画面で共有する
	public class mFrmプリント範囲 : Form
	{
		public cntHaedPanel.mcntHaedPanel CntHP = new cntHaedPanel.mcntHaedPanel();
	}
}
