/*
 * Draws a portrait tile from mission preview data or parsed regiment data plus static regiment
 * definitions, instead of from a live presenter. Each Show overload stores its data source.
 * ShowPreview then looks up the regiment's default template and its stateless definition by id. It
 * draws the tile through the base ShowWithOptions and sets the Active state. The overridden
 * getters read portrait, class icon, border, stack size and stars from these sources.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using UnityEngine;

namespace HeroUI.Widgets
{
	public class RegimentPreviewPortraitWidget : RegimentPortraitWidget
	{
		private PVSEMissionRegiment _pvseRegimentData;

		private RegimentTemplate _regimentTemplate;

		private ParsedStatefulRegiment _parsedRegimentData;

		/// <summary>
		/// The definition found in ShowPreview. The atlas, portrait and class getters read it, so
		/// the tile is drawn only when the lookup succeeds.
		/// </summary>
		public global::Regiment StatelessRegiment
		{
			get;
			private set;
		}

		protected override string GetRegimentAtlasPath
		{
			get
			{
				return NamingConventions.Paths.PortraitAtlasPath(StatelessRegiment.species);
			}
		}

		protected override string GetRegimentPortraitIcon
		{
			get
			{
				return StatelessRegiment._PortraitFileName(false);
			}
		}

		protected override string GetRegimentClassIcon
		{
			get
			{
				return NamingConventions.Assets.ClassIcon(StatelessRegiment.unitType);
			}
		}

		protected override string GetRegimentBorderRarity
		{
			get
			{
				// The frame rarity and frame id come from the template for the level given by
				// GetLevel.
				return this._regimentTemplate.ArtFrameRarityForLevel(this.GetLevel);
			}
		}

		protected override string GetRegimentBorderIcon
		{
			get
			{
				return this._regimentTemplate.ArtFrameIdForLevel(this.GetLevel);
			}
		}

		protected override int GetRegimenStackSize
		{
			get
			{
				// Mission data takes precedence, then parsed data, otherwise 0. Neither Show
				// overload clears the other source, so mission data stays preferred once set.
				int result = (this._pvseRegimentData != null) ? this._pvseRegimentData.stackSize : ((this._parsedRegimentData != null) ? this._parsedRegimentData.stackSize : 0);
				return result;
			}
		}

		protected override int GetRegimenStarLevel
		{
			get
			{
				int result = (this._pvseRegimentData != null) ? this._pvseRegimentData.starLevel : ((this._parsedRegimentData != null) ? this._parsedRegimentData.starLevel : 0);
				return result;
			}
		}

		private int GetLevel
		{
			get
			{
				// Same source order as the stack size getter. With no data, level 0 is passed to
				// the template's frame lookups.
				return (this._pvseRegimentData != null) ? this._pvseRegimentData.level : ((this._parsedRegimentData != null) ? this._parsedRegimentData.level : 0);
			}
		}

		public void Show(PVSEMissionRegiment missionPreview, RegimentDisplayOptions options)
		{
			this._pvseRegimentData = missionPreview;
			this.ShowPreview(options, missionPreview.regimentId);
		}

		public void Show(ParsedStatefulRegiment regiment, RegimentDisplayOptions options)
		{
			this._parsedRegimentData = regiment;
			this.ShowPreview(options, regiment.name);
		}

		private void ShowPreview(RegimentDisplayOptions options, string regimentId)
		{
			RegimentsController regimentsController = GameFlowManager._RegimentsController;
			string regimentsDefaultTemplateID = regimentsController.GetRegimentsDefaultTemplateID(regimentId);
			this._regimentTemplate = regimentsController.GetRegimentTemplate(regimentsDefaultTemplateID);
			this.StatelessRegiment = regimentsController.GetRegiment(regimentId);
			// If the id is unknown, only an error is logged and the tile keeps whatever it showed
			// before.
			if (this.StatelessRegiment != null)
			{
				base.ShowWithOptions(options, false);
				// The preview always shows as Active. The override below returns the same state
				// for any later Refresh.
				base.SetState(RegimentVisualState.Active);
			}
			else
			{
				DebugLog.Error("no statelessRegiment with id '{0}'", new object[]
				{
					regimentId
				});
			}
		}

		protected override RegimentVisualState GetVisualStateOfRegiment(IRegimentPresenter regiment)
		{
			return RegimentVisualState.Active;
		}
	}
}
