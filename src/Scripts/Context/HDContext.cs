/*
 * Sets up a dependency-injection context on the strange MVCS framework. The first context created
 * becomes the shared cross-context. It alone binds the player, manager, service and
 * sprite-provider singletons and maps each ElementType, plus a BoosterType for boosters, to its
 * IElement class, all marked CrossContext. Each later context attaches itself to that stored
 * cross-context during addCoreComponents, and once its bindings are done it switches off every
 * Light under its own view. Launch also sets the target frame rate to 60.
 */
using UnityEngine;
using strange.extensions.context.impl;
using strange.extensions.context.api;

public class HDContext : MVCSContext 
{
	
	public HDContext(MonoBehaviour view) : base(view)
	{
		
	}
	
	public HDContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags)
	{
		
	}
	
	public override void Launch ()
	{
		base.Launch();
		
		// This is set after the base launch has run, so the value holds unless later code changes
		// Application.targetFrameRate again.
		Application.targetFrameRate = 60;
	}
	
	protected override void addCoreComponents ()
	{
		//Cross context
		if(Context.firstContext is ICrossContextCapable)
		{
			// The first capable context is stored once and kept for every context created after
			// it.
			if(HDGlobal.crossContext == null)
			{
				HDGlobal.crossContext = (ICrossContextCapable) Context.firstContext;
			}
			// A later context attaches itself to the stored context and restores it as
			// Context.firstContext. This runs before base.addCoreComponents, so the base setup and
			// the firstContext checks in mapBindings see the stored context rather than this one.
			if(HDGlobal.crossContext != Context.firstContext)
			{
				HDGlobal.crossContext.AssignCrossContext(this);
				Context.firstContext = (IContext) HDGlobal.crossContext;
			}
		}
		
		base.addCoreComponents();
	}
	
	protected override void mapBindings()
	{
		base.mapBindings();

		//Cross context
		if(Context.firstContext == this)
		{
			// Only the first context binds these. Each one is a single shared instance marked
			// CrossContext, so later contexts resolve the same objects instead of creating their
			// own.
			injectionBinder.Bind<Player>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerLevelProgress>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerGems>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerLife>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerLifeTimer>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerBoosterAsset>().ToSingleton().CrossContext();

            injectionBinder.Bind<StatsManager>().ToSingleton().CrossContext();
            injectionBinder.Bind<DatabaseManager>().ToSingleton().CrossContext();
			injectionBinder.Bind<FacebookManager>().ToSingleton().CrossContext();

			injectionBinder.Bind<LevelLogService>().ToSingleton().CrossContext();

			injectionBinder.Bind<LevelEscapeCommand>().ToSingleton().CrossContext();

			injectionBinder.Bind<ElementSpriteProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<GoalSpriteProvider>().ToSingleton().CrossContext();
		}
		//Elements
		bindElement<ElementSpawn>(ElementType.NONE);

		// Each call names an IElement binding after its ElementType, and the NONE type above maps
		// to ElementSpawn. In a later context bindElement returns without binding, so these lines
		// only take effect in the first context.
		bindElement<ElementSimple>(ElementType.SIMPLE);
		bindElement<ElementBlockerCocos>(ElementType.BLOCKER_COCOS);
		bindElement<ElementBlockerBush>(ElementType.BLOCKER_BUSH);
		bindElement<ElementBlockerStone>(ElementType.BLOCKER_STONE);
		bindElement<ElementChargingFlower>(ElementType.BLOCKER_CHARGING_FLOWER);
		bindElement<ElementBlockerStoneHead>(ElementType.BLOCKER_STONE_HEAD);
		bindElement<ElementBlockerDjembeDrum>(ElementType.BLOCKER_DJEMBE_DRUM);
		bindElement<ElementJelly>(ElementType.JELLY);
		bindElement<ElementSinkerTurtle>(ElementType.SINKER_TURTLE);
		bindElement<ElementSinkerSnail>(ElementType.SINKER_SNAIL);

		//Boosters
		bindElement<ElementBoosterStripeVertical>(ElementType.BOOSTER_STRIPE_VERTICAL, BoosterType.STRIPE_VERTICAL);
		// Booster elements also pass a BoosterType, which bindElement applies to the same binding
		// through a second ToName call.
		bindElement<ElementBoosterStripeHorizontal>(ElementType.BOOSTER_STRIPE_HORIZONTAL, BoosterType.STRIPE_HORIZONTAL);
		bindElement<ElementBoosterDiagonals>(ElementType.BOOSTER_DIAGONALS, BoosterType.DIAGONALS);
		bindElement<ElementBoosterSquare>(ElementType.BOOSTER_SQUARE, BoosterType.SQUARE);
		bindElement<ElementBoosterSuperColor>(ElementType.BOOSTER_SUPER_COLOR, BoosterType.SUPER_COLOR);
		bindElement<HDElementBoosterFlyer>(ElementType.BOOSTER_FLYER, BoosterType.FLYER);

		//Advanced
		bindElement<ElementCage>(ElementType.CAGE);
		bindElement<ElementSteelCage>(ElementType.STEELCAGE);
		bindElement<ElementBee>(ElementType.BEE);
		bindElement<ElementBeeHoney>(ElementType.BEE_HONEY);
		bindElement<ElementColorFlower>(ElementType.COLOR_FLOWER);
		bindElement<ElementClam>(ElementType.CLAM);
		bindElement<ElementClamPearl>(ElementType.CLAM_PEARL);
		bindElement<ElementColorChanging>(ElementType.COLOR_CHANGING);
		bindElement<ElementChargingCrystal>(ElementType.CHARGING_CRYSTAL);
		bindElement<ElementSurpriseBox>(ElementType.SURPRISE_BOX);
		bindElement<ElementIce>(ElementType.ICE);
		bindElement<ElementIceGenerator>(ElementType.ICE_GENERATOR);

		bindElement<ElementEggNest>(ElementType.EGG_NEST);
		bindElement<ElementEgg>(ElementType.EGG);
		bindElement<ElementChest>(ElementType.CHEST);
		bindElement<ElementKakapo>(ElementType.KAKAPO);
		bindElement<ElementKakapoFeather>(ElementType.KAKAPO_FEATHER);
		bindElement<ElementTorch>(ElementType.TORCH);
		bindElement<ElementCalendar>(ElementType.CALENDAR);
		bindElement<ElementCactus>(ElementType.CACTUS);
		bindElement<ElementCactusFlower>(ElementType.CACTUS_FLOWER);
		bindElement<ElementGeyser>(ElementType.GEYSER);
		bindElement<ElementSpider>(ElementType.SPIDER);
		bindElement<ElementSpiderPlank>(ElementType.SPIDER_PLANK);
		bindElement<ElementSpreadingGrass>(ElementType.SPREADING_GRASS);
		bindElement<ElementJellyChain>(ElementType.JELLY_CHAIN);
		bindElement<ElementFruitPlate>(ElementType.FRUIT_PLATE);
		bindElement<ElementStoneRock>(ElementType.STONE_ROCK);
		bindElement<ElementPaperLanternLamp>(ElementType.PAPER_LANTERN_LAMP);
		bindElement<ElementButterfly>(ElementType.BUTTERFLY);
		bindElement<ElementFireflyJar>(ElementType.FIREFLY_JAR);
	}
	
	/// <summary>
	/// The method is virtual, so a subclass can change or skip how element types are bound. The
	/// default implementation binds only in the first context.
	/// </summary>
	protected virtual void bindElement<ET>(ElementType elementType, BoosterType? boosterType = null) where ET : IElement
	{
		if(Context.firstContext == this)
		{
			// Every element binding shares the IElement key, so the ElementType name is what tells
			// the element classes apart.
			var binding = injectionBinder.Bind<IElement>().To<ET>().ToName(elementType).CrossContext();
			// This step is skipped when boosterType is null, which is the default for non-booster
			// elements.
			if(boosterType.HasValue) binding.ToName(boosterType.Value);
		}
	}
	
	protected override void postBindings()
	{
		base.postBindings();
		// Turn off all lights shining from the game scene onto this scene, because it looks weird.
		if(Context.firstContext != null && Context.firstContext != this)
		{
			// GetComponentsInChildren includes the context view's own GameObject and, by default,
			// skips inactive children, so lights on inactive objects stay as they are.
			Light[] lights = ((GameObject)contextView).GetComponentsInChildren<Light>();
			foreach (Light light in lights)
			{
				light.enabled = false;
			}
		}
	}
}
