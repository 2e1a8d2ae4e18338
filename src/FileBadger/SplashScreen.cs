/*
 * Shows a fading splash window on its own STA thread, with a progress bar whose pace comes from
 * timings saved on earlier runs. The caller starts it with ShowSplashScreen and calls SetStatus at
 * each startup step. Each call records the time elapsed since the first step, and the fractions
 * saved last time set how far the bar heads. A 50 ms timer on the splash thread fades the window
 * in, moves the bar and updates the labels. After CloseForm it fades out, saves the new fractions
 * and a per-tick rate, and closes. Static fields are shared between the caller's thread and the
 * splash thread.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Caching;

namespace FileBadger
{
	public class SplashScreen : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by the constructor to the most recently created instance.
		/// </summary>
		public static SplashScreen This;

		/// <summary>
		/// Written by the splash thread in ShowForm and polled by the caller's thread in
		/// ShowSplashScreen.
		/// </summary>
		private static SplashScreen s_splashForm = null;
		private static System.Threading.Thread s_splashThread = null;
		/// <summary>
		/// Serves as the timer interval, the polling sleep, and the tick length in the seconds-left
		/// estimate.
		/// </summary>
		private const int WAIT_INTERVAL = 50;

		/// <summary>
		/// A positive step fades in. CloseForm replaces it with the negative fade-out step: 0.05
		/// reaches full opacity in 20 ticks (about 1 s), and 0.08 fades out in 13 ticks.
		/// </summary>
		private double s_opacityStep = 0.05;
		private double s_fadeOutStep = 0.08;


		private string s_status;
		private string s_displayedStatus;

		/// <summary>
		/// Target fraction of the bar; s_progressWidth is the fraction drawn so far, and it climbs
		/// toward this target.
		/// </summary>
		private double s_percentComplete;

		private Rectangle s_progressRect;
		private double s_progressWidth;
		private double s_progressIncrement = 0.015;

		/// <summary>
		/// Starts at 1 because entry 0 of the saved samples is the first mark, which is near zero;
		/// each mark aims the bar at the fraction of the following mark.
		/// </summary>
		private int s_itemIndex = 1;
		private int s_fadeInTicks = 0;
		private ArrayList s_savedItemPercent = new ArrayList();
		private ArrayList s_itemPercent = null;

		private DateTime s_timeStampStart;
		private bool s_timeStampStartSet;

		/// <summary>
		/// True when no samples were saved; the bar is then not drawn and the lower label stays
		/// empty.
		/// </summary>
		private Boolean s_learningMode = false;

		public delegate void FormClosedDelegate(Object sender, EventArgs e);
		public static Point s_mainWindowLocation;
		public static FormClosedDelegate formClosedDelegate;
		public static Boolean splashScreenFailed = false;
		public static string DataPath;

		public static void ShowSplashScreen(Point mainWindowLocation)
		{
			s_mainWindowLocation = mainWindowLocation;

			// A second call while a splash exists only updates the stored main-window location.
			if (s_splashForm != null)
				return;

			s_splashThread = new System.Threading.Thread(new System.Threading.ThreadStart(ShowForm));
			s_splashThread.IsBackground = true;
			// WinForms forms need a single-threaded apartment.
			s_splashThread.SetApartmentState(System.Threading.ApartmentState.STA);
			s_splashThread.Start();

			int maxWait = 200;
			// The pre-decrement allows at most 199 sleeps of 50 ms, about 10 s. maxWait reaches 0
			// only if the handle never appeared.
			while (--maxWait > 0 && (s_splashForm == null || !s_splashForm.IsHandleCreated) )
			{
				System.Threading.Thread.Sleep(WAIT_INTERVAL);
			}
			
			if (maxWait <= 0)
			{
				splashScreenFailed = true;
				try
				{
					s_splashThread.Abort();
					s_splashForm = null;
				}
				catch(Exception){}
			}
			else
			{
				// This handler is raised with a null sender when the form closes.
				if (formClosedDelegate != null)
					s_splashForm.FormClosedEvent += new EventHandler<EventArgs>(formClosedDelegate);
			}
		}

		public static void CloseForm()
		{
		    // The form is not closed here. Making the step negative lets the splash thread's timer
		    // fade it out and close it.
		    if (s_splashForm != null && ! s_splashForm.IsDisposed)
                s_splashForm.s_opacityStep = -s_splashForm.s_fadeOutStep;
 
            s_splashThread = null;
            // Clearing the statics makes later SetStatus calls do nothing, while the old form
            // keeps fading through its own timer.
            s_splashForm = null;
		}

		/// <summary>
		/// With the DelaySplashStatus setting on and a splash showing, this waits one second before
		/// every status change.
		/// </summary>
		public static void SetStatus(string newStatus)
		{
			if (Session.CurrentSettings != null && Session.CurrentSettings.DelaySplashStatus && s_splashForm != null)
			{
				System.Threading.Thread.Sleep(1000);
			}

			SetStatus(newStatus, true);
		}

		/// <summary>
		/// Passing false changes only the text and records no timing mark.
		/// </summary>
		public static void SetStatus(string newStatus, Boolean setReference)
		{
			try
			{
				if (s_splashForm == null)
					return;

				// Written on the caller's thread and copied to the label by the timer on the
				// splash thread.
				s_splashForm.s_status = newStatus;

				if (setReference)
					s_splashForm.MarkReferencePoint();
			}
			catch(Exception){}
		}

		public static void SetReferencePoint()
		{
			if (s_splashForm == null)
				return;

			s_splashForm.MarkReferencePoint();
		}

		private static void ShowForm()
		{
			s_splashForm = new SplashScreen();
			// Runs the form's message loop on the splash thread until the form closes.
			Application.Run(s_splashForm);
		}

		private void MarkReferencePoint()
		{
			// The first mark starts the clock and loads the saved statistics.
			if (!s_timeStampStartSet)
			{
				s_timeStampStartSet = true;
				s_timeStampStart = DateTime.Now;
				GetSavedTimeStatistics();
			}

			double itemPercentComplete = GetTimeStampMilliseconds();
			s_savedItemPercent.Add(itemPercentComplete);
			// The drawn width jumps to the previous target, so a step that finished before the bar
			// caught up snaps forward.
			s_progressWidth = s_percentComplete;

			if (s_itemPercent != null && s_itemIndex < s_itemPercent.Count)
				s_percentComplete = (double) s_itemPercent[s_itemIndex++];
			else // Never got to full capacity!
				s_percentComplete = s_itemIndex > 0 ? 1 : 0;
		}

		private double GetTimeStampMilliseconds()
		{
			TimeSpan itemDuration = DateTime.Now - s_timeStampStart;
			return itemDuration.TotalMilliseconds;
		}



		private void GetSavedTimeStatistics()
		{
			Double parsed;
			if (Double.TryParse(SettingsStore.GetTimingRate(), System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo, out parsed))
				s_progressIncrement = parsed;
			else
				s_progressIncrement = 0.0015;

			string savedPercentages = SettingsStore.GetTimingSamples();
			if (savedPercentages != Localization.Strings.bee())
			{
				// Split() with no arguments splits on white space. An entry that fails to parse,
				// such as an empty one, becomes 1.0.
				String[] percentages = savedPercentages.Split();
				
				s_itemPercent = new ArrayList();
				for (int i = 0;  i < percentages.Length; i++)
				{
					if (Double.TryParse(percentages[i], System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo, out parsed))
						s_itemPercent.Add(parsed);
					else // Just in case
						s_itemPercent.Add(1.0);
				}
			}
			else
			{
				s_learningMode = true;
				s_displayedStatus = Localization.Strings.bee();
			}
		}



		/// <summary>
		/// Each mark's elapsed time is divided by the total time at close, including the fade-out.
		/// For example, marks at 0, 400 and 900 ms with a 1000 ms total save 0, 0.4 and 0.9. On the
		/// next run those values become targets 0.4 and 0.9, then 1.
		/// </summary>
		private void RecordTimeStatistics()
		{
			string savedPercentages = Localization.Strings.bee();

			double totalTime = GetTimeStampMilliseconds();
			for (int i = 0; i < s_savedItemPercent.Count; i++)
			{
				savedPercentages = savedPercentages + ((double) s_savedItemPercent[i] / totalTime).ToString(Localization.Strings.crm(), System.Globalization.NumberFormatInfo.InvariantInfo) + Localization.Strings.bhd();
			}

			SettingsStore.SetTimingSamples(savedPercentages);

			// A form closed before its first fade-in tick counts as one tick, not as zero, which
			// would give an infinite rate.
			s_progressIncrement = (1.0 / Math.Max(1, s_fadeInTicks));

			SettingsStore.SetTimingRate(s_progressIncrement.ToString(Localization.Strings.crn(), System.Globalization.NumberFormatInfo.InvariantInfo));
		}
        
        public static SplashScreen GetSplashScreen()
        {
            return s_splashForm;
        }

		public event EventHandler<EventArgs> FormClosedEvent
        {
            add
            {
                EventHandler<EventArgs> OldEventHandler;
                EventHandler<EventArgs> NewEventHandler;
                // The compare-and-swap loop retries if another thread changed the handler between
                // the read and the swap. The caller's thread subscribes while the splash thread
                // may raise the event.
                do 
                {
                    OldEventHandler = this.FormClosedEventHandler;
                    NewEventHandler = System.Delegate.Combine(OldEventHandler, value) as EventHandler<EventArgs>;
                } while (System.Threading.Interlocked.CompareExchange(ref this.FormClosedEventHandler, NewEventHandler, OldEventHandler) != OldEventHandler);
            }
            remove
            {
                EventHandler<EventArgs> OldEventHandler;
                EventHandler<EventArgs> NewEventHandler;
                do 
                {
                    OldEventHandler = this.FormClosedEventHandler;
                    NewEventHandler = System.Delegate.Remove(OldEventHandler, value) as EventHandler<EventArgs>;
                } while (System.Threading.Interlocked.CompareExchange(ref this.FormClosedEventHandler, NewEventHandler, OldEventHandler) != OldEventHandler);
            }
        }
        
        protected void RaiseFormClosedEvent(EventArgs e)
        {
            // The local copy keeps a concurrent removal from nulling the handler between the check
            // and the call.
            EventHandler<EventArgs> EventHandler = this.FormClosedEventHandler;
            if (EventHandler != null)
            {
                EventHandler(null, e);
            }
        }
        
        private EventHandler<EventArgs> FormClosedEventHandler;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblAppName;

		/// <summary>
		/// Runs on the splash thread every WAIT_INTERVAL ms.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			lblStatus.Text = s_status;
			if (s_opacityStep > 0)
			{
				// Counts every tick until CloseForm, not only the ticks until the window is
				// opaque.
				s_fadeInTicks++;
				if (this.Opacity < 1)
				{
					this.Opacity = this.Opacity + s_opacityStep;
				}
			}
			else
			{
				if (this.Opacity > 0)
				{
					this.Opacity = this.Opacity + s_opacityStep;
				}
				else
				{
					// This runs once the window has fully faded out.
					RecordTimeStatistics();
					timer1.Stop();
					this.Close();
					formClosedDelegate = null;
				}
			}

			if (!s_learningMode)
			{
				// The bar grows by one increment per tick until it reaches the current target.
				if (s_progressWidth < s_percentComplete)
				{
					s_progressWidth = s_progressWidth + s_progressIncrement;

					// Example: a 392 px panel at fraction 0.25 gives a 98 px fill.
					int width = (int) Math.Floor(panel1.ClientRectangle.Width * s_progressWidth);
					int height = panel1.ClientRectangle.Height;
					int x = panel1.ClientRectangle.X;
					int y = panel1.ClientRectangle.Y;
					if (width > 0 && height > 0)
					{
						s_progressRect = new Rectangle(x, y, width, height);
						if (!panel1.IsDisposed)
						{
							// Paints straight onto the panel outside any Paint handler. Each tick
							// paints a wider rectangle over the previous one.
							Graphics graphics = panel1.CreateGraphics();
							Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(s_progressRect, Color.FromArgb(58, 96, 151), Color.FromArgb(181, 237, 254), System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
							graphics.FillRectangle(brush, s_progressRect);
							brush.Dispose();
							graphics.Dispose();
						}

						// Remaining ticks times 50 ms, whole seconds, plus 1. Example: width 0.25
						// with increment 1/64 gives 48 ticks, 2400 ms, then 2, so 3.
						int secondsLeft = 1 + (int)(WAIT_INTERVAL * ((1 - s_progressWidth) / s_progressIncrement)) / 1000;
						s_displayedStatus = secondsLeft == 1 ? Localization.Strings.crp() : string.Format(Localization.Strings.cro(), secondsLeft);
					}
				}
			}

			// This label shows the time estimate, not a fixed title.
			lblAppName.Text = s_displayedStatus;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreen));
			this.lblStatus = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblAppName = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.BackColor = Color.LightGray;
			this.BackgroundImage  = ((System.Drawing.Image) (resources.GetObject(Localization.Strings.crv())));
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblStatus.Font = new System.Drawing.Font(Localization.Strings.bzh(), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblStatus.Location = new System.Drawing.Point(186, 248);
			this.lblStatus.Name = Localization.Strings.crq();
            this.lblStatus.Size = new System.Drawing.Size(392, 50);
            this.lblStatus.TabIndex = 0;
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblStatus.DoubleClick += new System.EventHandler(this.lblStatus_DoubleClick);
			this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Font = new System.Drawing.Font(Localization.Strings.bzh(), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panel1.Location = new System.Drawing.Point(186, 301);
            this.panel1.Name = Localization.Strings.crr();
            this.panel1.Size = new System.Drawing.Size(392, 24);
			this.panel1.TabIndex = 1;
			this.panel1.DoubleClick += new System.EventHandler(this.lblStatus_DoubleClick);
			this.lblAppName.BackColor = System.Drawing.Color.Transparent;
            this.lblAppName.Font = new System.Drawing.Font(Localization.Strings.bzh(), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAppName.Location = new System.Drawing.Point(186, 349);
            this.lblAppName.Name = Localization.Strings.crs();
			this.lblAppName.Size = new System.Drawing.Size(392, 16);
			this.lblAppName.TabIndex = 2;
			this.lblAppName.Text = Localization.Strings.crt();
			this.lblAppName.DoubleClick += new System.EventHandler(this.lblStatus_DoubleClick);
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font(Localization.Strings.bzh(), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label1.Location = new System.Drawing.Point(27, 305);
			this.label1.Name = Localization.Strings.cqs();
            this.label1.Size = new System.Drawing.Size(107, 20);
            this.label1.TabIndex = 3;
            this.label1.Text = Localization.Strings.cru();
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(601, 400);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblAppName);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lblStatus);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = Localization.Strings.crw();
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = Localization.Strings.crw();
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SplashScreen_FormClosed);
			this.Load += new System.EventHandler(this.SplashScreen_Load);
			this.DoubleClick += new System.EventHandler(this.lblStatus_DoubleClick);
			this.ResumeLayout(false);
            this.PerformLayout();
		}

		/// <summary>
		/// Starts fully transparent so the timer can fade the window in.
		/// </summary>
		private void SplashScreen_Load(object sender, System.EventArgs e)
		{
			Opacity = 0.0;
			timer1.Interval = WAIT_INTERVAL;
			timer1.Start();

			ClientSize = this.BackgroundImage.Size;

			// Centres on the full bounds of the screen that contains the main window's location.
			Rectangle s_workingArea = Screen.FromPoint(s_mainWindowLocation).Bounds;
			Location = new Point(s_workingArea.X + (s_workingArea.Width - this.Width) / 2, s_workingArea.Y + (s_workingArea.Height - this.Height) / 2);
			label1.Text = Localization.Strings.cqj() + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		private void SplashScreen_FormClosed(object sender, FormClosedEventArgs e)
		{
			RaiseFormClosedEvent(new EventArgs());
		}

		public SplashScreen()
		{
			This = this;
			InitializeComponent();
			Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
		}

		private void lblStatus_DoubleClick(object sender, EventArgs e)
		{
			
		}
	}
}
