/*
 * Serializable record pairing a character id with a particle prefab and a pivot name.
 */
using System;
using UnityEngine;
using HeroLinq;
using HeroUI.Widgets;

namespace HeroUI.Screens.Widgets
{
    [Serializable]
    public class ParticlesConfiguration
    {
        public string CharacterId;
        public GameObject Prefab;
        public string ParentToPivot;
    }
}
