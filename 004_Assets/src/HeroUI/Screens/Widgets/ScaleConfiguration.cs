/*
 * Serializable record holding a scale and a rotation value for one character id.
 */
using System;
using UnityEngine;
using HeroLinq;
using HeroUI.Widgets;

namespace HeroUI.Screens.Widgets
{
    [Serializable]
    public class ScaleConfiguration
    {
        public string CharacterId;
        public float Scale;
        public float Rotation;
    }
}
