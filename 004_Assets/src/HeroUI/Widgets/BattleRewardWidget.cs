/*
 * Displays a battle reward, optionally inside an animated container chosen by the reward category,
 * and remembers the reward's quality for a background particle effect. Each Show override first
 * calls BuildParentForCategory, which for the loot wagon and the three medal categories
 * instantiates a container and returns its reward pivot, and otherwise returns this transform. The
 * reward is instantiated under that parent and starts hidden while a container exists.
 * ShowOnTweenFinished then hands the hidden reward to the container's chest and fires its
 * animator, and ShowParticleEffect reads the quality stored by the last Show call.
 */
using System.Collections;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class BattleRewardWidget : RewardWidget
    {
        /// <summary>
        /// Indexed by quality: common 0, uncommon 1, rare 2, epic 3, legendary 4, token 5.
        /// </summary>
        public GameObject[] particles = new GameObject[6];
        private const string LOOT_WAGON_CATEGORY = "lootwagon";
		private const string BRIGAND_ISLAND_BRONZE_CATEGORY = "medal_bronze";
		private const string BRIGAND_ISLAND_SILVER_CATEGORY = "medal_silver";
		private const string BRIGAND_ISLAND_GOLD_CATEGORY = "medal_gold";
        /// <summary>
        /// Rarity or upgrade quality of the last shown reward, or the literal "token"; while it is
        /// null, ShowParticleEffect changes nothing.
        /// </summary>
        private string qualityLevel;

        /// <summary>
        /// Assigned only when BuildParentForCategory builds a container and not cleared otherwise;
        /// its presence decides whether the reward starts hidden and whether ShowOnTweenFinished
        /// animates.
        /// </summary>
        private GameObject lootContainer;

        protected override void ShowItem(StatefulItem item, ITooltipManager tooltipManager, IUnityResourceInstantiator uiFactory, string category)
        {
            // A missing item shows only the idle frame sprite and leaves the quality level
            // untouched.
            if (item == null)
            {
                ShowGenericSprite("Battlefield_Btn_MenuFrameIdle");
                return;
            }

            Transform parent = BuildParentForCategory(category);

            ItemDisplayOptions displayOptions = new ItemDisplayOptions
                {
                DisableCollider = false,
                KeepImprovementHidden = false,
                ReactToFusion = false,
                NewItem = ItemDisplayOptions.NewItemEffect.ShineOnceAndDontSaveAsSeen,
                };
            // The previous reward is destroyed before the new one is instantiated under the chosen
            // parent.
            DestroyCurrentDisplayedReward();
            _currentDisplayedReward = GameLoader.InstantiatePrefabAt(_itemRewardWidgetPrefab.gameObject, Vector3.zero, parent);

            ItemRewardWidget itemRewardWidget = _currentDisplayedReward.GetComponent<ItemRewardWidget>();

            IItemPresenter presenter = GameFlowManager._ViewPresenter.GetRewardItem(item._Id);
            itemRewardWidget.Show(tooltipManager, uiFactory, presenter, displayOptions, category);

            qualityLevel = item._BaseItem._Rarity;

            // Inside a container the reward starts inactive, and DelayReward later passes it to
            // the container's chest.
            if (lootContainer != null)
            { 
				_currentDisplayedReward.SetActive(false);
			}
        }

        /// <summary>
        /// Removes the crack component from this object rather than just disabling it.
        /// </summary>
        public void HideCracks()
        {
            var cracks = gameObject.GetComponent<BattleRewardActivateCrack>();
            Destroy(cracks);
        }

        protected override void ShowRegimentUpgrade(string regimentUpgradeID, string category)
        {
            Transform parent = BuildParentForCategory(category);
            Hero.Models.GameModel model = GameFlowManager._Instance.GameModel;
            var regimentUpgrade = model.Config.GetUpgradeConfig(regimentUpgradeID);

            DestroyCurrentDisplayedReward();
            _currentDisplayedReward = GameLoader.InstantiatePrefabAt(_regimentUpgradeHandlerPrefab.gameObject, Vector3.zero, parent);
            TrainingCardPortraitWidget rewardWidget = _currentDisplayedReward.GetComponent<TrainingCardPortraitWidget>();

			PlayerPrefs.DeleteKey("SeenUpgrade_" + regimentUpgradeID);

            SelectRewardQualitySound(regimentUpgrade.quality);

            if (regimentUpgrade != null)
            {
                var displayOptions = new TrainingCardDisplayOptions
                {
                    KeepImprovementHidden = true,
                    DisableCollider = false,
                    ShowCounter = false,
                    NewCard = TrainingCardDisplayOptions.NewCardEffect.ShineOnceAndDontSaveAsSeen
                };

                var resourceController = GameFlowManager._Instance.ResourceController;

                var presenter = new HeroUI.Rewards.RewardUpgradePresenter(model, regimentUpgradeID, resourceController, 1);
                
                // The apply-to-any-unit marker is shown only when at least one regiment can use
                // this upgrade.
                bool canUseUpgrade = GameFlowManager._Instance.RegimentUpgradesController.CanUpgradeBeUsedByAnyRegiment(regimentUpgrade.id);
                rewardWidget.Show(presenter, displayOptions, category);
                rewardWidget.ApplyToAnyUnitImprovement.gameObject.SetActive(canUseUpgrade);
                rewardWidget.RegisterClickObserver(this);
                
                qualityLevel = regimentUpgrade.quality;

                if (lootContainer != null)
                { 
					_currentDisplayedReward.SetActive(false);
				}
            }
        }

        /// <summary>
        /// The transform argument is not used; the reward goes under the category parent instead.
        /// Only types ending in "token" set the quality, so other resources keep the quality left
        /// by the previous reward.
        /// </summary>
        protected override void ShowResource(IResourcePresenter resource, ITooltipManager tooltipManager, string category, Transform transform)
        {
            Transform parent = BuildParentForCategory(category);

            base.ShowResource(resource, tooltipManager, category, parent);

            if (resource.Type.EndsWith("token"))
                qualityLevel = "token";

            if (lootContainer != null)
            {
				_currentDisplayedReward.SetActive(false);
			}
        }

        /// <summary>
        /// Maps a category to a container prefab, e.g. "medal_silver" selects the silver handler.
        /// On a match the container is instantiated under this widget and the reward pivot of its
        /// FlipOverBattleRewardHandler is returned. Any other category, null included, builds
        /// nothing and returns this transform.
        /// </summary>
        private Transform BuildParentForCategory(string category)
        {
            GameObject unityPrefab = null;
            
            if (category == LOOT_WAGON_CATEGORY)
            {
                unityPrefab = _lootWagonHandlerPrefab.gameObject;
            }
            else if(category == BRIGAND_ISLAND_BRONZE_CATEGORY)
            {
            	unityPrefab = _brigandIslandBronzeHandlerPrefab.gameObject;
            }
			else if(category == BRIGAND_ISLAND_SILVER_CATEGORY)
			{
				unityPrefab = _brigandIslandSilverHandlerPrefab.gameObject;
			}
			else if(category == BRIGAND_ISLAND_GOLD_CATEGORY)
			{
				unityPrefab = _brigandIslandGoldHandlerPrefab.gameObject;
			}

			if (unityPrefab != null)
            {
                this.lootContainer = GameLoader.InstantiatePrefabAt(unityPrefab, Vector3.zero, this.transform);
                FlipOverBattleRewardHandler fHandler = lootContainer.GetComponent<FlipOverBattleRewardHandler>();
            
                return fHandler.RewardPivot.transform;
            }

            return this.transform;
        }

        /// <summary>
        /// Does nothing without a container, since the reward was never hidden in that case.
        /// </summary>
        public void ShowOnTweenFinished()
        {
            if (lootContainer != null)
            {
				StartCoroutine(DelayReward());
			}
        }

        IEnumerator DelayReward()
        {
            // The half-second wait runs before the chest receives the reward and the animator gets
            // the "Start" trigger.
            yield return new WaitForSeconds(.5f);
            FlipOverBattleRewardHandler lootHandler = lootContainer.GetComponent<FlipOverBattleRewardHandler>();

            Animator lootAnimator = lootHandler.Animator;
            
            lootHandler.OpenChest.InternalReward = _currentDisplayedReward;

            lootAnimator.SetTrigger("Start");
        }

        public void ShowParticleEffect()
        {
            // Without particles or a recorded quality, no effect is changed.
            if (particles == null
                || particles.Length <= 0
                || qualityLevel == null)
            {
                return;
            }

            // Matching ignores case, so "Rare" selects index 2. An unknown quality gives -1, which
            // turns every particle off in the loop below.
            int particle = 0;

            //based on the quality level, display an effect behind the reward.
            switch (qualityLevel.ToLower())
            {
                case "common":
                    particle = 0;
                    break;
                case "uncommon":
                    particle = 1;
                    break;
                case "rare":
                    particle = 2;
                    break;
                case "epic":
                    particle = 3;
                    break;
                case "legendary":
                    particle = 4;
                    break;
                case "token":
                    particle = 5;
                    break;
                default:
                    particle = -1;
                    break;
            }

            for (int i = 0; i < particles.Length; ++i)
            {
                GameObject particleObject = particles[i];

                if (particleObject == null)
                {
                    continue;
                }

                // Only the matched particle ends up active; null slots are skipped.
                particleObject.SetActive(i == particle);
            }
        }
    }
}
