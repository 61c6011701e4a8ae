/*
 * Dependency-injection context for the match-game scene, built on the strange framework.
 * mapBindings registers the grid, mechanics, views, pools and commands, mostly as singletons;
 * booster commands, hand boosters, sinker mechanics and spreadable mechanics are bound under enum
 * names so that callers resolve them by type value. bindElement adds a named pool for each element
 * type, and postBindings gives each listed pool an instance provider. Launch runs
 * LevelStartCommand after first setting the player's level when this is the first context. Only
 * the first context loads the level config from defaultLevel and binds the escape and server
 * data-loading commands.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.pool.impl;

public sealed class MatchGameContext : HDContext
{
    /// <summary>
    /// Level used when this is the first context; mapBindings resets a value of zero or less to 1.
    /// </summary>
    public static int defaultLevel = 1;

    public MatchGameContext(MonoBehaviour view)
        : base(view)
    {
    }

    public MatchGameContext(MonoBehaviour view, ContextStartupFlags flags)
        : base(view, flags)
    {
    }

    public override void Launch()
    {
        base.Launch();
        // Only the first context writes defaultLevel into Player; a context created later leaves
        // the player's level untouched.
        if (Context.firstContext == this) injectionBinder.GetInstance<Player>().LevelNumber = (LevelNumber)defaultLevel;

        LevelStartCommand levelStartCommand = injectionBinder.GetInstance<LevelStartCommand>();
        levelStartCommand.Execute();
    }

    protected override void mapBindings()
    {
        base.mapBindings();

        if (Context.firstContext == this)
        {
            // Guards the cast to LevelNumber: for example, a default of 0 or -3 becomes 1 before
            // the config is loaded.
            if (defaultLevel <= 0)
            {
                defaultLevel = 1;
            }

            // Loads the config for defaultLevel through the global HDGlobal.LevelConfig, not
            // through a bound service.
            HDGlobal.LevelConfig.Load((LevelNumber)defaultLevel, string.Empty);

            injectionBinder.Bind<LevelEscapeCommand>().ToSingleton();
            injectionBinder.Bind<LoadFriendDataFromServerCommand> ().ToSingleton();
            injectionBinder.Bind<LoadSelfDataFromServerCommand> ().ToSingleton();
        }

        injectionBinder.Bind<Grid>().ToSingleton();
        injectionBinder.Bind<ElementMatchesFinder>().ToSingleton();

        // Score is the only IPlayerAsset bound here, under the SCORE name; another asset type
        // would need its own named binding.
        injectionBinder.Bind<IPlayerAsset>().To<PlayerScore>().ToName(PlayerAssetType.SCORE).ToSingleton();
        injectionBinder.Bind<HandBoosterSelection>().ToSingleton();
        injectionBinder.Bind<HandBoosterAssets>().ToSingleton();

        // One shared stack of PopupView instances for every class that injects Stack<PopupView>.
        injectionBinder.Bind<Stack<PopupView>>().ToSingleton();

        // Each BoosterType value resolves to its own BoosterCommand subclass; NONE resolves to the
        // base BoosterCommand itself.
        bindBoosterCommand<BoosterCommand>(BoosterType.NONE);
        bindBoosterCommand<BoosterCommandSuperColor>(BoosterType.SUPER_COLOR);
        bindBoosterCommand<HDBrushHandBoosterCommand>(BoosterType.BRUSH);
        bindBoosterCommand<HDHummerHandBoosterCommand>(BoosterType.HUMMER);
        bindBoosterCommand<BoosterCommandOctopus>(BoosterType.OCTOPUS);

        // These are resolved by BoosterType name in ElementTouchCommand.CreateHandBooster. OCTOPUS
        // maps to the vertical stripe hand booster. Without ToSingleton, strange builds a new
        // instance on each request.
        injectionBinder.Bind<IHandBooster>().To<HDHummerHandBooster>().ToName(BoosterType.HUMMER);
        injectionBinder.Bind<IHandBooster>().To<HandBoosterStripeVertical>().ToName(BoosterType.OCTOPUS);
        injectionBinder.Bind<IHandBooster>().To<HDBrushHandBooster>().ToName(BoosterType.BRUSH);
        injectionBinder.Bind<IHandBooster>().To<HandBoosterSuperColor>().ToName(BoosterType.SUPER_COLOR);


        injectionBinder.Bind<ElementCreator>().ToSingleton();
        injectionBinder.Bind<ElementActivityList>().ToSingleton();
        injectionBinder.Bind<ScoreMeter>().ToSingleton();

        // Both sinker mechanics share the MechanicSinker key and are told apart by element type
        // name.
        injectionBinder.Bind<MechanicSinker>().To<MechanicSinkerTurtle>().ToSingleton().ToName(ElementType.SINKER_TURTLE);
        injectionBinder.Bind<MechanicSinker>().To<MechanicSinkerSnail>().ToSingleton().ToName(ElementType.SINKER_SNAIL);
        injectionBinder.Bind<MechanicBeeHoney>().ToSingleton();
        injectionBinder.Bind<MechanicChargingFlower>().ToSingleton();
        // The clam-pearl, cactus and geyser mechanics share the MechanicSpreadableAbstract key and
        // are resolved by element type name.
        injectionBinder.Bind<MechanicSpreadableAbstract>().To<MechanicClamPearl>().ToSingleton().ToName(ElementType.CLAM).ToName(ElementType.CLAM_PEARL);
        injectionBinder.Bind<MechanicColorChanging>().ToSingleton();
        injectionBinder.Bind<MechanicChargingCrystal>().ToSingleton();
        injectionBinder.Bind<MechanicSurpriseBox>().ToSingleton();
        injectionBinder.Bind<MechanicIce>().ToSingleton();
        injectionBinder.Bind<MechanicEggNest> ().ToSingleton ();
        injectionBinder.Bind<MechanicKakapoFeather> ().ToSingleton ();
        injectionBinder.Bind<MechanicTorch>().ToSingleton();
        injectionBinder.Bind<MechanicCalendar>().ToSingleton();
        injectionBinder.Bind<MechanicSpreadableAbstract>().To<MechanicCactus>().ToSingleton().ToName(ElementType.CACTUS);
        injectionBinder.Bind<MechanicCactusFlower>().ToSingleton();
        injectionBinder.Bind<MechanicSpreadableAbstract>().To<MechanicGeyser>().ToSingleton().ToName(ElementType.GEYSER);
        injectionBinder.Bind<MechanicSpider>().ToSingleton();
        injectionBinder.Bind<MechanicSpreadingGrass>().ToSingleton();
        injectionBinder.Bind<MechanicPaperLanternLamp>().ToSingleton();
        injectionBinder.Bind<MechanicButterfly>().ToSingleton();                    
        injectionBinder.Bind<MechanicFireflyJar> ().ToSingleton ();

        injectionBinder.Bind<GridView>().ToSingleton();
        // Views bound without ToSingleton, such as cell and element views, yield a new instance
        // per request; the singleton views are shared.
        injectionBinder.Bind<HDCellView>();
        injectionBinder.Bind<ElementSimpleView>();
        injectionBinder.Bind<ElementFlowerColorView>();
        injectionBinder.Bind<ElementBushView>();
        injectionBinder.Bind<PlayerMovesView>();
        injectionBinder.Bind<PlayerScoreView>().ToSingleton();
        injectionBinder.Bind<GameMenuView>().ToSingleton();
        injectionBinder.Bind<GameOverView>().ToSingleton();
        injectionBinder.Bind<HandBoosterAssetListView>().ToSingleton();
        injectionBinder.Bind<HandBoosterAssetView>();
        injectionBinder.Bind<HDHummerHandBoosterView>().ToSingleton();
        injectionBinder.Bind<HDBrushHandBoosterView>().ToSingleton();
        injectionBinder.Bind<BoosterOctopusView>().ToSingleton();
        injectionBinder.Bind<ObjectiveBasketView>().ToSingleton();
        injectionBinder.Bind<HDLevelView>();
        injectionBinder.Bind<LoadingView>();
        injectionBinder.Bind<GoalListView>();
        injectionBinder.Bind<HealthBarView>().ToSingleton();
        injectionBinder.Bind<GemMeterView>().ToSingleton();
        injectionBinder.Bind<TutorialView>().ToSingleton();

        injectionBinder.Bind<ElementObjectPool>().ToSingleton();
        injectionBinder.Bind<ElementDestroyViewPoolStore>().ToSingleton();
        injectionBinder.Bind<GridLayerPrefabProvider>().ToSingleton();
        injectionBinder.Bind<LoadingViewSubject>().ToSingleton();

        // Level configuration is served by LevelCSVConfigService.
        injectionBinder.Bind<ILevelConfigService>().To<LevelCSVConfigService>().ToSingleton();
        injectionBinder.Bind<ElementRouteMap>().ToSingleton();

        injectionBinder.Bind<LevelSetupCommand>().ToSingleton();
        injectionBinder.Bind<LevelStartCommand>().ToSingleton();

        injectionBinder.Bind<PopupCommand>().ToSingleton();
        injectionBinder.Bind<PopupGemPurchaseCongratsCommand>().ToSingleton();
        injectionBinder.Bind<PopupLifePurchaseCongratsCommand>().ToSingleton();
        injectionBinder.Bind<PopupBoosterPurchaseCongratsCommand>().ToSingleton();
        injectionBinder.Bind<PopupDismissCommand>().ToSingleton();

        injectionBinder.Bind<HandBoosterSelectCommand>().ToSingleton();
        injectionBinder.Bind<HandBoosterSyncCommand>().ToSingleton();
        injectionBinder.Bind<ElementTouchCommand>().ToSingleton();
        injectionBinder.Bind<ElementSwapCommand>().ToSingleton();
        injectionBinder.Bind<ElementResponseCommand>().ToSingleton();
        injectionBinder.Bind<GridCompleteCommand>().ToSingleton();
        injectionBinder.Bind<GridShuffleCommand>().ToSingleton();
        injectionBinder.Bind<ElementReplaceCommand>().ToSingleton();
        injectionBinder.Bind<AddMovesCommand>().ToSingleton();
        injectionBinder.Bind<GameOverCommand>().ToSingleton();
        injectionBinder.Bind<LevelReplayCommand>().ToSingleton();
        injectionBinder.Bind<LevelReplayRequestCommand>().ToSingleton();
        injectionBinder.Bind<LifePurchaseCommand>().ToSingleton();
        injectionBinder.Bind<GemPurchaseCommand>().ToSingleton();
        injectionBinder.Bind<BoosterPurchaseCommand>().ToSingleton();
        injectionBinder.Bind<PreLevelBoosterEnableCommand>().ToSingleton();
        injectionBinder.Bind<LevelRequestCommand>().ToSingleton();
        injectionBinder.Bind<LevelLoadCommand>().ToSingleton();

        // One ModelInterface and one ViewInterface are shared by every class that injects them.
        injectionBinder.Bind<ModelInterface>().ToSingleton();
        injectionBinder.Bind<ViewInterface>().ToSingleton();
        injectionBinder.Bind<HandBoosterSubject>().ToSingleton();
    }

    /// <summary>
    /// Binds BC as the singleton BoosterCommand for the given name, so
    /// GetInstance&lt;BoosterCommand&gt;(boosterType) returns it.
    /// </summary>
    private void bindBoosterCommand<BC>(BoosterType boosterType) where BC : BoosterCommand
    {
        injectionBinder.Bind<BoosterCommand>().To<BC>().ToSingleton().ToName(boosterType);
    }

    /// <summary>
    /// Every element type that needs pooled instances must be listed here; bindElement only
    /// registers the pool and leaves it without a provider.
    /// </summary>
    protected override void postBindings()
    {
        base.postBindings();

        initElementPool(ElementType.NONE);
        initElementPool(ElementType.SIMPLE);

        initElementPool(ElementType.BLOCKER_COCOS);
        initElementPool(ElementType.BLOCKER_BUSH);
        initElementPool(ElementType.BLOCKER_STONE);
        initElementPool(ElementType.BLOCKER_CHARGING_FLOWER);
        initElementPool(ElementType.BLOCKER_STONE_HEAD);
        initElementPool(ElementType.BLOCKER_DJEMBE_DRUM);
        initElementPool(ElementType.JELLY);

        initElementPool(ElementType.SINKER_TURTLE);
        initElementPool(ElementType.SINKER_SNAIL);

        initElementPool(ElementType.BOOSTER_STRIPE_VERTICAL);
        initElementPool(ElementType.BOOSTER_STRIPE_HORIZONTAL);
        initElementPool(ElementType.BOOSTER_DIAGONALS);
        initElementPool(ElementType.BOOSTER_SQUARE);
        initElementPool(ElementType.BOOSTER_SUPER_COLOR);
        initElementPool(ElementType.BOOSTER_FLYER);

        initElementPool(ElementType.CAGE);
        initElementPool(ElementType.STEELCAGE);

        initElementPool(ElementType.BEE);
        initElementPool(ElementType.BEE_HONEY);

        initElementPool(ElementType.COLOR_FLOWER);

        initElementPool(ElementType.CLAM);
        initElementPool(ElementType.CLAM_PEARL);

        initElementPool(ElementType.COLOR_CHANGING);
        initElementPool(ElementType.CHARGING_CRYSTAL);

        initElementPool(ElementType.SURPRISE_BOX);

        initElementPool(ElementType.ICE);
        initElementPool(ElementType.ICE_GENERATOR);

        initElementPool(ElementType.EGG_NEST);
        initElementPool(ElementType.EGG);
        initElementPool(ElementType.CHEST);

        initElementPool(ElementType.KAKAPO);
        initElementPool(ElementType.KAKAPO_FEATHER);

        initElementPool(ElementType.TORCH);
        initElementPool(ElementType.CALENDAR);
        initElementPool(ElementType.CACTUS);
        initElementPool(ElementType.CACTUS_FLOWER);
        initElementPool(ElementType.GEYSER);
        initElementPool(ElementType.SPIDER);
        initElementPool(ElementType.SPIDER_PLANK);
        initElementPool(ElementType.SPREADING_GRASS);

        initElementPool(ElementType.JELLY_CHAIN);
        initElementPool(ElementType.FRUIT_PLATE);

        initElementPool(ElementType.STONE_ROCK);

        initElementPool(ElementType.PAPER_LANTERN_LAMP);
        initElementPool(ElementType.BUTTERFLY);
        initElementPool(ElementType.FIREFLY_JAR);
    }

    /// <summary>
    /// After the base binding, registers a singleton ElementPool&lt;ET&gt; as IPool under the
    /// element type name, and also applies the booster type as a name when one is given.
    /// </summary>
    protected override void bindElement<ET>(ElementType elementType, BoosterType? boosterType = null)
    {
        base.bindElement<ET>(elementType, boosterType);

        var binding = injectionBinder.Bind<strange.extensions.pool.api.IPool>().To<ElementPool<ET>>().ToSingleton().ToName(elementType);
        if (boosterType.HasValue)
        {
            binding.ToName(boosterType.Value);
        }
    }

    /// <summary>
    /// Gives the pool an ElementInstanceProvider for its type and INCREMENT inflation, so an
    /// exhausted pool grows by one instance at a time.
    /// </summary>
    private void initElementPool(ElementType elementType)
    {
        strange.extensions.pool.api.IPool elementPool = injectionBinder.GetInstance<strange.extensions.pool.api.IPool>(elementType);
        if (elementPool != null)
        {
            elementPool.instanceProvider = new ElementInstanceProvider(elementType, injectionBinder);
            elementPool.inflationType = global::strange.extensions.pool.api.PoolInflationType.INCREMENT;
        }
    }
}
