/*
 * Converts a parsed stateful regiment into a runtime StatefulRegiment or a NewParsedUserRegiment.
 * GetRegiment uses the regiment from GetPlayersRegiment when isEnemy is false and one is found.
 * Otherwise it builds a new one by combining the parsed per-instance state with the template and
 * the definition from regimentsController, and throws ApplicationException when either lookup
 * fails. The expedition flag is set on both paths. ToNewParsedUserRegiment copies selected fields,
 * putting list fields into new lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BattleExtension.Configuration;


using Hero.Models;

using UnityEngine;

public static class ParsedStatefulRegimentExtensions {
    public static StatefulRegiment GetRegiment(this ParsedStatefulRegiment self, RegimentsController regimentsController,
                                               bool isEnemy = true) {
        // With isEnemy true, the default, the player lookup is skipped and a new regiment is
        // always built.
        var playerRegiment = isEnemy ? null : regimentsController.GetPlayersRegiment(self.name);

        if(playerRegiment == null) {
            var template = regimentsController.GetRegimentTemplate(self.template);
            var regiment = regimentsController.GetRegiment(self.name);

            // Both lookups run before either check, and the template is checked first, so when
            // both are missing only the template error is logged and thrown.
            if(template == null) {
                DebugLog.Error("ParsedStatefulRegiment - trying to load invalid templateId for regiment {0}, templateID: {1}",
                               self.name, self.template);
                throw new ApplicationException("no template found for " + self.name + ". templateId: " + self.template);
            }
            if(regiment == null) {
                DebugLog.Error("ParsedStatefulRegiment - trying to load invalid stateless regiment for regiment {0}, templateID: {1}",
                               self.name, self.template);
                throw new ApplicationException("no regiment found for " + self.name + ". templateId: " + self.template);
            }
            UnitStats stats;
            // Parsed stats win; otherwise GetStatsForLevel computes them from the template's
            // initial stats and self.level.
            if(self.stats != null) {
                stats = new UnitStats(self.stats);
            } else {
                stats = template.GetStatsForLevel(template.GetInitialStats(), self.level);
            }

            // Head id is at least 1: artHeadId 0 or -2 becomes 1, while 3 stays 3.
            var headId = Math.Max(regiment.artHeadId, 1);

            var regimentUpgradeSets = regimentsController.GetRegimentOwnedUpgradeSets(regiment.availableUpgradeSets);

            // Per-instance state comes from self, art and display data from the definition, and
            // range type and base class from the template.
            playerRegiment = new StatefulRegiment(
                self.name,
                self.template,
                self.xp,
                self.level,
                self.starLevel,
                self.abilities,
                self.defaultAbility,
                self.fallbackAbility,
                stats,
                regiment.species,
                template._UnitRangeType,
                template._BaseClass,
                headId,
                regiment.artArmorId,
                self.recommendedItems,
                self.stackSize,
                regiment.attackType,
                self.recoveryStartedAt,
                self.recoveryPerUnit,
                regiment.singleSoldierScore,
                regimentUpgradeSets,
                self.upgradeSetStates,
                regiment.shopItemId,
                regiment.sortId,
                regiment.movementType,
                regiment.promotions,
                regiment._I18nTitle,
                regiment._I18nDesc,
                self.score,
                self.afterItemUpgradeScore
            );

            playerRegiment._FullyRecoveredAt = self.availableAt;
            // A fresh copy, so later edits to this array do not touch the definition's array.
            playerRegiment.possibleAbilities = new string[regiment.possibleAbilities.Length];
            Array.Copy(regiment.possibleAbilities, playerRegiment.possibleAbilities, regiment.possibleAbilities.Length);
        }
        // Applied on both paths, so a regiment from GetPlayersRegiment still takes the parsed
        // expedition flag.
        playerRegiment._OnExpedition = self.onExpedition;

        return playerRegiment;
    }

    /// <summary>
    /// new List throws when abilities or items is null, while null stats map to null; xp, starLevel
    /// and other unlisted fields are not set here.
    /// </summary>
    public static global::BattleExtension.Configuration.NewParsedUserRegiment ToNewParsedUserRegiment(
        this ParsedStatefulRegiment parsedRegiment) {
        var regiment = new NewParsedUserRegiment();
        regiment.abilities = new List<string>(parsedRegiment.abilities);
        regiment.availableAt = parsedRegiment.availableAt;
        regiment.defaultAbility = parsedRegiment.defaultAbility;
        regiment.items = new List<string>(parsedRegiment.items);
        regiment.level = parsedRegiment.level;
        regiment.name = parsedRegiment.name;
        regiment.recoveryPerUnit = parsedRegiment.recoveryPerUnit;
        regiment.stackSize = parsedRegiment.stackSize;
        regiment.stats = parsedRegiment.stats != null ? parsedRegiment.stats.toNewParsedStats() : null;
        regiment.template = parsedRegiment.template;
        return regiment;
    }
}
