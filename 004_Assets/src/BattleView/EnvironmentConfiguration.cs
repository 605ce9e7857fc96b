/*
 * Exposes the serialized list of environment unit components as an environment definition, viewing
 * each entry through the unit-definition interface on every read.
 */
using System.Collections.Generic;
using HeroLinq;
using BattleExtension.Configuration;
using UnityEngine;

namespace BattleView
{
    public class EnvironmentConfiguration : MonoBehaviour, IEnvironmentDefinition
    {
        public List<EnvironmentUnitConfiguration> EnvironmentUnitConfigurations;

        public IEnumerable<IEnvironmentUnitDefinition> Units {
            get { return EnvironmentUnitConfigurations.OfType<IEnvironmentUnitDefinition>(); }     
        }
    }
}
