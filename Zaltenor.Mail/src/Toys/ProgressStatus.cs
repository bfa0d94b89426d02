/*
 * The progress of a long job (a caption, the expected total and the steps done), and the event
 * arguments that carry a copy of it to a handler, which may set Canceled to stop the job.
 */
using System;

namespace Zaltenor.Toys {
	public class ProgressStatus {
		public string Text { get; set; }
		public long Total { get; set; }
		public long Step { get; set; }

		public void CopyTo(ProgressStatus to) {
			to.Text = Text;
			to.Total = Total;
			to.Step = Step;
		}
	}

	public class ProgressStatusEventArgs: EventArgs {
		private ProgressStatus _status = new ProgressStatus();

		public ProgressStatusEventArgs() {
		}

		public ProgressStatus Status {
			get { return _status; }
		}

		public bool Canceled { get; set; }

		public void Assign(ProgressStatus status) {
			status.CopyTo(_status);
		}
	}
}
