/*
 * Drives the 3D side of one battle unit. It wraps the model's mesh, animator and optional sounds,
 * and hands the animator to four state objects (move, idle, attack, get-hit). Each state reports
 * back through callbacks: finishing any state sends the unit to idle, and move and attack also run
 * the caller's completion action. Particle events from the states create or return pooled
 * particles on the model's pivots. Call SetParticlePivots before InitStates, and InitStates before
 * Attack, Move or Hit.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleView;
using System;

namespace BattleExtension
{
	public class Unit3dView
	{
		private GameObject _mesh;
		private IAnimator _animator;
		private UnitSounds _sounds;
		private NewMoveState _moveState;
		private NewIdleState _idleState;
		private NewAttackState _attackState;
		private NewGetHitState _getHitState;
		private TimerController _timerController;
		/// <summary>
		/// Only the most recent callback is kept. Each Move or Attack call overwrites it, and it
		/// runs from the state's finish callback after the unit has returned to idle.
		/// </summary>
		private Action _finishMove;
		private Action _finishAttack;
		private ParticleCollection _particleCollection;
		private CharacterParticlesPivots _pivots;
		private Transform _transform; // Store the transform to avoid walking through the hierarchy for every function call
		private Transform _rootTransform; // Store the root transform to avoid walking through the hierarchy for every function call

		public Unit3dView(CharacterModelConfiguration modelConfig, TimerController timerController)
		{
			this._mesh = modelConfig.Model;
			this._animator = modelConfig.Animator;
			this._timerController = timerController;
			// The sound component is optional; the sound methods do nothing when it is absent.
			this._sounds = _mesh.GetComponent<UnitSounds>();
		}

		public IAnimator GetAnimator()
		{
			return _animator;
		}

		public void SetParticlePivots(CharacterParticlesPivots pivots)
		{
			this._pivots = pivots;
		}

		public void PlaySoundSelected()
		{
			if(_sounds != null)
			{
				this._sounds.UnitSelectedSnd();
			}
		}

		public void PlaySoundPlaced()
		{
			if(_sounds != null)
			{
				this._sounds.UnitSelectedSnd();
			}
		}

		/// <summary>
		/// The attack state receives _pivots as it is at this moment, so SetParticlePivots must
		/// already have been called. The particle collection is created here, so no particle event
		/// can be handled before this call.
		/// </summary>
		public void InitStates(
			NewMoveState moveState,
			NewIdleState idleState,
			NewAttackState attackState,
			NewGetHitState getHitState)
		{
			_moveState = moveState;
			_idleState = idleState;
			_attackState = attackState;
			_getHitState = getHitState;

			_moveState.Init(
				this._animator,
				OnFinishMoving,
				OnParticle);

			_idleState.Init(
				this._animator,
				OnFinishIdle,
				OnParticle);
			
			_attackState.Init(
				this._animator,
				OnFinishAttacking,
				OnParticle,
				_pivots,
				_timerController);
			
			_getHitState.Init(
				this._animator,
				OnFinishGetHit,
				OnParticle);

			_particleCollection = new ParticleCollection();
		}

		/// <summary>
		/// The transform is looked up once and cached; Destroy clears the cache.
		/// </summary>
		public Transform GetTransform()
		{
			if (this._transform == null && this._mesh != null && this._mesh.gameObject != null)
			{
				this._transform = this._mesh.gameObject.transform;
			}

			return this._transform;
		}

		public Transform GetRootTransform()
		{
			if (this._rootTransform == null)
			{
				this._rootTransform = GetTransform().parent;
			}
			
			return this._rootTransform;
		}
		
		public void Refresh(IUnitVisualInfo info)
		{
		}

		/// <summary>
		/// Stores finishAttack for OnFinishAttacking, then hands all other arguments to the attack
		/// state unchanged.
		/// </summary>
		public void Attack(UnitView attacker, UnitView defender, Action finishAttack,
		                   Action<ParticlePivotInformationBundle> defenderGotHit, bool critical,
		                   bool isLightning, int animation, TileView tileToLookAt = null)
		{
			this._finishAttack = finishAttack;
			this._attackState.Attack(attacker, defender, defenderGotHit, critical,isLightning, animation, tileToLookAt);
		}

		public void CancelAttack()
		{
			this._attackState.CancelAnimation();
		}

		/// <summary>
		/// The path is consumed by the move state. finishMove runs through OnFinishMoving once the
		/// move animation ends.
		/// </summary>
		public void Move(Queue<TileView> path, Action finishMove, TileView lookAt = null)
		{
			this._finishMove = finishMove;
			this._moveState.Move(path, lookAt);
		}

		public void Hit(UnitView attacker, bool died, Action finishBlocking, Action finishHit, bool isChained = false)
		{
			this._getHitState.ReceiveHit(attacker, died, finishBlocking, finishHit, isChained);
		}

		public void Hit(bool died, Action finishBlocking, Action finishHit)
		{
			this._getHitState.ReceiveHit(died, finishBlocking, finishHit);
		}
		
		public void RemoveBodyFromBattlefield()
		{
			this._getHitState.ShowDeathParticle();
		}

		/// <summary>
		/// Finishing idle starts idle again, so the unit stays in its idle loop until another state
		/// takes over.
		/// </summary>
		private void OnFinishIdle(AnimationEvents eventType, string param)
		{		
			this._idleState.GoIdle();	
		}
		
		private void OnFinishAttacking(AnimationEvents eventType, string param)
		{
			this._idleState.GoIdle();	
			if (_finishAttack != null)
			{
				this._finishAttack();
			}
		}
		
		public void OnFinishMoving(AnimationEvents eventType, String param)
		{
			this._idleState.GoIdle();
			if (_finishMove != null)
			{
				this._finishMove();
			}
		}
		
		private void OnFinishGetHit(AnimationEvents eventType, string param)
		{
			this._idleState.GoIdle();	
		}
		
		/// <summary>
		/// An EndTrail event returns the named particle to the pool. Every other event spawns a new
		/// particle.
		/// </summary>
		private void OnParticle(ParticleEvents particleEvent, ParticlePivotInformationBundle particleInfoBundle)
		{
			if (particleEvent == ParticleEvents.EndTrail) {
				
				this.RemoveParticle (particleInfoBundle);
			} else {
				
				this.AddParticle (particleEvent, particleInfoBundle);
			}
		}

		private void RemoveParticle(ParticlePivotInformationBundle particleInfoBundle)
		{
			this._particleCollection.ReturnParticleToPool (particleInfoBundle._ParticleName);
		}

		/// <summary>
		/// The bundle's pivot index picks the attach point from _pivots. StartTrail makes a
		/// TrailParticle without a timer, and any other event makes a timed NormalParticle.
		/// </summary>
		private void AddParticle(ParticleEvents particleEvent, ParticlePivotInformationBundle particleInfoBundle )
		{
			string particleName = particleInfoBundle._ParticleName;
			int pivotPoint = particleInfoBundle._PivotPoint;	
			GameObject pivot = this._pivots.GetPivotPoint(pivotPoint);
			AParticle aParticle = null;
			if (particleEvent != ParticleEvents.StartTrail) 
			{
				aParticle = new NormalParticle (particleName, this._timerController);

			} else {
				aParticle = new TrailParticle (particleName);

			}
			aParticle.Load (pivot);
			aParticle.OnFinish += OnParticleFinished;

			this._particleCollection.AddParticle (aParticle);
		}

		/// <summary>
		/// Unsubscribes before pooling so a reused particle does not call back into this view
		/// twice.
		/// </summary>
		private void OnParticleFinished(AParticle particle)
		{
			particle.OnFinish -= OnParticleFinished;
			this._particleCollection.ReturnParticleToPool (particle.GetName ());
		}

		/// <summary>
		/// Only the mesh is destroyed; the state objects and particle collection stay referenced.
		/// GetTransform returns null afterwards because _mesh is null.
		/// </summary>
		public void Destroy()
		{
			UnityEngine.Object.Destroy(_mesh);
			_mesh = null;
			_animator = null;
			_transform = null;
			_rootTransform = null;
		}
	}

}
