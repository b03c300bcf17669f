/*
 * Shows a scrollable single-column table with one clickable button for each listed file that
 * exists, optionally filtered by extension and capped in number. AddFilenames rebuilds the stored
 * name list, then Create disposes the old child controls, wraps each name in a FileInfo, orders
 * the list by OrderFilelist and adds one fixed-height row per file plus a trailing auto-size row.
 * All buttons share one icon dictionary, which is emptied on each rebuild. A click stores the
 * button's filename in SelectedFilename and raises FileClick. MaxFiles, FilterByExt and
 * OrderFilelist only affect the next AddFilenames call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Brimeto.Rw.UI.Forms.Comparer;


namespace Brimeto.Rw.UI.Forms
{
	/// <summary>
	/// Control shows files.
	/// </summary>
	public class FileListview : TableLayoutPanel
	{
		#region NotifyEvents of Class To Client
		/// <summary>
		/// All objects of this class generate this event
		/// </summary>
		private event FileClickEventHandler onFileClick;

		/// <summary>
		/// Called by FileSelected Property and generate an event
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnFileSelected(FileClickEventArgs e)
		{
			// The null-conditional call makes raising the event a no-op when nobody has
			// subscribed.
			onFileClick?.Invoke(this, e);
		}
		#endregion NotifyEvents of Class To Client


		#region Fields
		/// <summary>
		/// Caching all the icons, because creating one is pretty expensive.
		/// </summary>
		private Dictionary<string, Icon> _IconList = new Dictionary<string, Icon>(10);

		/// <summary>
		/// List with all names of files in folder.
		/// </summary>
		private List<string> _Filenames = new List<string>();
		#endregion Fields

		#region Constructor
		public FileListview()
		{
			OrderFilelist = OrderFileInfo.None;
			SelectedFilename = "";
			CellPaint += new TableLayoutCellPaintEventHandler(tableLayoutPanel_CellPaint);
			ColumnCount = 1;
			AutoScroll = true;
			HoverColor = Color.FromArgb(220, 237, 249);
			RowHeight = 50;
			// Any negative value means no limit.
			MaxFiles = -1;
			FilterByExt = "";
		}
		#endregion Constructor

		#region Methods

		/// <summary>
		/// The counter counts only accepted files, so MaxFiles caps how many are shown, not how
		/// many are examined. For example, MaxFiles 2 with [missing, a, b, c] keeps a and b. The
		/// cap applies in input order, before any sorting.
		/// </summary>
		public void AddFilenames(List<string> filenameList)
		{
			_Filenames.Clear();
			int c = 0;
			foreach (string f in filenameList)
			{
				// show all files
				if ((MaxFiles < 0) || (c < MaxFiles))
				{
					if (File.Exists(f) && MatchesFilter(f))
					{
						_Filenames.Add(f);
						c++;
					}
				}
			}

			Create();
		}

		/// <summary>
		/// A null or empty filter accepts everything. Otherwise this is a case-insensitive suffix
		/// test, so ".txt" matches "A.TXT", and "txt" would also match "notatxt".
		/// </summary>
		private bool MatchesFilter(string filename)
		{
			return String.IsNullOrEmpty(FilterByExt) ||
					filename.EndsWith(FilterByExt, StringComparison.InvariantCultureIgnoreCase);
		}

		[DesignerSerializationVisibility(
			   DesignerSerializationVisibility.Hidden)]
		public int MaxFiles { get; set; }

		[DesignerSerializationVisibility(
			   DesignerSerializationVisibility.Hidden)]
		public string FilterByExt { get; set; }

		/// <summary>
		/// Set order before add file liste
		/// </summary>
		[DesignerSerializationVisibility(
				DesignerSerializationVisibility.Hidden)]
		public OrderFileInfo OrderFilelist { get; set; }


		private void Create()
		{
			// The controls are copied to an array first because disposing a control removes it
			// from the live collection being enumerated. Controls.Clear on its own removes the
			// controls without disposing them.
			Control[] oldControls = Controls.Cast<Control>().ToArray();
			Controls.Clear();
			foreach (Control oldControl in oldControls)
			{
				oldControl.Dispose();
			}
			RowStyles.Clear();
			if (_Filenames != null)
			{
				if (_Filenames.Count > 0)
				{
					// Heights below 10 are raised to 10, and the raised value is written back to
					// RowHeight.
					if (RowHeight < 10)
					{
						RowHeight = 10;
					}

					// The extra row is the trailing AutoSize row added after the loop. It takes
					// the leftover space, so file rows keep their absolute height.
					this.RowCount = _Filenames.Count + 1;

					List<FileInfo> fileInfoList = new List<FileInfo>(_Filenames.Count);
					// create FileInfo list
					foreach (string filename in _Filenames)
					{
						FileInfo fileInfo = new FileInfo(filename);
						fileInfoList.Add(fileInfo);
					}

					// how to sort filelist
					SortList(fileInfoList);

					int c = 0;
					_IconList.Clear();
					foreach (FileInfo fileInfo in fileInfoList)
					{
                        FileInfoButton fileInfoButton = new FileInfoButton(_IconList);
                        fileInfoButton.Dock = DockStyle.Fill;
                        fileInfoButton.FileInfo = fileInfo;
                        fileInfoButton.Location = new System.Drawing.Point(0, 0);
                        fileInfoButton.Name = "fileInfoButton" + c.ToString();
                        // Because Dock is Fill, the cell decides the final size, so this only sets
                        // the starting width and height.
                        fileInfoButton.Size = new System.Drawing.Size(716, RowHeight);
                        fileInfoButton.TabIndex = c + 1;
                        fileInfoButton.Text = "File";
                        fileInfoButton.UseSelectable = true;
                        fileInfoButton.UseVisualStyleBackColor = true;
                        fileInfoButton.Click += new EventHandler(buttonFileInfo_Click);
                        fileInfoButton.FlatAppearance.MouseOverBackColor = HoverColor;

						// The post-increment places this button in row c and then advances the
						// counter. TabIndex therefore runs one ahead of the row index.
						Controls.Add(fileInfoButton, 0, c++);
						RowStyles.Add(new RowStyle(SizeType.Absolute, RowHeight));

					}

					RowStyles.Add(new RowStyle(SizeType.AutoSize));
				}
			}
		}

		/// <summary>
		/// With None, and any other value, the filtered input order is kept. Reversed flips that
		/// input order rather than a sorted order.
		/// </summary>
		private void SortList(List<FileInfo> fileInfoList)
		{
			switch (OrderFilelist)
			{
				case OrderFileInfo.LastWriteAccessFirst:
					fileInfoList.Sort(new SortByLastFileInfoFirst());
					break;

				case OrderFileInfo.Reversed:
					fileInfoList.Reverse();
					break;
			}
		}
		#endregion Methods

		#region Properties
		[Category("Appearance")]
		[Description("Height of entries")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DefaultValue(60)]
		public int RowHeight { get; set; }

		private void tableLayoutPanel_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
		{
			// Draws a light separator along the top of every row except the first, inset 20 pixels
			// on each side. Because the trailing auto-size row counts too, a line also appears
			// below the last file.
			if ((e.Row > 0) && (Controls.Count > 1))
			{
				int offset = 20;

				Point upperLeft = new Point(e.CellBounds.Location.X + offset,
											e.CellBounds.Location.Y);
				Point upperRight = new Point(e.CellBounds.Right - offset,
										e.CellBounds.Top);

				e.Graphics.DrawLine(Pens.LightGray, upperLeft, upperRight);
			}
		}

		/// <summary>
		/// Returns selected filename
		/// </summary>
		public string SelectedFilename { get; private set; }

		private void buttonFileInfo_Click(object sender, EventArgs e)
		{
			FileInfoButton fileInfoButton = sender as FileInfoButton;
			// The name is reset first, so a sender that is not a FileInfoButton produces an empty
			// name. The event is raised in both cases.
			SelectedFilename = "";
			if (fileInfoButton != null)
			{
				SelectedFilename = fileInfoButton.Filename;
			}

			OnFileSelected(new FileClickEventArgs(SelectedFilename));
		}
		#endregion Properties

		#region Public Properties
		/// <summary>
		/// Hovereffect color
		/// </summary>
		[Category("Appearance")]
		[Description("Color of hovereffect")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DefaultValue(null)]
		public Color HoverColor { get; set; }
		#endregion Public Properties

		#region Public Events
		/// <summary>
		/// The FileClicked event occurs when the user click on a button with filename displayed.
		/// </summary> 
		[Category("Mouse")]
		[Description("Returns selected filename")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event FileClickEventHandler FileClick
		{
			// Subscriptions are forwarded to the private event that OnFileSelected invokes.
			add { onFileClick += value; }
			remove { onFileClick -= value; }
		}
		#endregion Public Events

		#region Component Designer generated code
		private void InitializeComponent()
		{
			SuspendLayout();
			// 
			// FileListview
			// 
			ResumeLayout(false);
		}
		#endregion Component Designer generated code
	}
}
