/*
 * Loads and saves the designer's block and label layout as XML held on the connected device under
 * CONF. Read prefers the compressed dsb.bin and falls back to plain dsg.xml. Save and SaveCompress
 * first copy each live control's canvas position and size into its entry through
 * UpdatePositionFromCtrl, then write compressed XML to dsb.bin. Errors in reading or saving are
 * logged and leave the lists as they were.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Serialization;
using DiagramDesigner;
using braroVio.contr;
using umsr_port;
using umsr_port.tools;
using static umsr_port.umsr_data;

namespace braroVio
{
	[System.Serializable]
	public class DesignerSettings
	{
		/// <summary>
		/// Public fields, so XmlSerializer writes and restores these three lists, and Read copies
		/// exactly these three from the deserialized instance.
		/// </summary>
		public ObservableCollection<desT> labellist = new ObservableCollection<desT>();
		public ObservableCollection<desB> blocklist = new ObservableCollection<desB>(); 
		public ObservableCollection<int> LabelConList = new ObservableCollection<int>();
		
		/// <summary>
		/// Both names are relative to the device's CONF folder: the XML name is only read as a
		/// fallback, and the .bin name is what Save writes.
		/// </summary>
		string remotename = "dsg.xml";
		string remotenamebin = "dsb.bin";

		/***********************************************/
		public DesignerSettings()
		{

		}

		/***********************************************/
		public DesignerSettings(int par)
		{
			try
			{
				Read();
			}
			catch (Exception ex)
			{
				// keine Einstellungen, alles ok
			}
			// An empty list after reading, whether no file or a failed read, is seeded with one
			// default desB per possible block.
			if (blocklist.Count == 0)
			{
				for (int i = 0; i < pmBlockFactory.MAX_UMSRBLOCK_COUNT; i++)
				{
					blocklist.Add(new desB());
				}
			}

			// Medical den neueren Kernel nachziehen
			if (blocklist.Count <= 250)
			{
				// Any list of 250 or fewer entries grows by 40: a stored list of 250 becomes 290,
				// and a freshly seeded list also grows if MAX_UMSRBLOCK_COUNT is 250 or less.
				for (int i = 0; i < 40; i++)
				{
					blocklist.Add(new desB());
				}
			}
		}

		/***********************************************/
		public void Read()
		{
			try
			{
				byte[] filedata =
					MainPMSystem.pminterface
						.ReadFile("CONF/" + remotenamebin, 0);

                // The binary file is treated as missing when null, shorter than 5 bytes, or when
                // its bytes contain the device's "Note: nicht vorhanden" reply text; only then is
                // the uncompressed XML file read instead.
                if (filedata == null || filedata.Length < 5
                    || Encoding.UTF8.GetString(filedata, 0, filedata.Length).IndexOf("Note: nicht vorhanden") >= 0)
                    filedata = MainPMSystem.pminterface.ReadFile("CONF/" + remotename, 0);
                else
                    filedata = DataTools.Decompress(filedata);

                string text = Encoding.UTF8.GetString(filedata, 0, filedata.Length);

				if (text.Length <= 0)
					return;
				if (text.IndexOf("Note: nicht vorhanden") >= 0)
					return;

				// Anything the device returns before the XML declaration is cut off, and text
				// without a declaration leaves the lists unchanged.
				int x = text.IndexOf("<?xml");
				if (x < 0)
					return;

				text = text.Substring(x, text.Length - x);
				using (var stream = new MemoryStream())
				{
					var xmls = new XmlSerializer(typeof(DesignerSettings));
					var xtr = new XmlTextReader(new StringReader(text));
					xtr.DtdProcessing = DtdProcessing.Prohibit;
					{
						xtr.Read();
					}

					stream.Close();
					// XmlSerializer builds the new instance through the parameterless constructor,
					// so deserializing does not call Read again.
					DesignerSettings st = (DesignerSettings) xmls.Deserialize(xtr);
					blocklist = st.blocklist;
					labellist = st.labellist;
					LabelConList = st.LabelConList;
				}
			}
			catch (Exception ex)
			{
				// gab keinen Block
				Logging.LogErr(ex.Message);
			}
		}

		/***********************************************/
		public void Save()
		{
			try
			{
				// Positions must be refreshed from the controls before serializing, or the stored
				// layout would be stale.
				UpdatePositionFromCtrl();

				var xmls = new XmlSerializer(typeof(DesignerSettings));

				using (var stream = new MemoryStream())
				{
					var xtr = new XmlTextWriter(stream, Encoding.UTF8);
					xmls.Serialize(xtr, this);

					xtr.Flush();

					var filedata = stream.ToArray();

					stream.Close();
					// Compressed output matches Read, which decompresses any dsb.bin of at least 5
					// bytes.
					byte[] filedatacomp = DataTools.Compress(filedata);
					umsr_port.umsr_data.MainPMSystem.pminterface
						.WriteByteArrayToRemoteFile(filedatacomp, "CONF/" + remotenamebin, 0x00);
				}
			}
			catch (Exception ex)
			{
				Logging.LogErr(ex.Message);
			}
		}

		/// <summary>
		/// Writes the same compressed dsb.bin that Save writes.
		/// </summary>
		public void SaveCompress()
		{
			try
			{
				UpdatePositionFromCtrl();

				var xmls = new XmlSerializer(typeof(DesignerSettings));

				using (var stream = new MemoryStream())
				{
					var xtr = new XmlTextWriter(stream, Encoding.UTF8);
					xmls.Serialize(xtr, this);

					xtr.Flush();

					var filedata = stream.ToArray();

					stream.Close();
					byte[] filedatacomp = DataTools.Compress(filedata);
					umsr_port.umsr_data.MainPMSystem.pminterface
						.WriteByteArrayToRemoteFile(filedatacomp, "CONF/" + remotenamebin, 0x00);
				}
			}
			catch (Exception ex)
			{
				Logging.LogErr(ex.Message);
			}
		}

		/***********************************************/
		public void UpdatePositionFromCtrl()
		{
			foreach (desB i in blocklist)
			{
				if (i.Item != null)
				{
					// A block placed on the canvas stores its left/top, rendered size and label
					// visibility.
					i.pos = new Point(Canvas.GetLeft(i.Item), Canvas.GetTop(i.Item));
					i.bs = new Size(i.Item.ActualWidth, i.Item.ActualHeight);
					i.sl = (i.Item as DesignerItem_Block).showlabel;
				}
				else
				{
					// Blocks without a control are stored with position (-1,-1), zero size and the
					// label hidden.
					i.pos = new Point(-1, -1);
					i.bs = new Size(0, 0);
					i.sl = false;
				}
			}

			foreach (desT i in labellist)
			{
				if (i.Item != null)
				{
					i.pos = new Point((double)i.Item.GetValue(Canvas.LeftProperty),
						(double)i.Item.GetValue(Canvas.TopProperty));
					i.bordersize = new Size(i.Item.ActualWidth, i.Item.ActualHeight);
				}
				else
				{
					i.pos = new Point(-1, -1);
				}
			}
		}
	}
}
