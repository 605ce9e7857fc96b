/*
 * Portrait used during army setup. It adds placement state on top of the base wrapper: regiments
 * with no troops or on expedition are disabled when shown, and placed regiments are disabled as
 * well. IsPlaceable combines the placed flag with the regiment's stack size and expedition state.
 */
namespace BattleView
{
	public class RegimentArmySetupPortraitWidget : ARegimentPortraitWidgetWrapper
	{
		private bool isPlacedOnBattlefield;

		public override void Show(HeroUI.IUnityResourceInstantiator uiFactory, HeroUI.Presenter.Objects.IRegimentPresenter regiment, HeroUI.Widgets.RegimentDisplayOptions regimentPortraitDisplayOptions, string category = null)
		{
			base.Show(uiFactory, regiment, regimentPortraitDisplayOptions, category);

			portrait.name = "PortraitButton_" + regiment.Id;

			// disable portrait if its stack size is <= 0
			if (regiment.CurrentStackSize <= 0 || regiment.OnExpedition)
			{
				ShowAsDisabled();
			}
		}

		public void ShowAsSelected()
		{
			portrait.Select();
		}

		public void ShowAsDeselected()
		{
			portrait.Deselect();
		}

		public void MarkAsPlacedOnBattlefield(bool isPlaced)
		{
			isPlacedOnBattlefield = isPlaced;
			if (isPlaced)
			{
				ShowAsDisabled();
			}
			else
			{
				// Removing a unit from the field re-enables its portrait even if the regiment is
				// empty or away; IsPlaceable still rejects such regiments.
				ShowAsEnabled();
			}
		}

		private void ShowAsDisabled()
		{
			portrait.Disable();
		}

		private void ShowAsEnabled()
		{
			portrait.Enable();
		}

		public bool IsPlaceable()
		{
			return !isPlacedOnBattlefield && Regiment.CurrentStackSize > 0 && !Regiment.OnExpedition;
		}
	}
}
