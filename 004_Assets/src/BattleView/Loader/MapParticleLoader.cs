/*
 * Drives ambient terrain particles. It finds every TerrainParticleData in the scene and makes a
 * trigger for each one that lists particles. Each trigger waits a random time in its range, then
 * rolls against its chance. On success it plays a random particle and starts over once that
 * particle finishes; on failure it waits and rolls again. Destroy cancels every trigger's timer
 * and frees any live particle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BattleView.Loader {
    public class MapParticleLoader {
        private List<TerrainParticleTrigger> _triggers;
        /// <summary>
        /// This counter makes each trigger's timer id unique within this loader.
        /// </summary>
        private int _currentId = 0;

        public void LoadMapParticles(TimerController timerController) {
            _triggers = new List<TerrainParticleTrigger>();

            var particleDatas = Object.FindObjectsOfType<TerrainParticleData>();
            foreach (var data in particleDatas) {
                CreateTerrainParticleSpawnerForPosition(data, timerController);
            }
        }

        private void CreateTerrainParticleSpawnerForPosition(TerrainParticleData data, TimerController timerController) {
            if (data._Particles != null && data._Particles.Length > 0) {
                var trigger = new TerrainParticleTrigger();
                // The id only advances for data that has particles, so ids stay consecutive from
                // 0.
                trigger.Init(_currentId++, data._MinTime, data._MaxTime, data._Particles, data._Chance, data.gameObject.transform, timerController);
                _triggers.Add(trigger);
            }
        }

        public void Destroy() {
            foreach (var trigger in _triggers) {
                trigger.Destroy();
            }

            _triggers.Clear();
            _triggers = null;
        }

        public class TerrainParticleTrigger {
            private float _minTime;
            private float _maxTime;
            private float _chance;
            private string[] _particlePaths;
            /// <summary>
            /// Init appends the number, e.g. "TERRAIN_PARTICLE_3". This id is how Destroy cancels
            /// the pending event.
            /// </summary>
            private string _id = "TERRAIN_PARTICLE_";
            private Transform _parent;
            private TimerController _timerController;
            private NormalParticle _particle;

            public void Init(int id, float minTime, float maxTime, string[] particlePaths, float chance, Transform parent, TimerController timerController) {
                _id += id;
                _minTime = minTime;
                _maxTime = maxTime;
                _chance = chance;
                _particlePaths = particlePaths;
                _parent = parent;
                _timerController = timerController;

                ScheduleNextEvent();
            }

            private void ScheduleNextEvent() {
                var chance = Random.Range(0f, 1f);
                var next = Random.Range(_minTime, _maxTime);

                // With _chance 0.25, a roll of 0.1 plays a particle after the delay, and a roll of
                // 0.6 schedules another roll.
                if (chance < _chance) {
                    _timerController.ScheduleEvent(next, HandleEvent, 0, _id);
                }
                else {
                    _timerController.ScheduleEvent(next, ScheduleNextEvent, 0, _id);
                }
            }

            private void HandleEvent() {
                // The integer overload excludes its maximum, so the index is always within the
                // array. An empty array never reaches this point, because the loader skips it.
                int index = Random.Range(0, _particlePaths.Length);
                var path = _particlePaths[index];

                _particle = new NormalParticle(path, _timerController);
                _particle.Load(_parent, false);

                if (_particle == null) {
                    DebugLog.Error("Terrain Particle Trigger - tried loading an invalid particle, path: {0}", path);
                    return;
                }

                _particle.OnFinish += OnParticleFinish;

                _particle.Play();
            }

            private void OnParticleFinish(AParticle particle) {
                // Unsubscribing first means a particle reused later will not call back into this
                // trigger.
                _particle.OnFinish -= OnParticleFinish;

                CleanUpAfterEvent();
            }

            private void CleanUpAfterEvent() {
                // The next event is scheduled only after the particle ends, so a trigger never has
                // two particles at once.
                ScheduleNextEvent();
            }

            public void Destroy() {
                // This cancels a pending roll or play, whichever one is scheduled.
                _timerController.UnScheduleEvent(_id);

                if (_particle != null) {
                    _particle.OnFinish -= OnParticleFinish;
                    _particle.Free();
                }

                _particle = null;
                _parent = null;
            }
        }
    }
}
