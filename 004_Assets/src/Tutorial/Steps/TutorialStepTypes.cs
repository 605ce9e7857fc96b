/*
 * Supplies a tutorial step's presentation enums and the ITutorialStep contract. A step with an id
 * and a save-point flag is started, finished or cancelled, receives criteria, preconditions and
 * game actions, and reports through settable finish and error actions.
 */
using System.Collections;

namespace Tutorial.Steps
{
	public enum TutorialCharacterType
	{
		Gillie,
		Grub,
		Pelagia,
		Kaylinn,
		Thip,
		Taras,
		Lela,
		Trut,
		Twoskull,
		Jerrika,
		Dwarf,
		Empty
	}

	public enum TutorialCharacterPosition
	{
		Left,
		Right
	}

	public enum MessageBoxPosition
	{
		Top,
		Center,
		Bottom
	}

	public enum TileIndicatorType
	{
		Highground,
		Forest,
		Swamp,
		Village,
		Tower
	}

	public interface ITutorialStep
	{
		string _Id { get; }
		bool _IsSavePoint { get; }
		System.Action _OnFinish { get; set; }
		System.Action _OnError { get; set; }

		bool Start();
		void Finish();
		void Cancel();

		void AddCriteria(Criterias.IStepCompleteCriteria criteria);
		void ExecuteGameAction(TutorialGameAction action, string id);

		void AddPrecondition(Preconditions.ITutorialPrecondition precondition);
		/// <summary>
		/// Takes a non-generic IEnumerable, so the element types are not checked at compile time.
		/// </summary>
		void AddPreconditions(IEnumerable preconditions);
	}
}
