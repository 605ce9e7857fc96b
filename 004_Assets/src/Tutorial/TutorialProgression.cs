/*
 * Holds one tutorial batch's saved progress: its id, the last finished step and the finish time. A
 * finish time of 0 means not finished.
 */
namespace Tutorial {
	public class TutorialProgression {

		private string _tutorialBatchId;
		private string _lastStep;
		private int _finishedAt;

		public TutorialProgression (string id, string lastStep, int finishedAt) {
			_tutorialBatchId = id;
			_lastStep = lastStep;
			_finishedAt = finishedAt;
		}

		public string _TutorialBatchId {
			get { return _tutorialBatchId; }
		}

		public string _LastStep {
			get { return _lastStep; }
		}

		public int _FinishedAt {
			get { return _finishedAt; }
			set { _finishedAt = value; }
		}

		/// <summary>
		/// Any nonzero timestamp counts as finished, so a step-only entry created with 0 stays
		/// unfinished.
		/// </summary>
		public bool _Finished {
			get { return _finishedAt != 0; }
		}
	}
}
