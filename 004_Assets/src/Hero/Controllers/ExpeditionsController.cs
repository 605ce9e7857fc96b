/*
 * Keeps the user's single expedition job in sync with a timer and sends the expedition network
 * requests. Init registers this controller as an observer of the user model and schedules a
 * timeout at the job's availableAt. Each reload unschedules and reschedules that timeout under one
 * fixed id, but only while the Expeditions feature is unlocked. When the timer fires,
 * OnExpeditionFinished and then OnStateChanged are raised. The three request methods apply the
 * returned state diff to the user session and call NotifyModelReloaded before running the success
 * callback; Dispose unregisters the observer.
 */
using System;
using System.Collections.Generic;
using Hero.Models;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;

namespace Hero.Controllers
{
	public class ExpeditionsController : IExpeditionActions, IModelObserver
	{
		private GameModel _gameModel;
		private TimerController _timerController;

		private IExpeditionDataPresenter _presenter;
		private IViewPresenter _viewPresenter;

		public Action OnExpeditionFinished { get; set; }
		public Action OnStateChanged { get; set; }

		private CostCurvesController _costCurvesController;

		public ExpeditionsController( GameModel gameModel, TimerController timerController, IViewPresenter viewPresenter, CostCurvesController costCurvesController )
		{
			_gameModel = gameModel;
			_timerController = timerController;
			_viewPresenter = viewPresenter;
            this._costCurvesController = costCurvesController;
		}

		public void Init()
		{
			_gameModel.User.RegisterObserver( this );
			ReplaceDataFromModel();
		}

		public void Dispose()
		{
			_gameModel.User.UnRegisterObserver( this );
		}

		/// <summary>
		/// Returns null until both the session and the user model are initialised, so callers must
		/// handle a missing job.
		/// </summary>
		private ParsedExpeditionJob Job()
		{
			ParsedExpeditionJob job = null;

			if( _gameModel.IsSessionInitialized && _gameModel.User.IsInitialized )
			{
				job = _gameModel.User.ParsedUserSession.user.queues.expedition;
			}

			return job;
		}

		/// <summary>
		/// Unscheduling first ensures at most one expedition timer exists under the shared id.
		/// </summary>
		private void InvalidateAndRescheduleTimer()
		{
			_timerController.UnScheduleEvent( TimerEventId() );

			var expeditionStatus = Job();

			if( expeditionStatus != null )
			{
				_timerController.ScheduleEvent( 0, HandleOnExpeditionTimeout, expeditionStatus.availableAt, TimerEventId() );
			}
		}

		/// <summary>
		/// The timer is removed before the feature check, so a locked feature leaves no timer
		/// running; listeners are notified in either case.
		/// </summary>
		public void ReplaceDataFromModel()
		{
			_timerController.UnScheduleEvent( TimerEventId() );

			if( _viewPresenter.IsFeatureUnlocked( FeatureType.Expeditions ) )
			{
				InvalidateAndRescheduleTimer();
			}

			NotifyStateChanged();
		}

		/// <summary>
		/// Created on first access and cached, receiving this controller as its expedition action
		/// handler.
		/// </summary>
		public IExpeditionDataPresenter ExpeditionPresenter
		{
			get
			{
				if( _presenter == null )
				{
					_presenter = new ExpeditionDataPresenter( _gameModel, _viewPresenter, this, _costCurvesController );
				}

				return _presenter;
			}
		}

		/// <summary>
		/// One constant id is shared by scheduling and unscheduling, which limits this controller
		/// to a single pending expedition timeout.
		/// </summary>
		private string TimerEventId()
		{
			return "ExpeditionTimeout";
		}

		public void HandleOnExpeditionTimeout()
		{
			if( OnExpeditionFinished != null )
			{
				OnExpeditionFinished();
			}

			NotifyStateChanged();

		}

		#region IModelObserver implementation

		public void OnModelReloaded( IModel model )
		{
			ReplaceDataFromModel();
		}

		/// <summary>
		/// Individual value changes are ignored; only a full model reload re-syncs the timer.
		/// </summary>
		public void OnValueChanged( string keyPath, object Value )
		{
		}

		#endregion

		#region Network interactions

		private void NotifyStateChanged()
		{
			if( OnStateChanged != null )
			{
				OnStateChanged();
			}
		}

		public void StartExpedition( string expeditionId, List<string> regimentIds, Action onSuccess, Action onFail )
		{
			var userId = IdentityPreferences.GetIdentity( "userId" );
			var message = new Hero.Network.StartExpedition( userId, expeditionId, regimentIds );

			DebugLog.AddBreadcrumb( "[Network Expedition] Making Request:" + message.Endpoint + ". Payload:" + Alsanor.LitJSON.JsonMapper.ToJson( message.Payload ).ToString() );

			double networkCallStarted = HeroTime.UtcNowUnixFractionalSeconds;

			// On success the diff is applied before controllers are reloaded and listeners
			// notified; the error handler runs onFail and returns true to the sender.
			GameFlowManager._NetworkPopupSender.Send<ParsedUserStateDiff>( message,
				( state ) =>
				{
					state.applyToUserState( _gameModel.User.ParsedUserSession.user, _gameModel );

					Commands.CommandsFactory.ReloadSafeControllersCommand().Execute();
					_gameModel.User.NotifyModelReloaded();

					if( onSuccess != null )
					{
						onSuccess();
					}

					NotifyStateChanged();
				},
				null,
				( ex ) =>
				{
					if( onFail != null )
					{
						onFail();
					}

					return true;
				}

			);
		}

		/// <summary>
		/// Unlike the other two requests, a successful slot unlock neither runs the controller
		/// reload command nor raises OnStateChanged.
		/// </summary>
		public void UnlockSlot( string slotId, Action onSuccess, Action onFail )
		{
			var userId = IdentityPreferences.GetIdentity( "userId" );
			var message = new Hero.Network.UnlockExpeditionRegimentSlot( userId, slotId );

			DebugLog.AddBreadcrumb( "[Network Expedition] Making Request:" + message.Endpoint + ". Payload:" + Alsanor.LitJSON.JsonMapper.ToJson( message.Payload ).ToString() );

			double networkCallStarted = HeroTime.UtcNowUnixFractionalSeconds;
			GameFlowManager._NetworkPopupSender.Send<ParsedUserStateDiff>( message,
				( state ) =>
				{
					state.applyToUserState( _gameModel.User.ParsedUserSession.user, _gameModel );

					_gameModel.User.NotifyModelReloaded();

					if( onSuccess != null )
					{
						onSuccess();
					}
				},
				null,
				( ex ) =>
				{
					if( onFail != null )
					{
						onFail();
					}

					return true;
				}
			);
		}

		public void CollectRewards( Action<ParsedRewardToken> onSuccess, Action onFail )
		{
			string expeditionId = string.Empty;

			ParsedExpeditionJob expeditionJob = Job();
			if( expeditionJob != null )
			{
				expeditionId = expeditionJob.expeditionId;
			}

			var userId = IdentityPreferences.GetIdentity( "userId" );
			// A fresh transaction GUID is sent with the request and later used as the key for the
			// granted reward token.
			var txUUID = System.Guid.NewGuid().ToString();


			var message = new Hero.Network.CollectExpeditionRewards( userId, txUUID );

			DebugLog.AddBreadcrumb( "[Network Expedition] Making Request:" + message.Endpoint + ". Payload:" + Alsanor.LitJSON.JsonMapper.ToJson( message.Payload ).ToString() );

			double networkCallStarted = HeroTime.UtcNowUnixFractionalSeconds;

			GameFlowManager._NetworkPopupSender.Send<ParsedUserStateDiff>( message,
				( state ) =>
				{
					state.applyToUserState( _gameModel.User.ParsedUserSession.user, _gameModel );

					Commands.CommandsFactory.ReloadSafeControllersCommand().Execute();
					_gameModel.User.NotifyModelReloaded();

					if( onSuccess != null )
					{
						ParsedRewardToken reward = null;
						if( _gameModel.User.ParsedUserSession.user.redeemables != null )
						{
							// The lookup must follow applyToUserState so the new redeemables are
							// present; the reward stays null if there are no redeemables or no
							// entry for this transaction.
							_gameModel.User.ParsedUserSession.user.redeemables.TryGetValue( txUUID, out reward );
						}

						onSuccess( reward );
					}

					NotifyStateChanged();
				},
				null,
				( ex ) =>
				{
					if( onFail != null )
					{
						onFail();
					}

					return true;
				}
			);
		}

		#endregion
	}
}
