/*
 * The library's example: given a mail file, it collects the file's headers with
 * MailManager.CollectHeaders, printing the progress and each header; shows the first message in a
 * window with HeaderInfoControl and LinkInfoControl; saves it beside the file with SaveMail
 * ("<file>_first.eml", or the file's own extension for an MSG, MHT or EML copied as it is) and
 * ExportBodyHTML ("<file>_first.html", inline images beside it). A file that can't be read is shown
 * in ProblemFileForm.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Zaltenor.Mail;
using Zaltenor.Mail.Controls;

namespace Zaltenor.Mail.Example {
	static class Program {
		[STAThread]
		static int Main(string[] args) {
			if (args.Length != 1) {
				Console.WriteLine("Usage: mono Example.exe <mail file (PST, OST, MBOX, EML, MSG, MHT)>");
				return 2;
			}
			string path = Path.GetFullPath(args[0]);
			Application.EnableVisualStyles();

			MailManager manager = new MailManager();
			bool failed = false;
			manager.ProgressStep += (s, e) =>
				Console.WriteLine("{0} {1}/{2}", e.Status.Text, e.Status.Step, e.Status.Total);
			manager.ProgressException += (s, e) => {
				failed = true;
				Console.WriteLine("Can't read {0}: {1}", e.Path, e.Exception.Message);
				using (ProblemFileForm form = new ProblemFileForm(e.Path))
					form.ShowDialog();
			};

			List<MailHeader> headers = new List<MailHeader>();
			manager.CollectHeaders(new string[] { path }, headers);
			foreach (MailHeader h in headers)
				Console.WriteLine("{0} | From: {1} | To: {2} | {3}", h.Subject, h.From, h.To,
					h.HasSubmitTime ? h.SubmitTime.ToString("yyyy-MM-dd HH:mm") : "");
			if (headers.Count == 0)
				return failed ? 1 : 0;

			MailHeader first = headers[0];
			string saved = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + "_first");
			// SaveMail writes PST, OST and MBOX messages as EML and copies a single-file message as it is.
			string ext = first.SourceFormat == MailFileFormat.PST || first.SourceFormat == MailFileFormat.MBOX ? ".eml" : Path.GetExtension(first.SourcePath);
			File.Delete(saved + ext);
			manager.SaveMail(first, saved + ext);
			using (MailItem item = manager.LoadMail(first))
				item.ExportBodyHTML(saved + ".html");
			Console.WriteLine("Saved {0}{1} and {0}.html", saved, ext);

			Form window = new Form();
			window.Text = "Zaltenor.Mail example: " + Path.GetFileName(path);
			window.ClientSize = new System.Drawing.Size(420, 270);
			HeaderInfoControl header = new HeaderInfoControl("yyyy-MM-dd HH:mm");
			header.Dock = DockStyle.Top;
			header.Header = first;
			LinkInfoControl link = new LinkInfoControl();
			link.Dock = DockStyle.Top;
			link.Link = first;
			window.Controls.Add(link);
			window.Controls.Add(header);
			Application.Run(window);
			return 0;
		}
	}
}
