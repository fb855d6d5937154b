/*
 * Draws a vertical cross-section of one blast hole into any Graphics target. The picture shows the
 * decks filled by product type, the initiation points, water, grade, depth and RL labels, and
 * strata intercept bands beside the hole. Loading data comes in through Loading, SetLoading or
 * SetHoleData, and GetLoading then prefers the hole data, planned or actual as ShowActual picks,
 * over a loose HoleLoading. Draw lays out the columns and stores the hole's pixel bounds in
 * fields, and every depth-to-pixel conversion through GetDepthY reads those fields, so GetDepthY
 * is only meaningful after Draw has set them. The same Draw serves on-screen painting, clipboard
 * bitmaps and metafiles, the static image and metafile builders, and the printing brick made in
 * CreateArea.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.ComponentModel;
using DevExpress.XtraPrinting;
using Galmevo.EVLibrary;

using RM = Galmevo.RMLibrary;
using Utils = Galmevo.Utils;
using Drawing = System.Drawing;
using Forms = System.Windows.Forms;

using Calnoza.Utils;
using System.IO;
using System.Drawing.Drawing2D;

using Galmevo.WinForms;
using Galmevo.CommonDesign.Interfaces;
using Galmevo.CommonDesign.Classes;
using Galmevo.CommonDesign.Properties;
using Galmevo.CommonDesign.Forms;

namespace Galmevo.CommonDesign.Controls
{
    /// <summary>
    /// A control which draws a Loading Chart which shows Explosive Deck and Initator Loading information in a vertical representation of a blast hole.
    /// It can also show information ussually printed on a pattern design about the hole and Water used in the hole.
    /// As this class inherits from IPrintable ususally you will just need to call the proper functions to print or Preview the chart out.
    /// </summary>
    public class LoadingChart : Panel, IPrintable, ILoadingChart
    {
        private Color BACKGROUND_COLOR = Color.Wheat;

        /// <summary>
        /// When set, this takes priority over _Loading as the source of loading data. It also
        /// supplies the hole ID, water, RL values and intercepts that a bare HoleLoading lacks.
        /// </summary>
        private IBlastHoleData _HoleData;
        /// <summary>
        /// Used only when no hole data is set. SetLoading fills it from a HoleLoading, an
        /// IHoleLoading or a snapshot.
        /// </summary>
        private HoleLoading _Loading;

        private IEnumerable<IActualInitiatorClass> _ActualInitiators;
        /// <summary>
        /// Each position field chooses left, right or no display for one group of labels. Explosive
        /// details default to the right and depths to the left, while the IS, RL and intercept
        /// positions keep the enum's default value until set.
        /// </summary>
        private LoadDiaShowPosition _ISDataPosition;
        private LoadDiaShowPosition _ExplDataPosition = LoadDiaShowPosition.ShowOnRight;
        private LoadDiaShowPosition _DepthPosition = LoadDiaShowPosition.ShowOnLeft;
        private LoadDiaShowPosition _RLPosition;
        private LoadDiaShowPosition _InterceptPosition;

        /// <summary>
        /// When true, values not entered as actuals are drawn in italics instead of being replaced
        /// by the inferred-value placeholder.
        /// </summary>
        private bool _ShowInferredValues = false;
        /// <summary>
        /// Pixel geometry of the drawn hole, recomputed at the start of every Draw call. GetDepthY
        /// reads _HoleTop and _HoleBot, so depth conversions always use the rectangle laid out by
        /// the most recent Draw.
        /// </summary>
        private int _HoleCentre;
        private int _HoleTop;
        private int _HoleBot;
        private int _HoleLeft;
        private int _HoleRight;
        private bool _ShowHoleID = true;
        private bool _ShowIS = true;
        private bool _ShowExpl = true;
        private bool _ShowWater = true;
        private bool _ShowActual = false;
        private bool _ShowGrade = true;
        private bool _ShowDiam = true;
        private bool _ShowPF = true;
        /// <summary>
        /// _Printing switches Draw to its larger fixed sizes. _Reporting selects the report layout
        /// for deck text and fixed bubble sizes, whatever _Printing says.
        /// </summary>
        private bool _Printing = false;
        private bool _Reporting = false;
        /// <summary>
        /// Zero means no horizon is selected. Positive values are 1-based stratum numbers, and
        /// MAX_STRATA + 1 stands for the zone below the last intercept.
        /// </summary>
        private int _SelectedHorizon = 0;
        /// <summary>
        /// Water values read only when there is no hole data. A snapshot passed to SetLoading fills
        /// them, with missing values becoming zero.
        /// </summary>
        private double _WaterAmt;
        private double _WetSides;
        [NonSerialized]
        public AfterBrickPaint _AfterBrickPaint;

        /// <summary>
        /// When non-zero, this length replaces the loading length as the full vertical scale. A
        /// hole shorter than it then ends above the bottom of the drawing area.
        /// </summary>
        private double _ExtLength = 0;

        private bool _DrawCollar = true;

        private bool _DrawToe = true;

        /// <summary>
        /// Per-stratum band colours and star flags, indexed by zero-based stratum. Null colours
        /// fall back to alternating silver and black bands, and null stars draw no asterisk. The
        /// colour list needs an entry at every stratum index reached and at MAX_HORIZONS - 1.
        /// </summary>
        private List<Color> _StrataColors = null;
        private List<bool> _StrataStar = null;

        /// <summary>
        /// Get or set whether this LoadingChart will show the Hole ID on the drawn hole in the center of the Chart.
        /// </summary>
        /// 

        [Browsable(true)]
        public bool ShowHoleID
        {
            get
            {
                return _ShowHoleID;
            }
            set
            {
                _ShowHoleID = value;
            }
        }

        /// <summary>
        /// Get or set whether this LoadingChart will show all the Initiators ( Name, Delay ) for the Hole, if any are available.
        /// </summary>
        [Browsable(true)]
        public bool ShowIS
        {
            get
            {
                return _ShowIS;
            }
            set
            {
                _ShowIS = value;
            }
        }

        /// <summary>
        /// Get or set whether this LoadingChart will show explosive Deck properties ( Length, Weight, Name, other properties ).
        /// </summary>
        [Browsable(true)]
        public bool ShowExpl
        {
            get
            {
                return _ShowExpl;
            }
            set
            {
                _ShowExpl = value;
            }
        }

        /// <summary>
        /// Get or set whether this LoadingChart will show water amount and wet sides if any are available for the Hole.
        /// </summary>
        [Browsable(true)]
        public bool ShowWater
        {
            get
            {
                return _ShowWater;
            }
            set
            {
                _ShowWater = value;
            }
        }

        [Browsable(true)]
        public bool ShowInferredValues
        {
            get
            {
                return _ShowInferredValues;
            }
            set
            {
                _ShowInferredValues = value;
            }
        }


        /// <summary>
        /// Get or set whether this LoadingChart will show Grade for the Hole, if it is available.
        /// </summary>
        [Browsable(true)]
        public bool ShowGrade
        {
            get
            {
                return _ShowGrade;
            }
            set
            {
                _ShowGrade = value;
            }
        }

        /// <summary>
        /// Get or set whether this LoadingChart will show Diameter for the Hole.
        /// </summary>
        [Browsable(true)]
        public bool ShowDiameter
        {
            get
            {
                return _ShowDiam;
            }
            set
            {
                _ShowDiam = value;
            }
        }

        /// <summary>
        /// Get or set whether this LoadingChart will show the Powder Factor value for the Hole.
        /// </summary>
        [Browsable(true)]
        public bool ShowPF
        {
            get
            {
                return _ShowPF;
            }
            set
            {
                _ShowPF = value;
            }
        }

        /// <summary>
        /// Get or set where Initiator details will be positioned ( relative to drawn hole ) if 'ShowIS' is on.
        /// </summary>
        [Browsable(true)]
        public LoadDiaShowPosition ISDataPosition
        {
            get
            {
                return _ISDataPosition;
            }
            set
            {
                _ISDataPosition = value;
            }
        }

        /// <summary>
        /// Get or set where Explosive Deck details will be positioned ( relative to drawn hole ) if 'ShowExpl' is on.
        /// </summary>
        [Browsable(true)]
        public LoadDiaShowPosition ExplDataPosition
        {
            get
            {
                return _ExplDataPosition;
            }
            set
            {
                _ExplDataPosition = value;
            }
        }

        /// <summary>
        /// Depth labels go beside the hole wall on the chosen side, and DontShow hides them.
        /// Neither SetOptions nor Assign changes this value.
        /// </summary>
        [Browsable(true)]
        public LoadDiaShowPosition DepthPosition
        {
            get
            {
                return _DepthPosition;
            }
            set
            {
                _DepthPosition = value;
            }
        }

        /// <summary>
        /// Besides placing RL labels, this sets the gap before right-hand deck text. Any value
        /// other than ShowOnRight shrinks BUBBLE_H in Draw to 10, which moves that text closer to
        /// the hole.
        /// </summary>
        [Browsable(true)]
        public LoadDiaShowPosition RLPosition
        {
            get
            {
                return _RLPosition;
            }
            set
            {
                _RLPosition = value;
            }
        }

        /// <summary>
        /// ShowOnLeft reserves INTERCEPT_W pixels at the left edge and shifts the hole right.
        /// ShowOnRight draws intercepts against the right edge, and only when hole data is present.
        /// </summary>
        [Browsable(true)]
        public LoadDiaShowPosition InterceptPosition
        {
            get
            {
                return _InterceptPosition;
            }
            set
            {
                _InterceptPosition = value;
            }
        }


        /// <summary>
        /// The getter returns the loading resolved by GetLoading, which with hole data set is not
        /// the object last assigned. The setter accepts several input types; see SetLoading.
        /// </summary>
        [Browsable(false)]
        public object Loading
        {
            get { return GetLoading(); }
            set { SetLoading(value); }
        }
      
        [Browsable(false)]
        public IEnumerable<IActualInitiatorClass> ActualInitiators
        {
            get
            {
                return _ActualInitiators; 
            }
            set
            {
                _ActualInitiators = value;
            }
        }


        /// <summary>
        /// Get or set whether this LoadingChart will use the Hole.Loading or Hole.ActualLoading information to display in this control.
        /// </summary>
        [Browsable(true)]
        public bool ShowActual
        {
            // Only takes effect when hole data is set. A loose HoleLoading is drawn as it is.
            get
            {
                return _ShowActual;
            }
            set
            {
                _ShowActual = value;
            }
        }


        /// <summary>
        /// Get or set whether this LoadingChart will display its self as if it were being printed.
        /// This can be used to preview prints out on screen.
        /// </summary>
        [Browsable(false)]
        public bool Printing
        {
            get
            {
                return _Printing;
            }
            set
            {
                _Printing = value;
            }
        }

        /// <summary>
        /// Get or not whether this LoadingChart will print for report
        /// </summary>
        [Browsable(false)]
        public bool Reporting
        {
            get
            {
                return _Reporting;
            }
            set
            {
                _Reporting = value;
            }
        }

        /// <summary>
        /// Get or set the selected intercept horizon.
        /// Highlights this horizon
        /// </summary>
        [Browsable(false)]
        public int SelectedHorizon
        {
            // Draw applies the highlight only when hole data is present. It does this by shading
            // every other stratum and leaving the selected one in the background colour.
            get
            {
                return _SelectedHorizon;
            }
            set
            {
                _SelectedHorizon = value;
            }
        }


        /// <summary>
        /// Get or set the amount of water in L if any is available for this Hole.
        /// </summary>
        [Browsable(true)]
        public double WaterAmt
        {
            // Draw treats this as a length measured up from the toe when sizing the water box. It
            // is read only when no hole data is set.
            get
            {
                return _WaterAmt;
            }
            set
            {
                _WaterAmt = value;
            }
        }

        /// <summary>
        /// Get or set the amount of wet sides in % if any are available for this Hole;
        /// </summary>
        public double WetSides
        {
            // Treated as a length up from the toe for the wet-side lines, and read only when no
            // hole data is set.
            get
            {
                return _WetSides;
            }
            set
            {
                _WetSides = value;
            }
        }

        /// <summary>
        /// Get or set the Hole ID to display on the vertical representation of a hole.
        /// Used if HoleData is null or if ShowHoleId is not true.
        /// </summary>
        public string HoleID { get; set; }

        /// <summary>
        /// Set the external length of the string to which to draw the hole
        /// </summary>
        [Browsable(true)]
        public double ExternalLength
        {
            // A positive value also becomes the scale length for intercept bands and depth ticks
            // in Draw.
            get
            {
                return _ExtLength;
            }
            set
            {
                _ExtLength = value;
            }
        }

        /// <summary>
        /// Set whether to draw the lines at either end of the collar. 
        /// </summary>
        [Browsable(true)]
        public bool DrawCollar
        {
            get
            {
                return _DrawCollar;
            }
            set
            {
                _DrawCollar = value;
            }
        }

        /// <summary>
        /// Set whether to draw the line at and of the toe or not, to stop drawing at the hole length.
        /// </summary>
        [Browsable(true)]
        public bool DrawToe
        {
            get
            {
                return _DrawToe;
            }
            set
            {
                _DrawToe = value;
            }
        }


        /// <summary>
        /// Set colors for strata intercepts
        /// </summary>
        public List<Color> StrataColors 
        {
            // Write-only. The list reference itself is stored, and Draw indexes it by stratum.
            set
            {
                _StrataColors = value;
            }
        }

        /// <summary>
        /// Set strata intercepts to mark as * (best strata)
        /// </summary>
        public List<bool> StrataStar
        {
            // Write-only. SetHoleData replaces this with the hole's own flags, so set it after any
            // SetHoleData call.
            set
            {
                _StrataStar = value;
            }
        }

        #region constructors
        /// <summary>
        /// Create a new LoadingChart user control
        /// </summary>
        public LoadingChart()
        {
            _Loading = null;
            _HoleData = null;
            // Double buffering and full user painting are turned on only outside a terminal-server
            // session. In a remote session the control keeps the default paint styles.
            if (!SystemInformation.TerminalServerSession)
            {
                this.SetStyle(ControlStyles.UserPaint |
                    ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            }
        }

        /// <summary>
        /// Create a new LoadingChart user control
        /// </summary>
        public LoadingChart(IContainer container)
        {
            // In design mode the constructor stops before registering with the container or
            // setting paint styles.
            if (this.DesignMode)
                return;
            _Loading = null;
            _HoleData = null;
            // Adding to the container lets the container dispose this control along with its other
            // components.
            container.Add(this);
            if (!SystemInformation.TerminalServerSession)
            {
                this.SetStyle(ControlStyles.UserPaint |
                    ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            }
        }

        #endregion

        /// <summary>
        /// Resolves the loading to draw. Hole data wins, and ShowActual then picks its
        /// ActualLoading over its planned Loading. Without hole data the stored _Loading is
        /// returned, which may be null.
        /// </summary>
        HoleLoading GetLoading()
        {
            if (_HoleData == null)
                return _Loading;

            if (_ShowActual)
                return _HoleData.ActualLoading;
            return _HoleData.Loading;
        }

        /// <summary>
        /// Accepts a HoleLoading, an IHoleLoading wrapper, a snapshot or blast hole data. The type
        /// checks run in order and each match overwrites _Loading, so an object implementing
        /// several of these ends up with the last matching one's loading.
        /// </summary>
        void SetLoading(object loading)
        {
            // Resetting first means an object of no recognised type leaves no loading behind.
            _Loading = null;
            HoleLoading hl = loading as HoleLoading;
            if (hl != null)
            {
                _Loading = hl;
            }
            IHoleLoading ihl = loading as IHoleLoading;
            if (ihl != null)
            {
                _Loading = ihl.Loading;
            }
            // A snapshot also carries water values, and missing ones become zero, which suppresses
            // the water drawing.
            ISnapshot snapshot = loading as ISnapshot;
            if (snapshot != null)
            {
                _Loading = snapshot.Loading;
                _WaterAmt = snapshot.AmtWater.GetValueOrDefault();
                _WetSides = snapshot.WetSides.GetValueOrDefault();
            }

            // Always reassigned, so passing anything that is not blast hole data clears earlier
            // hole data. GetLoading then falls back to _Loading.
            _HoleData = loading as IBlastHoleData;
        }

        /// <summary>
        /// Copies chart preferences onto the properties. ShowIS and ShowExpl are derived from the
        /// positions, so DontShow both hides a group and switches it off. DepthPosition is not
        /// touched, and Refresh repaints at once.
        /// </summary>
        public void SetOptions(LoadingChartPrefs prefs)
        {
            ShowDiameter = prefs.ShowDiameter;
            ShowGrade = prefs.ShowGrade;
            ShowHoleID = prefs.ShowHoleId;
            ShowPF = prefs.ShowPowderFactor;
            ShowWater = prefs.ShowWater;
            ShowInferredValues = prefs.ShowInferredValues;
            ShowIS = prefs.InitSys != LoadDiaShowPosition.DontShow;
            ShowExpl = prefs.Explos != LoadDiaShowPosition.DontShow;
            ISDataPosition = prefs.InitSys;
            ExplDataPosition = prefs.Explos;
            InterceptPosition = prefs.Intercepts;
            RLPosition = prefs.RelLevel;
            this.Refresh();
        }

        public IBlastHoleData GetHoleData()
        {
            return _HoleData;
        }

        /// <summary>
        /// Also replaces the star flags with the hole's intercept flags. Null data or missing flags
        /// leave _StrataStar null, so no stars are drawn.
        /// </summary>
        public void SetHoleData(IBlastHoleData data)
        {
            _HoleData = data;
            _StrataStar = data?.CosmosIntercepts?.ToList();
        }

        /// <summary>
        /// Copies another chart's loading, hole data and display switches, and turns Printing on so
        /// this chart draws at print sizes. Intercept, RL and depth positions, water values, strata
        /// colours, HoleID and the selected horizon are not copied and keep this chart's values.
        /// </summary>
        public void Assign(ILoadingChart chart)
        {
            LoadingChart source = chart as LoadingChart;
            Printing = true;
            _Loading = source._Loading;
            _HoleData = source._HoleData;
            ShowActual = source.ShowActual;
            ShowDiameter = source.ShowDiameter;
            ShowExpl = source.ShowExpl;
            ShowGrade = source.ShowGrade;
            ShowHoleID = source.ShowHoleID;
            ShowIS = source.ShowIS;
            ShowWater = source.ShowWater;
            ShowInferredValues = source.ShowInferredValues;
            ExplDataPosition = source.ExplDataPosition;
            ISDataPosition = source.ISDataPosition;
        }

        /// <summary>
        /// Converts a depth along the hole to a pixel y. The scale is ExternalLength when non-zero,
        /// otherwise the current loading length. Depths beyond the scale length map below the toe
        /// line.
        /// </summary>
        int GetDepthY(double depth)
        {
            double h = GetLoading()?.Length ?? 0;
            if (_ExtLength != 0)
            {
                h = _ExtLength;
            }
            // A zero or missing length maps every depth to the collar line instead of dividing by
            // zero.
            if (h > 0)
            {
                // Depth maps linearly onto the hole. With length 10, _HoleTop 20 and _HoleBot 520,
                // depth 4 lands at 4 / 10 * 500 + 20 = 220.
                return Convert.ToInt32(depth / h * Convert.ToDouble(_HoleBot - _HoleTop)) + _HoleTop;
            }
            return _HoleTop;
        }

        /// <summary>
        /// Raises the <see cref="Control.Resize"/> event.
        /// </summary>
        /// <param name="eventargs"><see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnResize(EventArgs eventargs)
        {
            // The layout is recomputed from the client rectangle on every paint, so a resize has
            // to trigger a full repaint.
            base.OnResize(eventargs);
            Invalidate();
        }

        /// <summary>
        /// Raises the <see cref="Control.Paint"/> event.
        /// </summary>
        /// <param name="e"><see cref="PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The designer shows only the cleared panel, with no chart drawn.
            if (DesignMode)
                return;

            // Loading resolves through GetLoading, so hole data whose selected loading is null
            // also paints nothing.
            if (Loading == null)
                return;

            // Uses the full client rectangle, so the layout follows the control's current size.
            Draw(e.Graphics, ClientRectangle);
        }

        /// <summary>
        /// Returns a Bitmap which can be read from the database generated with User Preferences
        /// </summary>
        /// <returns></returns>
        public static Bitmap GetImageUserPrefs(IHoleLoading loading, int width, int height)
        {
            // Renders a report-style chart into a new bitmap of the given size, using the static
            // user preferences. The caller owns the returned bitmap.
            Bitmap bmp = new Bitmap(width, height);
            using( Graphics graphics = Graphics.FromImage(bmp))
            {
                LoadingChart chart = new LoadingChart();
                chart.BackColor = Color.White;

                chart.Loading = loading;
                chart.ShowInferredValues = ucLoadingChartPrefs.ShowInferredValues;
                chart.ShowActual = ucLoadingChartPrefs.ShowActual;
                chart.ShowDiameter = ucLoadingChartPrefs.ShowDiameter;
                chart.ShowGrade = ucLoadingChartPrefs.ShowGrade;
                chart.ShowHoleID = ucLoadingChartPrefs.ShowHoleId;
                chart.ShowPF = ucLoadingChartPrefs.ShowPowderFactor;
                chart.ShowWater = ucLoadingChartPrefs.ShowWater;
                // Positions are written to the fields directly rather than through SetOptions.
                // ShowExpl and ShowIS are then derived from them, so DontShow turns a group off.
                chart._ISDataPosition = ucLoadingChartPrefs.ISDataPosition;
                chart._ExplDataPosition = ucLoadingChartPrefs.ExplDataPosition;
                chart._InterceptPosition = ucLoadingChartPrefs.InterceptsPosition;
                chart._RLPosition = ucLoadingChartPrefs.RelLevelPosition;

                chart.ShowExpl = chart._ExplDataPosition != LoadDiaShowPosition.DontShow;
                chart.ShowIS = chart._ISDataPosition != LoadDiaShowPosition.DontShow;

                //Print options
                chart.Reporting = true;
                // Report images use PrintFontSize, while the metafile builder below uses FontSize.
                chart.Font = new Font(chart.Font.FontFamily, ucLoadingChartPrefs.PrintFontSize);

                chart.Draw(graphics, new Rectangle(0, 0, bmp.Width, bmp.Height));
            }

            return bmp;
        }

        /// <summary>
        /// Returns a Bitmap which can be read from the database with or without a passed in LoadingChartPrefs.ShowHoleId
        /// </summary>
        /// <returns></returns>
        /// 
        public static Bitmap GetImage(IHoleLoading loading, LoadingChartPrefs chartPrefs, int width, int height, bool[] cosmosIntercepts)
        {
            // Like GetImageUserPrefs, but with explicit preferences and star flags. Strata colours
            // come from the blast context. ShowActual is forced off, so hole data always shows its
            // planned loading.
            Bitmap bmp = new Bitmap(width, height);
            using( Graphics graphics = Graphics.FromImage(bmp))
            {
                LoadingChart chart = new LoadingChart();
                chart.StrataColors = BlastContext.Context.SPDefaultValues.HorizonDefinedColours.Colors;
                // cosmosIntercepts must be non-null for ToList. It also needs an entry for every
                // stratum index the intercept bands reach.
                chart.StrataStar = cosmosIntercepts.ToList();
                chart.BackColor = Color.White;
                chart.Loading = loading;
                chart.ShowActual = false; 

                // Null preferences select a fixed layout: every group shown, IS and intercepts on
                // the left, explosives on the right, RL hidden and a 20-point font.
                if (chartPrefs == null)
                {
                    chart.ShowInferredValues = false;
                    chart.ShowDiameter = true;
                    chart.ShowExpl = true;
                    chart.ShowGrade = true;
                    chart.ShowHoleID = true;
                    chart.ShowIS = true;
                    chart.ShowPF = true;
                    chart.ShowWater = true;
                    chart._ISDataPosition = LoadDiaShowPosition.ShowOnLeft;
                    chart._ExplDataPosition = LoadDiaShowPosition.ShowOnRight;
                    chart._InterceptPosition = LoadDiaShowPosition.ShowOnLeft;
                    chart._RLPosition = LoadDiaShowPosition.DontShow;
                    chart.Font = new Font(chart.Font.FontFamily, 20);
                }
                else
                {
                    chart.SetOptions(chartPrefs);
                    chart.Font = new Font(chart.Font.FontFamily, chartPrefs.PrintFontSize);
                }

                //Print options
                chart.Reporting = true;
                chart.Draw(graphics, new Rectangle(0, 0, bmp.Width, bmp.Height));
            }
            return bmp;
        }

        /// <summary>
        /// Renders at the current client size into a bitmap and puts it on the clipboard, so the
        /// copy has the same layout as the screen.
        /// </summary>
        public void CopyToClipboard()
        {
            Bitmap bmp = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
            using (Graphics graphics = Graphics.FromImage(bmp))
            {
                Draw(graphics, new Rectangle(0, 0, bmp.Width, bmp.Height));
                Clipboard.SetImage(bmp);
            }
        }

        /// <summary>
        /// Puts a vector copy on the clipboard as an enhanced metafile, passing this control's
        /// window handle.
        /// </summary>
        public void CopyMetafileToClipboard()
        {
            Metafile m = GetMetafile();
            ClipboardMetafileHelper.PutEnhMetafileOnClipboard(Handle, m);
        }

        /// <summary>
        /// Builds a throwaway chart and returns the bytes of an enhanced metafile drawn at the
        /// given size. Unlike GetImage, null preferences keep the chart's own defaults and change
        /// only the font size. Non-null preferences use FontSize rather than PrintFontSize.
        /// </summary>
        public static byte[] GetMetafileArray(IHoleLoading loading, LoadingChartPrefs chartPrefs, int width, int height, bool[] cosmosIntercepts)
        {
            LoadingChart chart = new LoadingChart();
            chart.StrataColors = BlastContext.Context.SPDefaultValues.HorizonDefinedColours.Colors;
            chart.StrataStar = cosmosIntercepts.ToList();

            chart.BackColor = Color.White;
            chart.Loading = loading;

            // Without preferences the defaults apply: all Show flags on, explosives on the right
            // and depths on the left.
            if (chartPrefs == null)
            {
                //All data gets displayed anyway
                chart.Font = new Font(chart.Font.FontFamily, LoadingChartPrefs.DEF_FONTSIZE);
            }
            else
            {
                chart.SetOptions(chartPrefs);
                chart.Font = new Font(chart.Font.FontFamily, chartPrefs.FontSize);
            }
            //Print options
            chart.Reporting = true;

            byte[] bytes;
            using (MemoryStream ms = new MemoryStream())
            {  //Our working memory file....
                // The temporary control's device context only serves as the reference device for
                // the metafile. It is released before drawing starts on the metafile's own
                // Graphics.
                using (var cg = chart.CreateGraphics())
                {  //This is for the Hdc....
                    var hdc = cg.GetHdc(); //yes, you could create the enhanced metafile using the HDC
                    Metafile mf = new Metafile(ms, hdc); //then pass it as the stream - so you don't have to copy the stream after.
                    cg.ReleaseHdc();  //Yeah...don't forget to clean up
                    using (Graphics g2 = Graphics.FromImage(mf)) //This is the actual graphics
                    {
                        chart.Draw(g2, new Rectangle(0, 0, width, height)); //do your thang!
                    }
                    mf.Dispose();
                }
                // The bytes are read after the Graphics and the metafile are disposed, so the
                // drawing is completed first.
                bytes = ms.ToArray(); //Now copy to a stream we can play with better for the callers purpose....
            }
            // CreateGraphics forced a window handle for the temporary control, and disposing it
            // releases that handle.
            chart.Dispose();

            return bytes; //and done
        }

        /// <summary>
        /// Returns a metafile drawn at the current client size. The memory stream is the metafile's
        /// backing store and stays open with it, and the caller owns the metafile.
        /// </summary>
        private Metafile GetMetafile()
        {
            MemoryStream fs = new MemoryStream();
            Graphics g = CreateGraphics();
            IntPtr hdc = g.GetHdc();
            Metafile m = new Metafile(fs, hdc);
            g.ReleaseHdc();
            g.Dispose();
            using (Graphics g2 = Graphics.FromImage(m))
                Draw(g2, new Rectangle(0, 0, ClientRectangle.Width, ClientRectangle.Height));
            return m;
        }

        /// <summary>
        /// False when there is no design data, which selects the whole-millisecond EBS time format.
        /// </summary>
        private bool AllowSubMsTiming()
        {
            return BlastContext.Context.SPDesignData != null && BlastContext.Context.SPDesignData.AllowSubMSTiming; 
        }

        private string EbsTimeFormat()
        {
            if (!AllowSubMsTiming())
                return Galmevo.WinForms.UIEditControlsMgr.UINumberFormat("EBSDELAY_TIME");
            else
                return Galmevo.WinForms.UIEditControlsMgr.UINumberFormat("EBSDELAY_TIME_SUBMILLISECOND");
        }

        /// <summary>
        /// Falls back to true when the blast context or its default values are missing.
        /// </summary>
        public bool HolesAreVertical()
        {
            return BlastContext.Context?.SPDefaultValues?.HolesAreVertical ?? true;
        }

        /// <summary>
        /// Renders the whole chart into rect. It clears rect, lays out the text columns and the
        /// hole position, and stores the hole's pixel bounds for GetDepthY. It then paints in
        /// layers: horizon shading, water, ID, diameter, grade, walls, decks and their text,
        /// initiation points, depths, RL labels, intercept strips and the misfire note. Later
        /// layers draw over earlier ones.
        /// </summary>
        public void Draw(Graphics gr, Rectangle rect)
        {

            //Fixed sizes are scaled for printing
            int INTERCEPT_W = _Printing ? 350 : 70;
            // BUBBLE_W is the drawn width of the hole and also sets the margins above the collar
            // and below the toe. On screen the hole is 20 pixels wide, and when printing it is
            // 100.
            int BUBBLE_W = _Printing ? 100 : 20;
            int TEXT_W = _Printing ? 1000 : 300;
            int INNERMARG_W = _Printing ? 80 : 20;
            int LINE_W = _Printing ? 20 : 4;
            int BUBBLE_H = _Printing ? 100 : 40;

            // Report output overrides the bubble sizes whatever the Printing setting is, giving a
            // 40-pixel-wide hole.
            if (_Reporting)
            {
                BUBBLE_W = 40;
                BUBBLE_H = 80;
            }

            // BUBBLE_H is the gap between the right wall and right-hand deck text. The wider gap
            // is kept only when RL labels sit on the right, where they are drawn 4 pixels past the
            // wall.
            if (_RLPosition != LoadDiaShowPosition.ShowOnRight)
                BUBBLE_H = 10;

            // Pens, brushes and fonts created here are disposed in the finally block. The stock
            // Pens and Brushes are shared and are not disposed.
            Pen blackPen2 = new Pen(Color.Black, 2);
            Pen redPen2 = new Pen(Color.Red, 2);
            Pen blackPen = Pens.Black;
            Pen whitePen = Pens.White;
            Brush waterBr = Brushes.LightSteelBlue;
            Brush horizonBr = Brushes.MistyRose;
            Pen sidePen = new Pen(Color.LightSteelBlue, 3);

            //for boundary lines between the same explosive
            Pen dotPen = new Pen(Color.Black);
            dotPen.DashStyle = DashStyle.Dot;

            //for boundary lines at packaged-packaged deck boundaries
            Pen dashPen = new Pen(Color.Black);
            dashPen.DashStyle = DashStyle.Dash;

            // Filling rect first makes every target start from the control's background colour,
            // including new bitmaps and metafiles, which start blank.
            Brush clearB = new SolidBrush(BackColor);

            Font drawFont = new Font(this.Font, FontStyle.Bold);
            gr.TextRenderingHint = Drawing.Text.TextRenderingHint.AntiAlias;
            try
            {
                gr.FillRectangle(clearB, rect);
                // txtHeight, the height of one line in the control font, is the unit for label
                // spacing throughout.
                SizeF sz = gr.MeasureString("XXX", Font);
                int txtHeight = Convert.ToInt32(sz.Height);

                int left = rect.Left;
                // left1 becomes the offset from rect.Left to the hole's left margin. It starts at
                // half a bubble width and grows with each column placed on the left.
                int left1 = BUBBLE_W / 2;
                int right1 = BUBBLE_W / 4;

                //Calculate the position of each string column.
                //       |                      Form Area                      |
                //       |    Left Gap     |   |        Right Gap             | 
                //(left) | (left1)(TEXT_W) | _ | (right1) | (right2) | (TEXT_W)
                //allocate max textspace to both the right and the left
                //adjust left1 and right1 with any more space required

                int textSpaceRightLeft = Math.Min(TEXT_W, (rect.Width - BUBBLE_W * 2 - INNERMARG_W * 2) / 2);
                // For an 800-pixel screen rectangle each text column gets min(300, (800 - 40 - 40)
                // / 2) = 300 pixels. When the IS or explosive group is hidden, the single
                // remaining column may take max(300, 800 - 80 - 40) = 680 pixels.
                if (_ISDataPosition == LoadDiaShowPosition.DontShow || _ExplDataPosition == LoadDiaShowPosition.DontShow)
                    textSpaceRightLeft = Math.Max(TEXT_W, rect.Width - BUBBLE_W * 4 - INNERMARG_W * 2);

                // Left intercepts reserve INTERCEPT_W at the edge and take that width out of the
                // text column. With the figures above, left1 becomes 10 + 70 = 80 and the column
                // narrows to 230.
                if (_InterceptPosition == LoadDiaShowPosition.ShowOnLeft)
                {
                    left1 += INTERCEPT_W;
                    left = rect.Left + INTERCEPT_W;
                    textSpaceRightLeft -= INTERCEPT_W;
                }

                // Either text group on the left pushes the hole right by one text column, here to
                // left1 = 80 + 230 = 310.
                if (_ISDataPosition == LoadDiaShowPosition.ShowOnLeft || _ExplDataPosition == LoadDiaShowPosition.ShowOnLeft)
                {
                    left1 += textSpaceRightLeft;
                }
                //The depth is showed on the right if it won't fit on the left
                if (_DepthPosition == LoadDiaShowPosition.ShowOnLeft && left1 < textSpaceRightLeft)
                    left1 += INNERMARG_W;

                if (_InterceptPosition == LoadDiaShowPosition.ShowOnRight)
                {
                    right1 += INTERCEPT_W;
                }
                if (_ISDataPosition == LoadDiaShowPosition.ShowOnRight || _ExplDataPosition == LoadDiaShowPosition.ShowOnRight)
                {
                    right1 += textSpaceRightLeft;
                }
                //The depth is showed on the right if it won't fit on the left
                if (_DepthPosition == LoadDiaShowPosition.ShowOnRight && left1 < textSpaceRightLeft)
                    right1 += INNERMARG_W;

                // With left1 = 310 and BUBBLE_W = 20, the hole centre sits 330 pixels right of
                // rect.Left.
                _HoleCentre = rect.Left + left1 + BUBBLE_W;

                // The collar line sits one bubble width below the top, leaving room for the hole
                // ID drawn half that distance down.
                _HoleTop = rect.Top + BUBBLE_W;

                HoleLoading    loading = GetLoading();

                // Most of the drawing below runs only for a hole with some length.
                bool emptyHole = (loading?.Length ?? 0) == 0;
                // Inconsistent decks get a red warning centred 100 pixels above the middle of
                // rect, and drawing carries on beneath it.
                if (loading.Inconsistent)
                {
                    SizeF sz1 = gr.MeasureString(StrResources.stInconsistentDecks, drawFont);
                    gr.DrawString(StrResources.stInconsistentDecks, drawFont, Brushes.Red, new PointF(rect.Left + (rect.Width - sz1.Width) / 2, rect.Top + (rect.Height - sz1.Height) / 2 - 100));
                }

                // For a hole with length, the toe sits half a bubble width above the bottom. It
                // rises one more text line when the diameter label must fit under it. An empty
                // hole collapses to the collar line.
                if (!emptyHole)
                {
                    _HoleBot = rect.Bottom - BUBBLE_W / 2;
                    if (_ShowDiam)
                    {
                        _HoleBot -= txtHeight;
                    }
                }
                else
                {
                    _HoleBot = _HoleTop;
                }

                // The walls lie half a bubble width either side of the centre, at 320 and 340 in
                // the example above.
                _HoleLeft = _HoleCentre - BUBBLE_W / 2;
                _HoleRight = _HoleCentre + BUBBLE_W / 2;

                //Background highlight for selected horizon
                if (_SelectedHorizon > 0 && _HoleData != null)
                {
                    // Shades each stratum band across the full width except the selected one, so
                    // the selected horizon stays in the background colour. Intercepts are read in
                    // order as stratum bottoms, and a value shallower than the previous bottom
                    // leaves pbot unchanged, giving a zero-height band. With bottoms at 3 and 7 on
                    // a 10-long hole and horizon 2 selected, 0-3 and 7-10 are shaded and 3-7 is
                    // left clear.
                    double ptop = 0, pbot = 0;
                    int holeLeft = rect.Left, holeRight = rect.Right;
                    for (int i = 0; i < CDDefinitions.MAX_STRATA; i++)
                    {
                        double strataBottom = _HoleData.GetIntercept(i + 1);
                        if (strataBottom >= ptop)
                            pbot = strataBottom;

                        if (ptop < _HoleData.Loading.Length && pbot > 0)
                        {
                            strataBottom = pbot;
                            // Bands are clipped to the loading length so a deep intercept cannot
                            // shade below the toe.
                            if (strataBottom > _HoleData.Loading.Length)
                                strataBottom = _HoleData.Loading.Length;

                            int py1 = GetDepthY(ptop);
                            int py2 = GetDepthY(strataBottom);
                            if (_SelectedHorizon != i + 1)
                             gr.FillRectangle(horizonBr, holeLeft, py1, holeRight - holeLeft, py2 - py1);
                        }
                        ptop = pbot;
                    }
                    // The zone from the last bottom down to the toe counts as horizon MAX_STRATA +
                    // 1.
                    if (ptop < _HoleData.Loading.Length && _SelectedHorizon != (CDDefinitions.MAX_STRATA + 1))
                    {
                        int py1 = GetDepthY(ptop);
                        int py2 = GetDepthY(_HoleData.Loading.Length);
                        gr.FillRectangle(horizonBr, holeLeft, py1, holeRight - holeLeft, py2 - py1);
                    }
                }

                //Water
                if (_ShowWater && !emptyHole)
                {
                    // The hole data's water values take precedence, and the loose values are used
                    // only without it. Missing values count as zero and draw nothing.
                    double amtWater = 0, wetSides = 0;
                    if (_HoleData != null)
                    {
                        amtWater = _HoleData.AmtWater.GetValueOrDefault();
                        wetSides = _HoleData.WetSides.GetValueOrDefault();
                    }
                    else
                    {
                        amtWater = _WaterAmt;
                        wetSides = _WetSides;
                    }
                    // The water box spans from amtWater above the toe to 4 pixels below it, and is
                    // 4 pixels wider than the hole on each side. With length 10 and amtWater 2 on
                    // a scale from 20 to 520, it runs from y 420 to 524.
                    if (amtWater > 0)
                    {
                        int y1, y2;
                        int x1, x2;

                        x1 = _HoleLeft - 4;
                        x2 = _HoleRight + 4;
                        y2 = GetDepthY(loading.Length) + 4;
                        y1 = GetDepthY(loading.Length - amtWater);

                        //rectangle from length-water to [length]
                        gr.FillRectangle(waterBr, x1, y1, x2 - x1, y2 - y1);
                    }
                    // Wet sides appear as two blue lines just outside the walls, covering wetSides
                    // up from the toe. The right-hand line runs 4 pixels further down.
                    if (wetSides > 0)
                    {
                        int x1, x2;
                        int y1, y2;

                        x1 = _HoleLeft - 3;
                        y1 = GetDepthY(loading.Length - wetSides);
                        x2 = _HoleLeft - 3;
                        y2 = GetDepthY(loading.Length);
                        gr.DrawLine(sidePen, x1, y1, x2, y2);

                        x1 = _HoleRight + 2;
                        y1 = GetDepthY(loading.Length - wetSides);
                        x2 = _HoleRight + 2;
                        y2 = GetDepthY(loading.Length) + 4;
                        gr.DrawLine(sidePen, x1, y1, x2, y2);
                    }
                }

                //Has ID
                if (_ShowHoleID)
                {
                    // The ID from hole data wins over the HoleID property, and with neither
                    // nothing is drawn. The text is centred on the hole half a bubble width below
                    // rect.Top, above the collar line.
                    if (_HoleData != null || !String.IsNullOrEmpty(HoleID))
                    {
                        string holeId = HoleID;
                        if (_HoleData != null)
                        {
                            holeId = _HoleData.HoleID;
                        }
                        sz = gr.MeasureString(holeId, Font);
                        int tempBot = rect.Top + BUBBLE_W / 2 - Convert.ToInt32(sz.Height / 2.0);
                        int tempLeft = _HoleCentre - Convert.ToInt32(sz.Width / 2.0);

                        if (_HoleData != null)
                        {
                            gr.DrawString(_HoleData.HoleID, Font, Brushes.Black, new PointF(tempLeft, tempBot));
                        }
                        else
                        {
                            gr.DrawString(HoleID, Font, Brushes.Black, new PointF(tempLeft, tempBot));
                        }
                    }
                }

                // The diameter label starts half a text line below the toe, in the strip reserved
                // when the toe was raised.
                if (_ShowDiam && loading != null)
                {
                    string diameter = "ø" + Galmevo.Utils.UnitsMgr.DisplayStrWithUnits(loading.Diameter, Galmevo.Utils.UnitType.Diameter, UIEditControlsMgr.UINumberFormat("DIAMETER"));
                    sz = gr.MeasureString(diameter, Font);
                    int tempBot = GetDepthY(loading.Length) + Convert.ToInt32(sz.Height / 2f);
                    int tempLeft = _HoleCentre - Convert.ToInt32(sz.Width / 2);
                    gr.DrawString(diameter, Font, Brushes.Black, new PointF(tempLeft, tempBot));
                }

                if (_ShowGrade && !emptyHole && loading != null)
                {
                    // The grade line needs a grade RL and a grade depth inside the hole, greater
                    // than zero and at most the length. It is dotted and extends one bubble width
                    // past each wall.
                    if (loading.GradeRL.HasValue && loading.Grade > 0 && loading.Grade <= loading.Length)
                    {
                        int x1, x2;
                        int y1, y2;
                        x1 = _HoleLeft - BUBBLE_W;
                        x2 = _HoleRight + BUBBLE_W;
                        y1 = GetDepthY(loading.Grade);
                        y2 = y1;
                        gr.DrawLine(dotPen, x1, y1, x2, y2);
                        if (_RLPosition != LoadDiaShowPosition.DontShow)
                        {
                            if (loading.GradeRL.HasValue)
                            {
                                string bubble = Galmevo.Utils.UnitsMgr.DisplayStr(loading.GradeRL.Value, Galmevo.Utils.UnitType.Length, UIEditControlsMgr.UINumberFormat("GRADERL")) + "RL";
                                if (_RLPosition == LoadDiaShowPosition.ShowOnLeft)
                                {
                                    x1 = _HoleLeft - 4 - Convert.ToInt32(gr.MeasureString(bubble, Font).Width);
                                    // Within 20 pixels of the toe, the RL label is moved a further
                                    // 40 pixels away from the hole.
                                    if (y1 > _HoleBot - 20)
                                        x1 -= 40;
                                }
                                else
                                {
                                    x1 = _HoleRight + 4;
                                    if (y1 > _HoleBot - 20)
                                        x1 += 40;
                                }
                                gr.DrawString(bubble, Font, Brushes.Black, new PointF(x1, y1));
                            }
                        }
                    }
                }

                // With DrawCollar, short horizontal ticks mark the collar out to one bubble width
                // from the centre. Otherwise the walls extend 10 pixels above the collar instead.
                if (DrawCollar)
                {
                    gr.DrawLine(blackPen2, _HoleCentre - BUBBLE_W, _HoleTop, _HoleLeft, _HoleTop);
                    gr.DrawLine(blackPen2, _HoleRight, _HoleTop, _HoleCentre + BUBBLE_W, _HoleTop);
                }
                else
                {
                    gr.DrawLine(blackPen2, _HoleLeft, _HoleTop, _HoleLeft, _HoleTop - 10);// extend to the end of the collar for vertical lines
                    gr.DrawLine(blackPen2, _HoleRight, _HoleTop, _HoleRight, _HoleTop - 10);// extend to the end of the collar for vertical lines
                }

                // A thin line closes the top, and thick walls run from the collar to the toe. For
                // an empty hole GetDepthY returns the collar line, so the walls have no length.
                gr.DrawLine(blackPen, _HoleLeft, _HoleTop, _HoleRight, _HoleTop);
                gr.DrawLine(blackPen2, _HoleLeft, _HoleTop, _HoleLeft, GetDepthY(loading.Length));
                gr.DrawLine(blackPen2, _HoleRight, GetDepthY(loading.Length), _HoleRight, _HoleTop);
                if (!emptyHole)
                {
                    // A thick toe line closes the hole. Otherwise a thin line is drawn and the
                    // walls extend 10 pixels past the toe.
                    if (DrawToe)
                    {
                        gr.DrawLine(blackPen2, _HoleLeft, GetDepthY(loading.Length), _HoleRight, GetDepthY(loading.Length));
                    }
                    else
                    {
                        gr.DrawLine(blackPen, _HoleLeft, GetDepthY(loading.Length), _HoleRight, GetDepthY(loading.Length));
                        gr.DrawLine(blackPen2, _HoleLeft, GetDepthY(loading.Length), _HoleLeft, GetDepthY(loading.Length) + 10);// extend past the toe for vertical lines
                        gr.DrawLine(blackPen2, _HoleRight, GetDepthY(loading.Length), _HoleRight, GetDepthY(loading.Length) + 10);// extend past the toe for vertical lines
                    }


                    if (_ShowExpl)
                    {

                        // Each deck is filled between its start and end pixels, in a style chosen
                        // from three flags: stemming, packaged and decoupled. Solid fills stand
                        // for non-air bulk stemming or packaged product filling the hole. An inset
                        // fill with white bars stands for decoupled packaged product, and diagonal
                        // hatching for bulk product, inset and outlined when decoupled. Air
                        // stemming and packaged stemming that is not decoupled match no branch and
                        // stay unfilled.
                        for (int i = 0; i < loading.NumDecks; i++)
                        {
                            HoleLoadingDeck deck = loading.Decks[i];
                            int y1, y2;
                            y1 = GetDepthY(deck.DeckStart);
                            y2 = GetDepthY(deck.DeckEnd);

                            // box around cartridge or bulk charge
                            if (deck.Explosive.Stemming && !deck.Explosive.Packaged && deck.Explosive.GetRID() != RM.ExplResource.RID_AIR)
                            {
                                using (Brush deckBr = new SolidBrush(LoadingColourLookup.GetDeckColor(deck)))
                                {
                                    gr.FillRectangle(deckBr, _HoleLeft + 1, y1 + 1, BUBBLE_W - 2, y2 - y1 - 1);
                                }
                            }
                            // Stemming
                            else if (deck.Explosive.Stemming && deck.Explosive.Packaged && deck.Explosive.Decoupled)
                            {
                                // Decoupled packaged stemming is drawn only as an 8-pixel ellipse
                                // at the top of the deck.
                                gr.DrawEllipse(Pens.Black, _HoleLeft + 1, y1 + 1, BUBBLE_W - 3, 8);
                            }
                            // small amount of product, larger amount of air
                            else if (!deck.Explosive.Stemming && deck.Explosive.Packaged && (deck.Explosive.Decoupled || deck.Decoupled))
                            {
                                // Fill with app decouple color
                                using (Brush deckBr = new SolidBrush(LoadingColourLookup.GetDeckColor(deck)))
                                {
                                    gr.FillRectangle(deckBr, _HoleLeft + 4, y1 + 1, BUBBLE_W - 8, y2 - y1 - 1);
                                }
                                // Draw decouple lines
                                for (int j = y1 + 10; j < y2; j = j + 10)
                                    gr.DrawLine(Pens.White, _HoleLeft + 4, j, _HoleLeft + BUBBLE_W - 5, j);

                            }
                            // packaged product fill hole
                            else if (!deck.Explosive.Stemming && deck.Explosive.Packaged && !(deck.Explosive.Decoupled || deck.Decoupled))
                            {
                                using (Brush deckBr = new SolidBrush(LoadingColourLookup.GetDeckColor(deck)))
                                {
                                    gr.FillRectangle(deckBr, _HoleLeft + 1, y1 + 1, BUBBLE_W - 2, y2 - y1 - 1);
                                }
                            }
                            // loose bulk product with air gaps
                            else if (!deck.Explosive.Stemming && !deck.Explosive.Packaged && deck.Explosive.Decoupled)
                            {
                                // The hatch background is transparent, so the water shading drawn
                                // earlier shows through bulk product.
                                using (Brush deckBr = new HatchBrush(HatchStyle.ForwardDiagonal, LoadingColourLookup.GetDeckColor(deck), Color.Transparent))
                                {
                                    gr.FillRectangle(deckBr, _HoleLeft + 4, y1 + 1, BUBBLE_W - 9, y2 - y1 - 1);
                                }
                                gr.DrawRectangle(blackPen, _HoleLeft + 4, y1, BUBBLE_W - 9, y2 - y1);
                            }
                            // loose bulk product full hole
                            else if (!deck.Explosive.Stemming && !deck.Explosive.Packaged && !deck.Explosive.Decoupled)
                            {
                                using (Brush deckBr = new HatchBrush(HatchStyle.ForwardDiagonal, LoadingColourLookup.GetDeckColor(deck), Color.Transparent))
                                {
                                    gr.FillRectangle(deckBr, _HoleLeft + 1, y1 + 1, BUBBLE_W - 2, y2 - y1 - 1);
                                }
                            }

                            // deck partition
                            gr.DrawLine(blackPen, _HoleLeft, y2, _HoleRight, y2);

                            //if this is NOT the last deck
                            if (i != loading.NumDecks - 1)
                            {
                                // A pillow deck following a deck of the same explosive always gets
                                // a solid line.
                                HoleLoadingDeck nextdeck = loading.Decks[i + 1];

                                int tempY = GetDepthY(deck.DeckEnd);

                                //if the next deck is the same explosive, draw a dashed line. Otherwise draw a regular one.
                                if (deck.Explosive.GetRID() == nextdeck.Explosive.GetRID() && !nextdeck.IsPillow)
                                    gr.DrawLine(dashPen, _HoleLeft, tempY, _HoleRight, tempY);
                                else
                                    gr.DrawLine(blackPen, _HoleLeft, tempY, _HoleRight, tempY);
                            }

                            // Cord tracing
                            if (loading.CordTracing != null && deck.Upline)
                            {
                                // Only upline decks get the red trace, 3 pixels inside the left
                                // wall. Initiation points on other decks join it in the initiation
                                // section below.
                                gr.DrawLine(redPen2, _HoleLeft + 3, y1, _HoleLeft + 3, y2);
                            }

                            if (_ExplDataPosition != LoadDiaShowPosition.DontShow)
                            {
                                // Slots hold the abbreviation, the weight or length, the min/max
                                // limits and the packaged item count. Unfilled slots stay empty
                                // and are skipped or add only spaces.
                                string[] explDetail = new string[4] { deck.Explosive.Abbrev, "", "", "" };
                                // For actual loadings, actual means the weight was not entered and
                                // actNameExp means the explosive name was entered. infWeight
                                // decides whether the real text is shown or the whole line is
                                // replaced by the inferred-value placeholder.
                                bool actual = loading.LoadingType == HoleLoadingType.Actual && !deck.ActualsEnteredForProperties.HasFlag(DeckProperties.Weight);
                                bool actNameExp = loading.LoadingType == HoleLoadingType.Actual && deck.ActualsEnteredForProperties.HasFlag(DeckProperties.NameExpl);
                                bool infWeight = actNameExp || !actual || ShowInferredValues;
                                double limitMin, limitMax;
                                string lMin, lMax;

                                if (deck.Explosive.Stemming)
                                {
                                    // Stemming always shows its text. Its style flag marks it as
                                    // inferred on actual loadings unless the explosive name was
                                    // entered.
                                    actual = loading.LoadingType == HoleLoadingType.Actual && !actNameExp;
                                    infWeight = true;
                                    // if printing
                                    if (_Reporting)
                                    {
                                        // Only reports show the stemming length. Its decimal count
                                        // comes from the DECK_LENGTH setting for the current unit
                                        // system.
                                        int nadDec;
                                         if (Utils.UnitsMgr.IsMetric)
                                             nadDec = (Galmevo.WinForms.UIEditControlsMgr.GetUIClassSettings("DECK_LENGTH") as UINumberEditSettings).NumDecimal;
                                         else
                                            nadDec = (Galmevo.WinForms.UIEditControlsMgr.GetUIClassSettings("DECK_LENGTH") as UINumberEditSettings).NumDecimalImperial;

                                        explDetail[1] = String.Format("{0:F" + nadDec.ToString() + "} {1}", Utils.UnitsMgr.Convert(deck.Length, Galmevo.Utils.UnitType.Length), Utils.UnitsMgr.UnitStr(Galmevo.Utils.UnitType.Length));
                                    }

                                }
                                else
                                {
                                    // Example output "Stemming 5.2m", or "Forcefinder P-White 0.4m" or "Excel 0.4m"
                                    string weightStr = StrResources.stInferredValuePlaceholder + Utils.UnitsMgr.UnitStr(Utils.UnitType.Mass);

                                    // Weights use the DECK_WEIGHT decimal setting for the unit
                                    // system, plus one below 10. With a setting of 1, a weight of
                                    // 8.25 is formatted with F2 and 12.5 with F1.
                                    int decWeightLoad;
                                    if (Utils.UnitsMgr.IsMetric)
                                        decWeightLoad = (Galmevo.WinForms.UIEditControlsMgr.GetUIClassSettings("DECK_WEIGHT") as UINumberEditSettings).NumDecimal;
                                    else
                                        decWeightLoad = (Galmevo.WinForms.UIEditControlsMgr.GetUIClassSettings("DECK_WEIGHT") as UINumberEditSettings).NumDecimalImperial;

                                    // Planned and design loadings always show the weight, and
                                    // packaged decks add their rounded item count in slot 3.
                                    if (loading.LoadingType != HoleLoadingType.Actual)
                                    {
                                        if (deck.Weight < 10.0) // small weights require more decimal precision for MinLimit/MaxLimit adequacy.
                                            decWeightLoad += 1;

                                        weightStr = String.Format("{0:F" + decWeightLoad.ToString() + "} {1}", Utils.UnitsMgr.Convert(deck.Weight, Galmevo.Utils.UnitType.Mass), Utils.UnitsMgr.UnitStr(Galmevo.Utils.UnitType.Mass));

                                        if (deck.Explosive.Packaged)
                                        {
                                            explDetail[3] = String.Format("{0} {1}", deck.RoundedNItems, StrResources.stlcItems);
                                        }
                                    }
                                    else
                                    {
                                        // Actual Deck
                                        if (deck.Weight < 10.0)// small weights  require more decimal precision for MinLimit/MaxLimit adequacy.
                                            decWeightLoad += 1;

                                        if (!actual) // We have actuals, write the weight
                                        {
                                            weightStr = String.Format("{0:F" + decWeightLoad.ToString() + "} {1}", Utils.UnitsMgr.Convert(deck.Weight, Galmevo.Utils.UnitType.Mass), Utils.UnitsMgr.UnitStr(Galmevo.Utils.UnitType.Mass));

                                            if (deck.Explosive.Packaged)
                                                explDetail[3] = String.Format("{0} {1}", deck.RoundedNItems, StrResources.stlcItems);
                                        }
                                        else if (!actNameExp) // We need the weight/quantity again, but we don't have it to report. 
                                        {
                                            weightStr = String.Empty;
                                        }
                                        else
                                        {
                                            weightStr = StrResources.stInferredValuePlaceholder + Utils.UnitsMgr.UnitStr(Galmevo.Utils.UnitType.Mass);
                                        }
                                    }

                                    explDetail[1] = weightStr;
                                }

                                // Limits use sentinels: -2 means the deck length itself, -3 a
                                // percentage above or below that length, and -1 no limit. Any
                                // other value is a length converted for display. With a 4-long
                                // deck, -3 and MinLimitPC 25 give a minimum of 3.0, and MaxLimitPC
                                // 25 gives a maximum of 5.0.
                                limitMin = Utils.UnitsMgr.Convert(deck.MinLimit, Galmevo.Utils.UnitType.Length);
                                if (deck.MinLimit == -2)
                                {
                                    limitMin = Utils.UnitsMgr.Convert(deck.Length, Galmevo.Utils.UnitType.Length);
                                }
                                else
                                    if (deck.MinLimit == -3)
                                    {
                                        //Scenario equations as per AZ:(152696)
                                        //MinLimit = Length*(1-MinPC%)
                                        limitMin = Utils.UnitsMgr.Convert(deck.Length * (1.0 - deck.MinLimitPC / 100.0), Galmevo.Utils.UnitType.Length);
                                    }
                                    else
                                        if (deck.MinLimit == -1)
                                        {
                                            limitMin = -1;
                                        }

                                // One decimal of the value is the default text. For the default
                                // loading type the sentinels are shown symbolically instead, as D,
                                // D-25% or nothing.
                                lMin = limitMin.ToString("F1");

                                if (loading.LoadingType == default(HoleLoadingType))
                                {
                                    if (deck.MinLimit == -2)
                                    {
                                        lMin = "D";
                                    }
                                    else
                                        if (deck.MinLimit == -3)
                                        {
                                            //Scenario equations as per AZ:(152696)
                                            //MinLimit = Length*(1-MinPC%)
                                            lMin = "D-" + deck.MinLimitPC.ToString("F0") + "%";
                                        }
                                        else
                                            if (deck.MinLimit == -1)
                                            {
                                                lMin = "";
                                            }
                                }

                                limitMax = Utils.UnitsMgr.Convert(deck.MaxLimit, Galmevo.Utils.UnitType.Length);
                                if (deck.MaxLimit == -2)
                                {
                                    limitMax = Utils.UnitsMgr.Convert(deck.Length, Galmevo.Utils.UnitType.Length);
                                }
                                else
                                    if (deck.MaxLimit == -3)
                                    {
                                        //Scenario equations as per AZ:(152696)
                                        //MaxLimit = Length*(1+MinPC%)
                                        limitMax = Utils.UnitsMgr.Convert(deck.Length * (1.0 + deck.MaxLimitPC / 100.0), Galmevo.Utils.UnitType.Length);
                                    }
                                    else
                                        if (deck.MaxLimit == -1)
                                        {
                                            limitMax = -1;
                                        }

                                lMax = limitMax.ToString("F1");

                                if (loading.LoadingType == default(HoleLoadingType))
                                {
                                    if (deck.MaxLimit == -2)
                                    {
                                        lMax = "D";
                                    }
                                    else
                                        if (deck.MaxLimit == -3)
                                        {
                                            //Scenario equations as per AZ:(152696)
                                            //MinLimit = Length*(1-MaxPC%)
                                            lMax = "D+" + deck.MaxLimitPC.ToString("F0") + "%";
                                        }
                                        else
                                            if (deck.MaxLimit == -1)
                                            {
                                                lMax = "";
                                            }
                                }

                                // A limit is shown only when non-negative, so -1 sentinels drop
                                // out. Both limits give (Min3.0 Max5.0), and one alone gives just
                                // that part.
                                if (limitMin >= 0 && limitMax >= 0)
                                    explDetail[2] = String.Format("(Min{0} Max{1})", lMin, lMax);
                                else if (limitMin >= 0)
                                    explDetail[2] = String.Format("(Min{0})", lMin);
                                else if (limitMax >= 0)
                                    explDetail[2] = String.Format("(Max{0})", lMax);

                                // Automatic limits get a trailing asterisk, even when no limit
                                // text was added.
                                if (deck.AutoLimit)
                                    explDetail[2] += "*";

                                // Italics mark the deck text only when ShowInferredValues is on
                                // and the weight is not an entered actual.
                                FontStyle fs = actual && ShowInferredValues ? FontStyle.Italic : FontStyle.Regular;
                                using (Font fontBold = new Font(this.Font, fs | FontStyle.Bold))
                                using (Font fontReg = new Font(this.Font, fs))
                                {
                                    // count1 is the number of text lines to centre on the deck. It
                                    // is two when a report puts limits on a line of their own.
                                    int count1 = 1;
                                    if (_Reporting)
                                    {
                                        if (String.IsNullOrEmpty(explDetail[2]))
                                            count1 = 1;
                                        else
                                            count1 = 2;
                                    }
                                    sz = gr.MeasureString(explDetail[0], fontBold);
                                    // Text is centred vertically on the middle of the deck. With
                                    // the centre at y 300, a 14-pixel line and two lines, it
                                    // starts at y 286.
                                    int tempBot = GetDepthY(deck.DeckCentre) - Convert.ToInt32(count1 * sz.Height / 2.0);

                                    int tempLeft;
                                    int tempLeft1;
                                    // The main text goes at tempLeft1 on the chosen side, and the
                                    // PF target, when present, at tempLeft on the opposite side.
                                    // Right-hand text starts BUBBLE_H past the right wall, and
                                    // left-hand text 5 pixels inside the left margin.
                                    if (_ExplDataPosition == LoadDiaShowPosition.ShowOnLeft)
                                    {
                                        tempLeft = _HoleRight + BUBBLE_H;
                                        tempLeft1 = left + 5;
                                    }
                                    else
                                    {
                                        tempLeft = left + 5;
                                        tempLeft1 = _HoleRight + BUBBLE_H;
                                    }

                                    if (_Reporting)
                                    {
                                        // In reports, only decks longer than 2% of the hole get
                                        // text. On a 10-long hole a deck of 0.2 or less is left
                                        // unlabelled.
                                        if (deck.Length > 0.02 * loading.Length)
                                        {
                                            string tmpStr;
                                            tmpStr = (infWeight) ? String.Format("{0} {1}", explDetail[0], explDetail[1]) : StrResources.stInferredValuePlaceholder + Utils.UnitsMgr.UnitStr(Galmevo.Utils.UnitType.Mass);

                                            // Report layout: abbreviation and weight on the first
                                            // line, limits below when the weight is shown, then
                                            // the item count on the next line.
                                            gr.DrawString(tmpStr, fontBold, Brushes.Black, new PointF(tempLeft1, tempBot));
                                            if (!String.IsNullOrEmpty(explDetail[2]) & infWeight)
                                            {
                                                tempBot += Convert.ToInt32(sz.Height);
                                                gr.DrawString(explDetail[2], fontReg, Brushes.Black, new PointF(tempLeft1, tempBot));
                                            }
                                            if ((deck.PFAdjusted && deck.Variable) & infWeight)
                                                gr.DrawString(String.Format(StrResources.stPFtarget, deck.TargetPF), fontBold, Brushes.Black, new PointF(tempLeft, tempBot));

                                            if (explDetail[3] != "")
                                            {
                                                tempBot += Convert.ToInt32(sz.Height);
                                                gr.DrawString(explDetail[3], fontReg, Brushes.Black, new PointF(tempLeft1, tempBot));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Screen layout puts abbreviation, weight and limits on
                                        // one line, with any item count one line below.
                                        string tmpStr = (infWeight) ? String.Format("{0} {1} {2}", explDetail[0], explDetail[1], explDetail[2]) : StrResources.stInferredValuePlaceholder + Utils.UnitsMgr.UnitStr(Galmevo.Utils.UnitType.Mass);
                                        gr.DrawString(tmpStr, fontReg, Brushes.Black, new PointF(tempLeft1, tempBot));

                                        if ((deck.PFAdjusted && deck.Variable) & infWeight)
                                            gr.DrawString(String.Format(StrResources.stPFtarget, deck.TargetPF), fontBold, Brushes.Black, new PointF(tempLeft, tempBot));

                                        if (explDetail[3] != "")
                                        {
                                            tempBot += Convert.ToInt32(sz.Height);
                                            gr.DrawString(explDetail[3], fontReg, Brushes.Black, new PointF(tempLeft1, tempBot));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With explosive details off, decks get only dotted lines at each internal
                        // boundary, with no fills or text.
                        for (int i = 0; i < loading.NumDecks - 1; i++)
                        {
                            int tempBot = GetDepthY(loading.Decks[i].DeckEnd);
                            gr.DrawLine(dotPen, _HoleLeft, tempBot, _HoleRight, tempBot);
                        }
                    }

                    if (_ShowIS)
                    {
                        // prevDelayDOD holds the pixel y of the previous point and tempBot the
                        // next free text line. Labels therefore stack downward and never overlap,
                        // even when points crowd together.
                        int prevDelayDOD = -1;
                        int tempBot = rect.Top;
                        int tempLeft = _HoleLeft + 2;

                        foreach (InitiationPoint pt in loading.InitPointsByDepth())
                        {
                            int y = GetDepthY(pt.Depth);

                            // A point within one text line of the previous one steps its marker 4
                            // pixels right. Otherwise the marker returns to the wall and the text
                            // resumes at the point's own height, unless earlier text already
                            // reaches lower. With txtHeight 14, points at y 200 and 210 put the
                            // second marker 4 pixels right and its text below the first's.
                            if (Math.Abs(y - prevDelayDOD) < txtHeight)
                            {
                                //if we are within one 'line' of the text, we draw offset from the previous text.
                                tempLeft += 4;
                            }
                            else
                            {
                                //need to move back after the last string 'stack'
                                tempLeft = _HoleLeft + 2;
                                tempBot = Math.Max(tempBot, y - txtHeight / 2);
                            }
                            prevDelayDOD = y;

                            // A point without a primer is a filled circle and a primed point a
                            // filled square, each LINE_W across.
                            if (pt.Primer == null)
                            {
                                gr.DrawEllipse(Pens.Black, tempLeft, y - 2, LINE_W, LINE_W);
                                gr.FillEllipse(Brushes.Black, tempLeft, y - 2, LINE_W, LINE_W);
                            }
                            else
                            {
                                gr.DrawRectangle(Pens.Black, tempLeft, y - LINE_W + 1, LINE_W - 1, LINE_W + 1);
                                gr.FillRectangle(Brushes.Black, tempLeft, y - LINE_W + 1, LINE_W - 1, LINE_W + 1);
                            }

                            // A red cross marks a selector that offers lengths when none has been
                            // chosen, which a negative length index signals.
                            if (pt.Selector != null && pt.ISLengthInx < 0 && pt.Selector.HasLengths())
                            {
                                gr.DrawLine(redPen2, tempLeft - 3, y - 4, tempLeft + 5, y + 4);
                                gr.DrawLine(redPen2, tempLeft - 3, y + 4, tempLeft + 5, y - 4);
                            }

                            // Cord on a non-upline deck is traced in red from the nearest upline
                            // depth down to this point. A nearest upline that is not positive
                            // draws nothing.
                            if (pt.Selector != null && pt.Selector.ItemType == RM.SelectorType.SELT_CORD)
                            {
                                if (loading.CordTracing != null && !loading.Decks[pt.DeckInx].Upline)
                                {
                                    var nearestUpline = pt.GetNearestUpline();
                                    if (nearestUpline > 0)
                                        gr.DrawLine(redPen2, _HoleLeft + 3, GetDepthY(nearestUpline), _HoleLeft + 3, y);
                                }
                            }

                            if (_ISDataPosition != LoadDiaShowPosition.DontShow)
                            {
                                string subTitle;
                                string delayTime = UIEditControlsMgr.UINumberFormat("DELAY_TIME");
                                int tempLeft1;

                                // Left-hand IS text starts 5 pixels inside the left margin, and
                                // right-hand text 20 pixels past the right wall.
                                if (_ISDataPosition == LoadDiaShowPosition.ShowOnLeft)
                                {
                                    tempLeft1 = left + 5;
                                }
                                else
                                {
                                    tempLeft1 = _HoleRight + 20;
                                }


                                // EBS
                                if (pt.Selector != null)
                                {
                                    // The subtitle is the device abbreviation plus a delay. EBS
                                    // devices show the programmed time, in the sub-millisecond
                                    // format when the design allows it, or (-) when undefined.
                                    // Gold det devices show Nom2, other delayed devices Nom1, and
                                    // devices without a delay the abbreviation alone.
                                    if (pt.Selector.IsEBS())
                                    {
                                        if (pt.ProgramTime != RM.ISResource.EBS_UNDEF_TIME)
                                            subTitle = String.Format("{0} {1:" + EbsTimeFormat() + "}ms", pt.Selector.DeviceResource.Abbrev, pt.ProgramTime);
                                        else
                                            subTitle = String.Format("{0} (-)ms", pt.Selector.DeviceResource.Abbrev);
                                    }

                                    // Gold Det Non EBS
                                    else if (pt.Selector.IsGoldDet())
                                    {
                                        subTitle = String.Format("{0} {1:" + delayTime + "}ms", pt.Selector.DeviceResource.Abbrev, pt.Selector.DeviceResource.Nom2);
                                    }

                                    // Non EBS
                                    else if (pt.Selector.HasDelay())
                                    {
                                        subTitle = String.Format("{0} {1:" + delayTime + "}ms", pt.Selector.DeviceResource.Abbrev, pt.Selector.DeviceResource.Nom1);
                                    }
                                    else
                                    {
                                        subTitle = String.Format("{0}", pt.Selector.DeviceResource.Abbrev);
                                    }

                                    // Lengths
                                    if (pt.Selector.HasLengths())
                                    {
                                        // Selectors with lengths append the chosen length,
                                        // converted to display units and formatted with the
                                        // DELAY_TIME format.
                                        subTitle += String.Format(" {0:" + delayTime + "}{1}", Utils.UnitsMgr.Convert(pt.Selector.GetLengthUsed(pt.ISLengthInx), Galmevo.Utils.UnitType.Length), Utils.UnitsMgr.UnitStr(Galmevo.Utils.UnitType.Length));
                                    }
                                }
                                else
                                {
                                    subTitle = "";
                                }


                                if (subTitle != "")
                                {
                                    // The wrap width runs from the text start to the hole's left
                                    // wall, or for right-hand text to the chart's right edge.
                                    DrawStringWrap(gr, Font, Brushes.Black, subTitle, txtHeight, (_ISDataPosition == LoadDiaShowPosition.ShowOnLeft ? _HoleLeft : rect.Right) - tempLeft1, new PointF(tempLeft1, tempBot), out int numLines);
                                    // Text advances by its line count less a fifth of a line. The
                                    // fifth is added back at the end, so a one-line subtitle alone
                                    // takes exactly one line.
                                    tempBot += txtHeight * numLines - txtHeight / 5;
                                }

                                // The primer line shows the pack name and count. With txtHeight
                                // 15, a one-line subtitle plus a primer line advance tempBot by 12
                                // + 12 + 3 = 27 pixels.
                                if (pt.Primer != null)
                                {
                                    string primerStr = Utils.UnitsMgr.DisplayStrWithUnits(pt.Primer.PackWght * pt.PrimerCount, Galmevo.Utils.UnitType.SmallMass, UIEditControlsMgr.UINumberFormat("PRIMER_WEIGHT"));
                                    var title = string.Format("{0} x{1}", pt.Primer.PackName, pt.PrimerCount);
                                    gr.DrawString(title, Font, Brushes.Black, new PointF(tempLeft1, tempBot));
                                    tempBot += txtHeight - txtHeight / 5;
                                }
                                tempBot += txtHeight / 5;
                            }
                        }
                    }

                    //show the depth
                    if (_DepthPosition != LoadDiaShowPosition.DontShow)
                    {
                        int tempBot;
                        int tempLeft;
                        // Only decks with positive length get depth labels.
                        IEnumerable<HoleLoadingDeck> decks = loading.Decks.Where(d => d.Length > 0);
                        // Actual loadings label the toe and each deck top, and planned loadings
                        // label each deck bottom.
                        if (loading.LoadingType == HoleLoadingType.Actual)
                        {
                            using (Font actualFont = new Font(this.Font, FontStyle.Italic))
                            {
                                //toe
                                bool notMeasuredDepth = false;
                                // The toe counts as unmeasured only when the hole data is a
                                // BaseHole without a measured length. Its length is then replaced
                                // by the placeholder unless inferred values are shown, and it is
                                // drawn in italics either way.
                                if (_HoleData is BaseHole b)
                                    notMeasuredDepth = !b.MeasuredLength.HasValue;

                                string tempStr = (!notMeasuredDepth || ShowInferredValues) ? Utils.UnitsMgr.Convert(loading.Length, Utils.UnitType.Length).ToString(UIEditControlsMgr.UINumberFormat("HOLE_LENGTH")) : StrResources.stInferredValueLoadingChart;
                                tempStr += Utils.UnitsMgr.UnitStr(Utils.UnitType.Length);

                                Font drawingFont = notMeasuredDepth ? actualFont : this.Font;

                                sz = gr.MeasureString(tempStr, drawingFont);
                                tempBot = GetDepthY(loading.Length) - Convert.ToInt32(sz.Height) / 2;

                                tempLeft = _DepthPosition == LoadDiaShowPosition.ShowOnLeft ? _HoleLeft - 4 - Convert.ToInt32(sz.Width) : _HoleRight + 4;
                                gr.DrawString(tempStr, drawingFont, Brushes.Black, new PointF(tempLeft, tempBot));

                                foreach (HoleLoadingDeck deck in decks)
                                {
                                    // For each deck top, a deck loaded but not measured shows the
                                    // placeholder, italic only when inferring. A top without an
                                    // entered horizon is skipped unless inferring, and then shown
                                    // in italics. An entered horizon is shown in the regular font.
                                    if (deck.CosmosLoadedNotMeasured.GetValueOrDefault())
                                    {
                                        tempStr = StrResources.stInferredValueLoadingChart;
                                        drawingFont = ShowInferredValues ? actualFont : this.Font;
                                    }
                                    else if (!deck.ActualsEnteredForProperties.HasFlag(DeckProperties.Horizon) && !_ShowInferredValues)
                                    {
                                        continue;
                                    }
                                    else if (!deck.ActualsEnteredForProperties.HasFlag(DeckProperties.Horizon) && _ShowInferredValues)
                                    {
                                        tempStr = Utils.UnitsMgr.DisplayStrWithUnits(deck.DeckStart, Utils.UnitType.Length, UIEditControlsMgr.UINumberFormat("HOLE_LENGTH"));
                                        drawingFont = actualFont;
                                    }
                                    else
                                    {
                                        tempStr = Utils.UnitsMgr.DisplayStrWithUnits(deck.DeckStart, Utils.UnitType.Length, UIEditControlsMgr.UINumberFormat("HOLE_LENGTH"));
                                        drawingFont = this.Font;
                                    }


                                    sz = gr.MeasureString(tempStr, drawingFont);
                                    tempBot = GetDepthY(deck.DeckStart) - Convert.ToInt32(sz.Height) / 2;
                                    // A deck starting at the collar has its label placed one
                                    // bubble width from the centre, where the collar ticks end.
                                    if (_DepthPosition == LoadDiaShowPosition.ShowOnLeft)
                                      tempLeft = deck.DeckStart == 0 ? _HoleCentre - BUBBLE_W - Convert.ToInt32(sz.Width) : _HoleLeft - 4 - Convert.ToInt32(sz.Width);
                                    else
                                      tempLeft = deck.DeckStart == 0 ? _HoleCentre + BUBBLE_W : _HoleRight + 4;

                                    gr.DrawString(tempStr, drawingFont, Brushes.Black, new PointF(tempLeft, tempBot));
                                }
                            }
                        }
                        else
                        {
                            //to avoid LoadNotMeasured..
                            foreach (HoleLoadingDeck deck in decks)
                            {
                                // Planned depths are the deck ends in display units, centred
                                // vertically on each boundary beside the chosen wall.
                                string tmp1 = Utils.UnitsMgr.Convert(deck.DeckEnd, Utils.UnitType.Length).ToString(UIEditControlsMgr.UINumberFormat("HOLE_LENGTH"));
                                tmp1 += Utils.UnitsMgr.UnitStr(Utils.UnitType.Length);
                                sz = gr.MeasureString(tmp1, Font);

                                tempBot = GetDepthY(deck.DeckEnd) - Convert.ToInt32(sz.Height) / 2;

                                tempLeft = _DepthPosition == LoadDiaShowPosition.ShowOnLeft ? _HoleLeft - 4 - Convert.ToInt32(sz.Width) : _HoleRight + 4;
                                gr.DrawString(tmp1, Font, Brushes.Black, new PointF(tempLeft, tempBot));
                            }
                        }
                    }

                }

                //show the RL for the holes, and RL for grade
                if (_RLPosition != LoadDiaShowPosition.DontShow)
                {
                    // RL labels need hole data and are skipped for actual loadings. Each deck
                    // bottom's RL is CollarRL - DeckEnd * cos(Angle), with Angle in radians. A
                    // collar at 100 and a deck ending at 5 gives 95 at angle 0, and about 95.6 at
                    // 0.5.
                    if (_HoleData != null && loading.LoadingType != HoleLoadingType.Actual)
                    {
                        int tempBot;
                        int tempLeft;
                        string tmp;
                        if (!emptyHole)
                        {
                            foreach (HoleLoadingDeck deck in loading.Decks)
                            {
                                tempBot = GetDepthY(deck.DeckEnd) - txtHeight / 2;
                                tmp = string.Format("{0:" + UIEditControlsMgr.UINumberFormat("HOLE_LENGTH") + "}RL", Utils.UnitsMgr.Convert(_HoleData.CollarRL - deck.DeckEnd * Math.Cos(_HoleData.Angle), Utils.UnitType.Length));
                                sz = gr.MeasureString(tmp, Font);
                                if (_RLPosition == LoadDiaShowPosition.ShowOnLeft)
                                    tempLeft = _HoleLeft - 4 - Convert.ToInt32(sz.Width);
                                else
                                    tempLeft = _HoleRight + 4;
                                // Decks marked variable get their RL in red.
                                gr.DrawString(tmp, Font, deck.Variable ? Brushes.Red : Brushes.Black, new PointF(tempLeft, tempBot));
                            }
                        }

                        // The collar RL is placed half a bubble width further out than the deck
                        // RLs.
                        tempBot = GetDepthY(0) - txtHeight / 2;
                        tmp = string.Format("{0:" + UIEditControlsMgr.UINumberFormat("HOLE_LENGTH") + "}RL", Utils.UnitsMgr.Convert(_HoleData.CollarRL, Utils.UnitType.Elevation));
                        sz = gr.MeasureString(tmp, Font);
                        if (_RLPosition == LoadDiaShowPosition.ShowOnLeft)
                            tempLeft = _HoleLeft - BUBBLE_W / 2 - 4 - Convert.ToInt32(sz.Width);
                        else
                            tempLeft = _HoleRight + BUBBLE_W / 2 + 4;
                        gr.DrawString(tmp, Font, Brushes.Black, new PointF(tempLeft, tempBot));
                    }
                }

                // len is the scale length for intercepts and ticks: ExternalLength when positive,
                // otherwise the loading length.
                double len = loading.Length;
                if (_ExtLength > 0)
                {
                    len = _ExtLength;
                }

                //show the intercepts
                if (_InterceptPosition == LoadDiaShowPosition.ShowOnLeft)
                {
                    // With hole data, each stratum bottom within 0 to len gets a blue label at the
                    // left edge, and the band above it is filled in a 10-pixel strip at rect.Left
                    // + 2. The same ptop and pbot rule as the horizon shading skips bottoms
                    // shallower than the previous one.
                    double ptop = 0, pbot = 0;
                    int maxStrata = 0;
                    int bandLeft;
                    if (_HoleData != null)
                    {
                        //The intercept lines go between two strips of display
                        for (int i = 0; i < CDDefinitions.MAX_STRATA; i++)
                        {
                            double strataBottom = _HoleData.GetIntercept(i + 1);
                            if (strataBottom >= 0 && strataBottom <= len)
                            {
                                // The label shows the depth, then the stratum letter A, B and so
                                // on, then * for a starred stratum and a closing >. With one
                                // decimal a starred second stratum at 4.5 reads 4.5 B*>. A
                                // configured intercept name shorter than 10 characters replaces
                                // the letter.
                                string displStr = string.Format("{1:" + UIEditControlsMgr.UINumberFormat("INTERCEPT") + "} {0}{2}>", (char)('A' + i), Utils.UnitsMgr.Convert(strataBottom, Galmevo.Utils.UnitType.Length), _StrataStar != null && _StrataStar[i] ? "*" : "");
                                if (BlastContext.Context.SPDefaultValues.InterceptNames[i].Length < 10)
                                {
                                    displStr = string.Format("{1:" + UIEditControlsMgr.UINumberFormat("INTERCEPT") + "} {0}{2}>", BlastContext.Context.SPDefaultValues.InterceptNames[i], Utils.UnitsMgr.Convert(strataBottom, Galmevo.Utils.UnitType.Length), _StrataStar != null && _StrataStar[i] ? "*" : "");
                                }

                                gr.DrawString(displStr, Font, Brushes.Blue, new PointF(rect.Left + 11, GetDepthY(strataBottom) - txtHeight / 2));
                            }
                            if (strataBottom >= ptop)
                                pbot = strataBottom;

                            if (ptop < len && pbot > 0)
                            {
                                strataBottom = pbot;
                                if (strataBottom > len)
                                    strataBottom = len;
                                bandLeft = rect.Left + 2;
                                int py1 = GetDepthY(ptop);
                                int py2 = GetDepthY(strataBottom);
                                // Without colours, bands alternate silver and black, starting with
                                // silver for the first stratum.
                                if (_StrataColors != null)
                                {
                                    using (Brush bandBr = new SolidBrush(_StrataColors[i]))
                                        gr.FillRectangle(bandBr, bandLeft, py1, 10, py2 - py1 );
                                }
                                else if (i % 2 == 0)
                                    gr.FillRectangle( Brushes.Silver, bandLeft, py1, 10, py2 - py1);
                                else
                                    gr.FillRectangle( Brushes.Black, bandLeft, py1, 10, py2 - py1);
                            }
                            ptop = pbot;
                        }
                        // maxStrata decides the colour of the strip below the last intercept.
                        maxStrata = CDDefinitions.MAX_STRATA;
                    }
                    //new, calculate from the deck information if not pattern-connect
                    else if (loading != null)
                    {
                        // Without hole data, intercepts come from the decks. Each deck with a
                        // stratum number marks that stratum's start at its DeckStart, and bands
                        // alternate by stratum number, odd ones silver.
                        for (int i = 0; i < loading.Decks.Count; i++)
                        {
                            HoleLoadingDeck deck = loading.Decks[i];
                            if (deck.Strata > 0)
                            {
                                maxStrata = deck.Strata;
                                double displPos = deck.DeckStart;
                                if (displPos >= 0 && displPos <= len)
                                {
                                    string displStr = string.Format("{1:" + UIEditControlsMgr.UINumberFormat("INTERCEPT") + "} {0}{2}>", (char)('A' + deck.Strata - 1), Utils.UnitsMgr.Convert(displPos, Galmevo.Utils.UnitType.Length), _StrataStar != null && _StrataStar[deck.Strata - 1] ? "*" : "");
                                    if (BlastContext.Context.SPDefaultValues.InterceptNames[deck.Strata - 1].Length < 10)
                                    {
                                        displStr = string.Format("{1:" + UIEditControlsMgr.UINumberFormat("INTERCEPT") + "} {0}{2}>", BlastContext.Context.SPDefaultValues.InterceptNames[deck.Strata - 1], Utils.UnitsMgr.Convert(displPos, Galmevo.Utils.UnitType.Length), _StrataStar != null && _StrataStar[deck.Strata - 1] ? "*" : "");
                                    }

                                    gr.DrawString(displStr, Font, Brushes.Blue, new PointF(rect.Left + 11, GetDepthY(displPos) - txtHeight / 2));
                                }

                                if (displPos >= ptop)
                                    pbot = displPos;

                                if (ptop < len && pbot > 0)
                                {
                                    displPos = pbot;
                                    if (displPos > len)
                                        displPos = len;
                                    int displX = rect.Left + 2;
                                    int y1 = GetDepthY(ptop);
                                    int y2 = GetDepthY(displPos);
                                    if (_StrataColors != null)
                                    {
                                        gr.FillRectangle(new SolidBrush(_StrataColors[deck.Strata - 1]), displX, y1, 10, y2 - y1);
                                    }
                                    else if (deck.Strata % 2 == 1)
                                        gr.FillRectangle(Brushes.Silver, displX, y1, 10, y2 - y1);
                                    else
                                        gr.FillRectangle(Brushes.Black, displX, y1, 10, y2 - y1);
                                }
                                ptop = pbot;
                            }
                        }
                        //last, draw the UGZ remaining from the last intercept
                        int displX1 = rect.Left + 2;
                        // The rest of the strip down to len takes the colour at index maxStrata,
                        // the stratum after the last one seen, or the last horizon colour when no
                        // deck had a stratum. Setting pbot to len afterwards skips the fill below.
                        int displY = GetDepthY(pbot);
                        int displY1 = GetDepthY(len);
                        if (_StrataColors != null)
                        {
                            if (maxStrata == 0)
                                gr.FillRectangle(new SolidBrush(_StrataColors[CDDefinitions.MAX_HORIZONS - 1]), displX1, displY, 10, displY1 - displY);
                            else
                                gr.FillRectangle(new SolidBrush(_StrataColors[maxStrata]), displX1, displY, 10, displY1 - displY);
                        }
                        else if (maxStrata % 2 == 0)
                            gr.FillRectangle(Brushes.Silver, displX1, displY, 10, displY1 - displY);
                        else
                            gr.FillRectangle(Brushes.Black, displX1, displY, 10, displY1 - displY);

                        pbot = len;
                    }
                    //also draw the main line of the strip
                    if (pbot < len)
                    {
                        // With hole data, any depth below the deepest intercept is filled here.
                        // Without colours, silver or black follows the parity of MAX_STRATA.
                        int stripLeft = rect.Left + 2;
                        int py1 = GetDepthY(pbot);
                        int py2 = GetDepthY(len);
                        if (_StrataColors != null)
                        {
                            gr.FillRectangle(new SolidBrush(_StrataColors[CDDefinitions.MAX_HORIZONS - 1]), stripLeft, py1, 10, py2 - py1);
                        }
                        else if (maxStrata % 2 == 0)
                            gr.FillRectangle(Brushes.Silver, stripLeft, py1, 10, py2 - py1);
                        else
                            gr.FillRectangle(Brushes.Black, stripLeft, py1, 10, py2 - py1);
                    }

                    //draw lines every length marker
                    for (double i = 1; i < len; i++)
                    {
                        // A white tick crosses the strip at every whole depth unit below len: 10
                        // pixels long at multiples of 10, 7 at multiples of 5, and 4 otherwise.
                        // Depths are in the loading's own units, not display units.
                        int tickLeft;
                        if (Convert.ToInt32(Math.Round(i / 10.0 * 10.0)) % 10 == 0)
                            tickLeft = rect.Left + 2;
                        else if (Convert.ToInt32(Math.Round(i / 10.0 * 10.0)) % 10 == 5)
                            tickLeft = rect.Left + 5;
                        else
                            tickLeft = rect.Left + 8;
                        int tickRight = rect.Left + 12;
                        int py = GetDepthY(i);
                        gr.DrawLine(Pens.White, tickLeft, py, tickRight, py);
                    }
                }
                // Right-hand intercepts need hole data. Labels sit INTERCEPT_W + 5 pixels in from
                // the right edge and the band 15 pixels in.
                if (_InterceptPosition == LoadDiaShowPosition.ShowOnRight && _HoleData != null)
                {
                    double ptop = 0, pbot = 0;
                    for (int i = 0; i < CDDefinitions.MAX_STRATA; i++)
                    {
                        double strataBottom = _HoleData.GetIntercept(i + 1);
                        if (strataBottom >= 0 && strataBottom <= len)
                        {
                            string str = string.Format("{1:" + UIEditControlsMgr.UINumberFormat("INTERCEPT") + "} {0}{2}>", (char)('A' + i), Utils.UnitsMgr.Convert(strataBottom, Galmevo.Utils.UnitType.Length), _StrataStar != null && _StrataStar[i] ? "*" : "");
                            if (BlastContext.Context.SPDefaultValues.InterceptNames[i].Length < 10)
                            {
                                str = string.Format("{1:" + UIEditControlsMgr.UINumberFormat("INTERCEPT") + "} {0}{2}>", BlastContext.Context.SPDefaultValues.InterceptNames[i], Utils.UnitsMgr.Convert(strataBottom, Galmevo.Utils.UnitType.Length), _StrataStar != null && _StrataStar[i] ? "*" : "");
                            }

                            gr.DrawString(str, Font, Brushes.Blue, new PointF(rect.Right - INTERCEPT_W - 5, GetDepthY(strataBottom) - txtHeight / 2));
                        }
                        if (strataBottom >= ptop)
                            pbot = strataBottom;

                        if (ptop < len && pbot > 0)
                        {
                            strataBottom = pbot;
                            if (strataBottom > len)
                                strataBottom = len;
                            int bandLeft = rect.Right - 15;
                            int y1 = GetDepthY(ptop);
                            int y2 = GetDepthY(strataBottom);
                            if (_StrataColors != null)
                            {
                                gr.FillRectangle(new SolidBrush(_StrataColors[i]), bandLeft, y1, 10, y2 - y1);
                            }
                            else if (i % 2 == 0)
                                gr.FillRectangle(Brushes.Silver, bandLeft, y1, 10, y2 - y1);
                            else
                                gr.FillRectangle(Brushes.Black, bandLeft, y1, 10, y2 - y1);
                        }
                        ptop = pbot;
                    }
                    // A pbot still at 0 means no bottom below the collar was found, so the whole
                    // strip from collar to len is filled as one band.
                    if (pbot == 0)
                    {
                        int bandLeft = rect.Right - 15;
                        int y1 = GetDepthY(0);
                        int y2 = GetDepthY(len);
                        if (_StrataColors != null)
                        {
                            using (Brush bandBr = new SolidBrush(_StrataColors[CDDefinitions.MAX_HORIZONS - 1]))
                                gr.FillRectangle(bandBr, bandLeft, y1, 10, y2 - y1);
                        }
                        else
                            gr.FillRectangle(Brushes.Silver, bandLeft, y1, 10, y2 - y1);
                    }

                    // Mirrored ticks start at the band's left edge and are 10, 6 or 3 pixels long,
                    // on the same multiples of 10 and 5.
                    for (double i = 1; i < len; i++)
                    {
                        int tickLeft = rect.Right - 15;
                        int tickRight;
                        if (Convert.ToInt32(Math.Round(i / 10.0 * 10.0)) % 10 == 0)
                            tickRight = rect.Right - 5;
                        else if (Convert.ToInt32(Math.Round(i / 10.0 * 10.0)) % 10 == 5)
                            tickRight = rect.Right - 9;
                        else
                            tickRight = rect.Right - 12;
                        int y = GetDepthY(i);
                        gr.DrawLine(Pens.White, tickLeft, y, tickRight, y);
                    }
                }

                // A potential misfire adds a red italic note 10 pixels in from the top right
                // corner.
                if (_HoleData?.IsPotentialMisfire ?? false)
                {
                    Font displayFont = new Font(this.Font, FontStyle.Italic);
                    SizeF fitem = gr.MeasureString(StrResources.stPotentialMisfire, displayFont);
                    gr.DrawString(StrResources.stPotentialMisfire, displayFont, Brushes.Red, rect.Right - fitem.Width - 10, 10);
                    displayFont.Dispose();
                }
            }
            finally
            {
                // Resources are released and the text rendering hint restored even when drawing
                // throws. The Graphics may belong to a bitmap, metafile or paint event that the
                // caller keeps using.
                drawFont.Dispose();
                clearB.Dispose();
                blackPen2.Dispose();
                redPen2.Dispose();
                dashPen.Dispose();
                sidePen.Dispose();
                dotPen.Dispose();
                gr.TextRenderingHint = Drawing.Text.TextRenderingHint.SystemDefault;
            }
        }

        /// <summary>
        /// Draws s on one line when it fits in widthLimit. Otherwise it estimates the line count as
        /// the number of whole widths plus one, and lets DrawString wrap inside a box of that
        /// height. A 250-pixel string with a 100-pixel limit gives 3 lines.
        /// </summary>
        private void DrawStringWrap(Graphics gr, Font font, Brush br, string s, int TextHeight, int widthLimit, PointF point, out int numLines)
        {   // out returns number of actual lines returned....
            SizeF sz = gr.MeasureString(s, font); // will it fit on one line
            if (sz.Width <= widthLimit )    // yeah.
            {
                gr.DrawString(s, font, br, point);
                numLines = 1;
            }
            else // wrap the text....
            {
                numLines = ( (int)sz.Width / widthLimit + 1 );
                gr.DrawString(s, font, br, new RectangleF(point, new SizeF(widthLimit, numLines*TextHeight)));  //!!! Drawstring will happily write past the margin....
            }

        }


        #region IPrintable Members

        /// <summary>
        /// Set by Initialize and CreateArea. DrawBrick depends on CreateArea having stored
        /// brickGraph first.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        IPrintingSystem _PrintingSystem;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private IBrickGraphics brickGraph;

        /// <summary>
        /// Wraps this chart in a LoadingChartBrick with the after-paint callback and places it on
        /// the brick graphics at rect.
        /// </summary>
        private IBrick DrawBrick(RectangleF rect)
        {
            IBrick singleBrick = new LoadingChartBrick(this, _AfterBrickPaint);
            return brickGraph.DrawBrick(singleBrick, rect);
        }

        /// <summary>
        /// The IPrintable members this chart does not use are no-ops or return fixed values: no
        /// property editor, no help and no intersected bricks.
        /// </summary>
        public void AcceptChanges()
        {
        }

        public bool CreatesIntersectedBricks
        {
            get { return false; }
        }

        public bool HasPropertyEditor()
        {
            return false;
        }

        public UserControl PropertyEditorControl
        {
            get { return null; }
        }

        public void RejectChanges()
        {
        }

        public void ShowHelp()
        {
        }

        public bool SupportsHelp()
        {
            return false;
        }

        /// <summary>
        /// Only the Detail area gets content: one brick sized to the client page size, which
        /// already excludes the margins. The graphics passed in must be a BrickGraphics for the
        /// size to be read.
        /// </summary>
        public void CreateArea(string areaName, IBrickGraphics graph)
        {
            brickGraph = graph;
            if (areaName.Equals("Detail"))
            {
                //has to take into account margins
                SizeF sz = ((graph as BrickGraphics).ClientPageSize);
                DrawBrick(new RectangleF(0 , 0 , sz.Width , sz.Height));
            }
        }

        public void Finalize(IPrintingSystem ps, DevExpress.XtraPrinting.ILink link)
        {
        }

        /// <summary>
        /// Stores the printing system and applies the default printer settings with standard paper
        /// kinds, then forces portrait pages.
        /// </summary>
        public void Initialize(IPrintingSystem ps, DevExpress.XtraPrinting.ILink link)
        {
            _PrintingSystem = ps;
            PrinterSettingsUsing printerSettings=new PrinterSettingsUsing();
            printerSettings.UsePaperKind = true; //use default .Net paper sizes, not the MS printer driver ones...
            (_PrintingSystem as PrintingSystem).PageSettings.AssignDefaultPrinterSettings(printerSettings); //and then select the appropriate one
            (_PrintingSystem as PrintingSystem).PageSettings.Landscape = false;
        }

        #endregion

        #region ILoadingChart

        /// <summary>
        /// Explicit interface member that forwards to the control's own Size.
        /// </summary>
        System.Drawing.Size ILoadingChart.Size
        {
            get
            {
                return Size;
            }
            set
            {
                Size = value;
            }
        }

        #endregion
    }
}
