using System.Windows.Forms;

namespace NnsTextBox
{
	// 入力テキストボックス
	public class mNnsTextBox : TextBox
	{
	}
}
