using System;

namespace Hero.Controllers
{
	// What the expeditions screen asks of the expeditions controller.
	public interface IExpeditionActions
	{
		/// <summary>
		/// The outcome is reported through the callbacks, not a return value.
		/// </summary>
		void UnlockSlot( string slotId, Action onSuccess, Action onFail );
	}
}
