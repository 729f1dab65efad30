/*
 * A WinForms user control that draws satellite signal strength as a bar graph. Each entry's SNR is
 * clamped to Minimum..Maximum and drawn as a vertical bar in one of NumOfSupportedChannel columns,
 * with the satellite id beneath it and the scale values in the right margin. Paint derives every
 * position from fractions of the control's current width and height, so the layout scales with
 * resizing. Load turns on double-buffered user painting and can start the animation. The animation
 * swaps the shown data for animData, whose SNR values a timer steps down on each tick; gsvdata
 * cannot be replaced while that timer runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GSVLib
{
	/// <summary>
	/// GSV(GPGSV)文データ(衛星のデータ)を表示するバーグラフコントローラ
	/// </summary>
	public partial class GSVBarView : UserControl
	{
		/// <summary>
		/// アニメーション(フェードイン)にかかる時間(ミリ秒)
		/// </summary>
		[Description("Duration time from animation start to stop, by milliseconds.")]
		[Category("GSVLib")]
		public int AnimationTime
		{
			// Total animation length; with a value of 50 or less, the first tick already reaches
			// it and the animation ends at once.
			get { return nAnimationTime; }
			set { nAnimationTime = value; }
		}
		/// <summary>
		/// バーグラフの表示の最小値
		/// </summary>
		[Description("Minimum value of bar.")]
		[Category("GSVLib")]
		public int Minimum
		{
			get { return nMin; }
			// Not checked against Maximum; Paint draws only the frame when Minimum is not below
			// Maximum.
			set
			{
				nMin = value;
			}
		}
		/// <summary>
		/// バーグラフの表示の最大値
		/// </summary>
		[Description("Maximum value of bar.")]
		[Category("GSVLib")]
		public int Maximum
		{
			get { return nMax; }
			set
			{
				nMax = value;
			}
		}
		/// <summary>
		/// スタート時にアニメーション(フェードイン)を行うかどうか
		/// </summary>
		[Description("Show animation effect at load time.")]
		[Category("GSVLib")]
		public bool UseInitalAnimation
		{
			get { return bUseInitialAnimation; }
			set { bUseInitialAnimation = value; }
		}
		/// <summary>
		/// アダプタがサポートしているチャンネル数
		/// </summary>
		[Description("Number of supported satellite channels by adapter.")]
		[Category("GSVLib")]
		public int NumOfSupportedChannel
		{
			get { return nNumOfSupportedChannel; }
			set
			{
				nNumOfSupportedChannel = value;
			}
		}
		/// <summary>
		/// The default matches the fixed length of animData, so every animated bar gets a column.
		/// </summary>
		int nNumOfSupportedChannel = 12;
		/// <summary>
		/// バーグラフの色
		/// </summary>
		[Description("Specifies the color of signal bar.")]
		[Category("GSVLib")]
		public Color ColBar
		{
			get { return colBar; }
			set { colBar = value; }
		}
		Color colBar = Color.FromArgb(200, 248, 168, 40);
		/// <summary>
		/// 測位中の衛星のバーグラフの色
		/// </summary>
		[Description("Specifies the color of signal bar - Active Satellites.")]
		[Category("GSVLib")]
		public Color ColBarActiveSat
		{
			get { return colBarActiveSat; }
			set { colBarActiveSat = value; }
		}
		Color colBarActiveSat = Color.FromArgb(200, 60, 255, 100);
		/// <summary>
		/// 最も外側の線の色
		/// </summary>
		[Description("Specifies the color of Border line.")]
		[Category("GSVLib")]
		public Color ColLineBorder
		{
			get { return colLineBorder; }
			set { colLineBorder = value; }
		}
		/// <summary>
		/// 内線の色
		/// </summary>
		[Description("Specifies the color of Inner line.")]
		[Category("GSVLib")]
		public Color ColLineInner
		{
			get { return colLineInner; }
			set { colLineInner = value; }
		}
		/// <summary>
		/// 衛星IDの文字の色
		/// </summary>
		[Description("Specifies the color of satellite id character.")]
		[Category("GSVLib")]
		public Color ColSatId
		{
			get { return colSatId; }
			set { colSatId = value; }
		}

		/// <summary>
		/// バーグラフ情報
		/// </summary>
		[Description("Specifies the satellite data. Use the array of GSVLib.GsvData.")]
		[Category("GSVLib")]
		public GsvData[] gsvdata
		{
			get{return gsvData;}
			// Assignments are dropped while the animation timer runs, so incoming data cannot
			// overwrite animation frames.
			set {
				if( !timerAnime.Enabled ){
					gsvData = value;
				}
			}
		}
		GsvData[] gsvData;

		/// <summary>
		/// バーグラフの最大SNR値
		/// </summary>
		int nMax = 80;
		/// <summary>
		/// バーグラフの最小SNR値
		/// </summary>
		int nMin;
		/// <summary>
		/// アニメーション用の衛星情報
		/// </summary>
		GsvData[] animData = new GsvData[12];
		/// <summary>
		/// アニメーション(フェードイン)にかかる時間(ミリ秒)
		/// </summary>
		int nAnimationTime = 1000;
		/// <summary>
		/// 起動時にアニメーション(フェードイン)させるならtrue
		/// </summary>
		bool bUseInitialAnimation;
		/// <summary>
		/// アニメーション用の経過時間(ミリ秒)
		/// </summary>
		int nTimeFrame;


		/// <summary>
		/// 上部余白の割合
		/// </summary>
		float raitoYTopMargin = 0.05f;
		/// <summary>
		/// グラフ部の高さの割合
		/// </summary>
		float raitoYGraph = 0.64f;
		/// <summary>
		/// 衛星IDの表示部の高さの割合
		/// </summary>
		float raitoYSatId = 0.31f;
		/// <summary>
		/// 右余白の割合
		/// </summary>
		float raitoXRightMargin = 0.1f;
		/// <summary>
		/// 左余白の割合
		/// </summary>
		float raitoXLeftMargin;
		/// <summary>
		/// 1/3の位置の線の割合
		/// </summary>
		float raitoYGraph1 = 0.333f;
		/// <summary>
		/// 2/3の位置の線の割合
		/// </summary>
		float raitoYGraph2 = 0.667f;
		/// <summary>
		/// 最外線の太さ
		/// </summary>
		float widthLineBorder = 1.5f;
		/// <summary>
		/// 内径線の太さ
		/// </summary>
		float widthLineInner = 1.0f;
		/// <summary>
		/// バーグラフのセルに対するバーの幅の割合
		/// </summary>
		float raitoXBar = 0.8f;
		/// <summary>
		/// 色
		/// </summary>
		Color colLineBorder = Color.Black;
		/// <summary>
		/// 色
		/// </summary>
		Color colLineInner = Color.Gray;
		/// <summary>
		/// 色
		/// </summary>
		Color colSatId = Color.Gray;

		/// <summary>
		/// InitializeComponent creates the 50 ms animation timer and hooks up the Load and Paint
		/// handlers.
		/// </summary>
		public GSVBarView()
		{
			InitializeComponent();
		}

		private void GSVBarView_Paint(object sender, PaintEventArgs e)
		{
			// A control this small paints nothing at all, not even the background.
			if (this.Height < 2 || this.Width < 2) { return; }//サイズが小さすぎる場合はてきとー

			Graphics g = e.Graphics;

			SolidBrush brBk = new SolidBrush(this.BackColor);//背景塗りつぶし用GDIオブジェクトを作成
			g.FillRectangle(brBk, 0, 0, this.Width, this.Height);//全体を(結構)塗りつぶす
			brBk.Dispose();

			Pen penBorder = new Pen(colLineBorder);//ペンを作る
			penBorder.Width = widthLineBorder;//太さを設定する

			// Example at 350x150 with default ratios: x1 = 0, x2 = 315, yMin = 7.5, yMax = 150 *
			// 0.69 = 103.5.
			float x1 = this.Width * raitoXLeftMargin;//第一列の位置
			float x2 = this.Width - this.Width * raitoXRightMargin;//最終列の位置
			float yMin = this.Height * raitoYTopMargin;//最小値位置
			float yMax = this.Height * (raitoYTopMargin + raitoYGraph);//最大値位置

			// Lines are shifted up by half the pen width so their thickness sits above the nominal
			// y.
			g.DrawLine(penBorder, x1, yMin - penBorder.Width / 2.0f, x2, yMin - penBorder.Width / 2.0f);//上辺の線の描画
			g.DrawLine(penBorder, x1, yMax - penBorder.Width / 2.0f, x2, yMax - penBorder.Width / 2.0f);//下辺の線の描画

			Pen penInner = new Pen(colLineInner);
			penInner.Width = widthLineInner;
			g.DrawLine(penInner, x1, yMin + this.Height * raitoYGraph * raitoYGraph1 - penInner.Width / 2.0f, 
				x2, yMin + this.Height * raitoYGraph * raitoYGraph1 - penInner.Width / 2.0f);
			g.DrawLine(penInner, x1, yMin + this.Height * raitoYGraph * raitoYGraph2 - penInner.Width / 2.0f, 
				x2, yMin + this.Height * raitoYGraph * raitoYGraph2 - penInner.Width / 2.0f);
			penInner.Dispose();

			// Leaving here when Minimum >= Maximum prevents the division by (nMax - nMin) below.
			// When there is no data or no channels, only the frame is drawn.
			if (gsvData == null || nNumOfSupportedChannel < 1 || nMin == nMax || nMin > nMax) { penBorder.Dispose(); return; }//表示するデータが無い場合はここまで

			// With 12 channels over 315 pixels, each cell is 26.25 pixels wide and each bar 21
			// pixels wide.
			float widthCell = (x2 - x1) / nNumOfSupportedChannel;//列の幅を算出
			float widthBar = widthCell * raitoXBar;//バーの幅を算出

			float hGraph = yMax - yMin;

			SolidBrush brBar = new SolidBrush(colBar);//バーブラシ
			SolidBrush brActiveSatBar = new SolidBrush(colBarActiveSat);
			SolidBrush brSatId = new SolidBrush(colSatId);//文字列ブラシ
			FontFamily fnFont = new FontFamily("Tahoma");//フォント
			// The id font size is the smaller of 67% of the cell width and 57% of the id strip
			// height. At 350x150 that is min(17.59, 26.5) = 17.59 pixels.
			float fsSatId = Math.Min(widthCell * 0.67f, this.Height * raitoYSatId * 0.57f);//高さ最小値に合わせる
			Font fontSatId = new Font(fnFont,
				fsSatId, FontStyle.Regular, GraphicsUnit.Pixel);
			StringFormat strfmt = new StringFormat();//文字列整列オブジェクト
			strfmt.Alignment = StringAlignment.Center;
			strfmt.LineAlignment = StringAlignment.Center;

			int nCount = 0, nCh = 0;
			foreach (GsvData data in gsvData)//引数の配列を順に見ていく
			{
				// nCh counts only entries that were drawn, so skipped entries leave no gap and
				// later ones move left.
				if (nCh >= nNumOfSupportedChannel) { break; }//アダプタのチャンネル数を超えたら終わり

				double snr = data.SNR;//SNRを読む
				if (snr > nMax) { snr = nMax; }//最大値を超えたら丸める
				if (snr < nMin) { snr = nMin; }//最小値未満なら丸める
				//括弧内はデータが初期値の場合はバーを表示させないという処理。
				if ( ! (snr == nMin && data.Azimuth == 0 && data.Elevation == 0) )//アジマス、エレベーション、SNRが始めから0の場合は表示しない
				{
					// Bars grow upward from yMax. Example with min 0, max 80, SNR 40: the fraction
					// is 0.5, so the top is 7.5 + 0.5 * 96 = 55.5 and the height is 48.
					g.FillRectangle(data.IsActive ? brActiveSatBar : brBar,
						x1 + widthCell * nCh + (widthCell - widthBar) / 2.0f,
						yMin + (1.0f - (float)((snr - nMin) / (nMax - nMin))) * hGraph,
						widthBar,
						(float)((snr - nMin) / (nMax - nMin) * hGraph));//バーを描く

					//SatID描画
					if (data.SatId != 0)
					{
						// Ids are padded to two digits, so 5 shows as "05". An id of 0 still takes
						// its column but shows no label.
						g.DrawString(data.SatId.ToString("D2"), fontSatId,
							brSatId, //色
							new RectangleF(x1 + widthCell * nCh, yMax, widthCell, this.Height * raitoYSatId),//描画位置設定
							strfmt);
					}
					nCh++;
				}
				nCount++;
			}

			// The scale labels and the unit are drawn only when there is a right margin to hold
			// them, in the strip to the right of x2.
			if (raitoXRightMargin > 0)
			{
				//最大最小描画
				strfmt.Alignment = StringAlignment.Near;//文字整列の左右位置を設定。Nearは左端。
				strfmt.LineAlignment = StringAlignment.Near;
				g.DrawString(nMax.ToString(), fontSatId,
					brSatId,
					new RectangleF(x2, yMin - fsSatId / 2, this.Right - x2, fsSatId),//描画位置設定
					strfmt);

				strfmt.Alignment = StringAlignment.Near;//文字整列の左右位置を設定。Nearは左端。
				strfmt.LineAlignment = StringAlignment.Near;
				g.DrawString(nMin.ToString(), fontSatId,
					brSatId,
					new RectangleF(x2, yMin + hGraph - fsSatId, this.Right - x2, fsSatId),//描画位置設定
					strfmt);

				//(dB)描画 扱いは上の二つに同じ。
				strfmt.Alignment = StringAlignment.Near;
				strfmt.LineAlignment = StringAlignment.Center;
				Font fontDb = new Font(fnFont,
					fsSatId * 0.8f, FontStyle.Regular, GraphicsUnit.Pixel);
				g.DrawString("(dB)", fontDb,
					brSatId,
					new RectangleF(x2, yMin + hGraph, this.Right - x2, this.Height * raitoYSatId),
					strfmt);
				fontDb.Dispose();
			}

			//最も外側の線を重ね描き
			g.DrawLine(penBorder, x1, yMin - penBorder.Width / 2.0f, x2, yMin - penBorder.Width / 2.0f);//上辺の線の描画
			g.DrawLine(penBorder, x1, yMax - penBorder.Width / 2.0f, x2, yMax - penBorder.Width / 2.0f);//下辺の線の描画

			//後片付け
			brBar.Dispose();
			brActiveSatBar.Dispose();
			fnFont.Dispose();
			brSatId.Dispose();
			fontSatId.Dispose();
			strfmt.Dispose();
			penBorder.Dispose();
		}
		
		/// <summary>
		/// 表示開始
		/// </summary>
		private void GSVBarView_Load(object sender, EventArgs e)
		{
			// These styles make the control paint only through the Paint handler, double-buffered,
			// and repaint on every resize.
			this.SetStyle(ControlStyles.UserPaint
				| ControlStyles.ResizeRedraw
				| ControlStyles.AllPaintingInWmPaint
				| ControlStyles.OptimizedDoubleBuffer, true);
			this.UpdateStyles();//コントロールの再描画方法を設定。

			// Makes the top margin, graph and id strip add up to the full height: 1 - (0.05 +
			// 0.31) = 0.64.
			raitoYGraph = 1.0f - (raitoYTopMargin + raitoYSatId);
			if (bUseInitialAnimation) { DoInitialAnimation(); }
		}

		/// <summary>
		/// 初期値に戻す
		/// </summary>
		public void ResetBarView()
		{
			// StopAnimation both resets the animation data and makes it the shown data.
			StopAnimation();
		}

		/// <summary>
		/// 起動時アニメーション(フェードイン)
		/// </summary>
		public void DoInitialAnimation()
		{
			// Resetting first means a restart always begins from frame zero.
			StopAnimation();
			timerAnime.Start();
		}


		public void StopAnimation()
		{
			// After this, the graph shows animData with every SNR at Minimum until new data is
			// assigned through gsvdata.
			timerAnime.Stop();//初期化は時間枠にかかわらずあり。
			nTimeFrame = 0;
			for (int i = 0; i < this.animData.Length; i++)
			{
				animData[i].SNR = nMin;//初期化
			}
			gsvData = animData;//アニメーションのためのデータを入れておきます

			this.Invalidate();
		}
		/// <summary>
		/// アニメーション
		/// </summary>
		private void timerAnime_Tick(object sender, EventArgs e)
		{
			// The timer is stopped while the frame is computed and restarted afterwards, so ticks
			// never overlap. nTimeFrame advances by the nominal interval, not by the real elapsed
			// time.
			timerAnime.Stop();
			nTimeFrame += timerAnime.Interval;
			if (nTimeFrame < nAnimationTime)//動作中
			{
				for (int i = 0; i < animData.Length; i++)
				{
					// Each later bar is offset further ahead in time, so the bars drop one after
					// another. At the first tick, bar 0 uses 50 ms and bar 11 uses 600 ms.
					int useTimeFrame = nTimeFrame + timerAnime.Interval * i;
					// Clamping keeps (t/T)^2 at or below 1, so an SNR never falls below Minimum.
					if (useTimeFrame > nAnimationTime) { useTimeFrame = nAnimationTime; }
					//計算式
					animData[i].SNR = (1 - Math.Pow((float)useTimeFrame / (float)nAnimationTime, 2)) * (nMax - nMin) + nMin;
				}
				//アニメーション用データで上書き
				gsvData = animData;
				this.Invalidate();
				timerAnime.Start();
			}
			else//アニメーション終了
			{
				// Once the elapsed time reaches AnimationTime, every bar is reset to Minimum and
				// the timer stays stopped.
				StopAnimation();
			}
		}

	}
}
