/*
 * A UI state that promotes a regiment when it is entered and shows what the promotion brings, in a
 * view that is created on first entry and reused after that. Entry stores the promotion, builds
 * the view if needed, asks the action presenter to promote, then shows or hides the rarity and
 * ability widgets before showing the view. The view's close button closes the state and then runs
 * the promotion's OnFinished callback. Exiting only hides the view.
 */
using System.Linq;
using HeroUI.Presenter;
using UnityEngine;

namespace HeroUI.Screens.Barracks
{
    public class RegimentPromotionScreen : IUIStateHandler<PromotionInformation>
    {
        private RegimentPromotionScreenView _view;
        private IUIExecutor _uiStateMachine;
        private IActionPresenter _actionPresenter;
        private PromotionInformation _promotion;

        public RegimentPromotionScreen(IViewPresenter viewPresenter, IUIExecutor uiStateMachine, IUnityResourceInstantiator uiFactory, IActionPresenter actionPresenter)
        {
            _uiStateMachine = uiStateMachine;
            _actionPresenter = actionPresenter;
        }

        // Promotes the regiment and shows what the promotion brings: the new rarities and the first ability unlocked.
        public void OnEntryWithArguments(PromotionInformation promotion)
        {
            // Kept for OnClose, which reads OnFinished from the promotion of the latest entry.
            _promotion = promotion;
            CreateViewIfNull();

            var starPromotion = promotion.StarPromotionPresenter;
            _actionPresenter.PromoteRegiment(promotion.Regiment, starPromotion);

            // The widget shows all usable rarities, not only the new ones, but only when at least
            // one of them is new.
            if (starPromotion.NewUsableRarities.Any())
            {
                _view.RarityRewardWidget.Show(starPromotion.AllUsableRarities);
            }
            else
            {
                _view.RarityRewardWidget.Hide();
            }
            // Only the first upgrade is shown; when there is none, the ability widget is hidden.
            var upgrade = starPromotion.Upgrades.FirstOrDefault();
            if (upgrade != null)
            {
                _view.AbilityRewardWidget.Show(upgrade);
            }
            else
            {
                _view.AbilityRewardWidget.Hide();
            }
            _view.Show();
        }

        public void OnExit(bool IsReentry)
        {
            _view.Hide();
        }

        public bool CloseRequest()
        {
            return true;
        }

        private void OnClose()
        {
            _uiStateMachine.CloseState();
            if (_promotion.OnFinished != null)
            {
                _promotion.OnFinished();
            }
        }

        private void CreateViewIfNull()
        {
            if (_view != null) {
                return;
            }
            GameObject viewObject = UnityEngine.Object.Instantiate(
                                        ResourcesManager.Instance.Load(LoadingConstants.REGIMENT_PROMOTION_REWARDS_SCREEN)
                                    ) as GameObject;
            viewObject.transform.SetParent(UiUtils.RootPanel.transform, false);

            _view = viewObject.GetComponent<RegimentPromotionScreenView>();
            // Subscribed once, when the view is created, so later entries do not add the handler
            // again.
            _view.OnCloseButtonClicked += OnClose;
        }

        public void Dispose()
        {
        }
    }
}
