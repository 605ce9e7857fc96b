/*
 * Table cell for one island level in a scrolling list, reused through a fixed reuse identifier.
 * Show binds a level: it stores the level id and a select callback, activates the medal prefab for
 * the medal count or the lock slot, sets the level number and the click sound, clears the
 * highlight, and rewires the button so a click selects the cell. Select shows the highlight and,
 * when selecting, invokes the stored callback.
 */
using System;
using HeroUI.Widgets;
using UnityEngine;

using HeroUI.Presenter.Objects;

namespace HeroUI.Screens.BrigandIsland.Widgets
{
    public class BrigandIslandCell : UIWidget<TableSeparatorCell>, IUITableViewCell
    {
        private const int LOCK_INDEX = 4;
        
        public static readonly string ClassReuseIdentifier = "BrigandIslandCell";

        public string ReuseIdentifier
        {
            get { return BrigandIslandCell.ClassReuseIdentifier; }
        }

        public new global::UIWidget Widget
        {
            get
            {
                return gameObject.GetComponent<global::UIWidget>();
            }
        }

        public string Id { get; private set; }

        public UILabel LevelIndex;
        public UIButton Button;
        public GameObject Selected;
        public GameObject[] MedalPrefabs;
        public UIPlaySound PlaySound;

        public AudioClip LockSound;
        public AudioClip UnLockedSound;

        private System.Action _onSelect;

        /// <summary>
        /// Requires Show to have run with a level, because selecting invokes the callback that Show
        /// stores.
        /// </summary>
        public void Select(bool selected)
        {
            ShowSelected(selected);
            if (selected)
            {
                _onSelect();
            }
        }

        public void ShowSelected(bool selected)
        {
            if (Selected != null)
            {
                NGUITools.SetActive(Selected, selected);
            }
        }

        public void Show(IPVSELevelPresenter levelInfo, UIScrollTableView scrollView, bool isLock, Action<IPVSELevelPresenter> onSelect)
        {
            if (levelInfo != null)
            {
                Id = levelInfo.Id;
                _onSelect = () => onSelect(levelInfo);

                if (MedalPrefabs != null && MedalPrefabs.Length > 0)
                {
                    // A locked level uses slot 4 and an unlocked one uses its medal count, clamped
                    // to the prefab array. With five prefabs a locked level shows index 4, with
                    // three prefabs it shows index 2, and an unlocked level with 1 medal shows
                    // index 1.
                    int index = Mathf.Clamp(!levelInfo.IsLocked ? levelInfo.Medal : LOCK_INDEX, 0, MedalPrefabs.Length - 1);

                    for (int i = 0; i < MedalPrefabs.Length; i++)
                    {
                        if (MedalPrefabs[i] != null)
                        {
                            NGUITools.SetActive(MedalPrefabs[i], i == index);
                        }
                    }
                }

                if (LevelIndex != null)
                {
                    LevelIndex.text = levelInfo.LevelNumber;
                }

                if (PlaySound != null)
                {
                    // The unlocked sound is used only when neither the level nor the list is
                    // locked.
                    PlaySound.audioClip = (!levelInfo.IsLocked && !isLock) ? UnLockedSound : LockSound;
                }

                if (Selected != null)
                {
                    NGUITools.SetActive(Selected, false);
                }

                if (Button != null)
                {
                    Button.enabled = true;
                    Button.onClick.Clear();
                    Button.onClick.Add(new EventDelegate(() =>
                        {
                            Select(true);
                        }));
                }
            }
        }
    }
}
