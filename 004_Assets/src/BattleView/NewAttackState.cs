/*
 * Drives a unit's attack animation and turns its events into hits on the defender. Init must run
 * first, because it creates the hit-bundle list and the particle collection. Attack stores the
 * defender, the hit callback and the lightning flag, faces a tile or the defender, and sets the
 * animator flags. A missile event launches one missile per configured bundle, and each missile
 * that lands resolves one hit. OnHitEvent resolves a hit directly. Either way, the first stored
 * hit bundle, or a default one, goes to the hit callback. The end event clears the flags and
 * reports the animation end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BattleExtension;
using BattleLogic.Units;

namespace BattleView
{
    public class NewAttackState : BaseUnitState
    {
        /// <summary>
        /// Set by each Attack call. Missiles aim at it, and while it is null no missile is spawned.
        /// </summary>
        BattleExtension.UnitView _defender;
        /// <summary>
        /// Receives one hit bundle every time a hit is resolved, whether by a landing missile or by
        /// OnHitEvent.
        /// </summary>
        Action<ParticlePivotInformationBundle> _onDefenderGotHit;
        private CharacterParticlesPivots _pivots;
        private ParticleCollection _particleCollection;
        private TimerController _timer;
        /// <summary>
        /// Filled by SetHitParticleEvent or, when empty, by the default bundle. Only the first
        /// entry is sent to the defender.
        /// </summary>
        private List<ParticlePivotInformationBundle> _hitParticleBundles;
        /// <summary>
        /// Passed to every missile created during the current attack.
        /// </summary>
        private bool _isLightning;

        public NewAttackState ()
        {
        }

        /// <summary>
        /// An overload with extra parameters rather than an override, so it is the one that must be
        /// called. Without it, _hitParticleBundles stays null and ResolveHitEvent throws.
        /// </summary>
        public virtual void Init(IAnimator animator, Action<AnimationEvents, string> onFinish, 
            Action<ParticleEvents, ParticlePivotInformationBundle> onParticle, CharacterParticlesPivots pivots,
            TimerController timer)
        {
            base.Init(animator, onFinish, onParticle);

            _hitParticleBundles = new List<ParticlePivotInformationBundle>();
            _particleCollection = new ParticleCollection ();
            _pivots = pivots;
            _timer = timer;
        }

        public void Attack(BattleExtension.UnitView attacker, BattleExtension.UnitView defender, 
            Action<ParticlePivotInformationBundle> onDefenderGotHit, 
            bool critical, bool isLightning, int animation, TileView tileToLookAt = null)
        {

            _defender               = defender;
            _onDefenderGotHit       = onDefenderGotHit;
            _isLightning            = isLightning;
            // The animation index is sent as a float parameter, so each integer picks an attack
            // variant in the animator.
            _animator.SetFloat("InteractionType", animation);

            // A given tile wins over the defender as the facing target.
            if (tileToLookAt != null) {
                Vector3 pos = tileToLookAt.Position();
                RotateToTarget(pos);
            }
            else{

                RotateToTarget(defender);
            }

            // OnInteractAnimationEndEvent and CancelAnimation are the two places that turn these
            // flags off again.
            ToggleAttackAnimation( true );
            ToggleCritical(critical);
        }

        private void ToggleAttackAnimation( bool doAttack )
        {
            _animator.SetBool("Interact", doAttack);
        }

        private void ToggleCritical(bool isCritical)
        {
            _animator.SetBool("Critical", isCritical);
        }

        /// <summary>
        /// Unlike the end event, this jumps straight to the Idle state and never calls _onFinish.
        /// </summary>
        public void CancelAnimation()
        {
            ToggleAttackAnimation(false);
            ToggleCritical(false);
            _animator.Play("Idle");
        }

        public void OnAttackStartEvent( string param)
        {

        }

        /// <summary>
        /// For each bundle, a missile flies from the attacker's pivot with that index to the
        /// defender's torso pivot. If the defender has no pivot component, it flies to the
        /// defender's root instead. With three bundles, three missiles fly and three hits are
        /// resolved.
        /// </summary>
        public void OnSpawnMissileParticleEvent(GameObject go)
        {
            ParticlePivotConfiguration pivotConfig = go.GetComponent<ParticlePivotConfiguration>();

            if (pivotConfig._ParticleInfoBundles != null && _defender != null) {
                foreach(ParticlePivotInformationBundle bundle in pivotConfig._ParticleInfoBundles){
                    int pivot = bundle._PivotPoint;
                    string particleName = bundle._ParticleName;

                    GameObject startPivot = _pivots.GetPivotPoint(pivot);
                    Transform target = _defender.GetRootTransform();
                    CharacterParticlesPivots pivotComp = target.GetComponentInChildren<CharacterParticlesPivots>();
                    Transform endPivot = target;
                    if (pivotComp != null)
                    {
                        endPivot = pivotComp.GetTorso();
                    }
                 
                    MissileParticle missile = new MissileParticle(particleName, _timer, _isLightning);
                    missile.Load(startPivot, endPivot);

                    _particleCollection.AddParticle(missile);
                    // The handler is attached after the missile joins the collection and removes
                    // itself when the missile finishes.
                    missile.OnFinish += HandleOnMissileHitTarget;
                }
            }
        }

        /// <summary>
        /// The missile is returned to the pool by its name. Unsubscribing here keeps a pooled
        /// particle that is reused later from resolving another hit through this state.
        /// </summary>
        private void HandleOnMissileHitTarget(AParticle particle)
        {
            _particleCollection.ReturnParticleToPool(particle.GetName());
            particle.OnFinish -= HandleOnMissileHitTarget;
            ResolveHitEvent();
        }
            
        /// <summary>
        /// The direct route, for attacks that spawn no missile.
        /// </summary>
        public void OnHitEvent()
        {
            ResolveHitEvent();
        }

        public void OnTrailStart(GameObject go)
        {
            ParticlePivotConfiguration pivotConfig = go.GetComponent<ParticlePivotConfiguration>();
            DispatchParticles(ParticleEvents.StartTrail, pivotConfig);
        }

        public void OnTrailEnd(GameObject go)
        {
            ParticlePivotConfiguration pivotConfig = go.GetComponent<ParticlePivotConfiguration>();
            DispatchParticles(ParticleEvents.EndTrail, pivotConfig);
        }

        public void OnSpawnParticleEvent(GameObject go)
        {
            ParticlePivotConfiguration pivotConfig = go.GetComponent<ParticlePivotConfiguration>();
            DispatchParticles(ParticleEvents.StartParticle, pivotConfig);
        }

        /// <summary>
        /// The list is cleared on every call. With a null object, or one without the configuration
        /// component, it stays empty, so the default hit bundle is used later.
        /// </summary>
        public void SetHitParticleEvent(GameObject go)
        {
            _hitParticleBundles.Clear();

            if (go != null) {
                ParticlePivotConfiguration pivotConfig = go.GetComponent<ParticlePivotConfiguration>();

                if (pivotConfig != null) {
                    _hitParticleBundles.AddRange(pivotConfig._ParticleInfoBundles);
                }
                else {
                    DebugLog.Warning("InteractState - animation has invalid particle config: missing ParticlePivotConfiguration component. Config name: {0}", go.name);
                }
            }
        }

        private void SetDefaultGetHitParticle()
        {
            ParticlePivotInformationBundle defaultBundle = new ParticlePivotInformationBundle {
                _ParticleName = NamingConventions.Assets.ParticleName("Hit", 1),
                _PivotPoint = 0
            };
            _hitParticleBundles.Add(defaultBundle);
        }

        /// <summary>
        /// An empty list gets the default bundle, and that bundle stays in the list until
        /// SetHitParticleEvent clears it. Only index 0 reaches the callback. With three bundles,
        /// the first is sent and the warning names the other two, each followed by ", ".
        /// </summary>
        private void ResolveHitEvent()
        {
            if (_hitParticleBundles.Count == 0) {
                SetDefaultGetHitParticle();
            }

            ParticlePivotInformationBundle hitParticleInfo = _hitParticleBundles[0];
            if (_onDefenderGotHit != null)
            {
                _onDefenderGotHit(hitParticleInfo);
            }

            if (_hitParticleBundles.Count > 1)
            {
                string unusedParticles = "InteractState - config has more than 1 particle element, but we only support 1 for now. Unused particles: ";
                for (int i = 1; i < _hitParticleBundles.Count; i++)
                {
                    unusedParticles = unusedParticles + _hitParticleBundles[i]._ParticleName + ", ";
                }
                DebugLog.Warning(unusedParticles);
            }
        }
            
        /// <summary>
        /// _onFinish is called without a null check, so Init must have received a non-null
        /// onFinish.
        /// </summary>
        public void OnInteractAnimationEndEvent()
        {
            ToggleAttackAnimation(false);
            ToggleCritical(false);
            _onFinish(AnimationEvents.OnAnimationEnd, string.Empty);
        }
    }
}
