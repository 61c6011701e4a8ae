/*
 * Builds a playable board from the current level configuration. After a one-second coroutine delay
 * it reads the level data and sets moves and star scores. It then parses the comma-separated
 * layout string into rows of cell descriptors and fills each grid cell by running every
 * regex-keyed action whose pattern occurs in that cell's descriptor. The actions create elements
 * through the injected creator and mechanics and place them with setCellElement, which merges
 * cages with what they protect. Matchable elements whose color parsed to NONE are remembered with
 * their creation delegate, and once all cells are filled validateGrid recreates any that form a
 * match. Spawnable and surprise-box mechanics and hand boosters are configured afterwards, and the
 * handler registered through onComplete runs last.
 */
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using LINQtoCSV;
using System.Linq;
using strange.extensions.pool.api;
using strange.extensions.context.api;
using strange.framework.api;
using strange.extensions.context.impl;


/// <summary>
/// request starts the load and onComplete registers the callback it ends with; pending match checks
/// are kept in an instance map that is emptied after each grid pass.
/// </summary>
public class LevelCSVConfigService : ILevelConfigService {

    [Inject(ContextKeys.CONTEXT_VIEW)]
    public GameObject contextView {get; set;}

    [Inject]
    public Grid grid {get; set;}

    [Inject]
    public Player player {get; set;}

    [Inject]
    public ViewInterface viewInterface {get; set;}

    [Inject]
    public ElementCreator elementCreator {get; set;}

    [Inject]
    public HandBoosterAssets handBoosterAssets {get; set;}

    /// <summary>
    /// Both sinker mechanics share one type and are told apart only by the ElementType injection
    /// key: "t" descriptors spawn from the turtle instance, "s" from the snail one.
    /// </summary>
    [Inject(ElementType.SINKER_TURTLE)]
    public MechanicSinker mechanicSinkerTurtle {get; set;}

    [Inject(ElementType.SINKER_SNAIL)]
    public MechanicSinker mechanicSinkerSnail {get; set;}

    [Inject]
    public MechanicChargingFlower mechanicChargingFlower {get; set;}

	[Inject]
	public MechanicBeeHoney mechanicBeeHoney {get; set;}

	/// <summary>
	/// Clam, cactus and geyser all inject MechanicSpreadableAbstract under different keys;
	/// SetCactus and SetGeyser as-cast to their concrete mechanic types, which yields null if the
	/// bound instance is of another type.
	/// </summary>
	[Inject(ElementType.CLAM)]
    public MechanicSpreadableAbstract mechanicClamPearl {get; set;}

    [Inject]
    public MechanicColorChanging mechanicColorChanging {get; set;}

    [Inject]
    public MechanicChargingCrystal mechanicChargingCrystal {get; set;}

    [Inject]
    public MechanicSurpriseBox mechanicSurpriseBox {get; set;}

    [Inject]
    public MechanicIce mechanicIce {get; set;}

    [Inject]
    public MechanicEggNest mechanicEggNest {get; set;}

    [Inject]
    public MechanicKakapoFeather mechanicKakapoFeather {get; set;}

    [Inject]
    public MechanicTorch mechanicTorch {get; set;}

    [Inject]
    public MechanicCalendar mechanicCalendar {get; set;}

    [Inject(ElementType.CACTUS)]
    public MechanicSpreadableAbstract mechanicCactus {get; set;}

    [Inject]
    public MechanicCactusFlower mechanicCactusFlower {get; set;}

    [Inject(ElementType.GEYSER)]
    public MechanicSpreadableAbstract mechanicGeyser {get; set;}

    [Inject]
    public MechanicSpider mechanicSpider {get; set;}

    [Inject]
    public MechanicSpreadingGrass mechanicSpreadingGrass {get; set;}

    [Inject]
    public MechanicPaperLanternLamp mechanicPaperLanternLamp {get; set;}

    [Inject]
    public MechanicButterfly mechanicButterfly {get; set;}

    [Inject]
    public MechanicFireflyJar mechanicFireflyJar { get; set; }

    /// <summary>
    /// Type aliases; in the pattern map the keys are compiled regexes that castCell tests against
    /// each cell's descriptor.
    /// </summary>
    private class CellCastByDescriptorPatternMap : Dictionary<Regex,CellCastAction> {};
    private class ElementTypeByDescriptorMap : Dictionary<string,ElementType> {};
    private class GoalElementTypeByDescriptorMap : Dictionary<string,ElementType> {};

    /// <summary>
    /// Matches runs of digits; parseNumber takes the first run, parseNumberList takes all of them.
    /// </summary>
    private Regex numberRegex = new Regex("\\d+");

    /// <summary>
    /// The named group "color" captures the single character after PAPLL, and the class admits R, a
    /// comma and A through D.
    /// </summary>
    private Regex PaperLanternLampColorPattern = new Regex("PAPLL(?<color>[R,A-D])");

    /// <summary>
    /// Built once in the constructor and only read afterwards.
    /// </summary>
    private CellCastByDescriptorPatternMap cellCastByDescriptorPatternMap;
    private GoalElementTypeByDescriptorMap goalElementTypeByDescriptorMap;

    /// <summary>
    /// Pending match checks: createElement adds a delegate per cell holder, validateGrid replays
    /// them and then empties the map so nothing carries over to the next grid.
    /// </summary>
    private Dictionary<CellHolder,ElementCreateFunc> elementCreateFuncByCellHolderMap;

    /// <summary>
    /// Assigned at the start of routine; LoadGrid and initGrid read it, so they need routine to
    /// have reached that point first.
    /// </summary>
    private LevelConfigData levelData;
    private Action onCompleteHandler;

    /// <summary>
    /// Keys are unanchored regexes, so each can fire on a token anywhere in a descriptor.
    /// Digit-taking tokens come in pairs: a bare form where the token is followed by a non-digit or
    /// the string end, and a form with a digit. For bush, "b" yields level 0 through parseNumber's
    /// default and "b3" yields 3. The bare form's match includes the next character, which the
    /// handlers ignore since they only read digits.
    /// </summary>
    public LevelCSVConfigService() {
        elementCreateFuncByCellHolderMap = new Dictionary<CellHolder,ElementCreateFunc>();

        Dictionary<string,CellCastAction> cellCastActionByDescriptorPattern = new Dictionary<string,CellCastAction>();
        cellCastActionByDescriptorPattern.Add("_", dropCell);
        // A dot with an optional digit; the digit becomes the color, e.g. ".4" gives color 4 when
        // ElementColor defines it, and "." alone gives the default color.
        cellCastActionByDescriptorPattern.Add("[.](([\\d]?)|(\\s*$))", setSimpleElement);
        // Booster tokens accept an optional digit, but the booster handlers never read it.
        cellCastActionByDescriptorPattern.Add("\\^[\\d]?", setBoosterStripeVertical);
        cellCastActionByDescriptorPattern.Add(">[\\d]?", setBoosterStripeHorizontal);
        cellCastActionByDescriptorPattern.Add("@[\\d]?", setBoosterDiagonals);
        cellCastActionByDescriptorPattern.Add("o[\\d]?", setBoosterSquare);
        cellCastActionByDescriptorPattern.Add("RSHP", SetBoosterFlyer);
        cellCastActionByDescriptorPattern.Add("j", setJelly);
        cellCastActionByDescriptorPattern.Add("r", setBoosterSuperColor);
        // Patterns are case sensitive, so lowercase single-letter tokens such as "c" do not fire
        // on uppercase tokens like "CH".
        cellCastActionByDescriptorPattern.Add("c", setCocos);
        cellCastActionByDescriptorPattern.Add("b([^\\d]|(\\s*$))", setBush);
        cellCastActionByDescriptorPattern.Add("b[\\d]", setBush);
        cellCastActionByDescriptorPattern.Add("n([^\\d]|(\\s*$))", SetStone);
        cellCastActionByDescriptorPattern.Add("n[\\d]", SetStone);
        cellCastActionByDescriptorPattern.Add("t", setSinkerTurtle);
        cellCastActionByDescriptorPattern.Add("s", setSinkerSnail);
        cellCastActionByDescriptorPattern.Add("p", setCage);
        cellCastActionByDescriptorPattern.Add("l", setSteelCage);
        cellCastActionByDescriptorPattern.Add("u", setStoneHead);
        cellCastActionByDescriptorPattern.Add("d", setDjembeDrum);
        cellCastActionByDescriptorPattern.Add("g([^\\d]|(\\s*$))", setChargingFlower);
        cellCastActionByDescriptorPattern.Add("g[\\d]", setChargingFlower);
        cellCastActionByDescriptorPattern.Add("a", setBee);
		cellCastActionByDescriptorPattern.Add("h", setBeeHoney);
		cellCastActionByDescriptorPattern.Add("f", setFlowerColor);
        cellCastActionByDescriptorPattern.Add("m([^\\d]|(\\s*$))", setClam);
        cellCastActionByDescriptorPattern.Add("m[\\d]", setClam);
        cellCastActionByDescriptorPattern.Add("e", setClamPearl);
        cellCastActionByDescriptorPattern.Add("i([^\\d]|(\\s*$))", setChangingColor);
        cellCastActionByDescriptorPattern.Add("i[\\d]", setChangingColor);
        cellCastActionByDescriptorPattern.Add("O([^\\d]|(\\s*$))", setChargingCrystal);
        cellCastActionByDescriptorPattern.Add("O[\\d]", setChargingCrystal);
        cellCastActionByDescriptorPattern.Add("w", setSurpriseBox);
        // TH and TS only tag an element, so that element must already sit on the cell's TOP layer
        // when their action runs.
        cellCastActionByDescriptorPattern.Add("TH", setTutorialHighlight);
        cellCastActionByDescriptorPattern.Add("TS", setTutorialSwipe);
        cellCastActionByDescriptorPattern.Add("y", setIce);
        cellCastActionByDescriptorPattern.Add("z", setIceGenerator);
        cellCastActionByDescriptorPattern.Add("q([^\\d]|(\\s*$))", setNest);
        cellCastActionByDescriptorPattern.Add("q[\\d]", setNest);
        cellCastActionByDescriptorPattern.Add("k", setNestEgg);
        cellCastActionByDescriptorPattern.Add("CH([^\\d]|(\\s*$))", SetChest);
        cellCastActionByDescriptorPattern.Add("CH[\\d]", SetChest);
        // The negated class excludes digits, F and parentheses, so a "KF" token reaches only the
        // feather patterns and never SetKakapo.
        cellCastActionByDescriptorPattern.Add("K([^(\\dF)]|(\\s*$))", SetKakapo);
        cellCastActionByDescriptorPattern.Add("K[\\d]", SetKakapo);
        cellCastActionByDescriptorPattern.Add("KF([^\\d]|(\\s*$))", SetKakapoFeather);
        cellCastActionByDescriptorPattern.Add("KF[\\d]", SetKakapoFeather);
        cellCastActionByDescriptorPattern.Add("FL([^\\d]|(\\s*$))", SetTorch);
        cellCastActionByDescriptorPattern.Add("FL[\\d]", SetTorch);
        cellCastActionByDescriptorPattern.Add("CA22", SetCalendar);
        // Same exclusion as for K: a "CSF" token reaches only the cactus-flower patterns and not
        // SetCactus.
        cellCastActionByDescriptorPattern.Add("CS([^(\\dF)]|(\\s*$))", SetCactus);
        cellCastActionByDescriptorPattern.Add("CS[\\d]", SetCactus);
        cellCastActionByDescriptorPattern.Add("CSF([^\\d]|(\\s*$))", SetCactusFlower);
        cellCastActionByDescriptorPattern.Add("CSF[\\d]", SetCactusFlower);
        cellCastActionByDescriptorPattern.Add("GSR([^\\d]|(\\s*$))", SetGeyser);
        cellCastActionByDescriptorPattern.Add("GSR[\\d]", SetGeyser);
        cellCastActionByDescriptorPattern.Add("SPD", SetSpider);
        cellCastActionByDescriptorPattern.Add("PLN([^\\d]|(\\s*$))", SetSpiderPlank);
        cellCastActionByDescriptorPattern.Add("PLN[\\d]", SetSpiderPlank);
        cellCastActionByDescriptorPattern.Add("SPRDJ", SetSpreadingGrass);
        cellCastActionByDescriptorPattern.Add("JP([^\\d]|(\\s*$))", SetJellyChain);
        cellCastActionByDescriptorPattern.Add("JP[\\d]", SetJellyChain);
        cellCastActionByDescriptorPattern.Add("FRUPLA", SetFruitPlate);
        cellCastActionByDescriptorPattern.Add("STNDBL([^\\d]|(\\s*$))", SetStoneRock);
        cellCastActionByDescriptorPattern.Add("STNDBL[\\d]", SetStoneRock);
        // Lamp tokens carry a color character then an optional number: "PAPLLB2" gives character B
        // and lamp value 2.
        cellCastActionByDescriptorPattern.Add("PAPLL[R,A-D]([^\\d]|(\\s*$))", SetPaperLanternLamp);
        cellCastActionByDescriptorPattern.Add("PAPLL[R,A-D][\\d]", SetPaperLanternLamp);
        cellCastActionByDescriptorPattern.Add("LEPERA([^\\d]|(\\s*$))", SetButterfly);
        cellCastActionByDescriptorPattern.Add("LEPERA[\\d]", SetButterfly);
        cellCastActionByDescriptorPattern.Add("FIFYJA", SetFireflyJar);

        // The string keys are compiled once here and the map is only read afterwards.
        cellCastByDescriptorPatternMap = createCellCastByDescriptorPatternMap(cellCastActionByDescriptorPattern);
    }

    /// <summary>
    /// Regex keys compare by reference, so every pattern string becomes its own entry even if two
    /// strings were equivalent.
    /// </summary>
    private CellCastByDescriptorPatternMap createCellCastByDescriptorPatternMap(IDictionary<string,CellCastAction> dictionary) {
        CellCastByDescriptorPatternMap map = new CellCastByDescriptorPatternMap();
        foreach (KeyValuePair<string,CellCastAction> pair in dictionary) {
            map.Add(new Regex(pair.Key), pair.Value);
        }
        return map;
    }

    /// <summary>
    /// Loading runs on the ContextView component of the injected context view object; without that
    /// component nothing starts and the onComplete handler is never called.
    /// </summary>
    public void request() {
        ContextView contextView = this.contextView.GetComponent<ContextView>();
        if (contextView != null) {
            contextView.StartCoroutine(routine());
        }
    }

    private IEnumerator routine() {
        // WaitForSeconds counts scaled game time, so the wait stretches if the time scale is
        // lowered.
        yield return new WaitForSeconds(1f);

        // Every later step reads this snapshot of the level data.
        levelData = HDGlobal.LevelConfig.Data;

        // Clamped to at least one move, so a configured 0 or negative count starts the level with
        // 1.
        player.Moves = (PlayerMoves)Math.Max(1, levelData.moves);

        viewInterface.onScoreSetup(levelData.starScores);

        LoadGrid();

        // Mechanics are configured after LoadGrid because configureSpawnableMechanic checks
        // columns against grid.ColumnCount, which grid.init sets.
        configureSpawnableMechanic(levelData.spawnableMechanic);
        configureSurpriseMechanic(levelData.surpriseBoxMechanic);

        createHandBoosterAssets(player.LevelNumber);

        // The handler is read only here, so onComplete must be called before the coroutine reaches
        // this line; a later registration is missed for this load.
        if (onCompleteHandler != null) {
            onCompleteHandler();
        }
    }

    public void LoadGrid() {
        // Available colors are set before any element is created from the layout.
        elementCreator.SetAvaialableColors(levelData.elementColors);

        // ASCII encoding turns any non-ASCII character into '?' before the CSV parser sees it.
        byte[] buff = Encoding.ASCII.GetBytes(HDGlobal.LevelConfig.levelLayout);

        using (StreamReader reader = new StreamReader(new MemoryStream(buff)))
        {
            // No header row, comma separator, en-US culture; each CSV line becomes one DataRow
            // whose items are the cell descriptor strings.
            CsvFileDescription csvFileDescription = new CsvFileDescription
            {
                FileCultureName = "en-US",
                FirstLineHasColumnNames = false,
                SeparatorChar = ','
            };
            CsvContext csvContext = new CsvContext();
            IEnumerable<DataRow> csvDataRow = csvContext.Read<DataRow>(reader, csvFileDescription);
            // Every line is passed to initGrid; a line with fewer items than the level's cell
            // count is skipped, and each accepted line initializes the grid again.
            foreach (DataRow row in csvDataRow) {
                initGrid(row);
            }
        }
    }

    /// <summary>
    /// Holds a single callback; a later call replaces the earlier one.
    /// </summary>
    public void onComplete(Action onCompleteAction) {
        onCompleteHandler = onCompleteAction;
    }

    /// <summary>
    /// Hammer and brush entries are added once their unlock levels are reached even when
    /// HasBoosterAsset returns false, using whatever count it writes out; octopus and super color
    /// are added only when it returns true. The indexer overwrites an entry of the same type and
    /// leaves other entries as they are.
    /// </summary>
    private void createHandBoosterAssets(LevelNumber levelNumber) {
        if ((int)levelNumber >= ViewConstant.BOOSTER_HUMMER_UNLOCK_LEVEL) {
            int currentCount = 0;
            player.HasBoosterAsset(BoosterType.HUMMER, out currentCount);

            HandBoosterAsset hummerHandBoosterAsset = new HandBoosterAsset(currentCount, BoosterType.HUMMER);
            handBoosterAssets[hummerHandBoosterAsset.HandBoosterType] = hummerHandBoosterAsset;
        }

        if ((int)levelNumber >= ViewConstant.BOOSTER_BRUSH_UNLOCK_LEVEL)
        {
            int currentCount = 0;
            player.HasBoosterAsset(BoosterType.BRUSH, out currentCount);

            HandBoosterAsset brushHandBoosterAsset = new HandBoosterAsset(currentCount, BoosterType.BRUSH);
            handBoosterAssets[brushHandBoosterAsset.HandBoosterType] = brushHandBoosterAsset;
        }

        foreach (BoosterType boosterType in new BoosterType[] { BoosterType.OCTOPUS, BoosterType.SUPER_COLOR }) {
            int currentCount = 0;
            if (player.HasBoosterAsset(boosterType, out currentCount)) {
                handBoosterAssets[boosterType] = new HandBoosterAsset(currentCount, boosterType);
            }
        }
    }

    /// <summary>
    /// Item indexes that assertLevelNumber and fetchGridSize read from a layout row.
    /// </summary>
    private enum DataRowField {
        LEVEL_NUMBER = 0,
        GRID_WIDTH = 1,
        GRID_HEIGHT = 2,
        FIRST_CELL_DESCRIPTOR = 0,
    }

    private void configureSurpriseMechanic(LevelConfigData.SurpriseBoxMechanic data) {
        mechanicSurpriseBox.BoosterProbability = data.boosterProbability;
    }

    /// <summary>
    /// When the grid has no mechanic for the configured element type, nothing is enabled or set.
    /// Otherwise a null exceptColumns counts as empty, and indexes at or past ColumnCount are
    /// ignored: with 9 columns, [0, 8, 9] turns off spawning in columns 0 and 8 only.
    /// </summary>
    private void configureSpawnableMechanic(LevelConfigData.SpawnableMechanic data) {
        MechanicSpawnableInterface spawnableMechanic = grid.findSpawnableMechanic(data.elementType);
        if (spawnableMechanic != null) {
            grid.setMechanicEnabled(spawnableMechanic, true);
            spawnableMechanic.setProbability(data.probability);
            spawnableMechanic.setConcurrentLimit(data.concurrentLimit);
            IEnumerable<int> exceptColumns = data.exceptColumns ?? Enumerable.Empty<int>();
            foreach (int column in exceptColumns) {
                if (column < grid.ColumnCount) {
                    spawnableMechanic.setColumnSpawnable(column, false);
                }
            }
        }
    }

    /// <summary>
    /// Handlers receive the matched substring, not the whole cell descriptor.
    /// </summary>
    private delegate void CellCastAction(Grid.Cell cell, string descriptor);

    /// <summary>
    /// Parses item 0 as a LevelNumber and compares it; a missing item yields false.
    /// </summary>
    private bool assertLevelNumber(LevelNumber expectedLevelNumber, DataRow levelGridLayoutDataRow) {
        bool isExpectedLevelNumber = false;
        DataRowItem dataRowIten = levelGridLayoutDataRow[(int)DataRowField.LEVEL_NUMBER];
        if (dataRowIten != null) {
            LevelNumber levelNumber = LevelNumber.parse(dataRowIten.Value);
            isExpectedLevelNumber = expectedLevelNumber == levelNumber;
        }
        return isExpectedLevelNumber;
    }

    /// <summary>
    /// Width and height stay 0 unless both items exist; byte.Parse throws on non-numeric text or on
    /// values above 255.
    /// </summary>
    private void fetchGridSize(DataRow gridLayoutDataRow, out byte gridWidth, out byte gridHeight) {
        gridWidth = 0;
        gridHeight = 0;
        DataRowItem gridWidthItem = gridLayoutDataRow[(int)DataRowField.GRID_WIDTH];
        DataRowItem gridHeightItem = gridLayoutDataRow[(int)DataRowField.GRID_HEIGHT];
        if (gridWidthItem !=null && gridHeightItem != null) {
            gridWidth = byte.Parse(gridWidthItem.Value);
            gridHeight = byte.Parse(gridHeightItem.Value);
        }
    }

    [Inject(ElementType.SIMPLE)]
    public IPool elementSimplePool {get; set;}

    [Inject(ElementType.NONE)]
    public IPool elementSpawnPool {get; set;}

    /// <summary>
    /// Needs at least RowCount*ColumnCount items and a successful grid.init: a 9x9 level needs 81
    /// items, so a row of 80 leaves the grid untouched and returns false. Cells are visited column
    /// by column with row index ascending inside each column, and null cells are skipped.
    /// </summary>
    private bool initGrid(DataRow gridLayout) {
        bool initialized = false;
        if (gridLayout != null) {
            int numCells = levelData.RowCount * levelData.ColumnCount;
            int gridCels = gridLayout.Count;
            if (gridCels >= numCells && grid.init(levelData.RowCount, levelData.ColumnCount)) {
                int totalElements = grid.ColumnCount * grid.RowCount;
                // The simple pool is grown by the cell count before any descriptor is cast, and
                // the spawn pool by the same count after validation.
                elementSimplePool.Add(totalElements);
                for (int c=0; c < grid.ColumnCount; ++c) {
                    for (int r=0; r < grid.RowCount; ++r) {
                        Grid.Cell cell = grid[r,c];
                        if (cell != null) {
                            string cellDescriptors = getCellDescriptors(cell.RC, gridLayout);
                            castCell(cell, cellDescriptors);
                        }
                    }
                }
                //validate grid for matches...
                validateGrid();
                //add assets
                elementSpawnPool.Add(totalElements);
                initialized = true;
            }
        }
        return initialized;
    }

    /// <summary>
    /// For each remembered holder the element now there is checked; a missing one is first
    /// recreated with the stored delegate. If it forms a match it is deleted and the delegate runs
    /// again, so the loop ends only once a non-matching element is in place at that holder.
    /// </summary>
    private void validateGrid() {
        foreach (KeyValuePair<CellHolder,ElementCreateFunc> pair in elementCreateFuncByCellHolderMap) {
            CellHolder cellHolder = pair.Key;
            ElementCreateFunc elementCreateFunc = pair.Value;
            // Entries with no delegate or an Undefined holder are passed over.
            if (elementCreateFunc != null && cellHolder != CellHolder.Undefined) {
                IElement element = grid.getElement(cellHolder);
                do {
                    if (element == null) {
                        element = elementCreateFunc();
                    }
                    if (grid.HasMatches(element)) {
                        grid.DeleteElement(element);
                        element = null;
                    }
                } while (element == null);
            }
        }
        // Clearing leaves no pending checks for the next initGrid pass.
        elementCreateFuncByCellHolderMap.Clear();
    }

    private delegate IElement ElementCreateFunc();

    /// <summary>
    /// The delegate runs once straight away, which places the element. The delegate is remembered
    /// only for IElementMatchable results with noMatchAssert set, keyed by the element's holder,
    /// and a later element on the same holder replaces the earlier entry. Callers set noMatchAssert
    /// only for color NONE, so explicitly colored elements are never recreated.
    /// </summary>
    private void createElement(ElementCreateFunc elementCreateFunc, bool noMatchAssert = true) {
        if (elementCreateFunc != null) {
            IElement element = elementCreateFunc();
            if (element is IElementMatchable) {
                if (noMatchAssert) {
                    elementCreateFuncByCellHolderMap[element.Holder] = elementCreateFunc;
                }
            }
        }
    }

    /// <summary>
    /// The index comes from LevelConfig.getLayoutCellIndex; an index outside the row gives an empty
    /// descriptor, which matches no pattern because each pattern needs a literal character.
    /// </summary>
    private string getCellDescriptors(CellRC rc, DataRow gridLayout) {
        string cellDescriptors = string.Empty;
        if (gridLayout != null) {
            int cellIndex = LevelConfig.getLayoutCellIndex(rc, grid.RowCount, grid.ColumnCount);
            if (cellIndex >= 0 && cellIndex < gridLayout.Count) {
                DataRowItem cellData = gridLayout[cellIndex];
                cellDescriptors = cellData.Value;
            }
        }
        return cellDescriptors;
    }

    /// <summary>
    /// Every pattern is tried on the whole descriptor, and each that occurs runs its action once
    /// with its first matched substring: "b2j" runs setBush with "b2" and setJelly with "j". The
    /// spider and plank handlers accept either order, while TH and TS need a TOP-layer element
    /// already placed.
    /// </summary>
    private void castCell(Grid.Cell cell, string cellDescriptors) {
        if (cell != null) {
            foreach(KeyValuePair<Regex,CellCastAction> pair in cellCastByDescriptorPatternMap) {
                Regex pattern = pair.Key;
                if (pattern != null) {
                    Match match = pattern.Match(cellDescriptors);
                    if (match.Success) {
                        pair.Value(cell, match.Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Merges with whatever sits on the new element's default layer. An existing cageable keeps its
    /// place and takes the new element as protegee. A new cageable removes the existing element
    /// from the grid, protects it and takes its place. Otherwise the new element is set at the
    /// cell. So "p" and "." on one cell yield a cage holding the simple element in either order,
    /// provided both share a default layer.
    /// </summary>
    private void setCellElement(IElement element, Grid.Cell cell) {
        if (cell != null && element != null) {
            ElementLayer layer = element.LayerDefault;
            IElement existingElement = grid.getElement(cell.RC,layer);
            if (existingElement != null) {
                if (existingElement is IElementCageable) {
                    (existingElement as IElementCageable).setProtegee(element);
                    element = existingElement;
                } else {
                    if (element is IElementCageable) {
                        grid.setElement(null, existingElement.Holder);
                        (element as IElementCageable).setProtegee(existingElement);
                    }
                }
            }
            // When an existing cage absorbed the element, element now equals existingElement,
            // which is already on the grid, so no set is made.
            if (element != existingElement) {
                grid.setElement(element, cell.RC, layer);
            }
        }
    }

    private void setJelly(Grid.Cell cell, string descriptor) {
        IElement element = elementCreator.createJelly();
        setCellElement(element, cell);
    }

    private void setBoosterStripeVertical(Grid.Cell cell, string descriptor) {
        IElement element = elementCreator.createBooster(BoosterType.STRIPE_VERTICAL);
        setCellElement(element, cell);
    }

    private void setBoosterStripeHorizontal(Grid.Cell cell, string descriptor) {
        IElement element = elementCreator.createBooster(BoosterType.STRIPE_HORIZONTAL);
        setCellElement(element, cell);
    }

    private void setBoosterDiagonals(Grid.Cell cell, string descriptor) {
        IElement element = elementCreator.createBooster(BoosterType.DIAGONALS);
        setCellElement(element, cell);
    }

    private void setBoosterSquare(Grid.Cell cell, string descriptor) {
        IElement element = elementCreator.createBooster(BoosterType.SQUARE);
        setCellElement(element, cell);
    }

    private void SetBoosterFlyer(Grid.Cell cell, string descriptor) {
        IElement element = elementCreator.createBooster(BoosterType.FLYER);
        setCellElement(element, cell);
    }

    private void setBoosterSuperColor(Grid.Cell cell, string descriptor) {
        IElement element = elementCreator.createBooster(BoosterType.SUPER_COLOR);
        setCellElement(element, cell);
    }

    /// <summary>
    /// Reads the first digit run only: "KF12" gives 12, while "FL" gives defaultValue; int.Parse
    /// throws on a run too large for int.
    /// </summary>
    private int parseNumber(string input, int defaultValue = 0) {
        int number = defaultValue;
        Match match = numberRegex.Match(input);
        if (match.Success) {
            number = int.Parse(match.Value);
        }
        return number;
    }

    /// <summary>
    /// Collects every digit run: "1,5,7" gives [1,5,7], and text without digits gives an empty
    /// array.
    /// </summary>
    private int[] parseNumberList(string input) {
        List<int> numbers = new List<int>();
        MatchCollection matches = numberRegex.Matches(input);
        foreach (Match match in matches) {
            numbers.Add(int.Parse(match.Value));
        }
        return numbers.ToArray();
    }

    /// <summary>
    /// A number ElementColor does not define falls back to default(ElementColor).
    /// </summary>
    private ElementColor parseColor(string input) {
        int intVal = parseNumber(input);
        return Enum.IsDefined(typeof(ElementColor),intVal) ? (ElementColor)intVal : default(ElementColor);
    }

    private IElement createSimpleElement(ElementColor color, Grid.Cell cell) {
        IElement element = elementCreator.createSimpleElement(color);
        setCellElement(element, cell);
        return element;
    }

    /// <summary>
    /// The lambda captures color and cell, so when validateGrid replays it, it creates the same
    /// kind of element at the same cell.
    /// </summary>
    private void setSimpleElement(Grid.Cell cell, string descriptor) {
        ElementColor color = parseColor(descriptor);
        createElement(() => {
            return createSimpleElement(color,cell);
        }, color == ElementColor.NONE);
    }

    private void dropCell(Grid.Cell cell, string descriptor) {
        if (cell != null) {
            grid.dropCell(cell.RC);
        }
    }

    private void setCocos(Grid.Cell cell, string descriptor) {
        IElement element = elementCreator.createCocos();
        setCellElement(element, cell);
    }

    private void setBush(Grid.Cell cell, string descriptor) {
        // "b" gives level 0 and "b3" gives level 3.
        int level = parseNumber(descriptor);
        IElement element = elementCreator.createBush(level);
        setCellElement(element, cell);
    }

    private void SetStone(Grid.Cell cell, string descriptor) {
        int level = parseNumber(descriptor);
        IElement element = elementCreator.createStone(level);
        setCellElement(element, cell);
    }

    private void setChargingFlower(Grid.Cell cell, string descriptor) {
        int level = parseNumber(descriptor);
        IElement element = mechanicChargingFlower.createElement(level);
        setCellElement(element, cell);
    }

    private void setStoneHead(Grid.Cell cell, string descriptor) {
        IElement element = elementCreator.createStoneHead();
        setCellElement(element, cell);
    }

    private void setDjembeDrum(Grid.Cell cell, string descriptor) {
        IElement element = elementCreator.createDjembeDrum();
        setCellElement(element, cell);
    }

    private void setSinkerTurtle(Grid.Cell cell, string descriptor) {
        IElement element = mechanicSinkerTurtle.Spawn();
        setCellElement(element, cell);
    }

    private void setSinkerSnail(Grid.Cell cell, string descriptor) {
        IElement element = mechanicSinkerSnail.Spawn();
        setCellElement(element, cell);
    }

    private void setCage(Grid.Cell cell, string descriptor) {
        IElement element = elementCreator.createCage();
        setCellElement(element, cell);
    }

    private void setSteelCage(Grid.Cell cell, string descriptor) {
        IElement element = elementCreator.createSteelCage();
        setCellElement(element, cell);
    }

    private void setBee(Grid.Cell cell, string descriptor) {
        IElement element = mechanicBeeHoney.spawnBee();
        setCellElement(element, cell);
    }

    private void setBeeHoney(Grid.Cell cell, string descriptor) {
        IElement element = mechanicBeeHoney.spawnBeeHoney();
        setCellElement(element, cell);
    }

    private void setFlowerColor(Grid.Cell cell, string descriptor) {
        IElement element = elementCreator.createFlowerColor();
        setCellElement(element, cell);
    }

    private void setClam(Grid.Cell cell, string descriptor) {
        int level = parseNumber(descriptor);
        IElement element = mechanicClamPearl.createElement(level);
        setCellElement(element, cell);
    }

    private void setClamPearl(Grid.Cell cell, string descriptor) {
        IElement element = mechanicClamPearl.CreateSpread();
        setCellElement(element, cell);
    }

    private IElement createColorChanging(ElementColor color, Grid.Cell cell) {
        IElement element = mechanicColorChanging.createElement(color);
        setCellElement(element, cell);
        return element;
    }

    /// <summary>
    /// Same NONE-only validation rule as simple elements, for color-changing elements.
    /// </summary>
    private void setChangingColor(Grid.Cell cell, string descriptor) {
        ElementColor color = parseColor(descriptor);
        createElement(() => {
            return createColorChanging(color,cell);
        }, color == ElementColor.NONE);
    }

    private IElement createChargingCrystal(ElementColor color, Grid.Cell cell) {
        IElement element = mechanicChargingCrystal.createElement(color);
        setCellElement(element, cell);
        return element;
    }

    /// <summary>
    /// Same NONE-only validation rule, for charging crystals.
    /// </summary>
    private void setChargingCrystal(Grid.Cell cell, string descriptor) {
        ElementColor color = parseColor(descriptor);
        createElement(() => {
            return createChargingCrystal(color,cell);
        }, color == ElementColor.NONE);
    }

    private void setSurpriseBox(Grid.Cell cell, string descriptor) {
        IElement element = mechanicSurpriseBox.createElement();
        setCellElement(element, cell);
    }

    /// <summary>
    /// Requires an element already on the cell's TOP layer; the descriptor text is not read.
    /// </summary>
    private void setTutorialHighlight(Grid.Cell cell, string descriptor) {
		IElement element = grid.getElement(cell.RC, ElementLayer.TOP);
		element.tutorialType = TutorialType.HIGHLIGHT;
    }

    private void setTutorialSwipe(Grid.Cell cell, string descriptor) {
		IElement element = grid.getElement(cell.RC, ElementLayer.TOP);
		element.tutorialType = TutorialType.SWIPE;
    }

    private void setIce(Grid.Cell cell, string descriptor) {
        ElementIce element = mechanicIce.createIce();
        setCellElement(element, cell);
    }

    private void setIceGenerator(Grid.Cell cell, string descriptor) {
        ElementIceGenerator element = mechanicIce.createIceGenerator();
        setCellElement(element, cell);
    }

    private void setNest(Grid.Cell cell, string descriptor) {
        int level = parseNumber(descriptor);
        IElement element = mechanicEggNest.CreateNest(level);
        setCellElement(element, cell);
    }

    private void setNestEgg(Grid.Cell cell, string descriptor) {
        IElement element = mechanicEggNest.Spawn();
        setCellElement(element, cell);
    }

    private void SetChest(Grid.Cell cell, string descriptor)
    {
        int level = parseNumber(descriptor);
        IElement element = elementCreator.CreateChest(level);
        setCellElement(element, cell);
    }

    /// <summary>
    /// Numbers the kakapo color enum does not define fall back to its default value.
    /// </summary>
    private void SetKakapo(Grid.Cell cell, string descriptor)
    {
        int intVal = parseNumber(descriptor);
        ElementKakapo.Color color = Enum.IsDefined(typeof(ElementKakapo.Color), intVal) ? (ElementKakapo.Color)intVal : default(ElementKakapo.Color);
        IElement element = mechanicKakapoFeather.CreateKakapo(color);
        setCellElement(element, cell);
    }

    /// <summary>
    /// Feathers with color NONE are queued for match validation like simple elements.
    /// </summary>
    private void SetKakapoFeather(Grid.Cell cell, string descriptor)
    {
        ElementColor color = parseColor(descriptor);
        createElement(() => {
            return CreateKakapoFeather(color, cell);
        }, color == ElementColor.NONE);
    }

    private IElement CreateKakapoFeather(ElementColor color, Grid.Cell cell)
    {
        IElement element = mechanicKakapoFeather.createElement(color);
        setCellElement(element, cell);
        return element;
    }

    /// <summary>
    /// Inverts the digit: "FL" and "FL0" pass 1, while any nonzero digit such as "FL3" passes 0.
    /// </summary>
    private void SetTorch(Grid.Cell cell, string descriptor) {
        int intVal = parseNumber(descriptor) != 0 ? 0 : 1;
        IElement element = mechanicTorch.createElement(intVal);
        setCellElement(element, cell);
    }

    private void SetCalendar(Grid.Cell cell, string descriptor) {
        IElement element = mechanicCalendar.createElement();
        setCellElement(element, cell);
    }

    /// <summary>
    /// Same fallback as parseColor, applied to cactus flower kinds.
    /// </summary>
    private ElementCactusFlower.Kind ParseCactusFlowerColor(string input) {
        int intVal = parseNumber(input);
        return Enum.IsDefined(typeof(ElementCactusFlower.Kind),intVal) ? (ElementCactusFlower.Kind)intVal : default(ElementCactusFlower.Kind);
    }

    private void SetCactus(Grid.Cell cell, string descriptor) {
        ElementCactusFlower.Kind flowerColor = ParseCactusFlowerColor(descriptor);
        IElement element = (mechanicCactus as MechanicCactus).CreateCactus(flowerColor, 1);
        setCellElement(element, cell);
    }

    /// <summary>
    /// Only flowers of kind NONE are queued for match validation.
    /// </summary>
    private void SetCactusFlower(Grid.Cell cell, string descriptor) {
        ElementCactusFlower.Kind flowerColor = ParseCactusFlowerColor(descriptor);
        createElement(() => {
            return CreateCactusFlower(flowerColor,cell);
        }, flowerColor == ElementCactusFlower.Kind.NONE);
    }

    private IElement CreateCactusFlower(ElementCactusFlower.Kind flowerColor, Grid.Cell cell) {
        IElement element = mechanicCactusFlower.createElement(flowerColor);
        setCellElement(element, cell);
        return element;
    }

    private void SetGeyser(Grid.Cell cell, string descriptor) {
        int level = parseNumber(descriptor);
        IElement element = (mechanicGeyser as MechanicGeyser).CreateGeyser(level, 2);
        setCellElement(element, cell);
    }

    /// <summary>
    /// Looks through a cage to its protegee. If that is a plank, the spider is attached to the
    /// plank and is not placed on the grid itself; otherwise the spider is placed like any element.
    /// </summary>
    private void SetSpider(Grid.Cell cell, string descriptor) {
        ElementSpider element = mechanicSpider.createElement() as ElementSpider;
        if (cell != null && element != null) {
            IElement existingElement = grid.getElement(cell.RC, element.LayerDefault);
            if (existingElement is IElementCageable) {
                existingElement = (existingElement as IElementCageable).getProtegee();
            }
            if (existingElement is ElementSpiderPlank) {
                (existingElement as ElementSpiderPlank).SetSpider(element);
            } else {
                setCellElement(element, cell);
            }
        }
    }

    /// <summary>
    /// A spider found directly on the layer is removed from the grid and attached to the plank. A
    /// spider inside a cage is attached while the cage stays, and setCellElement then hands the
    /// plank to the cage. Together with SetSpider, either token order ends with the plank holding
    /// the spider.
    /// </summary>
    private void SetSpiderPlank(Grid.Cell cell, string descriptor) {
        int level = parseNumber(descriptor);
        ElementSpiderPlank element = mechanicSpider.CreateSpiderPlank(level) as ElementSpiderPlank;
        if (cell != null && element != null) {
            ElementSpider spider = null;
            IElement existingElement = grid.getElement(cell.RC, element.LayerDefault);
            if (existingElement is IElementCageable) {
                spider = (existingElement as IElementCageable).getProtegee() as ElementSpider;
            } else {
                spider = existingElement as ElementSpider;
            }
            if (spider != null) {
                if (existingElement == spider) {
                    grid.setElement(null, existingElement.Holder);
                }
                element.SetSpider(spider);
            }
            setCellElement(element, cell);
        }
    }

    private void SetSpreadingGrass(Grid.Cell cell, string descriptor) {
        IElement element = mechanicSpreadingGrass.createElement();
        setCellElement(element, cell);
    }

    private void SetJellyChain(Grid.Cell cell, string descriptor) {
        int chainLength = parseNumber(descriptor);
        IElement element = elementCreator.CreateJellyChain(chainLength);
        setCellElement(element, cell);
    }

    private void SetFruitPlate(Grid.Cell cell, string descriptor) {
        IElement element = elementCreator.CreateFruitPlate();
        setCellElement(element, cell);
    }

    private void SetStoneRock(Grid.Cell cell, string descriptor) {
        int health = parseNumber(descriptor);
        IElement element = elementCreator.CreateStoneRock(health);
        setCellElement(element, cell);
    }

    /// <summary>
    /// Maps the captured character to its offset from 'A': A gives 0, B 1, C 2, D 3; R gives 17 and
    /// a comma gives -21. An offset the enum does not define yields null.
    /// </summary>
    private ElementPaperLanternLamp.Color? ParsePaperLanternLampColor(string input) {
        ElementPaperLanternLamp.Color? color = null;
        Match match = PaperLanternLampColorPattern.Match(input);
        if (match.Success) {
            char rawColor = char.Parse(match.Groups["color"].Value);
            int intVal = (int)rawColor - (int)'A';
            if (Enum.IsDefined(typeof(ElementPaperLanternLamp.Color), intVal)) {
                color = (ElementPaperLanternLamp.Color)intVal;
            }
        }
        return color;
    }

    /// <summary>
    /// Color and number are read from the same substring: "PAPLLC1" gives C and 1, and "PAPLLA"
    /// gives A and 0.
    /// </summary>
    private void SetPaperLanternLamp(Grid.Cell cell, string descriptor) {
        ElementPaperLanternLamp.Color? color = ParsePaperLanternLampColor(descriptor);
        int lampValue = parseNumber(descriptor);
        IElement element = mechanicPaperLanternLamp.createElement(color, lampValue);
        setCellElement(element, cell);
    }

    private IElement CreateButterfly(ElementColor color, Grid.Cell cell) {
        IElement element = mechanicButterfly.createElement(color);
        setCellElement(element, cell);
        return element;
    }

    /// <summary>
    /// Butterflies follow the same NONE-only validation rule as simple elements.
    /// </summary>
    private void SetButterfly(Grid.Cell cell, string descriptor) {
        ElementColor color = parseColor(descriptor);
        createElement(() => {
            return CreateButterfly(color,cell);
        }, color == ElementColor.NONE);
    }

    private void SetFireflyJar(Grid.Cell cell, string descriptor) {
        IElement element = mechanicFireflyJar.createElement();
        setCellElement(element, cell);
    }
}
