using System;
using System.Drawing;
using System.Windows.Forms;
using JalviNor.Forms.Functionality;
using JalviNor.Framework;
using DorvoTia.Properties.values;

namespace JalviNor.Forms.Common
{
    /// <summary>
    /// Shows how far an operation (backup, restore, wipe, download) has come: the data type
    /// in work with its count, the file, and the overall count. Progress shows and updates it.
    /// </summary>
    public class ProgressScreen : WsForm
    {
        #region Fields
        private Label _LabelOperation;
        private Label _LabelType;
        private ProgressBar _ProgressCurrent;
        private Label _LabelCurrent;
        private Label _LabelFile;
        private ProgressBar _ProgressOverall;
        private Label _LabelOverall;
        #endregion

        #region Constructor
        public ProgressScreen()
        {
            InitializeComponent();
            Text = Resources.AppTitle;
            SetProgress(new ProgressInfo());
        }

        private void InitializeComponent()
        {
            _LabelOperation = NewLabel("_LabelOperation", 10F, FontStyle.Bold, ContentAlignment.MiddleCenter);
            _LabelType = NewLabel("_LabelType", 9F, FontStyle.Regular, ContentAlignment.MiddleLeft);
            _LabelCurrent = NewLabel("_LabelCurrent", 8F, FontStyle.Regular, ContentAlignment.MiddleRight);
            _LabelFile = NewLabel("_LabelFile", 8F, FontStyle.Regular, ContentAlignment.MiddleLeft);
            _LabelOverall = NewLabel("_LabelOverall", 8F, FontStyle.Regular, ContentAlignment.MiddleRight);
            _ProgressCurrent = new ProgressBar();
            _ProgressCurrent.Name = "_ProgressCurrent";
            _ProgressOverall = new ProgressBar();
            _ProgressOverall.Name = "_ProgressOverall";

            SuspendLayout();
            BackColor = Color.White;
            Controls.Add(_LabelOperation);
            Controls.Add(_LabelType);
            Controls.Add(_ProgressCurrent);
            Controls.Add(_LabelCurrent);
            Controls.Add(_LabelFile);
            Controls.Add(_ProgressOverall);
            Controls.Add(_LabelOverall);
            Name = "ProgressScreen";
            ResumeLayout(false);
        }

        private static Label NewLabel(string name, float size, FontStyle style, ContentAlignment align)
        {
            Label label = new Label();
            label.Name = name;
            label.Font = new Font("Microsoft Sans Serif", size, style);
            label.TextAlign = align;
            return label;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Shows the state of the operation
        /// </summary>
        internal void SetProgress(ProgressInfo info)
        {
            _LabelOperation.Text = OperationText(info.Operation);
            _LabelType.Text = info.Operation == Operation.SelroLorDownload || info.Operation == Operation.None
                ? "" : TypeText(info.Type);
            SetBar(_ProgressCurrent, _LabelCurrent, info.CurrentCount, info.CurrentTotal);
            _LabelFile.Text = info.FileName == null ? "" : info.FileName;
            SetBar(_ProgressOverall, _LabelOverall, info.OverallCount, info.OverallTotal);
        }

        private static void SetBar(ProgressBar bar, Label label, int count, int total)
        {
            if (total <= 0)
            {
                bar.Maximum = 1;
                bar.Value = 0;
                label.Text = "";
                return;
            }
            bar.Maximum = total;
            bar.Value = Math.Max(0, Math.Min(count, total));
            label.Text = count + " / " + total;
        }

        private static string OperationText(Operation operation)
        {
            switch (operation)
            {
                case Operation.Backup:
                    return Resources.Main_OperationBackup;
                case Operation.Restore:
                    return Resources.Main_OperationRestore;
                case Operation.Wipe:
                    return Resources.Main_OperationWipe;
                default:
                    return Resources.Backup_WaitMsg;
            }
        }

        private static string TypeText(DataTypes type)
        {
            switch (type)
            {
                case DataTypes.Contacts:
                    return Resources.DataTypesScreen_Contacts;
                case DataTypes.Sms:
                    return Resources.DataTypesScreen_SMS;
                case DataTypes.Calendar:
                    return Resources.DataTypesScreen_Calendar;
                case DataTypes.CallLogs:
                    return Resources.DataTypesScreen_CallLogs;
                case DataTypes.Photos:
                    return Resources.MediaUploadScreen_Photos;
                case DataTypes.Videos:
                    return Resources.MediaUploadScreen_Videos;
                default:
                    return type.ToString();
            }
        }
        #endregion

        #region Overrides
        protected override void OnResize(EventArgs e)
        {
            if (_LabelOperation != null)
            {
                int width = Math.Max(0, ClientSize.Width - 20);
                _LabelOperation.Bounds = new Rectangle(10, 20, width, 24);
                _LabelType.Bounds = new Rectangle(10, 60, width, 20);
                _ProgressCurrent.Bounds = new Rectangle(10, 82, width, 16);
                _LabelCurrent.Bounds = new Rectangle(10, 100, width, 16);
                _LabelFile.Bounds = new Rectangle(10, 118, width, 32);
                _ProgressOverall.Bounds = new Rectangle(10, 160, width, 16);
                _LabelOverall.Bounds = new Rectangle(10, 178, width, 16);
            }
            base.OnResize(e);
        }
        #endregion
    }
}
