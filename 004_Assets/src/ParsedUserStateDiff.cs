/*
 * Holds a partial update of the user's parsed state and merges it into an existing
 * ParsedUserState. A null field means that section is unchanged. applyToUserState runs the
 * per-section steps in a fixed order between StartAtomicChange and EndAtomicChange on
 * gameModel.User, and each step raises NotifyValueChanged with a dotted "user." key when it
 * touched something. Keyed sections are upserted key by key into the stored dictionary, or the
 * diff's own dictionary is adopted when the stored one is null, and the removed-id lists delete
 * entries after that merge. Sections such as merchant, login rewards, expedition data and video
 * ads replace the stored object outright.
 */
using System.Collections.Generic;
using System.Linq;

using Hero.Models;


using UnityEngine;

public class ParsedUserStateDiff {
    /// <summary>
    /// Replaces userState.player whole when non-null, and only after every section step has run.
    /// </summary>
    public ParsedPlayerState player;
    // id => item instance
    public Dictionary<string, JsonParsedItemState> itemStates;
    /// <summary>
    /// Ids deleted from userState.itemStates after the upserts from itemStates, so an id in both
    /// lists ends up absent; ignored while the user has no item states at all.
    /// </summary>
    public List<string> removedItemStates;
    /// <summary>
    /// Like queues, unlocks and player, this is replaced whole rather than merged when non-null.
    /// </summary>
    public UserStateParser.ParsedMetaData metaData;
    public ParsedUserStateQueues queues;
    /// <summary>
    /// Only upserted by key; there is no removal list, so redeemables are never deleted through a
    /// diff.
    /// </summary>
    public Dictionary<string, ParsedRewardToken> redeemables;
    /// <summary>
    /// Partial per-regiment updates keyed by regiment id; each key must already exist in
    /// userState.regiments, because the lookup uses the indexer and throws KeyNotFoundException
    /// otherwise.
    /// </summary>
    public Dictionary<string, ParsedRegimentDiff> regiments;
    /// <summary>
    /// Whole regiments inserted or overwritten by id; applied after regiments, so an id present in
    /// both ends up holding this object.
    /// </summary>
    public Dictionary<string, ParsedStatefulRegiment> newRegiments;
    public Dictionary<string, ParsedResource> resources;
    /// <summary>
    /// Merged into userState.transientState field by field; its removedLockedRegiments list deletes
    /// locked regiments after the merge.
    /// </summary>
    public ParsedTransientStateDiff transientState;
    public ParsedUnlocks unlocks;
    /// <summary>
    /// Carries upserts and removal lists for both consumables and regiment upgrades.
    /// </summary>
    public ParsedInventoryDiff inventory;
    public ParsedWorldDiff world;
    public ParsedMerchant merchant;
    public ParsedLeaderboard leaderboard;
    /// <summary>
    /// Matched against stored actions by uuid; a null array and an empty array are both skipped,
    /// and neither raises a notification.
    /// </summary>
    public ParsedPendingAction[] pendingActions;
    public ParsedLoginRewardState loginRewards;
    public ParsedExpeditionData expeditionData;
    /// <summary>
    /// For ids already stored, only finishedAt and lastStep are copied across.
    /// </summary>
    public Dictionary<string, ParsedTutorialState> tutorialStates;
    public Dictionary<string, ParsedBossState> bosses;
    public List<string> removedBosses;
    public Dictionary<string, ParsedInvasionTarget> invasions;
    public List<string> removedInvasions;
    /// <summary>
    /// For ids already stored, eight fields are copied into the existing subscription object.
    /// </summary>
    public Dictionary<string, ParsedSubscription> subscriptions;
    public ParsedVideoAdsOccurences videoAds;

    /// <summary>
    /// Order matters where sections overlap: regiment diffs run before newRegiments, and the four
    /// whole-object sections (metadata, queues, unlocks, player) are assigned only after every
    /// section step. Every notification is raised between StartAtomicChange and EndAtomicChange.
    /// </summary>
    public void applyToUserState(ParsedUserState userState, GameModel gameModel) {
        gameModel.User.StartAtomicChange();
        applyItemStatesDiff(userState, gameModel);
        // Runs before applyNewRegimentsDiff, so diffs can only target regiments already stored; a
        // diff naming an id that exists only in newRegiments throws.
        applyRegimentsDiff(userState, gameModel);
        applyNewRegimentsDiff(userState, gameModel);
        applyRedeemablesDiff(userState, gameModel);
        applyResourcesDiff(userState, gameModel);
        applyTransientStateDiff(userState, gameModel);
        applyWorldDiff(userState, gameModel);
        applyMerchantDiff(userState, gameModel);
        applyLeaderboardDiff(userState, gameModel);
        applyInventoryDiff(userState, gameModel);
        applyPendingActionsDiff(userState, gameModel);
        applyLoginRewardsDiff(userState, gameModel);
        applyExpeditionDiff(userState, gameModel);
        applyTutorialStates(userState, gameModel);
        applyBossesDiff(userState, gameModel);
        applyInvasionsDiff(userState, gameModel);
        applySubscriptionDiff(userState, gameModel);
        ApplyVideoAdDiff(userState, gameModel);

        // These four sections have no partial form: a non-null value replaces the stored one and
        // is announced under its own key.
        if(metaData != null) {
            userState.metaData = metaData;
            gameModel.User.NotifyValueChanged("user.metaData", userState.metaData);
        }

        if(queues != null) {
            userState.queues = queues;
            gameModel.User.NotifyValueChanged("user.queues", userState.queues);
        }

        if(unlocks != null) {
            userState.unlocks = unlocks;
            gameModel.User.NotifyValueChanged("user.unlocks", userState.unlocks);
        }

        if(player != null) {
            userState.player = player;
            gameModel.User.NotifyValueChanged("user.player", userState.player);
        }

        gameModel.User.EndAtomicChange();
    }

    /// <summary>
    /// Replaces the merchant whole; a null diff leaves it alone and raises nothing.
    /// </summary>
    private void applyMerchantDiff(ParsedUserState userState, GameModel gameModel) {
        if(merchant != null) {
            userState.merchant = merchant;
            gameModel.User.NotifyValueChanged("user.merchant", userState.merchant);
        }
    }

    /// <summary>
    /// Upserts item states by id, then removes the listed ids, and notifies once if either list was
    /// non-null, even when both were empty. If the user had no item states, the diff's dictionary
    /// object itself is stored, so later upserts write into that same instance.
    /// </summary>
    private void applyItemStatesDiff(ParsedUserState userState, GameModel gameModel) {
        var notify = false;
        if(itemStates != null) {
            notify = true;
            if(userState.itemStates != null) {
                foreach(var item in itemStates) {
                    userState.itemStates[item.Key] = item.Value;
                }
            } else {
                userState.itemStates = itemStates;
            }
        }

        // Checks userState.itemStates again because the block above may have just assigned it;
        // when neither the stored nor the diff collection exists, removals are skipped and nothing
        // is announced.
        if(removedItemStates != null && userState.itemStates != null) {
            notify = true;

            for(var i = 0; i < removedItemStates.Count; i++) {
                userState.itemStates.Remove(removedItemStates[i]);
            }
        }

        if(notify) {
            gameModel.User.NotifyValueChanged("user.itemStates", userState.itemStates);
        }
    }

    /// <summary>
    /// Requires userState.regiments to be non-null. Each entry is added or replaced by key, and
    /// user.regiments is announced even when the dictionary is empty.
    /// </summary>
    private void applyNewRegimentsDiff(ParsedUserState userState, GameModel gameModel) {
        if(newRegiments != null) {
            foreach(var newRegiment in newRegiments) {
                if(userState.regiments.ContainsKey(newRegiment.Key)) {
                    userState.regiments[newRegiment.Key] = newRegiment.Value;
                } else {
                    userState.regiments.Add(newRegiment.Key, newRegiment.Value);
                }
            }

            gameModel.User.NotifyValueChanged("user.regiments", userState.regiments);
        }
    }

    /// <summary>
    /// Copies only what the diff carries: nullable value fields when HasValue, reference fields
    /// when non-null. For a diff holding just xp = 120, the regiment keeps its level, items and
    /// stats, and only xp becomes 120. The stored regiment object is edited in place rather than
    /// replaced.
    /// </summary>
    private void applyRegimentsDiff(ParsedUserState userState, GameModel gameModel) {
        if(regiments != null) {
            var hasScoreChanged = false;
            foreach(var regimentDiff in regiments) {
                var diff = regimentDiff.Value;
                // Throws KeyNotFoundException when the id is not stored yet; new regiments have to
                // arrive through newRegiments.
                var regiment = userState.regiments[regimentDiff.Key];

                if(diff.level.HasValue) {
                    regiment.level = diff.level.Value;
                }

                if(diff.xp.HasValue) {
                    regiment.xp = diff.xp.Value;
                }

                if(diff.items != null) {
                    // items, upgradeSetStates and abilities take the diff's object reference, not
                    // a copy.
                    regiment.items = diff.items;
                }

                if(diff.availableAt.HasValue) {
                    regiment.availableAt = diff.availableAt.Value;
                }

                if(diff.recoveryStartedAt.HasValue) {
                    regiment.recoveryStartedAt = diff.recoveryStartedAt.Value;
                }

                if(diff.recoveryPerUnit.HasValue) {
                    regiment.recoveryPerUnit = diff.recoveryPerUnit.Value;
                }

                if(diff.upgradeSetStates != null) {
                    regiment.upgradeSetStates = diff.upgradeSetStates;
                }

                if(diff.onExpedition.HasValue) {
                    regiment.onExpedition = diff.onExpedition.Value;
                }

                if(diff.stackSize.HasValue) {
                    regiment.stackSize = diff.stackSize.Value;
                }

                if(diff.starLevel.HasValue) {
                    regiment.starLevel = diff.starLevel.Value;
                }

                if(diff.abilities != null) {
                    regiment.abilities = diff.abilities;
                }

                if(diff.stats != null) {
                    // Unlike the other fields, stats is written through CopyFrom on the stored
                    // object rather than reassigned, so regiment.stats must be non-null and keeps
                    // its identity.
                    regiment.stats.CopyFrom(diff.stats);
                }

                if(diff.score.HasValue) {
                    regiment.score = diff.score.Value;
                    hasScoreChanged = true;
                }

                if(diff.afterItemUpgradeScore.HasValue) {
                    regiment.afterItemUpgradeScore = diff.afterItemUpgradeScore.Value;
                }
            }

            // The score-specific key fires only if at least one regiment's score was set;
            // user.regiments always follows whenever the regiments diff is non-null.
            if(hasScoreChanged) {
                gameModel.User.NotifyValueChanged("user.regiments.score", userState.regiments);
            }

            gameModel.User.NotifyValueChanged("user.regiments", userState.regiments);
        }
    }

    /// <summary>
    /// Upserts redeemables by key, or adopts the diff's dictionary when none is stored, and
    /// notifies whenever the diff has any.
    /// </summary>
    private void applyRedeemablesDiff(ParsedUserState userState, GameModel gameModel) {
        if(redeemables != null) {
            if(userState.redeemables != null) {
                foreach(var redeemable in redeemables) {
                    userState.redeemables[redeemable.Key] = redeemable.Value;
                }
            } else {
                userState.redeemables = redeemables;
            }

            gameModel.User.NotifyValueChanged("user.redeemables", userState.redeemables);
        }
    }

    /// <summary>
    /// Only global.seasons is merged by key; when a level of the stored tree (leaderboard, then
    /// global, then seasons) is null, the diff's matching level replaces it whole, and nothing else
    /// on a stored leaderboard or global object is changed. Whenever a global section is stored,
    /// the diff must carry global, and to merge into stored seasons it must carry seasons too,
    /// since both are dereferenced directly.
    /// </summary>
    private void applyLeaderboardDiff(ParsedUserState userState, GameModel gameModel) {
        if(leaderboard != null) {
            if(userState.leaderboard != null) {
                if(userState.leaderboard.global != null) {
                    if(userState.leaderboard.global.seasons != null) {
                        foreach(var season in leaderboard.global.seasons) {
                            userState.leaderboard.global.seasons[season.Key] = season.Value;
                        }
                    } else {
                        userState.leaderboard.global.seasons = leaderboard.global.seasons;
                    }
                } else {
                    userState.leaderboard.global = leaderboard.global;
                }
            } else {
                userState.leaderboard = leaderboard;
            }

            gameModel.User.NotifyValueChanged("user.leaderboard", userState.leaderboard);
        }
    }

    /// <summary>
    /// With resources already stored, each key is overwritten and announced on its own
    /// "user.resources.&lt;key&gt;" channel before the collection-wide one; key "x" raises
    /// "user.resources.x" with its new value. On first assignment only "user.resources" fires.
    /// </summary>
    private void applyResourcesDiff(ParsedUserState userState, GameModel gameModel) {
        if(resources != null) {
            if(userState.resources != null) {
                foreach(var resource in resources) {
                    userState.resources[resource.Key] = resource.Value;
                    gameModel.User.NotifyValueChanged("user.resources." + resource.Key, resource.Value);
                }
            } else {
                userState.resources = resources;
            }

            gameModel.User.NotifyValueChanged("user.resources", userState.resources);
        }
    }

    /// <summary>
    /// Consumables and regiment upgrades are handled independently, each with its own flag, so only
    /// the parts present in the diff are announced. userState.inventory and its consumables list
    /// must be non-null when consumable entries are present.
    /// </summary>
    private void applyInventoryDiff(ParsedUserState userState, GameModel gameModel) {
        if(inventory != null) {
            var consumableNotify = false;
            if(inventory.consumables != null) {
                consumableNotify = true;
                foreach(var diffConsumable in inventory.consumables) {
                    // Find returns the first entry with the id, so only that one gets the new
                    // amount if the list holds duplicates; missing ids get a new entry appended.
                    var currentConsumable = userState.inventory.consumables.Find(c => c.id == diffConsumable.id);
                    if(currentConsumable != null) {
                        currentConsumable.amount = diffConsumable.amount;
                    } else {
                        // A new object copying id and amount is stored instead of the diff entry,
                        // so the stored list does not share that entry with the diff.
                        userState.inventory.consumables.Add(new ParsedConsumableInventory {
                            id = diffConsumable.id,
                            amount = diffConsumable.amount
                        });
                    }
                }
            }

            if(inventory.removedConsumables != null) {
                consumableNotify = true;
                for(var i = 0; i < inventory.removedConsumables.Count; i++) {
                    // RemoveAll deletes every entry with the id, duplicates included, and does
                    // nothing for ids not in the list.
                    userState.inventory.consumables.RemoveAll(item => item.id == inventory.removedConsumables[i]);
                }
            }

            if(consumableNotify) {
                gameModel.User.NotifyValueChanged("user.inventory.consumables", userState.inventory.consumables);
            }

            var upgradeNotify = false;
            if(inventory.regimentUpgrades != null) {
                upgradeNotify = true;
                for(var i = 0; i < inventory.regimentUpgrades.Count; i++) {
                    var inventoryUpgrade = inventory.regimentUpgrades[i];
                    // Upgrades go through gameModel.User rather than userState: an existing
                    // upgrade keeps its object and takes the new amount, while an unknown id is
                    // added with the diff entry itself.
                    var currentUpgrade = gameModel.User.GetUpgradeInventory(inventoryUpgrade.id);
                    if(currentUpgrade != null) {
                        currentUpgrade.amount = inventoryUpgrade.amount;
                    } else {
                        gameModel.User.AddUpgrade(inventoryUpgrade.id, inventoryUpgrade);
                    }
                }
            }

            if(inventory.removedRegimentUpgrades != null) {
                upgradeNotify = true;
                for(var i = 0; i < inventory.removedRegimentUpgrades.Count; i++) {
                    gameModel.User.RemoveUpgrade(inventory.removedRegimentUpgrades[i]);
                }
            }

            if(upgradeNotify) {
                gameModel.User.NotifyValueChanged("user.inventory.regimentUpgrades", userState.inventory.regimentUpgrades);
            }
        }
    }

    /// <summary>
    /// Creates an empty transient state when none is stored, so the merges below always have a
    /// target. Each dictionary is upserted by key or adopted whole when the stored one is null, and
    /// pvseMetaData is simply replaced. user.transientState fires whenever the diff has a transient
    /// state; when bosses are present, a separate bosses notification comes first.
    /// </summary>
    private void applyTransientStateDiff(ParsedUserState userState, GameModel gameModel) {
        if(transientState != null) {
            if(userState.transientState == null) {
                userState.transientState = new ParsedTransientState();
            }

            var transState = userState.transientState;

            if(transientState.shopItemValidity != null) {
                if(transState.shopItemValidity != null) {
                    foreach(var shopItemValidity in transientState.shopItemValidity) {
                        transState.shopItemValidity[shopItemValidity.Key] = shopItemValidity.Value;
                    }
                } else {
                    transState.shopItemValidity = transientState.shopItemValidity;
                }
            }

            if(transientState.shopItemDetails != null) {
                if(transState.shopItemDetails != null) {
                    foreach(var shopItemDetails in transientState.shopItemDetails) {
                        transState.shopItemDetails[shopItemDetails.Key] = shopItemDetails.Value;
                    }
                } else {
                    transState.shopItemDetails = transientState.shopItemDetails;
                }
            }

            if(transientState.lockedRegiments != null) {
                if(transState.lockedRegiments != null) {
                    foreach(var lockedRegiment in transientState.lockedRegiments) {
                        transState.lockedRegiments[lockedRegiment.Key] = lockedRegiment.Value;
                    }
                } else {
                    transState.lockedRegiments = transientState.lockedRegiments;
                }
            }

            // Runs after the lockedRegiments merge, so an id both locked and removed in this diff
            // ends up removed; nothing is removed when no locked regiments are stored.
            if(transientState.removedLockedRegiments != null && transState.lockedRegiments != null) {
                for(var i = 0; i < transientState.removedLockedRegiments.Count; i++) {
                    transState.lockedRegiments.Remove(transientState.removedLockedRegiments[i]);
                }
            }

            if(transientState.lockedRegimentItems != null) {
                if(transState.lockedRegimentItems != null) {
                    foreach(var lockedRegimentItem in transientState.lockedRegimentItems) {
                        transState.lockedRegimentItems[lockedRegimentItem.Key] = lockedRegimentItem.Value;
                    }
                } else {
                    transState.lockedRegimentItems = transientState.lockedRegimentItems;
                }
            }

            if(transientState.pvseMetaData != null) {
                transState.pvseMetaData = transientState.pvseMetaData;
            }

            if(transientState.bosses != null) {
                if(transState.bosses != null) {
                    foreach(var boss in transientState.bosses) {
                        transState.bosses[boss.Key] = boss.Value;
                    }
                } else {
                    transState.bosses = transientState.bosses;
                }
                gameModel.User.NotifyValueChanged("user.transientState.bosses", userState.transientState.bosses);
            }

            gameModel.User.NotifyValueChanged("user.transientState", userState.transientState);
        }
    }

    /// <summary>
    /// Requires userState.world to be non-null. nextProvinces and pvseBattleMode are replaced and
    /// announced individually, and user.world fires whenever the diff has a world, even if it
    /// carries none of the three parts.
    /// </summary>
    private void applyWorldDiff(ParsedUserState userState, GameModel gameModel) {
        if(world != null) {
            if(world.nextProvinces != null) {
                userState.world.nextProvinces = world.nextProvinces;
                gameModel.User.NotifyValueChanged("user.world.nextProvinces", userState.world.nextProvinces);
            }
            if(world.pvseBattleMode != null) {
                userState.world.pvseBattleMode = world.pvseBattleMode;
                gameModel.User.NotifyValueChanged("user.world.pvseBattleMode", userState.world.pvseBattleMode);
            }
            if(world.shires != null) {
                foreach(var updatedShire in world.shires) {
                    // Shires are matched by id: a match is replaced at the same index and others
                    // are appended, so stored [a, b] with diff [b', c] becomes [a, b', c].
                    var shireIndex = userState.world.shires.FindIndex(shire => shire.id == updatedShire.id);
                    if(shireIndex >= 0) {
                        userState.world.shires[shireIndex] = updatedShire;
                    } else {
                        userState.world.shires.Add(updatedShire);
                    }
                }

                gameModel.User.NotifyValueChanged("user.world.shires", userState.world.shires);
            }

            gameModel.User.NotifyValueChanged("user.world", userState.world);
        }
    }

    /// <summary>
    /// Requires userState.pendingActions to be non-null, since Array.FindIndex throws on a null
    /// array.
    /// </summary>
    private void applyPendingActionsDiff(ParsedUserState userState, GameModel gameModel) {
        if(pendingActions != null && pendingActions.Length > 0) {
            foreach(var pendingAction in pendingActions) {
                // A match by uuid is replaced in place; an unknown action is appended by
                // rebuilding the array, so stored [A, B] with diff [B', C] becomes [A, B', C].
                // Later iterations search the rebuilt array, so a uuid repeated in the diff
                // overwrites its own earlier append.
                var pendingActionIndex = System.Array.FindIndex(userState.pendingActions,
                                                                obj => obj.uuid == pendingAction.uuid);
                if(pendingActionIndex != -1) {
                    userState.pendingActions[pendingActionIndex] = pendingAction;
                } else {
                    var actionList = new List<ParsedPendingAction>(userState.pendingActions);
                    actionList.Add(pendingAction);
                    userState.pendingActions = actionList.ToArray();
                }
            }

            gameModel.User.NotifyValueChanged("user.pendingActions", userState.pendingActions);
        }
    }

    /// <summary>
    /// Login rewards replace the stored value whole and are announced only when the diff carries
    /// them.
    /// </summary>
    private void applyLoginRewardsDiff(ParsedUserState userState, GameModel gameModel) {
        if(loginRewards != null) {
            userState.loginRewards = loginRewards;
            gameModel.User.NotifyValueChanged("user.loginRewards", userState.loginRewards);
        }
    }

    /// <summary>
    /// Expedition data is likewise replaced whole rather than merged.
    /// </summary>
    private void applyExpeditionDiff(ParsedUserState userState, GameModel gameModel) {
        if(expeditionData != null) {
            userState.expeditionData = expeditionData;
            gameModel.User.NotifyValueChanged("user.expeditionData", userState.expeditionData);
        }
    }

    /// <summary>
    /// New ids take the diff's object. For stored ids only finishedAt and lastStep are copied into
    /// the existing object, so any other fields it holds are kept. userState.tutorialStates must be
    /// non-null.
    /// </summary>
    private void applyTutorialStates(ParsedUserState userState, GameModel gameModel) {
        if(tutorialStates != null) {
            foreach(var diffState in tutorialStates) {
                if(userState.tutorialStates.ContainsKey(diffState.Key) == false) {
                    userState.tutorialStates[diffState.Key] = diffState.Value;
                } else {
                    var state = tutorialStates[diffState.Key];
                    var userStateState = userState.tutorialStates[diffState.Key];
                    userStateState.finishedAt = state.finishedAt;
                    userStateState.lastStep = state.lastStep;
                }
            }

            gameModel.User.NotifyValueChanged("user.tutorialStates", userState.tutorialStates);
        }
    }

    /// <summary>
    /// Uses the same upsert-then-remove pattern as item states, keyed by boss id, with one
    /// notification if either list was present; this is separate from transientState.bosses, which
    /// has its own key.
    /// </summary>
    private void applyBossesDiff(ParsedUserState userState, GameModel gameModel) {
        var notify = false;
        if(bosses != null) {
            notify = true;
            if(userState.bosses != null) {
                foreach(var boss in bosses) {
                    userState.bosses[boss.Key] = boss.Value;
                }
            } else {
                userState.bosses = bosses;
            }
        }

        if(removedBosses != null && userState.bosses != null) {
            notify = true;

            for(var i = 0; i < removedBosses.Count; i++) {
                userState.bosses.Remove(removedBosses[i]);
            }
        }

        if(notify) {
            gameModel.User.NotifyValueChanged("user.bosses", userState.bosses);
        }
    }

    /// <summary>
    /// Invasions follow the same upsert-then-remove pattern; removals are skipped when no invasions
    /// are stored.
    /// </summary>
    private void applyInvasionsDiff(ParsedUserState userState, GameModel gameModel) {
        var notify = false;
        if(invasions != null) {
            notify = true;
            if(userState.invasions != null) {
                foreach(var invasion in invasions) {
                    userState.invasions[invasion.Key] = invasion.Value;
                }
            } else {
                userState.invasions = invasions;
            }
        }

        if(removedInvasions != null && userState.invasions != null) {
            notify = true;

            for(var i = 0; i < removedInvasions.Count; i++) {
                userState.invasions.Remove(removedInvasions[i]);
            }
        }

        if(notify) {
            gameModel.User.NotifyValueChanged("user.invasions", userState.invasions);
        }
    }

    /// <summary>
    /// New ids take the diff's subscription object. For stored ids, eight fields are copied into
    /// the existing object and any others are left as they were. userState.subscriptions must be
    /// non-null.
    /// </summary>
    private void applySubscriptionDiff(ParsedUserState userState, GameModel gameModel) {
        if(subscriptions != null) {
            foreach(var diffSubscription in subscriptions) {
                if(userState.subscriptions.ContainsKey(diffSubscription.Key) == false) {
                    userState.subscriptions[diffSubscription.Key] = diffSubscription.Value;
                } else {
                    var subscription = subscriptions[diffSubscription.Key];
                    var userStateSubscription = userState.subscriptions[diffSubscription.Key];
                    userStateSubscription.lastRewardedDay = subscription.lastRewardedDay;
                    userStateSubscription.currentLoginRewardSetId = subscription.currentLoginRewardSetId;
                    userStateSubscription.lastRewardAt = subscription.lastRewardAt;
                    userStateSubscription.createdAt = subscription.createdAt;
                    userStateSubscription.validUntil = subscription.validUntil;
                    userStateSubscription.nextRewardAt = subscription.nextRewardAt;
                    userStateSubscription.rewardsRemaining = subscription.rewardsRemaining;
                    userStateSubscription.state = subscription.state;
                }
            }

            gameModel.User.NotifyValueChanged("user.subscriptions", userState.subscriptions);
        }
    }

    /// <summary>
    /// Video ad data is replaced whole and announced only when present.
    /// </summary>
    private void ApplyVideoAdDiff(ParsedUserState userState, GameModel gameModel) {
        if(videoAds != null) {
            userState.videoAds = videoAds;
            gameModel.User.NotifyValueChanged("user.videoAds", userState.videoAds);
        }
    }
}
