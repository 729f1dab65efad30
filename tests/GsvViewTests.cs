/*
 * Checks the satellite sky and signal-bar controls by drawing them into bitmaps and probing single
 * pixels, then checks that the bar view keeps the data set right after its start animation, and
 * that zoom stays within its limits. Draw hosts a control in a shown form so the control is laid
 * out before it is copied to a bitmap. SatView lets the tests send key presses and mouse clicks
 * straight to the control without real input events.
 */
using System.Drawing;
using System.Windows.Forms;
using GSVLib;
using Xunit;

namespace Tests
{
    public class GsvViewTests
    {
        /// <summary>
        /// Adds no behaviour; it only makes the protected OnKeyPress and OnMouseUp handlers
        /// callable from a test.
        /// </summary>
        class SatView : GSVSatView
        {
            public void Key(char c) { OnKeyPress(new KeyPressEventArgs(c)); }
            public void Click(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        }

        /// <summary>
        /// The form is disposed on return, but the pixels are already copied, so the caller owns
        /// the returned bitmap and must dispose it.
        /// </summary>
        static Bitmap Draw(Control c)
        {
            using (var form = new Form())
            {
                form.Controls.Add(c);
                form.Show();
                var bmp = new Bitmap(c.Width, c.Height);
                c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
                return bmp;
            }
        }

        [Fact]
        public void SatViewPaintsASatelliteAtItsSkyPosition()
        {
            var view = new GSVSatView { Size = new Size(200, 200), BackColor = Color.Black };
            // Elevation 90 is the centre of the compass; azimuth 90 at elevation 0 is its right edge (radius 70).
            view.gsvdata = new[] {
                new GsvData { SatId = 5, SNR = 40, Elevation = 90, Azimuth = 10 },
                new GsvData { SatId = 7, SNR = 40, Elevation = 0, Azimuth = 90, IsActive = true } };
            using (var bmp = Draw(view))
            {
                // The +5 offsets probe inside each marker: the inactive satellite 5 at the centre
                // is expected orange, and the active satellite 7 at (170, 100) light green; the
                // point (135, 135) between them stays the black background.
                Assert.Equal(Color.Orange.ToArgb(), bmp.GetPixel(100 + 5, 100 + 5).ToArgb());
                Assert.Equal(Color.LightGreen.ToArgb(), bmp.GetPixel(100 + 70 + 5, 100 + 5).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(100 + 35, 100 + 35).ToArgb());
            }
        }

        [Fact]
        public void BarViewPaintsABarForEachSatelliteWithSignal()
        {
            // ColBar colours an ordinary satellite's bar and ColBarActiveSat the active one's,
            // which is how the asserts tell the two bars apart.
            var view = new GSVBarView { Size = new Size(350, 150), BackColor = Color.White, ColBar = Color.Blue, ColBarActiveSat = Color.Red };
            view.gsvdata = new[] {
                new GsvData { SatId = 3, SNR = 80, Elevation = 10, Azimuth = 10 },
                new GsvData(),
                new GsvData { SatId = 9, SNR = 40, Elevation = 10, Azimuth = 10, IsActive = true } };
            using (var bmp = Draw(view))
            {
                // Cells are 26.25 px wide from x 0; the graph runs from y 7.5 to 103.5. The empty entry takes no column.
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(13, 20).ToArgb());
                // Satellite 9 lands in the second cell (x 26.25 to 52.5) because the empty entry
                // is skipped; at SNR 40 its bar covers y 80 but not y 40, while satellite 3 at SNR
                // 80 reaches up to y 20.
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(39, 80).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(39, 40).ToArgb());
                // The third cell (x 52.5 to 78.75) stays white because only two entries carry a
                // satellite.
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(65, 80).ToArgb());
            }
        }

        [Fact]
        public void BarViewResetRightAfterTheInitialAnimationKeepsTheCallersData()
        {
            var view = new GSVBarView();
            view.DoInitialAnimation();
            view.ResetBarView();
            var data = new[] { new GsvData { SatId = 3, SNR = 40, Elevation = 10, Azimuth = 10 } };
            view.gsvdata = data;
            // The 300 ms wait gives anything left over from the animation time to replace gsvdata;
            // Assert.Same then requires the very array the caller set.
            Receiver.Pump(() => false, 300);
            Assert.Same(data, view.gsvdata);
        }

        [Fact]
        public void ZoomStaysWithinZeroAndMaxByCallKeyAndMouse()
        {
            // With MaxZoomLevel 2, setZoom(9) is expected to clamp to 2 and setZoom(-4) to 0.
            var view = new SatView { ControllType = GSVControllType.Small, MaxZoomLevel = 2, Size = new Size(200, 200) };
            view.setZoom(9);
            Assert.Equal(2, view.getZoom());
            Assert.False(view.IsZoomInCapable());
            view.setZoom(-4);
            Assert.Equal(0, view.getZoom());
            // Starting from 0, three '+' presses stop at the maximum, 2, rather than going to 3.
            view.Key('+'); view.Key('+'); view.Key('+');
            Assert.Equal(2, view.getZoom());
            // The zoom-out button sits at (12, 46), the zoom-in button at (12, 10).
            view.Click(15, 50); view.Click(15, 50); view.Click(15, 50);
            Assert.Equal(0, view.getZoom());
            Assert.False(view.IsZoomOutCapable());
            // One zoom-in click from 0 gives 1.
            view.Click(15, 12);
            Assert.Equal(1, view.getZoom());
            // Switched to the Middle type, the '+' key leaves the zoom at 1, so key zoom is only
            // expected on the Small type.
            view.ControllType = GSVControllType.Middle;
            view.Key('+');
            Assert.Equal(1, view.getZoom());
        }
    }
}
