/*
 * Draws a Windows Forms view that combines a Miller-projected world map with a satellite sky plot
 * on a compass image, plus optional location marker, heading arrow and zoom buttons. Public
 * properties and methods set position, zoom, colours and satellite data. The Paint handler reads
 * this shared state to draw, in order: the background, the map, a fading overlay, the compass with
 * satellites, the buttons and the frame rate. Mouse and key handlers only act when ControllType is
 * Small. SetShowMap starts a timer-driven fade; the timer advances nTimeFrame, and Paint turns it
 * into overlay opacity until the tick handler settles animState.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GSVLib
{
    public class GSVSatView : UserControl
    {
        /// <summary>
        /// Fade cycle for the map. ShowMap and HideMap are the resting states. FadeOut and FadeIn
        /// hold only while timerAnime runs, and timerAnime_Tick replaces them with the resting
        /// state that matches bShowMap.
        /// </summary>
        private enum AnimationState
        {
            ShowMap,
            FadeOut,
            HideMap,
            FadeIn,
        };

        /// <summary>
        /// Drawing state of a zoom button. Each value selects one of the three bitmaps per button
        /// in Paint.
        /// </summary>
        private enum GSVBtnState
        {
            Up,
            Down,
            Disable,
        };

        /// <summary>
        /// Container that owns timerAnime, so Dispose releases the timer along with it.
        /// </summary>
        private IContainer components;
        private Timer timerAnime;

        /// <summary>
        /// Current position in degrees, clamped by the Latitude and Longitude setters; Paint
        /// projects it onto the map.
        /// </summary>
        private double dLat = 0;
        private double dLong = 0;
        /// <summary>
        /// Heading in degrees, clamped to 0..360 by Bearing; the arrow is rotated by it in ZoomMap
        /// mode.
        /// </summary>
        private double dBearing = 45d;

        /// <summary>
        /// Satellites to plot; when null, only the compass is drawn.
        /// </summary>
        private GsvData[] gsvData = null;

        private bool bShowSatellites = true;

        private GSVMappingMode mappingMode = GSVMappingMode.Plot;
        private Color colSat = Color.Orange;
        private Color colSatActive = Color.LightGreen;
        private Color colSatBorder = Color.White;
        private Color colLocMarker = Color.Red;
        private bool bShowLocMarker = false;

        /// <summary>
        /// Target visibility of the map, which flips as soon as a fade starts, whereas animState
        /// tracks the fade itself.
        /// </summary>
        private bool bShowMap = true;
        private bool bInitialShowMap = true;

        private float fMarkerWidth = 10;
        private float fMarkerHeight = 10;

        /// <summary>
        /// Marker size, border width and font size below are recomputed on each paint from the
        /// compass radius times the matching ratio, so their initial values are overwritten before
        /// use.
        /// </summary>
        private float fSatMarkerWidth = 14;
        private float fSatMarkerHeight = 14;
        private float fSatMarkerRaito = 0.27f;  // Ratio compared with diamater of the satellite marker to compass
        private float fSatBorderWidth = 1.5f;
        /// <summary>
        /// Border pen width as a fraction of the compass plot radius.
        /// </summary>
        private float fSatBorderRaito = 0.03f;
        private float fSatMarkerFontSize = 10;
        /// <summary>
        /// Satellite ID font size in pixels as a fraction of the compass plot radius.
        /// </summary>
        private float fSatMarkerFontRaito = 0.19f;
        private GSVControllType controllType = GSVControllType.Middle;
        private int nZoomWidth = 14;
        private int nZoomHeight = 14;
        /// <summary>
        /// Vertical gap in pixels between the zoom-in and zoom-out buttons.
        /// </summary>
        private int nZoomBorder = 20;
        private int nZoomLeftMargin = 12;
        private int nZoomTopMargin = 10;
        /// <summary>
        /// Button hit areas, positioned by the Resize handler and used both for drawing and for
        /// mouse hit tests.
        /// </summary>
        private Rectangle rectZoomIn;
        private Rectangle rectZoomOut;
        private int nMaxZoomLevel = 4;
        /// <summary>
        /// Exponent of the zoom factor: the map is magnified 2^zoomLevel times in ZoomMap mode.
        /// </summary>
        private int zoomLevel = 0;  // Zoom level, should be between 0 and nMaxZoomLevel

        private GSVBtnState statebtnZoomIn = GSVBtnState.Up;
        private GSVBtnState statebtnZoomOut = GSVBtnState.Up;

        /// <summary>
        /// Cursor saved before switching to the hand cursor over a button, so it can be restored
        /// when the pointer leaves.
        /// </summary>
        private Cursor preCursor = Cursors.Arrow;

        private int nAnimationTime = 2000;  // Duration of animation
        /// <summary>
        /// Milliseconds elapsed in the current fade; nPrevFrame holds the TickCount of the previous
        /// tick so real elapsed time is added instead of the timer interval.
        /// </summary>
        private int nTimeFrame = 0;
        private int nPrevFrame = 0;
        private AnimationState animState = GSVSatView.AnimationState.ShowMap;

        /// <summary>
        /// When true, Paint writes a rate derived from the time this paint took at the top-left
        /// corner.
        /// </summary>
        private bool bShowFramerate = false;


        private Bitmap bmpWorldMap = null;
        private Bitmap bmpCompass = null;
        private Bitmap bmpZoomInUp = null;
        private Bitmap bmpZoomInDown = null;
        private Bitmap bmpZoomInDisable = null;
        private Bitmap bmpZoomOutUp = null;
        private Bitmap bmpZoomOutDown = null;
        private Bitmap bmpZoomOutDisable = null;
        private Bitmap bmpArrow = null;

        /// <summary>
        /// Releases the container, and with it the animation timer, before the base control cleans
        /// up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the 10 ms animation timer and wires every event handler used by the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerAnime = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timerAnime
            // 
            this.timerAnime.Interval = 10;
            this.timerAnime.Tick += new System.EventHandler(this.timerAnime_Tick);
            // 
            // GSVSatView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GSVSatView";
            this.Load += new System.EventHandler(this.GSVSatView_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.GSVSatView_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.GSVSatView_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GSVSatView_MouseDown);
            this.Resize += new System.EventHandler(this.GSVSatView_Resize);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.GSVSatView_KeyPress);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.GSVSatView_MouseUp);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Length of a full fade in milliseconds; Paint divides nTimeFrame by it to get the overlay
        /// alpha.
        /// </summary>
        [Category("GSVLib")]
        [Description("Specify the duration time of FadeIn/Out animation.")]
        public int AnimationTime
        {
            get { return nAnimationTime; }
            set { nAnimationTime = value; }
        }

        /// <summary>
        /// Upper bound used by zoomIn, setZoom and the button states.
        /// </summary>
        [Category("GSVLib")]
        [Description("Specify the maximum level of zoom.")]
        public int MaxZoomLevel
        {
            get { return nMaxZoomLevel; }
            set { nMaxZoomLevel = value; }
        }

        /// <summary>
        /// Read once in the Load handler to choose whether the map starts visible.
        /// </summary>
        [Category("GSVLib")]
        [Description("Show map at initial state.")]
        public bool InitialShowMap
        {
            get { return bInitialShowMap; }
            set { bInitialShowMap = value; }
        }

        [Category("GSVLib")]
        [Description("Specifies the controller type.")]
        public GSVControllType ControllType
        {
            get { return controllType; }
            set { controllType = value; }
        }

        [Category("GSVLib")]
        [Description("Specifies the color of location marker.")]
        public Color ColLocMarker
        {
            get { return colLocMarker; }
            set { colLocMarker = value; }
        }

        [Category("GSVLib")]
        [Description("Show location marker, specified by Latitude and Longitude properties." +
        " This property is not effective when you specify 'InCenter' for MappingMode.")]
        public bool ShowLocMarker
        {
            get { return bShowLocMarker; }
            set { bShowLocMarker = value; }
        }

        /// <summary>
        /// True while zoomLevel is below the maximum; the mouse handlers use it to decide whether a
        /// button reacts.
        /// </summary>
        public bool IsZoomInCapable()
        {
            if (zoomLevel >= nMaxZoomLevel)
                return false;
            else
                return true;
        }

        public bool IsZoomOutCapable()
        {
            if (zoomLevel <= 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Increments only below the maximum, then refreshes the button states so the Paint handler
        /// shows the disabled image at the limit.
        /// </summary>
        public void zoomIn()
        {
            if (nMaxZoomLevel > zoomLevel)
                zoomLevel++;
            SetZoomBtnStates();
        }

        /// <summary>
        /// Decrements first and then clamps, so calling it at level 0 leaves the level at 0.
        /// </summary>
        public void zoomOut()
        {
            zoomLevel--;
            if (zoomLevel < 0) zoomLevel = 0;
            SetZoomBtnStates();
        }

        public int getZoom()
        {
            return zoomLevel;
        }

        /// <summary>
        /// Clamps the requested level into 0..nMaxZoomLevel; for example, setZoom(7) with a maximum
        /// of 4 stores 4 and disables zoom in.
        /// </summary>
        public void setZoom(int nZoom)
        {
            if (nZoom < 0)
                nZoom = 0;
            if (nZoom > nMaxZoomLevel)
                nZoom = nMaxZoomLevel;
            zoomLevel = nZoom;
            SetZoomBtnStates();
        }

        /// <summary>
        /// Derives both button images from zoomLevel, which also clears any Down state left by
        /// MouseDown. The maximum is tested first, so it wins if the maximum is 0.
        /// </summary>
        private void SetZoomBtnStates()
        {
            if (zoomLevel == nMaxZoomLevel)
            {
                statebtnZoomIn = GSVBtnState.Disable;
                statebtnZoomOut = GSVBtnState.Up;
            }
            else if (zoomLevel == 0)
            {
                statebtnZoomIn = GSVBtnState.Up;
                statebtnZoomOut = GSVBtnState.Disable;
            }
            else
            {
                statebtnZoomIn = GSVBtnState.Up;
                statebtnZoomOut = GSVBtnState.Up;
            }
        }

        [Category("GSVLib")]
        [Description("Specifies the border color of satellite marker.")]
        public Color ColSatBorder
        {
            get { return colSatBorder; }
            set { colSatBorder = value; }
        }

        [Category("GSVLib")]
        [Description("Specifies the color of satellite marker.")]
        public Color ColSat
        {
            get { return colSat; }
            set { colSat = value; }
        }

        [Category("GSVLib")]
        [Description("Specifies the color of active satellite marker.")]
        public Color ColSatActive
        {
            get { return colSatActive; }
            set { colSatActive = value; }
        }

        /// <summary>
        /// Satellite array drawn on the compass. Entries with SatId 0, or with both azimuth and
        /// elevation 0, are skipped in Paint.
        /// </summary>
        [Category("GSVLib")]
        [Description("Specifies the satellite data. Use the array of GSVLib.GsvData.")]
        public GsvData[] gsvdata
        {
            get { return gsvData; }
            set
            { gsvData = value; }
        }

        [Category("GSVLib")]
        [Description("Show satellites and compass.")]
        public bool ShowSatellites
        {
            get { return bShowSatellites; }
            set { bShowSatellites = value; }
        }

        [Category("GSVLib")]
        [Description("Specify the mapping mode.")]
        public GSVMappingMode MappingMode
        {
            get { return mappingMode; }
            set { mappingMode = value; }
        }

        /// <summary>
        /// Values beyond ±90 are clamped, so 95 is stored as 90.
        /// </summary>
        [Category("GSVLib")]
        [Description("Specify the latitude, by double.")]
        public double Latitude
        {
            get
            { return dLat; }
            set
            {
                if (value > 90)
                {
                    dLat = 90;
                }
                else if (value < -90)
                {
                    dLat = -90;
                }
                else
                {
                    dLat = value;
                }
            }
        }

        /// <summary>
        /// Values beyond ±180 are clamped rather than wrapped, so 190 is stored as 180.
        /// </summary>
        [Category("GSVLib")]
        [Description("Specify the longitude, by double.")]
        public double Longitude
        {
            get
            { return dLong; }
            set
            {
                if (value > 180)
                {
                    dLong = 180;
                }
                else if (value < -180)
                {
                    dLong = -180;
                }
                else
                {
                    dLong = value;
                }
            }
        }

        /// <summary>
        /// Clamped to 0..360 rather than wrapped, so -10 becomes 0 and 370 becomes 360.
        /// </summary>
        [Category("GSVLib")]
        [Description("Specify the bearing, by double.")]
        public double Bearing
        {
            get
            { return dBearing; }
            set
            {
                if (value > 360)
                {
                    dBearing = 360;
                }
                else if (value < 0)
                {
                    dBearing = 0;
                }
                else
                {
                    dBearing = value;
                }
            }
        }

        /// <summary>
        /// Loads all bitmaps from the resource class and sizes the button rectangles from the
        /// zoom-in bitmap, which the Resize handler then uses.
        /// </summary>
        public GSVSatView()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            bmpWorldMap = resGSVLib.worldmap_w2048j;
            bmpCompass = resGSVLib.compass;
            bmpZoomInUp = resGSVLib._16_zoom_in_up;
            bmpZoomInDown = resGSVLib._16_zoom_in_down;
            bmpZoomInDisable = resGSVLib._16_zoom_in_disable;
            bmpZoomOutUp = resGSVLib._16_zoom_out_up;
            bmpZoomOutDown = resGSVLib._16_zoom_out_down;
            bmpZoomOutDisable = resGSVLib._16_zoom_out_disable;
            bmpArrow = resGSVLib.arrow;

            nZoomHeight = this.bmpZoomInUp.Height;
            nZoomWidth = this.bmpZoomInUp.Width;
        }

        /// <summary>
        /// Enables user painting with double buffering so the repeated Invalidate calls during
        /// fades do not flicker. It then applies InitialShowMap and sets the button states for the
        /// starting zoom level.
        /// </summary>
        private void GSVSatView_Load(object sender, EventArgs e)
        {
            this.SetStyle(ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();

            if (!bInitialShowMap)
            {
                bShowMap = false;
                animState = GSVSatView.AnimationState.HideMap;
            }
            else
            {
                bShowMap = true;
                animState = GSVSatView.AnimationState.ShowMap;
            }

            SetZoomBtnStates();
        }

        /// <summary>
        /// Linear longitude-to-x mapping where -180 maps to 0 and 180 maps to mapWidth; for
        /// example, 90 on a 360-pixel map gives 90/180*180+180 = 270.
        /// </summary>
        private float LongToMillerX(float Longitude, float mapWidth)
        {
            float ret = Longitude;
            ret = ret / 180 * (mapWidth / 2) + (mapWidth / 2);
            return ret;
        }

        /// <summary>
        /// Miller projection y = 1.25·ln(tan(π/4 + 0.4·φ)), normalized by its value at 90°.
        /// Latitude 0 maps to mapHeight/2, 90 maps to 0 and -90 maps to mapHeight, so north is at
        /// the top.
        /// </summary>
        private float LatToMillerY(float Latitude, float mapHeight)
        {
            float ret = 1.25f * (float)Math.Log(Math.Tan(Math.PI / 4 + 0.4 * (Latitude / 180) * Math.PI));
            float max = 1.25f * (float)Math.Log(Math.Tan(Math.PI / 4 + 0.4 * Math.PI / 2));
            ret = (mapHeight / 2) - (ret / max) * (mapHeight / 2);
            return ret;
        }

        /// <summary>
        /// Redraws everything on each paint. Later drawing overlays earlier drawing, so the fade
        /// overlay darkens only the map and leaves the compass, satellites and buttons at full
        /// strength.
        /// </summary>
        private void GSVSatView_Paint(object sender, PaintEventArgs e)
        {
            // Start time for the frame rate shown when bShowFramerate is set.
            int Tick_origin = Environment.TickCount;

            Graphics g = e.Graphics;

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            SolidBrush brushBackground = new SolidBrush(BackColor);
            
            // Fill control for background
            g.FillRectangle(brushBackground, 0, 0, Width, Height);
            brushBackground.Dispose();

            float mapWidth = Width;
            float mapHeight = Height;

            // Location on a map stretched to the control. diffX and diffY are the shift that
            // brings it to the centre, used by InCenter mode.
            float locX = LongToMillerX((float)dLong, mapWidth);
            float locY = LatToMillerY((float)dLat, mapHeight);
            float diffX = mapWidth / 2 - locX;
            float diffY = mapHeight / 2 - locY;

            // draw the map
            if (GSVSatView.AnimationState.HideMap != animState)
            {
                // Plot stretches the whole map to the control and marks the location at its
                // projected point.
                if (GSVMappingMode.Plot == mappingMode)
                {
                    g.DrawImage(bmpWorldMap, new Rectangle(0, 0, Width, Height));
                    if (bShowLocMarker)
                    {
                        SolidBrush brushLoc = new SolidBrush(colLocMarker);
                        g.FillEllipse(brushLoc, locX - fMarkerWidth / 2, locY - fMarkerHeight / 2, fMarkerWidth, fMarkerHeight);
                        brushLoc.Dispose();
                    }
                }
                else if (GSVMappingMode.InCenter == mappingMode)
                {
                    g.DrawImage(bmpWorldMap, new Rectangle((int)diffX, (int)diffY, Width, Height));
                    if (diffX > 0)
                    {
                        // Gap on the left: the copy ends where the main image begins, overlapping
                        // by one pixel to avoid a seam.
                        g.DrawImage(bmpWorldMap, new Rectangle((int)diffX - Width + 1, (int)diffY, Width, Height));
                    }
                    // Equivalent to diffX being negative, meaning a gap opens on the right.
                    if (diffX + mapWidth < mapWidth)
                    {
                        g.DrawImage(bmpWorldMap, new Rectangle((int)diffX + Width - 1, (int)diffY, Width, Height));
                    }
                }
                else if (GSVMappingMode.ZoomMap == mappingMode)
                {
                    // Takes a source window 2^zoomLevel times smaller than the bitmap, centred on
                    // the location, and stretches it over the control. For example, at level 2 a
                    // 1000-pixel-wide bitmap gives a 250-pixel-wide window.
                    float zoomFacter = (float)Math.Pow(2, zoomLevel);
                    float drawWidth = bmpWorldMap.Width / zoomFacter;
                    float drawHeight = bmpWorldMap.Height / zoomFacter;
                    float locX1 = LongToMillerX((float)dLong, bmpWorldMap.Width);
                    float locY1 = LatToMillerY((float)dLat, bmpWorldMap.Height);
                    float srcX = locX1 - drawWidth / 2;
                    float srcY = locY1 - drawHeight / 2;
                    g.DrawImage(
                        bmpWorldMap
                        , new RectangleF(0, 0, Width, Height)
                        , new RectangleF(srcX, srcY, drawWidth, drawHeight)
                        , GraphicsUnit.Pixel
                        );

                    // The window runs past the right edge of the bitmap, so the bitmap's left
                    // strip of the overrun width is drawn at the control's right edge. The strip
                    // is widened by zoomLevel+1 pixels into the main image.
                    if (srcX + drawWidth >= bmpWorldMap.Width)
                    {
                        float overwrapWidth = srcX + drawWidth - bmpWorldMap.Width;
                        g.DrawImage(
                            bmpWorldMap
                            , new RectangleF(
                                -(zoomLevel + 1) + Width - (Width * overwrapWidth / drawWidth)
                                , 0
                                , zoomLevel + 1 + Width * overwrapWidth / drawWidth
                                , Height
                                )
                            , new RectangleF(0, srcY, overwrapWidth, drawHeight)
                            , GraphicsUnit.Pixel);
                    }
                    // The window starts left of the bitmap, so the bitmap's right strip is drawn
                    // at the control's left edge. This gives horizontal wrap-around near longitude
                    // ±180.
                    if (srcX <= 0)
                    {
                        float overwrapWidth = -srcX;
                        g.DrawImage(
                            bmpWorldMap
                            , new RectangleF(0, 0, zoomLevel + 1 + Width * overwrapWidth / drawWidth, Height)
                            , new RectangleF(bmpWorldMap.Width - overwrapWidth, srcY, overwrapWidth, drawHeight)
                            , GraphicsUnit.Pixel);
                    }

                    if (bShowLocMarker)
                    {
                        // draw arrow
                        if (dBearing != 0)
                        {
                            // Rotates about the control centre so the arrow turns in place by
                            // dBearing degrees. The transform is reset afterwards so later drawing
                            // is not rotated. At a bearing of exactly 0 the arrow is not drawn.
                            g.ResetTransform();
                            g.TranslateTransform(Width / 2f, Height / 2f);
                            g.RotateTransform((float)dBearing);
                            g.DrawImage(bmpArrow, -bmpArrow.Width / 2f, -bmpArrow.Height / 2f);
                            g.ResetTransform();
                        }

                        // Because srcX and srcY centre the window on locX1 and locY1, this works
                        // out to Width/2 and Height/2, putting the marker under the arrow.
                        float locXM = Width * ((locX1 - srcX) / drawWidth);
                        float locYM = Height * ((locY1 - srcY) / drawHeight);
                        SolidBrush brushLoc = new SolidBrush(colLocMarker);
                        g.FillEllipse(brushLoc, locXM - fMarkerWidth / 2, locYM - fMarkerHeight / 2, fMarkerWidth, fMarkerHeight);
                        brushLoc.Dispose();
                    }
                }
            }
            // draw black rectangle for animation
            if (timerAnime.Enabled)
            {
                // Alpha grows from 0 to 255 over AnimationTime during FadeOut and shrinks during
                // FadeIn. For example, 500 ms into a 2000 ms fade gives 63 when fading out and 191
                // when fading in.
                int nAlpha = 255;
                if (nTimeFrame >= 0)
                {
                    if (animState == GSVSatView.AnimationState.FadeIn)
                    {
                        nAlpha = (int)(255 - ((float)nTimeFrame / (float)nAnimationTime) * 255);
                    }
                    else
                    {
                        nAlpha = (int)(((float)nTimeFrame / (float)nAnimationTime) * 255);
                    }
                }
                // Uses the background colour with the computed alpha, so the fade blends the map
                // into the background.
                SolidBrush brushBlack = new SolidBrush(Color.FromArgb(nAlpha, this.BackColor));
                g.FillRectangle(brushBlack, 0, 0, Width, Height);
                brushBlack.Dispose();
            }

            if (bShowSatellites)
            {
                // Scales the compass to fit the shorter side and centres it. For example, a
                // 400×300 control with a 200×200 compass gives 300×300 at offset (50, 0).
                float srcWidth = bmpCompass.Width;
                float srcHeight = bmpCompass.Height;
                if (mapWidth >= mapHeight)
                {
                    srcHeight = mapHeight;
                    srcWidth = bmpCompass.Width * (srcHeight / bmpCompass.Height);
                }
                else
                {
                    srcWidth = mapWidth;
                    srcHeight = bmpCompass.Height * (srcWidth / bmpCompass.Width);
                }

                float Xoffset = (mapWidth - srcWidth) / 2f;
                float Yoffset = (mapHeight - srcHeight) / 2f;

                // Draw the compass of satellites
                g.DrawImage(
                    bmpCompass
                    , Xoffset
                    , Yoffset
                    , srcWidth
                    , srcHeight
                    );

                if (gsvData != null)
                {
                    // Plot radius is 70% of the compass half-size; in the example above 300/2*0.7
                    // = 105, giving a 28.35-pixel marker.
                    float radius = Math.Min(srcWidth, srcHeight) / 2 * 0.7f;

                    fSatMarkerWidth = radius * fSatMarkerRaito;
                    fSatMarkerHeight = radius * fSatMarkerRaito;
                    fSatBorderWidth = radius * fSatBorderRaito;
                    fSatMarkerFontSize = radius * fSatMarkerFontRaito;

                    // Draw satellites
                    SolidBrush brushSat = new SolidBrush(colSat);
                    SolidBrush brushSatActive = new SolidBrush(colSatActive);
                    SolidBrush brushSatNoSNR = new SolidBrush(Color.LightGray);
                    SolidBrush brushSatIDText = new SolidBrush(Color.Black);
                    Pen penSatBorder = new Pen(colSatBorder);
                    penSatBorder.Width = fSatBorderWidth;
                    FontFamily fontFamily = new FontFamily("Tahoma");
                    float fontInPixel = fSatMarkerFontSize;
                    Font font = new Font(fontFamily, fontInPixel, FontStyle.Regular, GraphicsUnit.Pixel);
                    StringFormat format = new StringFormat();
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;
                    // Places each satellite by polar coordinates: elevation 90 lands at the centre
                    // and 0 at the full radius, and azimuth 0 points up with 90 to the right. For
                    // example, elevation 45 and azimuth 90 with radius 105 lands 52.5 pixels right
                    // of centre.
                    foreach (var sat in gsvData)
                    {
                        if (0 != sat.SatId && (0 != sat.Azimuth || 0 != sat.Elevation))
                        {
                            float actRadius = radius * (float)(1.0 - sat.Elevation / 90.0);
                            float posX = actRadius * (float)Math.Sin(sat.Azimuth / 180.0 * Math.PI);
                            float posY = actRadius * (float)-Math.Cos(sat.Azimuth / 180.0 * Math.PI);
                            // A satellite with SNR 0 is drawn grey whatever its active flag;
                            // otherwise the active flag chooses the colour.
                            if (0 == sat.SNR)
                            {
                                g.FillEllipse(
                                    brushSatNoSNR
                                    , Xoffset + srcWidth / 2 + posX - fSatMarkerWidth / 2
                                    , Yoffset + srcHeight / 2 + posY - fSatMarkerHeight / 2
                                    , fSatMarkerWidth
                                    , fSatMarkerHeight
                                    );
                            }
                            else
                            {
                                g.FillEllipse(
                                    (sat.IsActive) ? brushSatActive : brushSat
                                    , Xoffset + srcWidth / 2 + posX - fSatMarkerWidth / 2
                                    , Yoffset + srcHeight / 2 + posY - fSatMarkerHeight / 2
                                    , fSatMarkerWidth
                                    , fSatMarkerHeight
                                    );

                            }
                            g.DrawEllipse(penSatBorder
                                , Xoffset + srcWidth / 2 + posX - fSatMarkerWidth / 2
                                , Yoffset + srcHeight / 2 + posY - fSatMarkerHeight / 2
                                , fSatMarkerWidth
                                , fSatMarkerHeight);
                            // Draw the ID of satellite
                            float txtX = fSatMarkerWidth * 2;
                            float txtY = fSatMarkerHeight;
                            // Formats the ID with at least two digits, so 7 is shown as 07.
                            g.DrawString(sat.SatId.ToString("D2")
                                , font
                                , brushSatIDText
                                , new RectangleF(Xoffset + srcWidth / 2 + posX - txtX / 2, Yoffset + srcHeight / 2 + posY - txtY / 2, txtX, txtY)
                                , format);
                        }
                    }
                    // Releases every GDI object created for this pass, since new ones are built on
                    // each paint.
                    fontFamily.Dispose();
                    font.Dispose();
                    format.Dispose();
                    penSatBorder.Dispose();
                    brushSat.Dispose();
                    brushSatActive.Dispose();
                    brushSatNoSNR.Dispose();
                    brushSatIDText.Dispose();
                }
            }

            // draw zoom in / out buttons
            if (GSVControllType.Small == controllType && GSVSatView.AnimationState.ShowMap == animState)
            {
                if (GSVBtnState.Up == statebtnZoomIn)
                {
                    g.DrawImage(bmpZoomInUp, rectZoomIn);
                }
                else if (GSVBtnState.Down == statebtnZoomIn)
                {
                    g.DrawImage(bmpZoomInDown, rectZoomIn);
                }
                else if (GSVBtnState.Disable == statebtnZoomIn)
                {
                    g.DrawImage(bmpZoomInDisable, rectZoomIn);
                }
                if (GSVBtnState.Up == statebtnZoomOut)
                {
                    g.DrawImage(bmpZoomOutUp, rectZoomOut);
                }
                else if (GSVBtnState.Down == statebtnZoomOut)
                {
                    g.DrawImage(bmpZoomOutDown, rectZoomOut);
                }
                else if (GSVBtnState.Disable == statebtnZoomOut)
                {
                    g.DrawImage(bmpZoomOutDisable, rectZoomOut);
                }
            }

            if (bShowFramerate)
            {
                FontFamily fontFamily = new FontFamily("Tahoma");
                float fontInPixel = 15;
                Font font = new Font(fontFamily, fontInPixel, FontStyle.Regular, GraphicsUnit.Pixel);
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                SolidBrush brushText = new SolidBrush(Color.White);

                // Milliseconds spent in this paint turned into frames per second; for example, 20
                // ms gives 50.00.
                float frameRate = (float)1000 / (Environment.TickCount - Tick_origin);

                g.DrawString(frameRate.ToString("F2"), font, brushText, 0, 0);

                fontFamily.Dispose();
                font.Dispose();
                format.Dispose();
                brushText.Dispose();
            }

        }

        /// <summary>
        /// Keeps both buttons at fixed offsets from the top-left corner regardless of control size.
        /// Zoom out sits below zoom in; for example, with a 16-pixel bitmap its Y is 10+16+20 = 46.
        /// </summary>
        private void GSVSatView_Resize(object sender, EventArgs e)
        {
            rectZoomIn.Width = nZoomWidth;
            rectZoomIn.Height = nZoomHeight;
            rectZoomIn.X = nZoomLeftMargin;
            rectZoomIn.Y = nZoomTopMargin;

            rectZoomOut.Width = nZoomWidth;
            rectZoomOut.Height = nZoomHeight;
            rectZoomOut.X = nZoomLeftMargin;
            rectZoomOut.Y = rectZoomIn.Top + nZoomHeight + nZoomBorder;

        }

        /// <summary>
        /// Returns the target state, which is already switched while a fade is still running.
        /// </summary>
        public bool GetShowMap()
        {
            return bShowMap;
        }

        /// <summary>
        /// Without animation the state changes at once and any running fade is stopped. With
        /// animation a fade starts only when the request differs from bShowMap; repeating the
        /// current state does nothing.
        /// </summary>
        public void SetShowMap(bool ShowMap, bool UseAnimation)
        {

            if (!UseAnimation)
            {
                bShowMap = ShowMap;
                animState = (ShowMap ? GSVSatView.AnimationState.ShowMap : GSVSatView.AnimationState.HideMap);
                StopAnimation();
                return;
            }

            if (bShowMap && !ShowMap)
            {
                animState = GSVSatView.AnimationState.FadeOut;
                bShowMap = false;
                if (timerAnime.Enabled)
                {
                    // Reverses a fade already in progress so opacity continues from the same
                    // level. For example, 500 ms into a 2000 ms fade-in becomes 1500 ms into the
                    // fade-out, giving alpha about 191 at both points.
                    nTimeFrame = nAnimationTime - nTimeFrame;
                }
                else
                {
                    DoAnimation();
                }
            }
            else if (!bShowMap)
            {
                if (ShowMap)
                {
                    animState = GSVSatView.AnimationState.FadeIn;
                    bShowMap = true;
                    if (timerAnime.Enabled)
                    {
                        nTimeFrame = nAnimationTime - nTimeFrame;
                    }
                    else
                    {
                        DoAnimation();
                    }
                }
            }
        }

        /// <summary>
        /// Restarts the fade from zero; the tick handler then measures elapsed time from
        /// nPrevFrame.
        /// </summary>
        public void DoAnimation()
        {
            StopAnimation();
            nPrevFrame = Environment.TickCount;
            nTimeFrame = 0;
            timerAnime.Start();
        }

        /// <summary>
        /// Restarts the same timer cycle as DoAnimation, without changing animState.
        /// </summary>
        public void DoSonarAnimation()
        {
            StopAnimation();
            nPrevFrame = Environment.TickCount;
            nTimeFrame = 0;
            timerAnime.Start();

        }

        /// <summary>
        /// Invalidates so the next paint drops the overlay, which is drawn only while the timer is
        /// enabled.
        /// </summary>
        public void StopAnimation()
        {
            timerAnime.Stop();
            nTimeFrame = 0;
            this.Invalidate();
        }

        /// <summary>
        /// Stops the timer while handling a tick and adds the real time elapsed since the last
        /// tick. It restarts the timer until AnimationTime is reached, then settles animState from
        /// bShowMap and repaints without the overlay.
        /// </summary>
        private void timerAnime_Tick(object sender, EventArgs e)
        {
            timerAnime.Stop();

            nTimeFrame += Environment.TickCount - nPrevFrame;
            if (nTimeFrame < nAnimationTime)
            {
                this.Invalidate();
                // Set next timer
                nPrevFrame = Environment.TickCount;
                timerAnime.Start();
            }
            else
            {
                animState = bShowMap ? GSVSatView.AnimationState.ShowMap : GSVSatView.AnimationState.HideMap;
                nTimeFrame = 0;
                this.Invalidate();
                timerAnime.Stop();
            }
        }

        /// <summary>
        /// Only in Small mode. A left click inside a button zooms, even if it is disabled, because
        /// zoomIn and zoomOut clamp. A right click anywhere swaps the satellite view and the
        /// location marker.
        /// </summary>
        private void GSVSatView_MouseUp(object sender, MouseEventArgs e)
        {
            if (GSVControllType.Small != controllType)
            {
                return;
            }

            if (rectZoomIn.IntersectsWith(new Rectangle(e.X, e.Y, 1, 1)) && (MouseButtons.Left == e.Button))
            {
                zoomIn();
                this.Invalidate();
            }
            else if (rectZoomOut.IntersectsWith(new Rectangle(e.X, e.Y, 1, 1)) && (MouseButtons.Left == e.Button))
            {
                zoomOut();
                this.Invalidate();
            }
            else if ((MouseButtons.Right == e.Button))
            {
                ToggleSatellitesAndLocMarker();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Shows the hand cursor only over a button that can act, and restores the saved cursor
        /// after the pointer leaves.
        /// </summary>
        private void GSVSatView_MouseMove(object sender, MouseEventArgs e)
        {
            if (GSVControllType.Small != controllType)
            {
                return;
            }

            if (rectZoomIn.IntersectsWith(new Rectangle(e.X, e.Y, 1, 1)) && IsZoomInCapable())
            {
                if (Cursor.Current != Cursors.Hand)
                {
                    preCursor = Cursor.Current;
                    Cursor.Current = Cursors.Hand;
                }
            }
            else if (rectZoomOut.IntersectsWith(new Rectangle(e.X, e.Y, 1, 1)) && IsZoomOutCapable())
            {
                if (Cursor.Current != Cursors.Hand)
                {
                    preCursor = Cursor.Current;
                    Cursor.Current = Cursors.Hand;
                }
            }
            else if (Cursor.Current != preCursor)
            {
                Cursor.Current = preCursor;
            }
        }

        /// <summary>
        /// Shows the pressed image of a usable button. MouseUp performs the zoom, and
        /// SetZoomBtnStates then replaces the pressed state.
        /// </summary>
        private void GSVSatView_MouseDown(object sender, MouseEventArgs e)
        {
            if (GSVControllType.Small != controllType)
            {
                return;
            }

            if (rectZoomIn.IntersectsWith(new Rectangle(e.X, e.Y, 1, 1)) && IsZoomInCapable())
            {
                if (Cursor.Current != Cursors.Hand)
                {
                    preCursor = Cursor.Current;
                    Cursor.Current = Cursors.Hand;
                }
                if (GSVBtnState.Down != statebtnZoomIn)
                {
                    statebtnZoomIn = GSVBtnState.Down;
                    this.Invalidate();
                }
            }
            else if (rectZoomOut.IntersectsWith(new Rectangle(e.X, e.Y, 1, 1)) && IsZoomOutCapable())
            {
                if (Cursor.Current != Cursors.Hand)
                {
                    preCursor = Cursor.Current;
                    Cursor.Current = Cursors.Hand;
                }
                if (GSVBtnState.Down != statebtnZoomOut)
                {
                    statebtnZoomOut = GSVBtnState.Down;
                    this.Invalidate();
                }
            }
            else if (Cursor.Current != preCursor)
            {
                Cursor.Current = preCursor;
            }

        }

        /// <summary>
        /// Keyboard shortcuts in Small mode: '+' and '-' zoom, and space swaps the satellite view
        /// and the location marker, like a right click.
        /// </summary>
        private void GSVSatView_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (GSVControllType.Small != controllType)
                return;
            if ('+' == e.KeyChar)
            {
                zoomIn();
                this.Invalidate();
            }
            else if ('-' == e.KeyChar)
            {
                zoomOut();
                this.Invalidate();
            }
            else if (e.KeyChar.Equals(' '))
            {
                ToggleSatellitesAndLocMarker();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Always leaves the two flags opposite, so either the compass with satellites or the
        /// location marker is shown after a toggle.
        /// </summary>
        private void ToggleSatellitesAndLocMarker()
        {
            if (bShowSatellites)
            {
                bShowSatellites = false;
                bShowLocMarker = true;
            }
            else
            {
                bShowSatellites = true;
                bShowLocMarker = false;
            }
        }
    }
}
