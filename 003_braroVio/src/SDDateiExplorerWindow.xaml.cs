/*
 * Browses the device's file system in a window with a folder tree and a file grid. Folders load
 * lazily: each tree node starts with a placeholder child, which is swapped for the device's
 * subfolder list on first expansion. Selecting a folder fills the grid from the device's
 * tab-separated file list. Double-clicking, deleting, uploading, syncing a local folder and
 * creating folders all send commands through MainPMSystem and then refresh the tree or the grid. A
 * node's Tag holds its device path, and the top node uses "root".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using braroVio.contr;
using umsr_port;
using umsr_port.Controls;
using static umsr_port.umsr_data;
using Application = System.Windows.Application;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace braroVio
{
	/// <summary>
	/// Interaktionslogik für DateiExplorerWindow.xaml
	/// </summary>
	public partial class SDDateiExplorerWindow : Window
	{
		private readonly TreeViewItem rootitem = new TreeViewItem();

		/// <summary>
		/// A null child marks a node whose subfolders have not been fetched yet, which also makes
		/// WPF show the expander arrow.
		/// </summary>
		private object dummyNode = null;

		ObservableCollection<fileentry> fl;
		public SDDateiExplorerWindow()
		{
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			rootitem.Header = "Device";
			rootitem.Tag = "root";
			rootitem.FontWeight = FontWeights.Normal;
			rootitem.Items.Add(dummyNode);
			rootitem.Expanded += folder_Expanded;
			foldersItem.Items.Add(rootitem);
		}

		private void folder_Expanded(object sender, RoutedEventArgs e)
		{
			var item = (TreeViewItem) sender;

			// Only a node that still holds only the placeholder is loaded, so expanding it again
			// does not query the device twice.
			if (item.Items.Count == 1 && item.Items[0] == dummyNode)
			{
				item.Items.Clear();
				try
				{
					string dl = MainPMSystem.command.FileGetDirList((string) item.Tag);
					var dirs = dl.Split('\n');
					string tag = "";
					// Children of the top node get the bare name as path, deeper ones get parent
					// path plus "/", e.g. "LOG" then "LOG/OLD".
					if (item.Tag.ToString() != "root")
					{
						tag = item.Tag + "/";
					}

					foreach (string dir in dirs)
					{
						// Empty lines and a bare "0" from the device are skipped as non-entries.
						if (dir.Length > 0 && dir != "0")
						{
							var subItem = new TreeViewItem();
							subItem.Header = dir.Substring(dir.LastIndexOf("\\") + 1);
							subItem.Tag = tag + dir;
							subItem.FontWeight = FontWeights.Normal;
							subItem.Items.Add(dummyNode);
							subItem.Expanded += folder_Expanded;
							item.Items.Add(subItem);
						}
					}
				}
				catch (Exception ex)
				{
					// kein Verzeichnis mehr
				}
			}
		}

		private void foldersItem_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			var folder = (TreeViewItem) foldersItem.SelectedItem;
			if (folder == null)
				return;

			// Rebuilds the grid from scratch on every selection; the refresh handlers call this
			// with null arguments, since it reads SelectedItem itself.
			string fi = MainPMSystem.command.FileGetFileList(folder.Tag.ToString());
			var files = fi.Split('\n');
			fl = new ObservableCollection<fileentry>();
			foreach (string file in files)
			{
				if (file != "0")
				{
					var l = file.Split('\t');
					// Each line must hold date, time, size and name separated by tabs; shorter
					// lines are skipped.
					if (l.Count() >= 4)
					{
						string x = folder.Tag.ToString();
						if (x == "root")
						{
							// "root".Substring(4) is empty, so files in the top folder get paths
							// like "/name".
							x = x.Substring(4);
						}

						var f = new fileentry()
						{
							name = l[3],
							date = l[0],
							time = l[1],
							size = l[2],
							dir = x
						};
						f.type = 0;
						string filename = f.name.ToLower();
						// The first matching extension wins, by substring: "data.bin" is 1,
						// "report.pdf" 2, "page.html" 3, and "trace.log" 4 through ".l".
						if (filename.IndexOf(".bin") >= 0)
						{
							f.type = 1;
						}
						else if (filename.IndexOf(".pdf") >= 0)
						{
							f.type = 2;
						}
						else if (filename.IndexOf(".htm") >= 0)
						{
							f.type = 3;
						}
						else if (filename.IndexOf(".l") >= 0)
						{
							f.type = 4;
						}

						fl.Add(f);
					}
				}
			}

			fileentryDataGrid.ItemsSource = fl;
		}

		private void fileentryDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Punkt anklicken -> Datei aufmachen
			var x = fileentryDataGrid.SelectedItem as fileentry;
			if (x == null)
				return;
			string y = x.dir + "/" + x.name;

			// The size from the listing is passed as the read length, so it must be a valid
			// integer.
			int filelen = int.Parse(x.size);
			byte[] filedata = MainPMSystem.pminterface.ReadFile(y, filelen);
			if (filedata == null)
			{
				MessageBox.Show((string) FindResource("Text_170413_115050"));
				return;
			}

			// Pruefen auf Logdaten

			if (x.type == 1)
			{
				// Type 1 opens the hex viewer and type 4 the log viewer; all other types are
				// offered for saving to a local file.
				var hvw = new HexViewerWindow();
				hvw.bindata = filedata;
				hvw.data = Encoding.Default.GetString(filedata);
				hvw.ShowDialog();
				return;
			}

			if (x.type == 4)
			{
				var hvw = new LogDatenViewerWindow();
				hvw.LogData = Encoding.Default.GetString(filedata);
				hvw.ShowDialog();
				return;
			}

			var sfd = new SaveFileDialog();
			sfd.Title = (string) FindResource("Text_170413_115149");

			sfd.FileName = x.name;

			bool? res = sfd.ShowDialog();
			if (res.HasValue && res.Value)
			{
				var fs = (FileStream) sfd.OpenFile();

				fs.Write(filedata, 0, filedata.Length);
				fs.Close();
			}
		}

		private void RemoveFileCM_Click(object sender, RoutedEventArgs e)
		{
			var x = fileentryDataGrid.SelectedItem as fileentry;
			if (x == null)
				return;
			MainPMSystem.command.FileDeleteFile(x.dir + "/" + x.name);
			// Removes only the grid entry; the tree is not reloaded.
			fl.Remove(x);
		}

		private void RemoveAllFileCM_Click(object sender, RoutedEventArgs e)
		{
			if (fl == null)
				return;

			foreach (var i in fl)
			{
				// alle löschen
				MainPMSystem.command.FileDeleteFile(i.dir + "/" + i.name);
			}

			fl.Clear();
		}

		private void DeleteDir_Click(object sender, RoutedEventArgs e)
		{
			var folder = (TreeViewItem) foldersItem.SelectedItem;
			if (folder == null)
			{
				MessageBox.Show((string) FindResource("Text_170413_115203"));
				return;
			}

			if (folder.Tag.ToString() == "root")
			{
				MessageBox.Show((string) FindResource("Text_170413_115215"));
				return;
			}

			var res = MessageBox.Show((string) FindResource("Text_170413_115230") + folder.Tag + (string) FindResource("Text_170413_115241"),
				(string) FindResource("Text_170413_115254"),
				MessageBoxButton.YesNo, MessageBoxImage.Warning);
			if (res == MessageBoxResult.Yes)
			{
				MainPMSystem.command.FileDeleteDir(folder.Tag.ToString(), "1");
				// Resetting the top node to the placeholder and calling the expansion handler
				// directly reloads the first tree level from the device.
				rootitem.Items.Clear();
				rootitem.Items.Add(dummyNode);
				folder_Expanded(rootitem, null);
				rootitem.IsSelected = true;
			}
		}

		private void UploadFileCM_Click(object sender, RoutedEventArgs e)
		{
			// hochladen aufs Device max 8 + 3 Zeichen aus Rechner

			var folder = (TreeViewItem) foldersItem.SelectedItem;
			if (folder == null)
			{
				MessageBox.Show((string) FindResource("Text_170413_115203"));
				return;
			}

			string tag = folder.Tag + "/";

			var openFileDialog1 = new OpenFileDialog();
			bool? result = openFileDialog1.ShowDialog();

			if (result == true)
			{
				string lfiles = openFileDialog1.FileName;
				var rfile = openFileDialog1.SafeFileName;
				// Names are cut down to 8 characters plus a 3-character extension with underscores
				// removed, e.g. "my_long_file.text" becomes "mylongfi.tex"; parts after a second
				// dot are dropped.
				string[] ar = rfile.Split('.');
				if (ar.Length > 0)
				{
					// Ist der Filename ?
					ar[0] = ar[0].Replace("_", "");
					if (ar[0].Length > 8)
					{
						ar[0] = ar[0].Substring(0, 8);
					}

					rfile = ar[0];
				}

				if (ar.Length > 1)
				{
					ar[1] = ar[1].Replace("_", "");

					if (ar[1].Length > 3)
					{
						ar[1] = ar[1].Substring(0, 3);
					}

					rfile = rfile + "." + ar[1];
				}

				// Files uploaded to the top folder get no path prefix.
				if (tag == "root/")
					tag = "";

				MainPMSystem.pminterface.WriteFile(lfiles, tag + rfile, 0x00);
				foldersItem_SelectedItemChanged(null, null);
			}
		}

		private void RefreshFileCM_Click(object sender, RoutedEventArgs e)
		{
			foldersItem_SelectedItemChanged(null, null);
		}


		private void CreateDirCM_Click(object sender, RoutedEventArgs e)
		{
			var x = new TextInputWindow();
			x.Label = (string) FindResource("Text_170413_115413");
			x.Text = "newDir";
			bool? res = x.ShowDialog();

			// The folder is checked only after the name dialog closes, so the name is asked for
			// even when nothing is selected.
			var folder = (TreeViewItem) foldersItem.SelectedItem;
			if (folder == null)
			{
				MessageBox.Show((string) FindResource("Text_170413_115203"));
				return;
			}

			string tag = folder.Tag + "/";
			if (res.HasValue && res.Value)
			{
				// Nach Unterstrich suchen
				x.Text = x.Text.Replace("_", "");
				x.Text = x.Text.Replace(" ", "");
				x.Text = x.Text.Replace("?", "");
				x.Text = x.Text.Replace("%", "");
				x.Text = x.Text.Replace("@", "");
				x.Text = x.Text.Replace("#", "");

				if (x.Text.Length <= 0)
				{
					MessageBox.Show((string) FindResource("Text_170413_115431"));
					return;
				}

				string dir = tag;
				// In the top folder the new name gets a leading "/", e.g. "/newDir", while
				// elsewhere it is "parent/newDir".
				if (dir == "root/") dir = "/";
				MainPMSystem.command.FileCreateDir(dir + x.Text);
				rootitem.Items.Clear();
				rootitem.Items.Add(dummyNode);
				folder_Expanded(rootitem, null);
			}
		}

		private void DirSyncCM_Click(object sender, RoutedEventArgs e)
		{
			// Verzeichnis vom Rechner hoch aufs Device zum Synchronisieren

			var folder = (TreeViewItem) foldersItem.SelectedItem;
			if (folder == null)
			{
				MessageBox.Show((string) FindResource("Text_170413_115203"));
				return;
			}

			string tag = folder.Tag + "/";

			var fd = new FolderBrowserDialog();
			System.Windows.Forms.DialogResult res = fd.ShowDialog();
			if (res != System.Windows.Forms.DialogResult.OK)
			{
				return;
			}

			// Only files directly in the chosen folder are uploaded, not subfolders, and each name
			// is shortened the same way as a single upload.
			foreach (var lfiles in Directory.GetFiles(fd.SelectedPath))
			{
				string rfile = Path.GetFileName(lfiles);
				string[] ar = rfile.Split('.');
				if (ar.Length > 0)
				{
					// Ist der Filename ?
					ar[0] = ar[0].Replace("_", "");
					if (ar[0].Length > 8)
					{
						ar[0] = ar[0].Substring(0, 8);
					}

					rfile = ar[0];
				}

				if (ar.Length > 1)
				{
					ar[1] = ar[1].Replace("_", "");

					if (ar[1].Length > 3)
					{
						ar[1] = ar[1].Substring(0, 3);
					}

					rfile = rfile + "." + ar[1];
				}

				if (tag == "root/")
					tag = "";

				MainPMSystem.pminterface.WriteFile(lfiles, tag + rfile, 0x00);
			}

			// Reloads the grid once after all files are written.
			foldersItem_SelectedItemChanged(null, null);
		}
	}
}
