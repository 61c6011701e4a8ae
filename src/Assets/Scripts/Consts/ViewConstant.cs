/*
 * Holds the game's shared view settings as compile-time constants and a few static fields:
 * resource folder paths, prefab and sprite names, animation timings, level thresholds, tutorial
 * texts, format strings, and booster prices and counts. Nothing here computes anything, and other
 * code reads these members directly. The const members are inlined into the code that reads them
 * when that code is compiled, so changing one needs a rebuild of everything that uses it. The
 * static fields that are not readonly (the vectors, GRID_SCALE and BIRD_RESCUE_LEVELS) are shared,
 * writable state, so an assignment anywhere is seen by every later reader.
 */
using UnityEngine;

public static class ViewConstant
{
	/// <summary>
	/// These are plain string tags, and none of them is built from or checked against any other
	/// value here.
	/// </summary>
	public const string STATS_VERSION = "hc1.1.6";
	public const string STATS_ANDROID = "GOOGLEPLAY";
	public const string STATS_IOS = "iOS";

	public const string MAIN_CANVAS_TAG = "MainCanvas";

    /// <summary>
    /// The paths below do not reuse DATA_FOLDER but repeat its literal prefix, so renaming
    /// DATA_FOLDER alone leaves them unchanged. None of them has a leading or trailing slash.
    /// </summary>
    public const string DATA_FOLDER = "Data";
	public const string DATA_FOLDER_LEVELS = "Data/Levels";
	public const string DATA_FOLDER_DEBUG_LEVELS = "Data/DebugLevels";
	public const string DATA_FOLDER_BIRDS = "Data/Birds";
	public const string DATA_FOLDER_ISLANDS = "Data/Islands";
	public const string DATA_FOLDER_SCORES = "Data/Scores";
	public const string ROOMS_DATA_FOLDER = "Data/Rooms";

    public const string LOG_FILENAME = "gameplay.log";
	public const string DATA_LEVEL_GRID_LAYOUTS = "levelLayouts";
	public const string DATA_LEVEL_DETAILS = "levelDetails";
	public const string CELL_TEXTURE_PREFIX = "CELL";
	/// <summary>
	/// The sprite paths below also repeat this folder as literal text. CELL_SPRITES holds exactly
	/// the same path string as ELEMENT_SPRITES, so both point at one resource location.
	/// </summary>
	public const string ELEMENT_TEXTURE_FOLDER = "texture/Sprites";
	public const string ELEMENT_AUX_SPRITES = "texture/Sprites/gameAuxSprites";
	public const string ELEMENT_SPRITES = "texture/Sprites/elementSprites";
	public const string ELEMENT_SPRITES_2 = "texture/Sprites/elementSprites2";
	public const string GOAL_SPRITES = "texture/Sprites/goalSprites";
	public const string CELL_SPRITES = "texture/Sprites/elementSprites";
	public const string TEXTURE_NAME_SEPARATOR = "_";
    public const string ELEMENT_SHADOW_SPRITE_NAME = "element_shadow";
    public const string WATER_COVER_MASK_SPRITE_NAME = "watercover_bottom_2";
    public const string PREFAB_FOLDER = "prefab";
	/// <summary>
	/// Both of these are built from PREFAB_FOLDER at compile time: this one evaluates to
	/// "prefab/popups" and ROOM_PREFAB_PATH to "prefab/room", so changing PREFAB_FOLDER moves both.
	/// </summary>
	public const string PREFAB_POPUP_FOLDER = PREFAB_FOLDER + "/popups";
	public const string ROOM_PREFAB_PATH = PREFAB_FOLDER + "/room";
	public const float POPUP_DEPTH = 10F;
	
	/// <summary>
	/// This is a portrait reference size: a width of 1136 over a height of 2048 gives an aspect
	/// ratio of about 0.555.
	/// </summary>
	public const float CANVAS_SCALER_REFERENCE_RESOLUTION_WIDTH = 1136F;
	public const float CANVAS_SCALER_REFERENCE_RESOLUTION_HEIGHT = 2048F;

	public const float MAP_VIEW_STARTING_SCALE = 1.5F;
	public const float MAP_IMAGE_SIDE_LENGTH = 1024F;
	public const float MAP_SIDE_LENGTH = 1280F;
	public const float ISLAND_DISTANCE = 80F;
	/// <summary>
	/// The three camera sizes are separate literals ordered MAX 12.8 &gt; REG 10.24 &gt; MIN 7.68.
	/// The first two equal MAP_SIDE_LENGTH and MAP_IMAGE_SIDE_LENGTH divided by 100, but nothing
	/// derives them, so editing a side length does not update them.
	/// </summary>
	public const float MAP_CAMERA_MAX_SIZE = 12.8F;
	public const float MAP_CAMERA_REG_SIZE = 10.24F;
	public const float MAP_CAMERA_MIN_SIZE = 7.68F;
	public const float MAP_CAMERA_Z_DEPTH = -10F;

	public const float LEVEL_DETAIL_AUTO_POPUP_DELAY = 0.5F;

	/// <summary>
	/// These are bare prefab names with no folder part.
	/// </summary>
	public const string ELEMENT_DEFAULT_VIEW_PREFAB = "element-default-view";

	public const string ELEMENT_BOOSTER_STRIPE_VERTICAL_VIEW_PREFAB = "element-booster-stripe-vertical-view";
	public const string ELEMENT_BOOSTER_STRIPE_HORIZONTAL_VIEW_PREFAB = "element-booster-stripe-horizontal-view";
	public const string ELEMENT_BOOSTER_STRIPE_DIAGONAL_VIEW_PREFAB = "element-booster-stripe-diagonal-view";
	public const string ELEMENT_BOOSTER_SQUARE_VIEW_PREFAB = "element-booster-square-view";
	public const string ELEMENT_BOOSTER_RAINBOW_VIEW_PREFAB = "element-booster-rainbow-view";
	public const string ELEMENT_BOOSTER_FLYER_VIEW_PREFAB = "element-booster-flyer-view";

	/// <summary>
	/// This field is static and not readonly. Vector2 is a struct, so readers get a copy, but any
	/// code can assign a new value to the field itself.
	/// </summary>
	public static Vector2 ELEMENT_SCALE_PUNCH = new Vector2(0.2F, 0.2F);
	
	public const string ELEMENT_FLOWER_COLOR_VIEW_PREFAB = "element-flower-color-view";
	public const string ELEMENT_COLOR_CHANGING_VIEW_PREFAB = "element-color-changing-view";
	public const string ELEMENT_CAGE_VIEW_PREFAB = "element-cage-view";
	public const string ELEMENT_STEEL_CAGE_VIEW_PREFAB = "element-steel-cage-view";
	public const string ELEMENT_TURTLE_VIEW_PREFAB = "element-turtle-view";
	public const string ELEMENT_CHARGING_FLOWER_VIEW_PREFAB = "element-charging-flower-view";
	public const string ELEMENT_BUSH_VIEW_PREFAB = "element-bush-view";
	public const string ELEMENT_STONE_VIEW_PREFAB = "element-stone-view";
	public const string ELEMENT_SURPRISE_BOX_VIEW_PREFAB = "element-surprise-box-view";
	public const string ELEMENT_CLAM_VIEW_PREFAB = "element-clam-view";
	public const string ELEMENT_BEE_VIEW_PREFAB = "element-bee-view";
	public const string ELEMENT_HONEY_VIEW_PREFAB = "element-honey-view";
	public const string ELEMENT_JELLY_VIEW_PREFAB = "element-jelly-view";
	public const string ELEMENT_CHARGING_CRYSTAL_VIEW_PREFAB = "element-charging-crystal-view";
	public const string ELEMENT_ICE_VIEW_PREFAB = "element-ice-view";
	public const string ELEMENT_ICE_GENERATOR_VIEW_PREFAB = "element-ice-generator-view";
	public const string ELEMENT_DJEMBE_DRUM_VIEW_PREFAB = "element-djembe-drum-view";
	public const string ELEMENT_NEST_VIEW_PREFAB = "element-egg-nest-view";
	public const string ELEMENT_NEST_EGG_VIEW_PREFAB = "element-egg-view";
	
	public const string CELL_PREFAB_DEFAULT = "cell";
	public const string CELL_TRACK_PREFAB = "cell-track-view";
	/// <summary>
	/// This evaluates to "prefab/match-game/cell".
	/// </summary>
	public const string CELL_PREFAB_FOLDER = PREFAB_FOLDER + "/match-game/cell";

	public const string GRID_LAYER_VIEW_PREFAB = "layer-view";
	public const string GAME_OVER_VIEW_PREFAB = "game-over-view";

	public const string ELEMENT_PAYOUT_VIEW_PREFAB = "element-payout-view";
	public const string ELEMENT_CHEST_VIEW_PREFAB = "element-chest-view";
	public const string ELEMENT_KAKAPO_VIEW_PREFAB = "element-kakapo-view";
	public const string ELEMENT_TORCH_VIEW_PREFAB = "element-torch-view";
	public const string ELEMENT_CALENDAR_VIEW_PREFAB = "element-calendar-view";
	public const string ELEMENT_CACTUS_VIEW_PREFAB = "element-cactus-view";
	public const string ELEMENT_CACTUS_FLOWER_VIEW_PREFAB = "element-cactus-flower-view";
	public const string ELEMENT_GEYSER_VIEW_PREFAB = "element-geyser-view";
	public const string ELEMENT_SPIDER_VIEW_PREFAB = "element-spider-view";
	public const string ELEMENT_SPIDER_PLANK_VIEW_PREFAB = "element-spider-plank-view";
	public const string KAKAPO_ARROW_PREFAB = "kakapo-arrow";

	public const string ELEMENT_JELLY_CHAIN_VIEW_PREFAB = "element-jelly-chain-view";
	public const string ELEMENT_FRUIT_PLATE_VIEW_PREFAB = "element-fruit-plate-view";
	public const string ELEMENT_SPREADING_GRASS_VIEW_PREFAB = "element-spreading-grass-view";
	public const string ELEMENT_STONE_ROCK_VIEW_PREFAB = "element-stone-rock-view";
	public const string ELEMENT_BUTTERFLY_VIEW_PREFAB = "element-butterfly-view";
	public const string ELEMENT_PAPER_LANTERN_VIEW_PREFAB = "element-paper-lantern-view";
	public const string ELEMENT_FIREFLY_JAR_VIEW_PREFAB = "element-firefly-jar-view";

	public const string BOOSTER_STRIPE_EFFECT_PREFAB = "stripe-effect";
	public const float BOOSTER_STRIPE_TRAIL_DELAY = 0.32F;
	public const float BOOSTER_STRIPE_TRAIL_DURATION = 1.8F;
	public const float BOOSTER_STRIPE_ELEMENTS_HIT_DELAY = 0.3F;

	public const int GOALS_LIMIT = 4;

	public const float ELEMENT_MOVING_ANIMATION_DURATION = 0.11F;
	public const float ELEMENT_CLEARING_ANIMATION_DURATION = 0.1F;
	public const float ELEMENT_TRANSFORM_ANIMATION_DURATION = 0.25f;
	public const float ELEMENT_REPLACING_ANIMATION_DURATION = 0.1F;
	public const float ELEMENT_TOUCHED_ANIMATION_DURATION = 0.7F;

	public const float SWAP_HINT_DELAY = 7.0F;
	public const int SWAP_HINT_LOOPS = 3;
	public const float SWAP_HINT_DURATION = 0.3F;
	public const float SWAP_HINT_INTERVAL = 4.0F;

	public const float GRID_SHUFFLE_ANIMATION_DURATION = 0.5F;
	public const float THROW_FEATHER_AT_KAKAPO_DURATION = 1.0F;
	
	/// <summary>
	/// This is shared, writable state: GRID_CELL_SIZE is 118 by 118 and GRID_SCALE starts at 1.0,
	/// and any assignment to either changes what every later reader gets.
	/// </summary>
	public static Vector2 GRID_CELL_SIZE = new Vector2(118, 118);
	public static float GRID_SCALE = 1.0F;
	
	/// <summary>
	/// These are composite format strings. For example, string.Format(HEALTH_FORMAT, 75) gives
	/// "75%", while the formats that hold only "{0}" just turn the argument into text.
	/// </summary>
	public const string HEALTH_FORMAT = "{0}%";
	public const int HUNTER_LAUGH_RATE = 50;
	public const string PLAYER_RESOURCE_SWAPS_FORMAT = "{0}";
	public const string LEVEL_LIST_ITEM__LEVEL_NUMBER_FORMAT = "{0}";
	/// <summary>
	/// This format takes two arguments, {0} then {1}, and formatting it with only one argument
	/// throws a FormatException.
	/// </summary>
	public const string LEVEL_LIST_ITEM__LEVEL_GRID_SIZE_FORMAT = "Grid Size: {0} х {1}";

	public const int HAND_BOOSTER_COUNT = 2;
	public const string HAND_BOOSTER_ASSET_AMOUNT_FORMAT = "{0}";
	public const string HAND_BOOSTER_TEXTURE_SPRITES = "texture/Sprites/gameUISprites";
	/// <summary>
	/// Formatted with 1, this gives "hand_booster_1".
	/// </summary>
	public const string HAND_BOOSTER_SPRITE_NAME_FORMAT = "hand_booster_{0}";
	
	/// <summary>
	/// The array holds ten level numbers in ascending order. It is static and not readonly, so both
	/// the field and its elements can be changed by any code.
	/// </summary>
	public static int[] BIRD_RESCUE_LEVELS = new int[] { 31, 59, 93, 120, 163, 195, 223, 250, 280, 325 };
	
	public const float MAP_AVATAR_Y_OFFSET_RATE = 0.15F;
	
	/// <summary>
	/// These level thresholds are independent. Several share a value (COIN_QUEST_SHOW_LEVEL,
	/// TUTORIAL_AFTER_HUNTER_UNLOCKS_AFTER_LEVEL and PRE_LEVEL_BOOSTER_UNLOCK_LEVEL are all 10),
	/// but each has to be edited on its own.
	/// </summary>
	public const int LEVEL_QUESTS_UNLOCKS_AFTER = 5;
	public const int TUTORIAL_AFTER_HUNTER_UNLOCKS_AFTER_LEVEL = 10;

	public const int COIN_QUEST_SHOW_LEVEL = 10;
	
	public const int RATE_US_LEVEL = 25;
	public const int TURTLE_HELP_LEVEL = 17;
	public const int ENABLE_NOTIFICATION_LEVEL = 16;
	public const int COIN_POT_LEVEL = 8;
	public const int MAP_TUTORIAL_OFFSET = -10000;

	public const float JUMP_DURATION = 0.25F;
	public const float SIMPLE_CLEARING_ANIMATION_DURATION = 0.1F;
	/// <summary>
	/// This evaluates to (0, -12, 0), because Vector3.down is (0, -1, 0) scaled by 12. Like the
	/// other static vectors, it can be reassigned.
	/// </summary>
	public static Vector3 JUMP_PUNCH = Vector3.down * 12F;
	public const float BUSH_CLEARING_ANIMATION_DURATION = 0.1F;
	public const float STONE_CLEARING_ANIMATION_DURATION = 0.1F;
	public const float HONEY_CLEARING_ANIMATION_DURATION = 0.1F;

	public const string BUTTON_CLICKED_SFX_GAME_OBJECT_NAME = "Button Clicked SFX";

	public const float DURATION_OF_LEVEL_REWARD = 0.5F;
	public const float REWARD_COIN_FLIGHT_DURATION  = 0.4F;

	public const float ELEMENT_FLY_TO_GOAL_DURATION = 0.5f;
	public const float DJEMBE_DRUM_NOTE_FLY_TO_GOAL_DURATION = 0.65f;
	public const float ELEMENT_FLY_TO_GOAL_CUBIC_DURATION = 1.3f;

	public const float COMIC_DURATION = 1.25f;

	/// <summary>
	/// The text has one {0} placeholder, and formatted with GIFT_TARGETLEVEL it reads "Reach level
	/// 550 ...". The \n escape splits it into two lines when shown.
	/// </summary>
	public const string GIFT_OBJECTIVE = "Reach level {0} to open a gift box and get rewards!\nWhat are you waiting for? Let's play!";
	/// <summary>
	/// GIFT_NOTICELEVEL (500) sits 50 below GIFT_TARGETLEVEL (550), and nothing here enforces that
	/// order.
	/// </summary>
	public const int GIFT_NOTICELEVEL = 500;
	public const int GIFT_TARGETLEVEL = 550;

	public const float TUTORIAL_HOLE_SIZE_BOOSTER = 170F;
	public const float TUTORIAL_HOLE_SIZE_GRID = 128F;
	public const float TUTORIAL_HOLE_SIZE_BASKET = 160F;

	public const string TUTORIAL_SHROUD_RECT = "tutorial-shroud-rect";
	public const string TUTORIAL_SHROUD_BIRDPEDIA_ICON = "tutorial-shroud-birdpedia-icon";
	public const string TUTORIAL_SHROUD_BIRDPEDIA = "tutorial-shroud-birdpedia";
	public const string TUTORIAL_SHROUD_QUEST_ICON = "tutorial-shroud-quest-icon";
	public const string TUTORIAL_SHROUD_QUEST = "tutorial-shroud-quest";
	public const string TUTORIAL_SHROUD_COIN_POT_ICON = "tutorial-shroud-coin-pot-icon";
	public const string TUTORIAL_SHROUD_AFTER_HUNTER = "tutorial-shroud-after-hunter";
	public const string TUTORIAL_SHROUD_AFTER_LEVEL_1 = "tutorial-shroud-after-level-1";
	public const string TUTORIAL_SHROUD_BEFORE_LEVEL_2 = "tutorial-shroud-before-level-2";
	public const string TUTORIAL_SHROUD_AFTER_LEVEL_10 = "tutorial-shroud-after-level-10";
	public const string TUTORIAL_SHROUD_BEFORE_LEVEL_11 = "tutorial-shroud-before-level-11";

	/// <summary>
	/// These are literal tutorial texts, and nothing in this class ties one to a room, level or
	/// step, so the code that shows them decides when each appears.
	/// </summary>
	public const string TUTORIAL_TEXT_ROOM_1 = "Hi, I’m Kelly! I’ll help you design your first amazing room! Let's add a sofa first. Tap on the sofa marker to start!";
	public const string TUTORIAL_TEXT_ROOM_2 = "We'll need to buy a sofa with some coins! Tap on the sofa button to see the choices!";
	public const string TUTORIAL_TEXT_ROOM_3 = "Cool, here you can see and select design items. Pick a sofa to brighten up the room!";
	public const string TUTORIAL_TEXT_ROOM_4 = "Excellent! Now apply it to the room and see how it sits";
	public const string TUTORIAL_TEXT_ROOM_5 = "Great sofa choice! To unlock more design items we'll need more coins. Earn coins by matching design elements. Let's play!";
	public const string TUTORIAL_TEXT_ROOM_NOT_ENOUGHT_COINS = "Not enough coins. Beat design levels to earn more coins!";
	public const string TUTORIAL_TEXT_ROOM_1_COMPLETED = "Good job! Your first client is impressed with your design skills. You'll become a master homecrafter in no time!";

	public const string TUTORIAL_TEXT_LEVEL_1_1 = "Match these yellow lamps together to collect them!";
	public const string TUTORIAL_TEXT_LEVEL_1_2 = "Nice! Keep matching yellow lamps and you'll beat this level!";
	public const string TUTORIAL_TEXT_LEVEL_2_1 = "Match 4 of a kind to make a rocket!";
	public const string TUTORIAL_TEXT_LEVEL_2_2 = "To activate a rocket, try tapping on it!";
	public const string TUTORIAL_TEXT_LEVEL_2_3 = "Cool, let's make one more rocket!";
	public const string TUTORIAL_TEXT_LEVEL_2_4 = "You can also activate a rocket by swapping it with another element. Swap now!";
	public const string TUTORIAL_TEXT_LEVEL_2_5 = "Good work! Continue collecting design elements to win!";
	
	/// <summary>
	/// The level numbers in these names match BOOSTER_HUMMER_UNLOCK_LEVEL (5) and
	/// BOOSTER_BRUSH_UNLOCK_LEVEL (7) only by value, so changing an unlock level does not change
	/// which text constant is used.
	/// </summary>
	public const string TUTORIAL_TEXT_LEVEL_5_1 = "Cool! Now you can use the Hammer Booster to knock out any difficult design elements!";

    public const string TUTORIAL_TEXT_LEVEL_6_1 = "Collect the Teddy Bear by matching elements next to it.";
    public const string TUTORIAL_TEXT_LEVEL_6_2 = "Terrific work! Let's finish collecting the Teddy Bears to win!";
	
	public const string TUTORIAL_TEXT_LEVEL_7_1 = "Fantastic! You can now use the Brush Booster to make a clean sweep!";
	
	public const string TUTORIAL_TEXT_LEVEL_8_1 = "Oh no, some elements are stuck in chains. Let's make a match to free them.";
	public const string TUTORIAL_TEXT_LEVEL_8_2 = "Nice! Not even chains can hold you back from finishing this space!";
	
	public const string TUTORIAL_TEXT_LEVEL_12_1 = "These lights will brigthen up the space! Make two consecutive matches next to them!";
	
	public const string TUTORIAL_TEXT_LEVEL_15_1 = "Jackpot! Let's open these boxes and see what design elements we can find! Just make a match next to them.";
	
	public const string TUTORIAL_TEXT_LEVEL_30_1 = "Make a match with at least one element on top of the carpet to lay it out.Try it now!";
	public const string TUTORIAL_TEXT_LEVEL_30_2 = "Smooth move! Continue matching on top of carpet pieces to cover the rest of the field!";
	
	public const string TUTORIAL_TEXT_LEVEL_52_1 = "Make a match next to the flower tray to collect a flower pot. Give it a try now!";
	
	public const string TUTORIAL_TEXT_LEVEL_104_1 = "Free the key from the ice by making a match next to it. Give it a try now!";
	
	public const string TUTORIAL_TEXT_LEVEL_120_1 = "Make a match next to the waffle maker to collect a waffle. Let's give it a try now!";
	
	public const string TUTORIAL_TEXT_MAP_1 = "This is a map of Decor City. You can find new clients in need of your design skills and also unique design quests! Tap on the next client to help with her home design!";
	public const string TUTORIAL_TEXT_MAP_2 = "Great. Here you can see the design details and reward. Let's get started!";

	public const string LEVEL_SCORE_FRIEND = "level-score-friend";
	public const float SCORE_RANK_ANIMATION_DURATION = 1.5f;
	
	/// <summary>
	/// Prices and counts are separate constants that a caller has to pair by name: 70 buys 3
	/// PRE_MOVES, 60 buys 3 PRE_LINES, and 65 buys a single PRE_COLOR.
	/// </summary>
	public const int PURCHASE_PRICE_PRE_MOVES = 70;
	public const int PURCHASE_COUNT_PRE_MOVES = 3;
	
	public const int PURCHASE_PRICE_PRE_LINES = 60;
	public const int PURCHASE_COUNT_PRE_LINES = 3;
	
	public const int PURCHASE_PRICE_PRE_COLOR = 65;
	public const int PURCHASE_COUNT_PRE_COLOR = 1;
	
	/// <summary>
	/// Within each booster's three tiers, the price per item falls as the count rises; here it is
	/// 50/3 ≈ 16.7, then 75/5 = 15, then 135/10 = 13.5. Check that pattern when changing a single
	/// tier.
	/// </summary>
	public const int PURCHASE_PRICE_HUMMER_1 = 50;
	public const int PURCHASE_COUNT_HUMMER_1 = 3;
	
	public const int PURCHASE_PRICE_HUMMER_2 = 75;
	public const int PURCHASE_COUNT_HUMMER_2 = 5;
	
	public const int PURCHASE_PRICE_HUMMER_3 = 135;
	public const int PURCHASE_COUNT_HUMMER_3 = 10;
	
	/// <summary>
	/// The price per item is 95/3 ≈ 31.7, then 115/5 = 23, then 215/10 = 21.5.
	/// </summary>
	public const int PURCHASE_PRICE_BRUSH_1 = 95;
	public const int PURCHASE_COUNT_BRUSH_1 = 3;
	
	public const int PURCHASE_PRICE_BRUSH_2 = 115;
	public const int PURCHASE_COUNT_BRUSH_2 = 5;
	
	public const int PURCHASE_PRICE_BRUSH_3 = 215;
	public const int PURCHASE_COUNT_BRUSH_3 = 10;
	
	/// <summary>
	/// The price per item is 100/3 ≈ 33.3, then 155/5 = 31, then 285/10 = 28.5.
	/// </summary>
	public const int PURCHASE_PRICE_OCTO_1 = 100;
	public const int PURCHASE_COUNT_OCTO_1 = 3;
	
	public const int PURCHASE_PRICE_OCTO_2 = 155;
	public const int PURCHASE_COUNT_OCTO_2 = 5;
	
	public const int PURCHASE_PRICE_OCTO_3 = 285;
	public const int PURCHASE_COUNT_OCTO_3 = 10;
	
	/// <summary>
	/// The price per item is 175/3 ≈ 58.3, then 280/5 = 56, then 535/10 = 53.5.
	/// </summary>
	public const int PURCHASE_PRICE_COLOR_1 = 175;
	public const int PURCHASE_COUNT_COLOR_1 = 3;
	
	public const int PURCHASE_PRICE_COLOR_2 = 280;
	public const int PURCHASE_COUNT_COLOR_2 = 5;
	
	public const int PURCHASE_PRICE_COLOR_3 = 535;
	public const int PURCHASE_COUNT_COLOR_3 = 10;

	public const int PRE_LEVEL_BOOSTER_UNLOCK_LEVEL = 10;
	public const int BOOSTER_HUMMER_UNLOCK_LEVEL = 5;
	public const int BOOSTER_BRUSH_UNLOCK_LEVEL = 7;

	/// <summary>
	/// This is a const bool, so any branch on it is fixed when the reading code compiles, and
	/// turning it on needs a rebuild.
	/// </summary>
	public const bool ACTIVE_ELEMENT_STATUS_VISIBLE = false;
}
