/*
 * Forwards a reveal event to an optional callback and passes a rarity value to the fire particle
 * effect. Each does nothing when its target is unset.
 */
using System;
using UnityEngine;

namespace HeroUI.Widgets {
  public class Chest3DWidget : MonoBehaviour {
    public GatchaScreenParticleFire ParticleFire;

    public System.Action OnMapRewardReveal { get; set; }

    public void MapRewardReveal() {
      if ( OnMapRewardReveal != null ) {
        OnMapRewardReveal();
      }
    }

    public void SetRarity(int rarity) {
      if ( ParticleFire != null ) {
        ParticleFire.ParticleType = rarity;
      }
    }
  }
}
