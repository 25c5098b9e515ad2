/*
 * Static helpers for WinForms screens, with no shared state between calls. Recursive walks
 * recolour group box captions and owner-draw tab headers. There are message box wrappers,
 * DataGridView tools for sorting, row numbering and duplicate purging, a split container builder
 * and a recursive enable switch. Win32 calls attach or allocate a console. Two size helpers
 * stretch one control over another.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;


namespace Common.GUI
{
	//***********************************************************************
	//
	// GUIUtil class
	//
	//***********************************************************************
	public class GUIUtil
	{
		[DllImport("kernel32.dll", EntryPoint = "AllocConsole", SetLastError = true)]
		static extern bool AllocConsole();

		[DllImport("kernel32.dll", EntryPoint = "FreeConsole", SetLastError = true)]
		static extern bool FreeConsole();    


		//***********************************************************************
		[DllImport("kernel32", EntryPoint = "AttachConsole", SetLastError = true)]
		static extern bool AttachConsole(Int32 dwProcessId);
    
		/// <summary>
		/// Together with GetWindowThreadProcessId, this lets ShowApplicationConsole find which
		/// process owns the window the user is looking at.
		/// </summary>
		[DllImport("user32.dll")]
		static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll", SetLastError = true)]
		static extern uint GetWindowThreadProcessId(IntPtr hWnd, out Int32 lpdwProcessId);


		//***********************************************************************
		public static void SetTabControlHeaderColor(Control containingControl)
		{
			// special colorization for Tab Pages
			if(containingControl is TabControl)
			{
				TabControl tabControl = (TabControl)containingControl;
				// DrawItem only fires in an owner-draw mode, so without this the handler below
				// would never run.
				tabControl.DrawMode = TabDrawMode.OwnerDrawFixed;
				// Each call subscribes one more handler to the same control, so call this once per
				// TabControl.
				tabControl.DrawItem += new DrawItemEventHandler(TabControlDrawItem);
			}

			// recurse to all group boxes and child controls
			foreach(Control childControl in containingControl.Controls)
			{
				// Recursion only enters GroupBox, TabControl and TabPage children, so a tab
				// control nested inside a Panel or other container is not reached.
				if(childControl is GroupBox || childControl is TabControl || childControl is TabPage)
					SetTabControlHeaderColor(childControl);
			}

		}
		//***********************************************************************
		private static void TabControlDrawItem(object sender, DrawItemEventArgs e)
		{
			Color unselectedText = Color.White;
			Color selectedText = SystemColors.Highlight;

			TabControl tabControl = (TabControl)sender;
			TabPage page = tabControl.TabPages[e.Index];
			Rectangle headerRect = tabControl.GetTabRect(e.Index);

			// textBrush fills the header background and selectTextBrush draws the caption; for an
			// unselected tab that is white background with highlight-coloured text.
			SolidBrush textBrush = new SolidBrush(unselectedText);
			SolidBrush selectTextBrush = new SolidBrush(selectedText);

			StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap);
			stringFormat.Alignment = StringAlignment.Center;
			stringFormat.LineAlignment = StringAlignment.Center;

			// A selected tab swaps the two colours and grows its rectangle by 2 pixels on each
			// side, so a 60x20 header at (10,0) becomes 64x24 at (8,-2).
			if(Convert.ToBoolean(e.State & DrawItemState.Selected))
			{
				// selected tab
				textBrush.Color = selectedText;
				selectTextBrush.Color = unselectedText;

				headerRect.Inflate(2, 2);
			}

			// For side tabs the drawing is rotated about the header centre so the caption runs
			// along the tab's long edge.
			if(tabControl.Alignment == TabAlignment.Left || tabControl.Alignment == TabAlignment.Right)
			{
				float angle = 90;

				if(tabControl.Alignment == TabAlignment.Left)
					angle = 270;

				PointF p = new PointF(headerRect.Left+(headerRect.Width/2), headerRect.Top+(headerRect.Height/2));

				e.Graphics.TranslateTransform(p.X, p.Y);
				e.Graphics.RotateTransform(angle);
				// The rectangle is rebuilt around the new origin with width and height swapped. A
				// 20x60 header at (0,10) has centre (10,40) and becomes (-30,-10) sized 60x20 in
				// rotated space.
				headerRect = new Rectangle(-(headerRect.Height/2), -(headerRect.Width/2), headerRect.Height, headerRect.Width);
			}

			e.Graphics.FillRectangle(textBrush, headerRect);
			e.Graphics.DrawString(page.Text, e.Font, selectTextBrush, headerRect, stringFormat);
			// Resets the translate and rotate so later drawing on this Graphics is not shifted.
			e.Graphics.ResetTransform();

			// clean up
			textBrush.Dispose();
			selectTextBrush.Dispose();
			stringFormat.Dispose();
		}

		//***********************************************************************
		public static void SetGroupBoxHeaderColor(Control containingControl)
		{
			// With no colour given, group box captions use the highlight colour and every other
			// control gets the standard control text colour.
			DoSetGroupBoxHeaderColor(containingControl, SystemColors.Highlight, SystemColors.ControlText);
		}

		//***********************************************************************
		public static void SetGroupBoxHeaderColor(Control containingControl, Color color)
		{
			// The container's own ForeColor is read once, before recursion, and used to restore
			// all non-container children.
			DoSetGroupBoxHeaderColor(containingControl, color, containingControl.ForeColor);
		}

		//***********************************************************************
		private static void DoSetGroupBoxHeaderColor(Control containingControl, Color color, Color originalColor)
		{
			// Only GroupBox captions take the new colour. ForeColor is ambient in WinForms, so
			// child controls would inherit it unless set explicitly, which the else branch below
			// does.
			if(containingControl is GroupBox)
				containingControl.ForeColor = color;

			foreach(Control childControl in containingControl.Controls)
			{
				if(childControl is GroupBox || childControl is TabControl || childControl is TabPage)
					DoSetGroupBoxHeaderColor(childControl, color, originalColor);
				else
					childControl.ForeColor = originalColor; 
			}
		}

		//***********************************************************************
		public static void MessageBoxInfo(string caption, string text)
		{
			// The wrappers take caption first, while MessageBox.Show takes text first, so the
			// arguments are swapped here.
			MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
		}

		//***********************************************************************
		public static DialogResult MessageBoxDecide(string caption, string text)
		{
			// Returns Yes, No or Cancel; Yes is the default button.
			return MessageBox.Show(text, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
		}

		// for simpler dialog boxes
		public static DialogResult MessageBoxDecideYesNo(string caption, string text)
		{
			return MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
		}

		//***********************************************************************
		public static void MessageBoxWarn(string caption, string text)
		{
			MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
		}

		//***********************************************************************
		public static void MessageBoxError(string caption, string text)
		{
			MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
		}

		//***********************************************************************
		public static void SimpleAboutBox(string appNameVersionString, string description, string companyName)
		{
			// The year comes from the clock at call time, giving a body of description, a blank
			// line, then company name, year and rights notice.
			MessageBoxInfo("About " + appNameVersionString, description + "\n\n" + companyName + " " + System.DateTime.Today.Year.ToString() + ".  All rights reserved.");
		}

		//***********************************************************************
		public static void EnableDataGridViewSort(DataGridView dataGridView, bool isEnabled)
		{
			int i;

			// NotSortable stops column header clicks from re-sorting the rows.
			for(i=0; i<dataGridView.Columns.Count; i++)
				dataGridView.Columns[i].SortMode = isEnabled ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
		}

		//***********************************************************************
		public static void NumberDataGridViewRows(DataGridView dataGridView)
		{
			int row;

			// Row headers are numbered from 1. Rows.Count includes the new-row placeholder when
			// the grid shows one, so it is numbered too.
			for(row=0; row<dataGridView.Rows.Count; row++)
				dataGridView.Rows[row].HeaderCell.Value = (row+1).ToString();
		}

		//***********************************************************************
		public static void CommitDataGridViewChanges(DataGridView dataGridView)
		{
			// Pushes the cell being edited into its Value so the comparisons below see what was
			// typed.
			dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		//***********************************************************************
		public static void PurgeDataGridView(DataGridView dataGridView, int startColumn, int endColumn, bool isAnyColumnMatching)
		{
			bool isMatch;
			DataGridViewRow row1, row2;
			int rowIndex1, rowIndex2, colIndex;
			string string1, string2;
			bool isDuplicateFound;

			// make sure the edited value is committed first
			CommitDataGridViewChanges(dataGridView);

			// Each row is compared with every later row and, on a match, the earlier row is
			// removed, so the last of a set of duplicates survives.
			for(rowIndex1=0; rowIndex1<dataGridView.Rows.Count; rowIndex1++)
			{
				row1 = dataGridView.Rows[rowIndex1];

				isDuplicateFound = false;
				// The inner loop stops once row1 has been removed, because that row no longer
				// exists.
				for(rowIndex2=(rowIndex1+1); !isDuplicateFound && (rowIndex2<dataGridView.Rows.Count); rowIndex2++)
				{
					row2 = dataGridView.Rows[rowIndex2];

					// Any mode: two rows match if any one column in the inclusive range
					// startColumn..endColumn is equal. Example: with A=(1,x), B=(2,x), C=(1,y) and
					// range 0..1, A is removed for sharing x with B, then B and C are kept. With a
					// range where startColumn exceeds endColumn, this mode matches nothing.
					if(isAnyColumnMatching)
					{
						isMatch = false;
						for(colIndex=startColumn; !isMatch && (colIndex<=endColumn); colIndex++)
						{
							// get values
							if(row1.Cells[colIndex].Value == null)
								string1 = "";
							else
								string1 = row1.Cells[colIndex].Value.ToString().Trim();

							if(row2.Cells[colIndex].Value == null)
								string2 = "";
							else
								string2 = row2.Cells[colIndex].Value.ToString().Trim();

							// test for match
							if(string1 == string2)
								isMatch = true;
						}
					}
					else
					{
						// All mode: every column in the range must be equal. Values are compared
						// as trimmed strings with null read as empty, so " a" equals "a" and null
						// equals "".
						isMatch = true;
						for(colIndex=startColumn; isMatch && (colIndex<=endColumn); colIndex++)
						{
							// get values
							if(row1.Cells[colIndex].Value == null)
								string1 = "";
							else
								string1 = row1.Cells[colIndex].Value.ToString().Trim();

							if(row2.Cells[colIndex].Value == null)
								string2 = "";
							else
								string2 = row2.Cells[colIndex].Value.ToString().Trim();

							// test for match
							if(string1 != string2)
								isMatch = false;
						}
					}

					if(isMatch)
					{
						dataGridView.Rows.RemoveAt(rowIndex1);
						// After the increment the same index is checked again; it now holds the
						// row that shifted up.
						rowIndex1--;	// we need to recheck this row
						isDuplicateFound = true;
					}
				}
			}

			// renumber the first column
			for(rowIndex1=0; rowIndex1<dataGridView.Rows.Count; rowIndex1++)
				dataGridView.Rows[rowIndex1].HeaderCell.Value = (rowIndex1+1).ToString();
		}

		//***********************************************************************
		public static SplitContainer AddSplitContainer(Control splitContainerOwner, Control control1, Control control2, Orientation orientation)
		{
			SplitContainer splitContainer = new SplitContainer();
			// Layout is suspended while the container is docked and filled, and
			// ResumeLayout(false) then resumes without forcing an immediate layout pass.
			splitContainer.Panel1.SuspendLayout();
			splitContainer.Panel2.SuspendLayout();
			splitContainer.SuspendLayout();

			splitContainerOwner.Controls.Add(splitContainer);

			splitContainer.Dock = DockStyle.Fill;
			splitContainer.Orientation = orientation;

			// child controls
			control1.Dock = DockStyle.Fill;
			splitContainer.Panel1.Controls.Add(control1);

			control2.Dock = DockStyle.Fill;
			splitContainer.Panel2.Controls.Add(control2);

			splitContainer.Panel1.ResumeLayout(false);
			splitContainer.Panel2.ResumeLayout(false);
			splitContainer.ResumeLayout(false);

			// Returned so the caller can adjust properties such as splitter distance.
			return splitContainer;
		}

		//***********************************************************************
		public static void EnableTabControl(TabControl tabControl, bool isEnabled)
		{
			int i;

			// Each page is walked rather than the TabControl itself, so the tab headers stay
			// clickable.
			for(i=0; i<tabControl.TabPages.Count; i++)
				EnableControl(tabControl.TabPages[i], isEnabled);
		}

		//***********************************************************************
		public static void EnableControl(Control containingControl, bool isEnabled)
		{
			foreach(Control childControl in containingControl.Controls)
			{
				// Only controls with no children are switched, so containers such as group boxes
				// stay enabled while their contents change. An empty container counts as a leaf.
				if(childControl.Controls.Count == 0)
					childControl.Enabled = isEnabled;
				else
					EnableControl(childControl, isEnabled);
			}
		}


		//***********************************************************************
		public static void ShowApplicationConsole(string applicationDescription)
		{
			Int32 procId;
			// When started from a command prompt, that prompt's window is normally in the
			// foreground, so its console is reused; any other foreground process leads to a new
			// console.
			IntPtr parentHwnd = GetForegroundWindow();

			GetWindowThreadProcessId(parentHwnd, out procId);
			Process p = Process.GetProcessById(procId);

			// The process name comparison is exact and case-sensitive.
			if(p.ProcessName == "cmd")
				AttachConsole(p.Id);
			else
				AllocConsole();

			Console.WriteLine();
			Console.WriteLine(applicationDescription);
			Console.WriteLine();
		}

		//***********************************************************************
		public static void CloseApplicationConsole(bool isExitingApplicationOnClose)
		{
			// Detaches from whichever console ShowApplicationConsole attached or allocated.
			FreeConsole();

			// optionally close the application
			if(isExitingApplicationOnClose)
				Application.Exit();
		}

		// properly overlaps the child rectangle
		//***********************************************************************
		public static Size MakeVertOverlappingSize(Control overlappingControl, Control overlappedControl)
		{
			// Height reaches from the top of the overlapping control to the bottom of the
			// overlapped one. Example: Y=10 and height 50 over a control at Y=70 with height 30
			// gives 50+30+(70-60)=90, ending at 100.
			return new Size(overlappingControl.Size.Width,
				overlappingControl.Size.Height + 
					overlappedControl.Size.Height + 
					(overlappedControl.Location.Y - (overlappingControl.Location.Y + overlappingControl.Size.Height)));
		}

		// properly overlaps the child rectangle
		//***********************************************************************
		public static Size MakeHorizOverlappingSize(Control overlappingControl, Control overlappedControl)
		{
			// Horizontal counterpart: width reaches the right edge of the overlapped control, and
			// height is kept.
			return new Size(overlappingControl.Size.Width + 
				overlappedControl.Size.Width + 
				(overlappedControl.Location.X - (overlappingControl.Location.X + overlappingControl.Size.Width)),
				overlappingControl.Size.Height);
		}
	}
}
