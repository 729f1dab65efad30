namespace GSVLib {
	partial class GSVBarView {
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary> 
		/// アニメーションのタイマー
		/// </summary>
		private System.Windows.Forms.Timer timerAnime;

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region コンポーネント デザイナで生成されたコード

		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.timerAnime = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// timerAnime
			// 
			this.timerAnime.Interval = 50;
			this.timerAnime.Tick += new System.EventHandler(this.timerAnime_Tick);
			// 
			// GSVBarView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "GSVBarView";
			this.Size = new System.Drawing.Size(350, 150);
			this.Load += new System.EventHandler(this.GSVBarView_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.GSVBarView_Paint);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
