/*
 * Forwards every ITooltipManager member to a manager passed in at construction and adds nothing
 * itself. Each member is virtual, so a subclass can override single calls and pass the rest
 * through. The wrapper owns the wrapped manager's lifetime: Destroy destroys it and drops the
 * reference, and after that every member throws a NullReferenceException.
 */
using UnityEngine;
using HeroUI.Presenter.Objects;

namespace HeroUI.Tooltips
{
	public class TooltipManagerWrapper : ITooltipManager 
	{
		#region ITooltipManager

		/// <summary>
		/// Set in the constructor and cleared only by Destroy. A null argument is not checked and
		/// surfaces on the first forwarded call.
		/// </summary>
		protected ITooltipManager _wrappedTooltipManager;

		public TooltipManagerWrapper (ITooltipManager wrappedTooltipManager)
		{
			_wrappedTooltipManager = wrappedTooltipManager;
		}

		/// <summary>
		/// Changes the wrapped manager's layer, so tooltips created through the wrapper or directly
		/// through the wrapped manager both use it.
		/// </summary>
		public virtual void ChangeLayer (int layer)
		{
			_wrappedTooltipManager.ChangeLayer (layer);
		}

		public virtual void CreateTooltipIfNecessary (ISpecial3StarPresenter presenter, Vector3 worldPosition)
		{
			_wrappedTooltipManager.CreateTooltipIfNecessary (presenter, worldPosition);
		}

		public virtual void CreateTooltipIfNecessary(IBattleBriefingRegimentPresenter regiment, Vector3 worldPosition) 
		{
			_wrappedTooltipManager.CreateTooltipIfNecessary(regiment, worldPosition);
		}

		public virtual void CreateTooltipIfNecessary (IFeaturePresenter feature, Vector3 worldPosition) 
		{
			_wrappedTooltipManager.CreateTooltipIfNecessary(feature, worldPosition);
		}
		
		public virtual void CreateTooltipIfNecessary (IBattleBriefingFactionPresenter faction, Vector3 worldPosition)
		{
			_wrappedTooltipManager.CreateTooltipIfNecessary(faction, worldPosition);
		}

		public virtual void CreateTooltipIfNecessary(RegimentShardTooltipInfo shardInfo, Vector3 worldPostion)
		{
			_wrappedTooltipManager.CreateTooltipIfNecessary (shardInfo, worldPostion);
		}

		public virtual void CreateTooltipIfNecessary (IAbilityPresenter ability, Vector3 worldPostion)
		{
			_wrappedTooltipManager.CreateTooltipIfNecessary (ability, worldPostion);
		}

		/// <summary>
		/// The null default applies only when the caller's variable is typed as this class. Calls
		/// made through ITooltipManager use that interface's defaults, because C# takes default
		/// values from the compile-time type. Either way the value is passed on unchanged.
		/// </summary>
		public virtual void CreateTooltipIfNecessary (IBattleBriefingItemOrUpgradePreviewPresenter reward, Vector3 worldPosition, string category = null)
		{
			_wrappedTooltipManager.CreateTooltipIfNecessary(reward, worldPosition, category);
		}

		public virtual void CreateTooltipIfNecessary (IRegimentPresenter regiment, Vector3 worldPosition, string category = null)
		{
			_wrappedTooltipManager.CreateTooltipIfNecessary(regiment, worldPosition, category);
		}

		public virtual void CreateTooltipIfNecessary (IResourcePresenter resource, Vector3 worldPosition, string category = null)
		{
			_wrappedTooltipManager.CreateTooltipIfNecessary(resource, worldPosition, category);
		}

		public virtual void CreateTooltipIfNecessary (IItemPresenter item, Vector3 worldPosition, string category = null)
		{
			_wrappedTooltipManager.CreateTooltipIfNecessary(item, worldPosition, category);
		}

		public virtual void CreateTooltipIfNecessary (IUpgradePresenter upgrade, Vector3 worldPosition, string category = null)
		{
			_wrappedTooltipManager.CreateTooltipIfNecessary (upgrade, worldPosition, category);
		}

		public virtual void CreateTooltipIfNecessary (string text, Vector3 worldPosition, string category = null)
		{
			_wrappedTooltipManager.CreateTooltipIfNecessary (text, worldPosition, category);
		}

		public virtual void CreateTooltipIfNecessary(IConsumablePresenter presenter, Vector3 worldPosition, string category = null)
		{
			_wrappedTooltipManager.CreateTooltipIfNecessary (presenter, worldPosition, category);
		}

		public virtual void CreateTooltipIfNecessary(VideoAdsService.State videoAdState, Vector3 worldPosition)
		{
			_wrappedTooltipManager.CreateTooltipIfNecessary (videoAdState, worldPosition);
		}
			
		public virtual void HideCurrentTooltip ()
		{
			_wrappedTooltipManager.HideCurrentTooltip ();
		}

		/// <summary>
		/// The wrapped manager must be destroyed before its reference is cleared.
		/// </summary>
		public virtual void Destroy ()
		{
			_wrappedTooltipManager.Destroy ();
			_wrappedTooltipManager = null;
		}
		
		/// <summary>
		/// Both properties read through on every access, so they follow later changes to the
		/// wrapped manager.
		/// </summary>
		public virtual ITooltipPool TooltipPool
		{
			get {
				return _wrappedTooltipManager.TooltipPool;
			}
		}

		public virtual int Layer { 
			get {
				return _wrappedTooltipManager.Layer;
			}
		}
	}
	#endregion
}
