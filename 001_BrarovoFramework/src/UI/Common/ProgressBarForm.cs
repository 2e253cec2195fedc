/*
 * A progress dialog that other threads can drive. The constructor captures the current
 * SynchronizationContext, and SetProgress and CloseProgress post their work to it instead of
 * touching controls directly. Pressing Cancel sets closingStarted, after which posted updates and
 * closes are dropped, while the button's Cancel DialogResult closes the dialog.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace Brarovo.Framework.UI.Common
{
    public class ProgressBarForm : DevExpress.XtraEditors.XtraForm, IProgressForm
    {
        private IContainer components;
        public DevExpress.XtraEditors.SimpleButton buttonCancel;
        public Label labelInfo;
        private DevExpress.XtraEditors.ProgressBarControl progress;
        private bool closingStarted;
        private readonly SynchronizationContext uiContext;
        
        public ProgressBarForm()
        {
            InitializeComponent();
            DialogResult = DialogResult.OK;
            // Captured from the constructing thread, so the form must be created on the UI thread;
            // elsewhere Current can be null and Post would throw.
            uiContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// Checked twice because the form can be cancelled or disposed between posting the action
        /// and running it.
        /// </summary>
        private void RunInUiThread(Action action)
        {
            if (closingStarted || this.IsDisposed)
            {
                return;
            }
            uiContext.Post(param =>
            {
                if (closingStarted || IsDisposed)
                {
                    return;
                }
                action.Invoke();
            }, null);
        }
        
        public void SetProgress(int position)
        {
            RunInUiThread(() =>
            {
                progress.Position = position;
                // The first positive position enables Cancel and brings the form to the front;
                // later calls find it enabled and skip this.
                if (position > 0 && !buttonCancel.Enabled)
                {
                    buttonCancel.Enabled = true;
                    Activate();
                }
            });
        }

        public void CloseProgress()
        {
            // Work that ends before the dialog is shown closes it once it shows; closing a form that
            // is not shown yet would dispose it under ShowDialog.
            RunInUiThread(() =>
            {
                if (Visible)
                    Close();
                else
                    Shown += (sender, args) => Close();
            });
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            closingStarted = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressBarForm));
            this.buttonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.labelInfo = new System.Windows.Forms.Label();
            this.progress = new DevExpress.XtraEditors.ProgressBarControl();
            ((System.ComponentModel.ISupportInitialize)(this.progress.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelInfo
            // 
            resources.ApplyResources(this.labelInfo, "labelInfo");
            this.labelInfo.Name = "labelInfo";
            // 
            // progress
            // 
            resources.ApplyResources(this.progress, "progress");
            this.progress.Name = "progress";
            ((RepositoryItem)this.progress.Properties).BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            // 
            // ProgressBarForm
            // 
            this.CancelButton = this.buttonCancel;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.progress);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressBarForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.progress.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
