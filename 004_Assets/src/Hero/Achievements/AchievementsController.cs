/*
 * Init stores the config and the user and checks progress at once. UpdateAchievementProgress can
 * be called again whenever the counters change. Each pass reports every achievement whose counter
 * has reached its threshold, so achievements reached earlier are reported again.
 */
using Hero.Models;
using Parsed;
using UnityEngine;

namespace Hero.Achievements
{
    /// <summary>
    /// Unlocks on the platform's social service the achievements whose counter in the user's meta data
    /// has reached the achievement's threshold.
    /// </summary>
    public class AchievementsController
    {
        private ParsedAchievementConfig[] _achievements = new ParsedAchievementConfig[0];
        private UserModel _userModel;

        public void Init(ParsedAchievementConfig[] achievements, UserModel userModel)
        {
            _achievements = achievements ?? new ParsedAchievementConfig[0];
            _userModel = userModel;
            UpdateAchievementProgress();
        }

        public void UpdateAchievementProgress()
        {
            if (_userModel == null || !_userModel.IsInitialized)
            {
                return;
            }

            var metaData = _userModel.ParsedUserSession.user.metaData;
            if (metaData == null || metaData.counters == null)
            {
                return;
            }

            foreach (var achievement in _achievements)
            {
                int count;
                // An achievement is skipped when it has no counter, when its counter is absent
                // from the meta data, or when the count is below the threshold. For example,
                // threshold 10 skips a count of 9 and reports a count of 10.
                if (achievement.counter == null || !metaData.counters.TryGetValue(achievement.counter, out count)
                    || count < achievement.threshold)
                {
                    continue;
                }

                // Every platform other than iPhone uses the Android ids, the editor included.
                var platformIds = Application.platform == RuntimePlatform.IPhonePlayer ? achievement.iOS : achievement.Android;
                if (platformIds == null)
                {
                    continue;
                }

                foreach (var achievementId in platformIds.Values)
                {
                    // A value of 100 marks the achievement complete. The callback ignores whether
                    // the report succeeded.
                    Social.ReportProgress(achievementId, 100.0, success => { });
                }
            }
        }
    }
}
