namespace JalviNor.Forms.Functionality
{
    #region Namespaces


    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using System.IO;
    using JalviNor.Framework;
    using JalviNor.Framework.Commands;
    using JalviNor.Utils;
    using JalviNor.Forms.Common;
    using System.Text.RegularExpressions;
    using Properties = DorvoTia.Properties;
    #endregion

    /// <summary>
    /// The photo and video upload screen
    /// </summary>
    public partial class PhotoScreen : WsForm
    {
        #region declarations

        private MenuItem _MenuItemBack;
        private MenuItem _MenuItemOptions;
        private MenuItem _MenuItemSelect;
        private MenuItem _MenuItemView;
        private MenuItem _MenuItemNewImages;
        private MenuItem _MenuItemUploadedImages;
        private MenuItem _MenuItemUploadSelected;
        private MenuItem _MenuItemUploadAll;
        private MenuItem _MenuItemUploadEmail;
        private MenuItem _MenuItemDelete;
        private MenuItem _MenuItemHelp;
        private WsListView _ListView;
        private ImageList _ImageList;
        private MenuItem _MenuItemRefresh;
        //
        private bool addedHandler = false;
        private System.Windows.Forms.MainMenu mainMenu1;
        private MenuItem _MenuItemRemove;
        private object _Sync = new object();
        private bool _IsDisposed = false;
        #endregion

        #region enums
        public enum Mode
        {
            Photos = 0,
            Videos,
        }
        #endregion

        #region backing fields
        private Mode mode;
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public PhotoScreen(Mode mode)
        {
            InitializeComponent();
            _MenuItemOptions.MenuItems.Remove(_MenuItemUploadEmail);
            this.mode = mode;

            this._MenuItemBack.Text = Properties.values.Resources.Back;
            this._MenuItemOptions.Text = Properties.values.Resources.Options;
            this._MenuItemSelect.Text = Properties.values.Resources.Select;
            this._MenuItemView.Text = Properties.values.Resources.PhotoScreen_View;
            this._MenuItemNewImages.Text = Properties.values.Resources.PhotoScreen_NewImages;
            this._MenuItemUploadedImages.Text = Properties.values.Resources.PhotoScreen_UploadedImages;
            this._MenuItemUploadSelected.Text = Properties.values.Resources.PhotoScreen_UploadSelected;
            this._MenuItemUploadAll.Text = Properties.values.Resources.PhotoScreen_UploadAll;
            this._MenuItemUploadEmail.Text = Properties.values.Resources.PhotoScreen_UploadAndEmail;
            this._MenuItemDelete.Text = Properties.values.Resources.PhotoScreen_DeleteFromDevice;
            this._MenuItemRemove.Text = Properties.values.Resources.PhotoScreen_RemoveFromList;
            this._MenuItemHelp.Text = Properties.values.Resources.Help;
            this._MenuItemRefresh.Text = Properties.values.Resources.PhotoScreen_Refresh;

            this._ListView.Background = Properties.values.Resources.backgroundl;
            this._ListView.SelectionBackground = Utility.GetSelectionBackground();
            if (mode == Mode.Photos)
                this.Text = Properties.values.Resources.AppTitle + " " + Properties.values.Resources.PhotoScreen_TitlePhotos;
            else
                this.Text = Properties.values.Resources.AppTitle + " " + Properties.values.Resources.PhotoScreen_TitleVideos;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        /// <summary>
        /// Checks to see if we have images/videos or the images/videos are selected
        /// </summary>
        public void TestSelection()
        {
            lock (this._Sync)
            {
                if (!this._IsDisposed)
                {
                    bool anySelected = false;
                    foreach (WsListItem item in _ListView.Items)
                    {
                        if (item.isChecked)
                        {
                            anySelected = true;
                            break;
                        }
                    }
                    if (_ListView.Items.Count == 0 || _MenuItemUploadedImages.Checked)
                        _MenuItemUploadAll.Enabled = false;
                    else
                        _MenuItemUploadAll.Enabled = true;
                    if (!anySelected)
                    {
                        _MenuItemUploadSelected.Enabled = false;
                        _MenuItemUploadEmail.Enabled = false;
                        _MenuItemRemove.Enabled = false;
                        this._MenuItemDelete.Enabled = false;
                        _MenuItemUploadEmail.MenuItems.Clear();
                    }
                    else
                    {
                        //Disable the upload selected if in Uploaded view. Else the files would get duplicated
                        if (!_MenuItemUploadedImages.Checked)
                            _MenuItemUploadSelected.Enabled = true;
                        _MenuItemRemove.Enabled = true;
                        _MenuItemDelete.Enabled = true;
                        if (_MenuItemNewImages.Checked)
                        {
                            _MenuItemUploadEmail.Enabled = true;
                            _MenuItemUploadEmail.MenuItems.Clear();
                            string[] emails = UIConfig.GetPastEmails();
                            if (emails.Length > 0)
                            {
                                foreach (string email in emails)
                                {
                                    MenuItem emailItem = new MenuItem();
                                    emailItem.Text = email;
                                    emailItem.Click += new EventHandler(_EmailMenuItem_Click);
                                    this._MenuItemUploadEmail.MenuItems.Add(emailItem);
                                }
                                MenuItem otherEmailItem = new MenuItem();
                                otherEmailItem.Text = Properties.values.Resources.PhotoScreen_SendToOtherEmail;
                                otherEmailItem.Click += new EventHandler(_MenuItemUploadEmail_Click);
                                this._MenuItemUploadEmail.Click -= new EventHandler(_MenuItemUploadEmail_Click);
                                this.addedHandler = false;
                                this._MenuItemUploadEmail.MenuItems.Add(otherEmailItem);
                            }
                            else if (!this.addedHandler)
                            {
                                this.addedHandler = true;
                                this._MenuItemUploadEmail.Click += new EventHandler(_MenuItemUploadEmail_Click);
                            }
                        }
                        else
                        {
                            _MenuItemUploadEmail.Enabled = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Called when the user selects an email account
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _EmailMenuItem_Click(object sender, EventArgs e)
        {
            if (Utility.IsOperationInProgress())
                return;
            if (JalviNor.Utils.Phone.IsSIMNotReady(true, Properties.values.Resources.SIMError_General))
                return;
            JalviNor.Forms.Common.WaitScreen wscreen = null;
            MenuItem tmi = (MenuItem)sender;

            try
            {
                wscreen = new WaitScreen(WaitScreen.WaitMode.None);
                wscreen.Prompt = Properties.values.Resources.Backup_WaitMsg;
                wscreen.Show();
                wscreen.BringToFront();
                JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, wscreen.Text));
                JalviNor.Framework.Commands.Backup bk = new Backup();
                if (mode == Mode.Photos)
                    bk.Photos = true;
                else
                    bk.Videos = true;
                bk.Files = this.GetSelectedFiles();
                bk.waitScreen = wscreen;
                bk.Start();
            }
            catch (Exception ex)
            {
                if (wscreen != null)
                    wscreen.Stop();
                Logger.LogException(ex);
            }
        }
        /// <summary>
        /// Removes all non-shared photos
        /// </summary>
        private void ClearImageList()
        {
            lock (this._Sync)
            {
                if (!this._IsDisposed)
                {
                    Logger.Log("EXEC: Entered ClearImageList()");
                    foreach (Image im in this._ImageList.Images)
                    {
                        if (im != Properties.values.Resources.photos && im != Properties.values.Resources.video_blue)
                            im.Dispose();
                    }
                    this._ImageList.Images.Clear();
                    Logger.Log("EXEC: Exit ClearImageList()");
                }
            }
        }
        /// <summary>
        /// Reloads the Photo list
        /// </summary>
        public void ImageRefresh()
        {
            try
            {
                lock (this._Sync)
                {
                    if (!this._IsDisposed)
                    {
                        Logger.Log("EXEC: Entered ImageRefresh()");
                        string[] FileNames = null;
                        if (this._MenuItemNewImages.Checked)
                            FileNames = mode == Mode.Photos ? this.GetNewImageNames() : this.GetNewVideoNames();
                        else
                            FileNames = mode == Mode.Photos ? this.GetUploadedImageNames() : GetUploadedVideoNames();
                        Logger.Log("EXEC: Got images");
                        Cursor.Current = Cursors.WaitCursor;
                        int i = 0;
                        Application.DoEvents();

                        this._ListView.Items.Clear();
                        this.ClearImageList();
                        Application.DoEvents();
                        Logger.Log("EXEC: Cleared all objects images");
                        if (mode == Mode.Videos)
                        {
                            this._ImageList.Images.Add(Properties.values.Resources.video_blue);
                            this._ListView.MaskColor = Color.FromArgb(184, 0, 0);
                            Logger.Log("EXEC: Added video image");
                        }
                        else
                        {
                            this._ImageList.Images.Add(Properties.values.Resources.photos);
                            this._ListView.MaskColor = Color.FromArgb(184, 0, 0);
                            Logger.Log("EXEC: Added photos image");
                        }
                        bool bigDevice = ((this.Width >= 480) || ((this.Width < 480) && (this.Height >= 480)));
                        if (bigDevice)
                        {
                            Logger.Log("EXEC: Changing image size to 100,100");
                            this._ImageList.ImageSize = new Size(100, 100);
                            Logger.Log("EXEC: Changed image size to 100,100");
                        }
                        this._ListView.ImageList = this._ImageList;
                        Logger.Log("EXEC: Set image list");
                        foreach (string FileName in FileNames)
                        {
                            FileInfo fi = new FileInfo(FileName);
                            if (fi.Exists)
                            {
                                try
                                {
                                    if (!this._IsDisposed)
                                    {
                                        this._ListView.Items.Add(new WsListItem(
                                            i, fi.Name, string.Format(Properties.values.Resources.PhotoScreen_SizeFormat, fi.Length / 1024), false, fi.FullName));
                                        Logger.Log("EXEC: Added new item, calling Refresh()");
                                        this._ListView.Refresh();
                                        Logger.Log("EXEC: Added new item, called Refresh()");
                                    }
                                    Application.DoEvents();
                                }
                                finally
                                {
                                    Cursor.Current = Cursors.Default;
                                }
                            }
                        }
                        if (FileNames.Length > 0)
                        {
                            this._ListView.SelectedIndex = 0;
                        }
                        Cursor.Current = Cursors.Default;
                        this._ListView.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
        /// <summary>
        /// Release the memory objects
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            lock (this._Sync)
            {
                if (!this._IsDisposed)
                {
                    Logger.Log("EXEC: PhotoScreen.Dispose() entered");
                    this.ClearImageList();
                    Logger.Log("EXEC: ClearImageList() 'done");
                    this._ListView.Dispose();
                    Logger.Log("EXEC: _ListView.Dispose() 'done");
                    base.Dispose(disposing);
                    Logger.Log("EXEC: PhotoScreen.Dispose() exit");
                    this._IsDisposed = true;
                }
            }
        }
        /// <summary>
        /// Gets the uploaded photo names
        /// </summary>
        /// <returns></returns>
        private string[] GetUploadedImageNames()
        {
            if (!Directory.Exists(FileSystem.SelroLor + "Uploaded\\Photo"))
                return new string[0];

            string[] fNames = Utility.GetFilesRecursive(FileSystem.SelroLor + "Uploaded\\Photo");
            ArrayList arrRes = new ArrayList();
            for (int i = 0; i < fNames.Length; i++)
            {
                StreamReader sr = null;
                try
                {
                    sr = new StreamReader(fNames[i]);
                    string txt = sr.ReadToEnd();
                    string path = Regex.Match(txt, "<Path>(.*?)</Path>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value;
                    path += "\\" + Regex.Match(txt, "<Name>(.*?)</Name>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value;
                    sr.Close();
                    if (!File.Exists(path))
                        File.Delete(fNames[i]);
                    else
                        arrRes.Add(path);
                }
                catch
                {
                    if (sr != null)
                        sr.Close();
                    File.Delete(fNames[i]);
                }
            }
            return (string[])arrRes.ToArray(typeof(string));
        }

        /// <summary>
        /// Gets the new (not yet uploaded) image names: the photos the file watcher keeps a copy of
        /// </summary>
        private string[] GetNewImageNames()
        {
            return GetNewNames("Photo");
        }

        private string[] GetNewVideoNames()
        {
            return GetNewNames("Video");
        }

        /// <summary>
        /// The files of a kind ("Photo", "Video") whose watcher's copies are in the backup folder
        /// </summary>
        internal static string[] GetNewNames(string kind)
        {
            ArrayList arrRes = new ArrayList();
            if (Directory.Exists(FileSystem.SelroLorBackup + kind))
                foreach (string meta in Utility.GetFilesRecursive(FileSystem.SelroLorBackup + kind))
                {
                    string txt = File.ReadAllText(meta);
                    string path = Path.Combine(Regex.Match(txt, "<Path>(.*?)</Path>").Groups[1].Value, Regex.Match(txt, "<Name>(.*?)</Name>").Groups[1].Value);
                    if (File.Exists(path))
                        arrRes.Add(path);
                }
            return (string[])arrRes.ToArray(typeof(string));
        }

        public override void ItemRefresh()
        {
            Logger.Log("EXEC: PhotoScreen ItemRefresh() entered");
            this.ImageRefresh();
            Logger.Log("EXEC: PhotoScreen ItemRefresh() called ImageRefresh()");
            this.TestSelection();
            Logger.Log("EXEC: PhotoScreen ItemRefresh() called TestSelection()");
            Logger.Log("EXEC: PhotoScreen ItemRefresh() exit");
        }
        /// <summary>
        /// Gets the uploaded video names
        /// </summary>
        /// <returns></returns>
        private string[] GetUploadedVideoNames()
        {
            if (!Directory.Exists(FileSystem.SelroLor + "Uploaded\\Video"))
                return new string[0];

            string[] fNames = Utility.GetFilesRecursive(FileSystem.SelroLor + "Uploaded\\Video");
            ArrayList arrRes = new ArrayList();
            for (int i = 0; i < fNames.Length; i++)
            {
                StreamReader sr = null;
                try
                {
                    sr = new StreamReader(fNames[i]);
                    string txt = sr.ReadToEnd();
                    string path = Regex.Match(txt, "<Path>(.*?)</Path>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value;
                    path += "\\" + Regex.Match(txt, "<Name>(.*?)</Name>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value;
                    sr.Close();
                    if (!File.Exists(path))
                        File.Delete(fNames[i]);
                    else
                        arrRes.Add(path);
                }
                catch { if (sr != null) sr.Close(); File.Delete(fNames[i]); }

            }
            return (string[])arrRes.ToArray(typeof(string));
        }
        #region Windows generated code
        /// <summary>
        /// Re-initialize
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this._MenuItemBack = new System.Windows.Forms.MenuItem();
            this._MenuItemOptions = new System.Windows.Forms.MenuItem();
            this._MenuItemSelect = new System.Windows.Forms.MenuItem();
            this._MenuItemView = new System.Windows.Forms.MenuItem();
            this._MenuItemNewImages = new System.Windows.Forms.MenuItem();
            this._MenuItemUploadedImages = new System.Windows.Forms.MenuItem();
            this._MenuItemRefresh = new System.Windows.Forms.MenuItem();
            this._MenuItemUploadSelected = new System.Windows.Forms.MenuItem();
            this._MenuItemUploadAll = new System.Windows.Forms.MenuItem();
            this._MenuItemUploadEmail = new System.Windows.Forms.MenuItem();
            this._MenuItemDelete = new System.Windows.Forms.MenuItem();
            this._MenuItemRemove = new System.Windows.Forms.MenuItem();
            this._MenuItemHelp = new System.Windows.Forms.MenuItem();
            this._ImageList = new System.Windows.Forms.ImageList();
            this._ListView = new WsListView();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this._MenuItemBack);
            this.mainMenu1.MenuItems.Add(this._MenuItemOptions);
            // 
            // _MenuItemBack
            // 
            this._MenuItemBack.Text = Properties.values.Resources.Back;
            this._MenuItemBack.Click += new System.EventHandler(this._MenuItemBack_Click);
            // 
            // _MenuItemOptions
            // 
            this._MenuItemOptions.MenuItems.Add(this._MenuItemSelect);
            this._MenuItemOptions.MenuItems.Add(this._MenuItemView);
            this._MenuItemOptions.MenuItems.Add(this._MenuItemRefresh);
            this._MenuItemOptions.MenuItems.Add(this._MenuItemUploadSelected);
            this._MenuItemOptions.MenuItems.Add(this._MenuItemUploadAll);
            this._MenuItemOptions.MenuItems.Add(this._MenuItemUploadEmail);
            this._MenuItemOptions.MenuItems.Add(this._MenuItemDelete);
            this._MenuItemOptions.MenuItems.Add(this._MenuItemRemove);
            this._MenuItemOptions.MenuItems.Add(this._MenuItemHelp);
            this._MenuItemOptions.Text = Properties.values.Resources.Options;
            this._MenuItemOptions.Popup += new System.EventHandler(this._MenuItemOptions_Popup);
            // 
            // _MenuItemSelect
            // 
            this._MenuItemSelect.Text = Properties.values.Resources.Select;
            this._MenuItemSelect.Click += new System.EventHandler(this._MenuItemSelect_Click);
            // 
            // _MenuItemView
            // 
            this._MenuItemView.MenuItems.Add(this._MenuItemNewImages);
            this._MenuItemView.MenuItems.Add(this._MenuItemUploadedImages);
            this._MenuItemView.Text = Properties.values.Resources.PhotoScreen_View;
            // 
            // _MenuItemNewImages
            // 
            this._MenuItemNewImages.Checked = true;
            this._MenuItemNewImages.Text = Properties.values.Resources.PhotoScreen_NewImages;
            this._MenuItemNewImages.Click += new System.EventHandler(this._MenuItemNewImages_Click);
            // 
            // _MenuItemUploadedImages
            // 
            this._MenuItemUploadedImages.Text = Properties.values.Resources.PhotoScreen_UploadedImages;
            this._MenuItemUploadedImages.Click += new System.EventHandler(this._MenuItemUploadedImages_Click);
            // 
            // _MenuItemRefresh
            // 
            this._MenuItemRefresh.Text = Properties.values.Resources.PhotoScreen_Refresh;
            this._MenuItemRefresh.Click += new System.EventHandler(this._MenuItemRefresh_Click);
            // 
            // _MenuItemUploadSelected
            // 
            this._MenuItemUploadSelected.Text = Properties.values.Resources.PhotoScreen_UploadSelected;
            this._MenuItemUploadSelected.Click += new System.EventHandler(this._MenuItemUploadSelected_Click);
            // 
            // _MenuItemUploadAll
            // 
            this._MenuItemUploadAll.Text = Properties.values.Resources.PhotoScreen_UploadAll;
            this._MenuItemUploadAll.Click += new System.EventHandler(this._MenuItemUploadAll_Click);
            // 
            // _MenuItemUploadEmail
            // 
            this._MenuItemUploadEmail.Text = Properties.values.Resources.PhotoScreen_UploadAndEmail;
            // 
            // _MenuItemDelete
            // 
            this._MenuItemDelete.Text = Properties.values.Resources.PhotoScreen_DeleteFromDevice;
            this._MenuItemDelete.Click += new System.EventHandler(this._MenuItemDelete_Click);
            // 
            // _MenuItemRemove
            // 
            this._MenuItemRemove.Text = Properties.values.Resources.PhotoScreen_RemoveFromList;
            this._MenuItemRemove.Click += new System.EventHandler(this._MenuItemRemove_Click);
            // 
            // _MenuItemHelp
            // 
            this._MenuItemHelp.Text = Properties.values.Resources.Help;
            this._MenuItemHelp.Click += new System.EventHandler(this._MenuItemHelp_Click);
            // 
            // _ImageList
            // 
            this._ImageList.ImageSize = new System.Drawing.Size(44, 44);
            // 
            // _ListView
            // 
            this._ListView.BackColor = System.Drawing.Color.White;
            this._ListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this._ListView.FontDescription = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold);
            this._ListView.ForeColor = System.Drawing.Color.Black;
            this._ListView.ImageList = this._ImageList;
            this._ListView.Location = new System.Drawing.Point(3, 13);
            this._ListView.MaskColor = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this._ListView.Name = "_ListView";
            this._ListView.ShowChecked = true;
            this._ListView.Size = new System.Drawing.Size(200, 200);
            this._ListView.TabIndex = 0;
            this._ListView.Text = "_ListView";
            this._ListView.ItemActivated += new System.EventHandler(this._ListView_ItemActivated);
            // 
            // PhotoScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this._ListView);
            this.ForeColor = System.Drawing.Color.Black;
            this.Menu = this.mainMenu1;
            this.Name = Properties.values.Resources.PhotoScreen_Title;
            this.Text = Properties.values.Resources.AppTitle + " " + Properties.values.Resources.PhotoScreen_Title;
            this.Resize += new System.EventHandler(this.PhotoScreen_Resize);
            this.GotFocus += new System.EventHandler(this.PhotoScreen_GotFocus);
            this.ResumeLayout(false);

        }
        #endregion

        #region Actions

        /// <summary>
        /// Options menu opening
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _MenuItemOptions_Popup(object sender, EventArgs e)
        {
            WsListItem item = _ListView.SelectedItem;
            if (item != null)
            {
                this._MenuItemSelect.Text = item.isChecked ? Properties.values.Resources.Unselect : Properties.values.Resources.Select;
            }
        }

        private void PhotoScreen_Resize(object sender, EventArgs e)
        {
            _ListView.Width = this.Width;
            _ListView.Height = this.Height;
            _ListView.Left = 0;
            _ListView.Top = 0;
        }

        private void PhotoScreen_GotFocus(object sender, EventArgs e)
        {
            _ListView.Focus();
        }

        /// <summary>
        /// Called when uploaded images have to be viewed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _MenuItemUploadedImages_Click(object sender, EventArgs e)
        {
            Logger.Log("EXEC: _MenuItemUploadedImages_Click()");
            if (this._MenuItemUploadedImages.Checked)
                return;
            this._MenuItemNewImages.Checked = false;
            this._MenuItemUploadedImages.Checked = true;

            this._MenuItemUploadAll.Enabled = false;
            this._MenuItemUploadEmail.Enabled = false;
            this._MenuItemUploadSelected.Enabled = false;

            Logger.Log("EXEC: Calling ImageRefresh()");
            this.ImageRefresh();
            Logger.Log("EXEC: Calling TestSelection()");
            this.TestSelection();
            Logger.Log("EXEC: Exit _MenuItemUploadedImages_Click()");
        }


        private void _MenuItemNewImages_Click(object sender, EventArgs e)
        {
            Logger.Log("EXEC: _MenuItemNewImages_Click()");
            if (this._MenuItemNewImages.Checked)
                return;
            this._MenuItemNewImages.Checked = true;
            this._MenuItemUploadedImages.Checked = false;

            this._MenuItemUploadAll.Enabled = true;
            this._MenuItemUploadEmail.Enabled = true;
            this._MenuItemUploadSelected.Enabled = true;

            Logger.Log("EXEC: Calling ImageRefresh()");
            this.ImageRefresh();
            Logger.Log("EXEC: Calling TestSelection()");
            this.TestSelection();
            Logger.Log("EXEC: Exit _MenuItemNewImages_Click()");
        }


        private void _MenuItemBack_Click(object sender, EventArgs e)
        {
            Close();
        }


        private void _MenuItemRefresh_Click(object sender, EventArgs e)
        {
            Logger.Log("EXEC: _MenuItemRefresh_Click()");
            Logger.Log("EXEC: Calling ImageRefresh()");
            this.ImageRefresh();
            Logger.Log("EXEC: Calling TestSelection()");
            this.TestSelection();
            Logger.Log("EXEC: Exit _MenuItemRefresh_Click()");
        }


        private void _MenuItemSelect_Click(object sender, EventArgs e)
        {
            WsListItem item = _ListView.SelectedItem;
            if (item != null)
            {
                item.isChecked = !item.isChecked;
                this.TestSelection();
                _ListView.Refresh();
            }
        }


        private void _ListView_ItemActivated(object sender, EventArgs e)
        {
            WsListItem item = _ListView.SelectedItem;
            if (item != null)
            {
                this.TestSelection();
            }

        }

        /// <summary>
        /// Gets a string[] of selected file names
        /// </summary>
        /// <returns></returns>
        private string[] GetSelectedFiles()
        {
            ArrayList list = new ArrayList();
            foreach (WsListItem item in _ListView.Items)
            {
                if (item.isChecked)
                {
                    list.Add(item.itemData);
                }
            }
            return (string[])list.ToArray(typeof(string));
        }
        /// <summary>
        /// Called when Upload and Email is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _MenuItemUploadEmail_Click(object sender, EventArgs e)
        {
        }

        private void _MenuItemUploadSelected_Click(object sender, EventArgs e)
        {
            if (JalviNor.Utils.Phone.IsSIMNotReady(true, Properties.values.Resources.SIMError_General))
                return;
            JalviNor.Forms.Common.WaitScreen wscreen = null;

            try
            {
                if (Utility.IsOperationInProgress())
                    return;
                wscreen = new WaitScreen(WaitScreen.WaitMode.None);
                wscreen.Prompt = Properties.values.Resources.Backup_WaitMsg;
                wscreen.Show();
                wscreen.BringToFront();
                JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, wscreen.Text));
                JalviNor.Framework.Commands.Backup bk = new Backup();

                bk.Direction = CommandDirection.None;
                if (mode == Mode.Photos)
                    bk.Photos = true;
                else
                    bk.Videos = true;
                string[] files = this.GetSelectedFiles();
                if (files.Length == 0)
                {
                    wscreen.Stop();

                    NotificationForm notifForm = new NotificationForm(
                        Properties.values.Resources.PhotoScreen_NoFilesSelected, Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Info);
                    notifForm.Show();
                    notifForm.BringToFront();
                    JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, notifForm.Text));
                    return;
                }
                bk.Files = files;
                bk.waitScreen = wscreen;
                bk.Start();
            }
            catch (Exception ex)
            {
                if (wscreen != null)
                    wscreen.Stop();
                Logger.LogException(ex);
            }
        }


        private void _MenuItemDelete_Click(object sender, EventArgs e)
        {
            NotificationForm notifForm = new NotificationForm(
                    Properties.values.Resources.PhotoScreen_DeletePrompt, Properties.values.Resources.AppTitle,
                    NotificationForm.NotificationType.Question);
            notifForm.HasResult += new EventHandler(this.f_HasResultDelete);
            notifForm.Show();
            notifForm.BringToFront();
            JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, notifForm.Text));
        }

        private void f_HasResultDelete(object sender, EventArgs e)
        {
            NotificationForm notifForm = (NotificationForm)sender;
            DialogResult result = notifForm.DialogResult;
            if (result == DialogResult.Yes)
            {
                string[] files = this.GetSelectedFiles();
                foreach (string file in files)
                {
                    try
                    {
                        if (File.Exists(file))
                            File.Delete(file);
                    }
                    catch
                    {
                    }
                }
                this.ImageRefresh();
                this.TestSelection();
            }
        }

        private void _MenuItemHelp_Click(object sender, EventArgs e)
        {
            Utility.ShowHelp();
        }

        private void _MenuItemUploadAll_Click(object sender, EventArgs e)
        {
            if (Utility.IsOperationInProgress())
                return;
            if (JalviNor.Utils.Phone.IsSIMNotReady(true, Properties.values.Resources.SIMError_General))
                return;
            JalviNor.Forms.Common.WaitScreen wscreen = null;
            try
            {
                wscreen = new WaitScreen(WaitScreen.WaitMode.None);
                wscreen.Prompt = Properties.values.Resources.Backup_WaitMsg;
                wscreen.Show();
                wscreen.BringToFront();
                JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, wscreen.Text));
                JalviNor.Framework.Commands.Backup bk = new Backup();
                bk.Direction = CommandDirection.None;
                if (mode == Mode.Photos)
                    bk.Photos = true;
                else
                    bk.Videos = true;
                bk.waitScreen = wscreen;
                bk.Start();
            }
            catch (Exception ex)
            {
                if (wscreen != null)
                    wscreen.Stop();
                Logger.LogException(ex);
            }
        }


        private void _MenuItemRemove_Click(object sender, EventArgs e)
        {
            NotificationForm notifForm = new NotificationForm(
                    Properties.values.Resources.PhotoScreen_RemovePrompt, Properties.values.Resources.AppTitle,
                    NotificationForm.NotificationType.Question);
            notifForm.HasResult += new EventHandler(this.f_HasResultRemove);
            notifForm.Show();
            notifForm.BringToFront();
            JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, notifForm.Text));
        }

        private void f_HasResultRemove(object sender, EventArgs e)
        {
            NotificationForm notifForm = (NotificationForm)sender;
            DialogResult result = notifForm.DialogResult;


            Application.DoEvents();
            if (result == DialogResult.Yes)
            {
                string[] files = this.GetSelectedFiles();
                foreach (string file in files)
                {
                    Application.DoEvents();
                    try
                    {
                        string fileHash = SHA.GetSHA1Hash(file.ToLower());
                        
                        string location = "";
                        if (mode == Mode.Photos)
                        {
                            if (this._MenuItemUploadedImages.Checked)
                            {
                                location = FileSystem.SelroLor + "Uploaded\\Photo\\";
                            }
                            else if (this._MenuItemNewImages.Checked)
                            {
                                location = FileSystem.SelroLorBackup + "Photo\\";
                            }
                        }
                        else if (mode == Mode.Videos)
                        {
                            if (this._MenuItemUploadedImages.Checked)
                            {
                                location = FileSystem.SelroLor + "Uploaded\\Video\\";
                            }
                            else if (this._MenuItemNewImages.Checked)
                            {
                                location = FileSystem.SelroLorBackup + "Video\\";
                            }
                        }
                        string name = Utility.FindFileRecursive(location, fileHash + "_0");
                        if (name.Length > 0)
                        {
                            File.Delete(name);

                            FileInfo fileInf = new FileInfo(file);
                            if (mode == Mode.Photos && this._MenuItemNewImages.Checked)
                            {
                                int photosCount = JalviNor.Framework.Store.GetI("PHOTOSCOUNT");
                                long photosSize = JalviNor.Framework.Store.GetL("PHOTOSSIZE");
                                photosCount--;
                                photosSize = photosSize - fileInf.Length;
                                Store.Set("PHOTOSCOUNT", photosCount);
                                Store.Set("PHOTOSSIZE", photosSize);
                            }
                            else if (mode == Mode.Videos && this._MenuItemNewImages.Checked)
                            {
                                int videosCount = JalviNor.Framework.Store.GetI("VIDEOSCOUNT");
                                long videosSize = JalviNor.Framework.Store.GetL("VIDEOSSIZE");
                                videosCount--;
                                videosSize = videosSize - fileInf.Length;
                                Store.Set("VIDEOSCOUNT", videosCount);
                                Store.Set("VIDEOSSIZE", videosSize);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                this.ImageRefresh();
                this.TestSelection();
            }
        }
        #endregion
    }
}
