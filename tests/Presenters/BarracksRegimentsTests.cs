using System.IO;
using Alsanor.LitJSON;
using Hero.Controllers;
using Hero.Models;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using UnityEngine;
using Xunit;

namespace Tests.Presenters
{
    // Barracks: the new player's regiments from the game server stand-in's config and user state,
    // loaded into the controllers as GameFlowManager.LoadConfig/ReloadUserState do, shown by the presenter source.
    public class BarracksRegimentsTests
    {
        [Fact]
        public void TheBarracksShowThePlayersRegimentFromTheModel()
        {
            string data = Path.Combine(System.AppContext.BaseDirectory, "GameServerData");
            var config = JsonMapper.ToObject<ParsedConfigFile>(File.ReadAllText(Path.Combine(data, "config.json")));
            var user = JsonMapper.ToObject<ParsedUserState>(File.ReadAllText(Path.Combine(data, "user.json")));
            var model = new GameModel();
            model.Config.LoadFile(config, "hash");
            model.LoadFromSession(new ParsedUserSession { user = user }, 0);

            // the controllers reach the game flow manager's own controllers through its statics; it is not started here
            var flow = new GameObject("BarracksFlow", typeof(GameFlowManager));
            // The timer is a component, so it is taken from a new game object; the same instance
            // goes to the upgrades, the provinces, the presenter source, the regiments controller
            // and the flow manager's static.
            var timer = new GameObject("BarracksTimer", typeof(TimerController)).GetComponent<TimerController>();
            try
            {
                var instant = new InstantCurrencyController();
                var supply = new SupplyController(instant, model);
                var regiments = new RegimentsController();
                var features = new FeaturesUnlockController(model.User);
                var worldMap = new WorldMapController();
                var invasions = new InvasionsController();
                var items = new ItemsController(new GearScoreController(new ScalarTablesController()), regiments, null, model);
                var resources = new ResourceController(model, supply, instant);
                var upgrades = new RegimentUpgradesController(model, resources, timer, regiments);
                var provinces = new ProvinceController(supply, timer, instant, null, invasions, worldMap, new RewardActionExecutor(), model);
                var shop = new ShopController(supply, features, new RewardActionExecutor(), null, model);
                var source = new PresenterSource(regiments, new AbilitiesController(), items, supply, new ItemFusionController(), new EventHistoryController(),
                    provinces, timer, shop, features, worldMap, new CostCurvesController(), new MetaDataController(), new GameConfig(), invasions,
                    null, model, resources, new HeroUI.PopupFactory(), upgrades);

                // The regiments controller gets its collaborators and the config's recovery and XP
                // conversion rates before any regiment is loaded.
                regiments.Init(upgrades, timer, instant, supply, config.conversionRates.regimentRecovery, config.conversionRates.regimentXp, null, model);
                regiments.LoadRegimentTemplates(config.regiment_templates);
                regiments.LoadRegiments(config.regiments);
                // Both statics are set before the player's regiments are loaded, so that load can
                // reach them.
                GameFlowManager._ItemsController = items;
                GameFlowManager._TimerController = timer;
                regiments.LoadPlayerRegiments(model.User.ParsedUserSession.user.regiments, true);

                IRegimentPresenter regiment = Assert.Single(source.GetPlayerOwnedRegiments());
                Assert.Equal("GUA_1", regiment.Id);
                Assert.Equal("regiment_1_title", regiment.Name);
                Assert.Equal(1, regiment.Level);
                Assert.Equal(20, regiment.CurrentStackSize);
                Assert.Equal(120, regiment.Stats.Stats[StatType.Hitpoints].Value);
                Assert.Equal(4, regiment.Stats.Stats[StatType.Armor].Value);
            }
            finally
            {
                // gone before the next frame, unstarted: later tests find no game flow manager of this test
                flow.SetActive(false);
                Object.Destroy(flow);
                Object.Destroy(timer.gameObject);
                // Destroy only takes effect at the end of a frame, so one frame is run here to
                // carry it out before the test returns.
                PlayerLoop.RunFrame();
            }
        }
    }
}
