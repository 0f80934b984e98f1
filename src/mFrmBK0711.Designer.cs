using System.Drawing;
using System.Windows.Forms;

namespace BK0711
{
	public partial class mFrmBK0711 : Form
	{
		public mFrmBK0711()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			lblDate = new Label();
			lblTenpo = new Label();
			lblKara = new Label();
			txtDate = new NnsTextBox.mNnsTextBox();
			txtTenpoFrom = new NnsTextBox.mNnsTextBox();
			txtTenpoTo = new NnsTextBox.mNnsTextBox();
			dgvTenpo = new DataGridView();
			dgvBumon = new DataGridView();
			CntFP = new cntFkeyPanel.mcntFkeyPanel();
			SuspendLayout();
			lblDate.Text = "棚卸日付";
			lblDate.Location = new Point(12, 15);
			lblDate.AutoSize = true;
			txtDate.Location = new Point(90, 12);
			txtDate.Size = new Size(100, 19);
			lblTenpo.Text = "店舗";
			lblTenpo.Location = new Point(12, 45);
			lblTenpo.AutoSize = true;
			txtTenpoFrom.Location = new Point(90, 42);
			txtTenpoFrom.Size = new Size(60, 19);
			lblKara.Text = "～";
			lblKara.Location = new Point(155, 45);
			lblKara.AutoSize = true;
			txtTenpoTo.Location = new Point(180, 42);
			txtTenpoTo.Size = new Size(60, 19);
			dgvTenpo.Location = new Point(12, 75);
			dgvTenpo.Size = new Size(400, 300);
			dgvTenpo.AllowUserToAddRows = false;
			dgvTenpo.AllowUserToDeleteRows = false;
			dgvBumon.Location = new Point(420, 75);
			dgvBumon.Size = new Size(300, 300);
			dgvBumon.AllowUserToAddRows = false;
			dgvBumon.AllowUserToDeleteRows = false;
			CntFP.Dock = DockStyle.Bottom;
			CntFP.btnF10.Click += (s, e) => sub更新実行処理();
			CntFP.btnF12.Click += (s, e) => Close();
			ClientSize = new Size(732, 450);
			Controls.AddRange(new Control[] { lblDate, txtDate, lblTenpo, txtTenpoFrom, lblKara, txtTenpoTo, dgvTenpo, dgvBumon, CntFP });
			KeyPreview = true;
			KeyDown += mFrmBK0711_KeyDown;
			Load += mFrmBK0711_Load;
			ResumeLayout(false);
			PerformLayout();
		}

		private Label lblDate;
		private Label lblTenpo;
		private Label lblKara;
		private NnsTextBox.mNnsTextBox txtDate;
		private NnsTextBox.mNnsTextBox txtTenpoFrom;
		private NnsTextBox.mNnsTextBox txtTenpoTo;
		private DataGridView dgvTenpo;
		private DataGridView dgvBumon;
		private cntFkeyPanel.mcntFkeyPanel CntFP;
	}
}
