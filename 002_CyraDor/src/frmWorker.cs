/*
 * Provides a small borderless, topmost progress window and a static wrapper that runs it on its
 * own STA background thread. Callers set status text, a 0–100 progress value and the bar step
 * through CadSplashScreen, which forwards each value to the form once the form exists. Status is
 * also remembered and applied when the form is created, while progress and step set before then
 * are dropped. The form's two image buttons disable themselves and raise Pause or Cancel flags,
 * which callers read through CadSplashScreen. Show starts the thread once, and Close shuts the
 * form and thread down so that Show can run again.
 */
#region "Usings"

using System;
using System.Windows.Forms;
using CyraDor.Properties;

#endregion

namespace CyraDor
{
    public class frmWorker : Form
    {
        #region "Constants & Variables"

        public delegate void UpdateForm();

        private string _StatusInfo;
        private int _ProgressInfo;
        private bool bIsLoad;
        private bool bPause;
        private bool bCancel;
        private UpdateForm _SplashUpdateForm;

        private System.ComponentModel.IContainer components;
        private Button btnStop;
        private Button btnCancel;
        private ProgressBar prbProcess;
        private ToolTip toolTip1;
        private Label lblCommand;

        #endregion

        #region "Events"

        /// <summary>
        /// Handlers are added and removed in a compare-and-swap loop: if another thread changed the
        /// field between the read and the exchange, CompareExchange returns the newer value and the
        /// combine is retried against it, so a concurrent subscription is not lost.
        /// </summary>
        public event UpdateForm SplashUpdateForm
        {
            add
            {
                UpdateForm expected;
                UpdateForm current = _SplashUpdateForm;
                do
                {
                    expected = current;
                    UpdateForm combined = (UpdateForm)Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _SplashUpdateForm, combined, expected);
                }
                while (current != expected);
            }
            remove
            {
                UpdateForm expected;
                UpdateForm current = _SplashUpdateForm;
                do
                {
                    expected = current;
                    UpdateForm remaining = (UpdateForm)Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _SplashUpdateForm, remaining, expected);
                }
                while (current != expected);
            }
        }

        /// <summary>
        /// The handler list is copied into a local first, so a concurrent remove cannot change the
        /// delegate between the read and the call.
        /// </summary>
        public void OnSplashUpdateForm()
        {
            UpdateForm updateForm;
            updateForm = _SplashUpdateForm;
            updateForm();
        }

        #endregion

        #region "Properties"

        public string StatusInfo
        {
            get { return _StatusInfo; }
            set
            {
                _StatusInfo = value;
                // Before Load the value is only stored; frmWorker_Load then shows it.
                if (bIsLoad)
                {
                    ChangeStatusText(value);
                }
            }
        }

        /// <summary>
        /// Values are clamped before they are stored, so 150 becomes 100 and -5 becomes 0. This
        /// keeps the bar's Value assignment inside the ProgressBar default range of 0–100.
        /// </summary>
        internal int ProgressInfo
        {
            get { return _ProgressInfo; }
            set
            {
                if (value < 0)
                    _ProgressInfo = 0;
                else if (value > 100)
                    _ProgressInfo = 100;
                else
                    _ProgressInfo = value;
                // Before Load the clamped value is only stored; frmWorker_Load resets the bar to 0
                // rather than applying the stored value.
                if (bIsLoad)
                    ChangeProgressBar();
            }
        }

        internal int Step
        {
            get { return prbProcess.Step; }
            set { prbProcess.Step = value; }
        }

        internal bool Pause
        {
            get { return bPause; }
            set { bPause = value; }
        }

        /// <summary>
        /// Once a button sets these flags, this class does not reset them; the new frmWorker
        /// created by the next Show starts with both false.
        /// </summary>
        internal bool Cancel
        {
            get { return bCancel; }
            set { bCancel = value; }
        }

        #endregion

        #region "Methods"

        public frmWorker()
        {
            _StatusInfo = "";
            InitializeComponent();
            CheckForIllegalCrossThreadCalls = false;
        }

        /// <summary>Modifica lo stato con il valore passato lblStatus</summary>
        /// <param name="stValue">Valore da attribuire a lblStatus</param>
        public void ChangeStatusText(string stValue)
        {
            try
            {
                // A null or empty value falls back to the form's Text, and that fallback is also
                // stored in _StatusInfo, so the getter returns whatever the label shows.
                if (string.IsNullOrEmpty(stValue))
                {
                    lblCommand.Text = _StatusInfo = Text;
                }
                else
                {
                    lblCommand.Text = _StatusInfo = stValue;
                }
            }
            catch
            {
            }
        }

        /// <summary>Modifica la barra di avanzamento con il valore impostato</summary>
        public void ChangeProgressBar()
        {
            try
            {
                prbProcess.Value = _ProgressInfo;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies any status stored before the form loaded, then sets bIsLoad, so that later
        /// StatusInfo and ProgressInfo assignments update the controls directly.
        /// </summary>
        private void frmWorker_Load(object sender, EventArgs e)
        {
            prbProcess.Value = 0;
            if (!string.IsNullOrEmpty(_StatusInfo))
                ChangeStatusText(_StatusInfo);
            bIsLoad = true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Either click disables both buttons, so only one of Cancel or Pause can be raised per
            // form instance.
            btnStop.Enabled = btnCancel.Enabled = false;
            Cancel = true;
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            btnStop.Enabled = btnCancel.Enabled = false;
            Pause = true;
        }

        #endregion

        #region "Designer"

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 585×95 borderless window with the status label across the top, the progress
        /// bar below it, and the pause and cancel image buttons to the bar's right.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            prbProcess = new ProgressBar();
            btnCancel = new Button();
            btnStop = new Button();
            toolTip1 = new ToolTip(components);
            lblCommand = new Label();
            SuspendLayout();
            //
            // prbProcess
            //
            prbProcess.Location = new System.Drawing.Point(12, 46);
            prbProcess.Name = "";
            prbProcess.Size = new System.Drawing.Size(473, 39);
            prbProcess.TabIndex = 2;
            //
            // btnCancel
            //
            btnCancel.AutoSize = true;
            btnCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnCancel.FlatAppearance.BorderSize = 0;
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.Image = Resources.StopNesting;
            btnCancel.Location = new System.Drawing.Point(535, 47);
            btnCancel.Name = "";
            btnCancel.Size = new System.Drawing.Size(38, 38);
            btnCancel.TabIndex = 1;
            toolTip1.SetToolTip(btnCancel, "");
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += btnCancel_Click;
            //
            // btnStop
            //
            btnStop.AutoSize = true;
            btnStop.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnStop.FlatAppearance.BorderSize = 0;
            btnStop.FlatStyle = FlatStyle.Flat;
            btnStop.Image = Resources.PauseNesting;
            btnStop.Location = new System.Drawing.Point(491, 47);
            btnStop.Name = "";
            btnStop.Size = new System.Drawing.Size(38, 38);
            btnStop.TabIndex = 0;
            btnStop.Tag = "";
            toolTip1.SetToolTip(btnStop, "");
            btnStop.UseVisualStyleBackColor = false;
            btnStop.Click += btnStop_Click;
            //
            // lblCommand
            //
            lblCommand.FlatStyle = FlatStyle.Flat;
            lblCommand.Font = new System.Drawing.Font("", 21.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblCommand.Location = new System.Drawing.Point(9, 9);
            lblCommand.Name = "";
            lblCommand.Size = new System.Drawing.Size(564, 34);
            lblCommand.TabIndex = 3;
            lblCommand.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // frmWorker
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(585, 95);
            ControlBox = false;
            Controls.Add(lblCommand);
            Controls.Add(prbProcess);
            Controls.Add(btnCancel);
            Controls.Add(btnStop);
            FormBorderStyle = FormBorderStyle.None;
            Name = "";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "";
            TopMost = true;
            Load += frmWorker_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }

    /// <summary>
    /// All state is static, so the process has at most one progress window; MyProgressForm is
    /// assigned on the splash thread and read from the callers' threads.
    /// </summary>
    public class CadSplashScreen
    {
        #region "Constants & Variables"

        private static string _StatusInfo = "";
        private static frmWorker MyProgressForm;

        private static System.Threading.Thread MyProgressThread;

        #endregion

        #region "Properties"

        /// <summary>
        /// The value is kept even when no form exists, so ShowThread can hand it to the new form
        /// before Application.Run.
        /// </summary>
        internal static string Status
        {
            get { return _StatusInfo; }
            set
            {
                _StatusInfo = value;
                if (MyProgressForm == null)
                    return;
                MyProgressForm.StatusInfo = value;
            }
        }

        /// <summary>
        /// While no form exists, reads return 0 and writes are dropped, so progress set before
        /// ShowThread has created the form is lost.
        /// </summary>
        internal static int Progress
        {
            get
            {
                if (MyProgressForm == null)
                    return 0;
                return MyProgressForm.ProgressInfo;
            }
            set
            {
                if (MyProgressForm == null)
                    return;
                MyProgressForm.ProgressInfo = value;
            }
        }

        internal static int Step
        {
            get
            {
                if (MyProgressForm == null)
                    return 0;
                return MyProgressForm.Step;
            }
            set
            {
                if (MyProgressForm == null)
                    return;
                MyProgressForm.Step = value;
            }
        }

        public static bool Pause
        {
            get { return MyProgressForm != null && MyProgressForm.Pause; }
        }

        public static bool Cancel
        {
            get { return MyProgressForm != null && MyProgressForm.Cancel; }
        }

        #endregion

        #region "Methods"

        public static void Show()
        {
            // A second Show does nothing while a thread is recorded; only Close clears the field.
            if (MyProgressThread != null)
                return;
            try
            {
                MyProgressThread = new System.Threading.Thread(ShowThread);
                // The thread is a background thread, so it does not keep the process alive. STA is
                // required for a thread that runs a Windows Forms message loop.
                MyProgressThread.IsBackground = true;
                MyProgressThread.Name = "Splash Screen";
                MyProgressThread.SetApartmentState(System.Threading.ApartmentState.STA);
                MyProgressThread.Start();
            }
            catch
            {
            }
        }

        public static void Close()
        {
            if (MyProgressThread == null && MyProgressForm == null)
                return;
            if (MyProgressForm != null)
            {
                try
                {
                    // The form was created on the splash thread, so Close is marshalled there
                    // through Invoke.
                    MyProgressForm.Invoke(new MethodInvoker(MyProgressForm.Close));
                }
                catch
                {
                }
                // Pumps the caller's messages and then waits half a second, which gives the splash
                // thread time to process the close before the thread is aborted.
                Application.DoEvents();
                System.Threading.Thread.Sleep(500);
            }
            if (MyProgressThread != null)
            {
                try
                {
                    MyProgressThread.Abort();
                }
                catch
                {
                }
                finally
                {
                    // The field is cleared in finally, so Show can start a new thread even when
                    // Abort throws.
                    MyProgressThread = null;
                }
            }
            if (MyProgressForm == null)
                return;
            try
            {
                MyProgressForm.Dispose();
            }
            catch
            {
            }
            try
            {
                // With the field cleared, Pause and Cancel return false and the property
                // forwarders stop passing values on.
                MyProgressForm = null;
            }
            catch
            {
            }
        }

        private static void ShowThread()
        {
            // Application.Run blocks this thread until the form closes. Between this assignment
            // and Load, the form's setters only store their values.
            MyProgressForm = new frmWorker();
            MyProgressForm.StatusInfo = _StatusInfo;
            MyProgressForm.TopMost = true;
            MyProgressForm.StartPosition = FormStartPosition.CenterScreen;
            Application.Run(MyProgressForm);
        }

        #endregion
    }

    internal class MyToolStrip : ToolStrip
    {
        /// <summary>
        /// The flag is static, so it is shared by every MyToolStrip instance rather than kept per
        /// strip.
        /// </summary>
        private static bool down;

        #region "Methods"

        /// <summary>
        /// When a 514 message arrives and down is false, a 513 copy goes to the base first, then
        /// the real 514 follows. Example: 514 with down false sends 513 to base, restores 514, and
        /// leaves down false. A 513 message sets down to true, so the next 514 passes through
        /// alone.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 514 && !down)
            {
                m.Msg = 513;
                base.WndProc(ref m);
                m.Msg = 514;
            }

            if (m.Msg == 513)
                down = true;
            if (m.Msg == 514)
                down = false;

            base.WndProc(ref m);
        }

        #endregion
    }
}
