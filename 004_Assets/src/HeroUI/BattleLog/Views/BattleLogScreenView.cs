/*
 * Collects battle log entries and shows them as rows of a scroll table view. Callers stage entries
 * with Clear and AddItem, then call ShowItems, which copies the staged list into an array and
 * reloads the table. The table then pulls its row count, heights and cells through the cell-source
 * overrides. The mission for each row is fetched from Presenter the first time that row is built
 * and cached in an array that runs parallel to the logs. Tapping an entry moves the world map
 * camera onto that shire.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;

namespace HeroUI.BattleLog.Views
{
    public class BattleLogScreenView : AUITableViewCellSource
    {
        #region Variables
        public Action OnClose;
        /// <summary>
        /// Serves as the template for new cells and as the source of every row's height.
        /// </summary>
        public EventLogEntryHandler ItemPrefab;

        public UITweener BuildUpTween;
        public UITweener BuildDownTween;

        // Logs stored
        private IBattleLogItemPresenter[] _logs;

        // Missions stored linked to logs
        private IMissionPresenter[] _missions;

        // Temporary Lists
        private List<IMissionPresenter> _missionsList;
        private List<IBattleLogItemPresenter> _logList;
        #endregion
        #region Top part of the UI
        public UIScrollTableView ScrollTableView;
        #endregion

        #region Constructors & Init
        public BattleLogScreenView()
        {
            _logList = new List<IBattleLogItemPresenter>();
            _missionsList = new List<IMissionPresenter>();
        }
        #endregion

        #region Properties

        public IViewPresenter Presenter { get; set; }
        #endregion

        #region Public Interaction Methods

        /// <summary>
        /// Empties only the staging lists. The rows on screen and the _logs array stay unchanged
        /// until ShowItems runs again.
        /// </summary>
        public void Clear()
        {
            _logList.Clear();
            _missionsList.Clear();
        }

        public void AddItem(IBattleLogItemPresenter log)
        {
            _logList.Add(log);
        }

        /// <summary>
        /// Takes a snapshot of the staged logs. It gives _missions the same length with every slot
        /// null, so each mission is looked up again after every ShowItems.
        /// </summary>
        public void ShowItems()
        {
            _logs = _logList.ToArray();
            _missions = new IMissionPresenter[_logs.Length];
            ScrollTableView.Reload(false);
        }

        /// <summary>
        /// Focuses the camera at the minimum zoom, with the shire placed at a fixed normalized
        /// screen position.
        /// </summary>
        public void OnLogEntryClicked(string shireId)
        {
            var zoom = CameraUtils.singleton.CameraSettings.minZoom;
            var screenPositionNormalized = new UnityEngine.Vector2(0.65f, 0.28f); // Screen position to focus on
            (GameFlowManager._GameLoader as WorldMapLoader)._WorldMapController.FocusShire(shireId, zoom, screenPositionNormalized, true);
        }
        #endregion

        // TableView method implementation
        #region Cell Source overrides
        public override int GetNumCells()
        {
            // Before the first ShowItems, _logs is null and the table shows zero rows.
            if (_logs != null)
            {
                return _logs.Length;
            }
            return 0;
        }

        public override float GetHeightForCellAtIndex(int index)
        {
           // All rows share the prefab widget's height.
           return ItemPrefab.Widget.height;
        }

        public override IUITableViewCell GetCellAtIndex(UIScrollTableView scrollView, int index)
        {
            // Create a cell
            EventLogEntryHandler cell = ScrollTableView.DequeueCellWithReuseIdentifier(EventLogEntryHandler.ClassReuseIdentifier) as EventLogEntryHandler;
            // Dequeue gives null when no cell is free for reuse. Only newly created cells
            // subscribe to the click, so a reused cell keeps its single handler and does not add
            // another.
            if (cell == null)
            {
                cell = UnityEngine.Object.Instantiate(ItemPrefab);
                cell._OnClickEntry += OnLogEntryClicked;
            }
            // Difficulty stays 0 when no mission is found for the log's battle.
            var difficulty = 0;

            // Cache our mission
            var log = _logs[index];
            // A null result is not cached as a miss. If GetMission returns null, the lookup runs
            // again the next time this row is built.
            if (_missions[index] == null)
            {
               _missions[index] =  Presenter.GetMission(log.BattleId);
            }
            if (_missions[index] != null)
            {
                difficulty = _missions[index].Difficulty;
            }

            cell.Load(log, difficulty);
            return cell;
        }
        #endregion


         #region Button Event

        /// <summary>
        /// Does nothing when no close handler is assigned.
        /// </summary>
        public void OnClosePressed()
        {
            if (OnClose != null)
            {
                OnClose();
            }
        }
        #endregion
    }
}
