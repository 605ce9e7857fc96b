/*
 * Colours a fixed row of sprites, one per rarity, sorted ascending by Level, and hides the unused
 * sprites. Rarities beyond the sprite count are dropped with a warning.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;

namespace HeroUI.Widgets
{
  public class ColoredRewardPreviewWidget : HeroUIWidget
  {
    //This array contains the sprites that show the colors to represent the rewards
    public UISprite[] RaritySprites;
    public UIGridRotation GridRotation;

    public void Show(IEnumerable<IRarityPresenter> rarities) {
      var index = 0;

      var raritiesList = new List<IRarityPresenter>(rarities);
      raritiesList.Sort(RaritySort);
      // Evaluated lazily as the foreach runs.
      var raritiesColors = raritiesList.Select(rarity => NGUIMath.IntToColor(rarity.ColorCode));

      foreach (var raritiesColor in raritiesColors) {
        if ( index >= RaritySprites.Length ) {
          DebugLog.Warning(
            "ItemRewardPreviewWidget - There are not enough sprites to show all rarities. {0}/{1}",
            rarities.Count(), RaritySprites.Length);
          break;
        }
        RaritySprites[index].gameObject.SetActive(true);
        RaritySprites[index].color = raritiesColor;
        // The grid is repositioned after each sprite is activated.
        GridRotation.Reposition();
        index++;
      }

      for (; index < RaritySprites.Length; index++) {
        RaritySprites[index].gameObject.SetActive(false);
      }
    }

    /// <summary>
    /// Ascending by Level, with equal levels returning 0; List.Sort is not stable, so their
    /// relative order may change.
    /// </summary>
    private int RaritySort(IRarityPresenter lhs, IRarityPresenter rhs){
      if ( lhs.Level < rhs.Level) {
        return -1;
      } else if ( lhs.Level > rhs.Level){
        return 1;
      }

      return 0;
    }
  }
}
