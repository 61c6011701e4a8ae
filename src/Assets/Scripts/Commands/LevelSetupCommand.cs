/*
 * Sets up a match level: it resets the move counters, sends hand boosters and the grid to the
 * view, and hides the loading screen. It then plays any pre-level boosters and queues tutorials
 * for the level before handing off to the grid-complete command. All of this runs inside one
 * coroutine started on the context root, so each step waits for the one before it. Pre-level
 * boosters run in a fixed order: extra moves first, then stripe and super color replacements,
 * which share one list of replaceable elements. CheckTutorials builds a list of TutorialData steps
 * for the level, hands it to the view and marks the level viewed.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public sealed class LevelSetupCommand : MatchGameCommand
{
	[Inject]
	public ElementCreator elementCreator{ get; set; }

	[Inject]
	public GridCompleteCommand gridCompleteCommand{ get; set; }

	[Inject]
	public HandBoosterAssets handBoosterAssets{ get; set;}

	[Inject]
	public LoadingViewSubject loadingViewSubject{ get; set; }

	[Inject]
	public StatsManager statsManager{ get; set; }

	[Inject]
	public DatabaseManager databaseManager{ get; set; }

	[Inject]
	public ElementReplaceCommand elementReplaceCommand{ get; set; }

	/// <summary>
	/// Screen position shared by every closing dialogue that CheckTutorials builds with
	/// createSimpleTutorialDialogue.
	/// </summary>
	Vector3 tutorialGeneralDialougPos = new Vector3 (0.0f, 60.0f);

	public override void Execute ()
	{
		// Returns right away; the setup goes on inside the coroutine, which needs the root found
		// in MatchGameCommand.OnPostConstruct.
		StartCoroutine (routine ());
	}

	IEnumerator routine()
	{
		statsManager.logLevelStart((int)player.LevelNumber);

		ObjectiveAbstractView.InitCurrent(ObjectivePlaceType.MATCHSCENEPLACE);
		// Both counters are zeroed here, before the view is told the move total.
		player.turnAttemptCount = 0;
		player.extraMovesCount = 0;
		// The view gets the move total before any pre-level extra moves are added, so the
		// one-by-one increments later start from this value.
		viewInterface.onPlayerMovesChanged (player.Moves);

		// One view entry is created per hand booster asset, with its type and amount.
		foreach (HandBoosterAsset asset in handBoosterAssets.Values) {
			viewInterface.handBoosterCreated( asset.HandBoosterType, asset.Amount);
		}
		viewInterface.onGridInitialized (grid.toGridData ());
		loadingViewSubject.SetState (LoadingViewSubject.State.HIDE);

		yield return new WaitForSeconds(0.2f);

		HashSet<BoosterType> preLevelBoosters = player.GetPreLevelBoosterList ();
		
		// With an empty set, both the booster animations and the 0.2 second pause after them are
		// skipped.
		if (preLevelBoosters.Count > 0) {
			// This is going to make prelevel animations and pre-level boosters to add to the board
			
			yield return StartCoroutine (applyPrelevelBoosters (preLevelBoosters));
			
			// Wait until prelevel actions are finished
			yield return new WaitWhile (() => preLevelBoosters.Count > 0);
			
			// Reached only once the WaitWhile above sees this set object empty; nothing in this
			// method removes from it, so it relies on the RemoveFromPreLevelBoosterList calls in
			// the apply coroutines shrinking this same set.
			yield return new WaitForSeconds(0.2f);
		}

		// Tutorials are queued only after every pre-level booster step has ended, and before the
		// grid-complete command runs.
		CheckTutorials( player.LevelNumber);
		gridCompleteCommand.Execute ();
	}

	IEnumerator applyPrelevelExtraMoves()
	{
		// Five steps 0.3 seconds apart, about 1.5 seconds in all, adding 5 moves; the assignment
		// inside the call updates player.Moves and passes the new value to the view in one step.
		for (int i = 0; i < 5; i++) {
			yield return new WaitForSeconds ( 0.3f);
			viewInterface.onPlayerMovesChanged( player.Moves = player.Moves + 1);
		}
		// Removing the type from the pending set is what lets routine's WaitWhile end; the owned
		// booster asset is then decreased.
		player.RemoveFromPreLevelBoosterList (BoosterType.PRE_LEVEL_EXTRA_MOVES);
		player.DecreaseBoosterAsset (BoosterType.PRE_LEVEL_EXTRA_MOVES);
	}

	IEnumerator applyPrelevelStripeBoosters(ElementList elementGroup)
	{
		// Select 3 random elements which are replaced by stripe boosters
		for (int i = 0; i < 3; i++) {
			// Random.Range with ints excludes the upper bound, so the index is 0 to Count-1; on an
			// empty list Range(0, 0) gives 0, ElementAtOrDefault returns null and the attempt is
			// skipped.
			int elementIndex = UnityEngine.Random.Range ( 0, elementGroup.Count);
			IElement element = elementGroup.ElementAtOrDefault (elementIndex);
			if (element != null) {
				// Taking the element out of the shared list keeps it from being picked again here
				// or by the super color pass, which receives the same list.
				elementGroup.RemoveAt (elementIndex);

				// Create random stripe booster
				IElement booster = elementCreator.createRandomStripeBooster ();
				// A null booster skips the replacement, but the element has already been removed
				// from the list, so that slot is used up.
				if (booster != null) {
					yield return new WaitForSeconds ( 0.3f);
					// setReplacement loads the old and new element into the shared replace command
					// just before each Execute; placements are paced 0.3 seconds apart.
					elementReplaceCommand.setReplacement (element, booster);
					elementReplaceCommand.Execute ();
				}
			}
		}
		// Runs after all three attempts, however many boosters were actually placed.
		player.RemoveFromPreLevelBoosterList (BoosterType.PRE_LEVEL_STRIPE_BOMBS);
		player.DecreaseBoosterAsset (BoosterType.PRE_LEVEL_STRIPE_BOMBS);
	}

	IEnumerator applyPrelevelSuperColorBoosters(ElementList elementGroup)
	{
		// Uses the same pick-and-remove scheme as the stripe pass, with two attempts. Example:
		// from 4 replaceable elements, stripes take 3; the first attempt here takes the last one,
		// and the second finds the list empty and places nothing.
		for (int i = 0; i < 2; i++) {
			int elementIndex = UnityEngine.Random.Range ( 0, elementGroup.Count);
			IElement element = elementGroup.ElementAtOrDefault (elementIndex);
			if (element != null) {
				elementGroup.RemoveAt (elementIndex);
				
				// Create super color to the board
				IElement booster =  elementCreator.createBooster(BoosterType.SUPER_COLOR);

				if (booster != null) {
					yield return new WaitForSeconds ( 0.3f);
					elementReplaceCommand.setReplacement (element, booster);
					elementReplaceCommand.Execute ();
				}
			}
		}
		
		// As with stripes, the type is cleared and the asset decreased no matter how many super
		// colors were placed.
		player.RemoveFromPreLevelBoosterList (BoosterType.PRE_LEVEL_SUPER_COLORS);
		player.DecreaseBoosterAsset (BoosterType.PRE_LEVEL_SUPER_COLORS);
	}

	IEnumerator applyPrelevelBoosters( IEnumerable<BoosterType> preLevelBoosters )
	{
		// Extra moves finish before any board replacement starts, because this yield waits for the
		// nested coroutine.
		if (preLevelBoosters.Contains (BoosterType.PRE_LEVEL_EXTRA_MOVES)) {

			// Extra moves are added to the move counter with a one-by-one effect
			yield return StartCoroutine (applyPrelevelExtraMoves ());
		}

		bool prelevelStripeBombs = preLevelBoosters.Contains (BoosterType.PRE_LEVEL_STRIPE_BOMBS);
		bool prelevelSupercolors = preLevelBoosters.Contains (BoosterType.PRE_LEVEL_SUPER_COLORS);

		// A single list of replaceable elements is fetched and shared by both passes, stripes
		// first, so the two passes never pick the same element.
		if (prelevelStripeBombs || prelevelSupercolors) {

			// Detect a cell group to replace an element
			ElementList elementGroup = grid.findReplaceableElements();
			
			if (elementGroup.Count > 0) {
				if (prelevelStripeBombs) {
					// Apply new stripes
					yield return StartCoroutine (applyPrelevelStripeBoosters (elementGroup));
				}
				
				if (prelevelSupercolors) {
					// Apply new supercolors
					yield return StartCoroutine (applyPrelevelSuperColorBoosters (elementGroup));
				}
			} else {
				// When nothing is replaceable, both types are dropped from the pending set so
				// routine's wait can end, but DecreaseBoosterAsset is not called for either.
				player.RemoveFromPreLevelBoosterList (BoosterType.PRE_LEVEL_STRIPE_BOMBS);
				player.RemoveFromPreLevelBoosterList (BoosterType.PRE_LEVEL_SUPER_COLORS);
			}
		}
	}

	/// <summary>
	/// Builds a plain dialogue step with text, position and an OK button, and no highlighted cells,
	/// arrow or action type.
	/// </summary>
	public TutorialData createSimpleTutorialDialogue(string strText, Vector3 pos)
	{
		TutorialData tmpTutorialData = new TutorialData ();
		tmpTutorialData.SetHintPos (pos);
		tmpTutorialData.SetHintText (strText);
		tmpTutorialData.SetButtonText ("OK");
		return tmpTutorialData;
	}

	/// <summary>
	/// Builds a step that highlights tutorialCells, points the arrow at arrowPos and sets the
	/// SWAP_ELEMENT action on the two given cells; unlike createSimpleTutorialDialogue, it sets no
	/// button text.
	/// </summary>
	public TutorialData createTutorialSwapElements(List<Vector3> tutorialCells, string strText, 
	                                               Vector3 hintPos, Vector3 arrowPos, CellRC cellOnePos, CellRC cellTwoPos)
	{
		TutorialData tmpTutorialData = new TutorialData ();
		tmpTutorialData.SetCenterRects (tutorialCells);
		tmpTutorialData.SetHintPos (hintPos);
		tmpTutorialData.SetArrowPos (arrowPos);
		tmpTutorialData.SetHintText (strText);

		tmpTutorialData.SetTutorialActionType (TutorialActionType.SWAP_ELEMENT);
		tmpTutorialData.SetTargetElementCellRC1 (cellOnePos);
		tmpTutorialData.SetTargetElementCellRC2 (cellTwoPos);
		return tmpTutorialData;
	}

	/// <summary>
	/// Every highlight and arrow position that CheckTutorials builds from grid cells goes through
	/// the view's conversion here.
	/// </summary>
	private Vector3 ConvertToPosition(int row, int column)
	{
		return viewInterface.ConvertToTutorialPosition (row, column);
	}

	public void CheckTutorials( LevelNumber levelNumber)
	{
		// Skipped once the level is marked viewed, which happens at the end of this block. A level
		// without a case leaves the list empty, yet that list is still handed to the view and the
		// level is still marked.
		if (player.IsTutorialViewed (levelNumber) == false) {

			List<TutorialData> tutorialDataList = new List<TutorialData>();
			switch ( levelNumber) {
				// First level, simple swap swap, 4 only
			case LevelNumber.LEVEL1:
				{
					// Four highlighted cells; the swap moves (4,3) with (3,3), and the arrow sits
					// on (4,3).
					List<Vector3> tutorialCells4 = new List < Vector3 > () {
						{ConvertToPosition(3, 3)}, {ConvertToPosition(4, 3)}, {ConvertToPosition(4, 2)}, {ConvertToPosition(4, 4)},
					};
					List<TutorialData> tutorialList = new List< TutorialData > ();
					tutorialList.Add (createTutorialSwapElements (tutorialCells4, 
					                                              "Match these yellow lamps together to collect them!",
					                                              new Vector3 (420.0f, 100.0f), ConvertToPosition(4, 3), new CellRC (4, 3), new CellRC (3, 3)));

					tutorialList.Add (createSimpleTutorialDialogue("Nice! Keep matching yellow lamps and you'll beat this level!",
					                                               tutorialGeneralDialougPos));

					tutorialDataList = tutorialList;
					break;
				}

				// Level 2 - 4 and 5 ones and Rocket Activation
			case LevelNumber.LEVEL2:
				{
					// Level 2 builds five steps in order: a swap that makes a rocket, a tap on it,
					// a swap for a second rocket, a swap of that rocket, then a closing dialogue.
					List<TutorialData> tutorialList = new List< TutorialData > ();

					// 5 definition - top row
					List<Vector3> tutorialCells5 = new List < Vector3 > () {
						{ConvertToPosition(4, 1)}, {ConvertToPosition(5, 0)}, {ConvertToPosition(5, 1)}, {ConvertToPosition(5, 2)}, {ConvertToPosition(5, 3)},
					};

					TutorialData tmpTutorialData = createTutorialSwapElements (tutorialCells5, 
					                                                           "Match 4 of a kind to make a rocket!",
					                                                           new Vector3 (200.0f, 40.0f), ConvertToPosition(5, 1), new CellRC (4, 1), new CellRC (5, 1));

					tutorialList.Add ( tmpTutorialData );

					// Rocket action definition step
					TutorialData tapRocketTutorialData = new TutorialData ();

					// This time, this cannot be dismissed, has to click the rocket
					List<Vector3> tutorialCells6 = new List < Vector3 > () {
						{ConvertToPosition(5, 1)},
					};
					// Only the rocket cell is highlighted, while the arrow is placed at (6,1).
					tapRocketTutorialData.SetCenterRects (tutorialCells6);
					tapRocketTutorialData.SetHintPos (new Vector3 (160.0f, 40.0f));
					tapRocketTutorialData.SetArrowPos (ConvertToPosition(6, 1));
					tapRocketTutorialData.SetHintText ("To activate a rocket, try tapping on it!");
					tapRocketTutorialData.SetTutorialActionType (TutorialActionType.TAP_ELEMENT);

					// Callback when this stage is completed
					tmpTutorialData.SetCallBack (() => {
						// The token at (5,1) is read when this callback runs, 0.2 seconds after
						// the first step completes, not while the list is built, so the tap step
						// targets whatever top-layer element occupies that cell at that time.
						DOTween.Sequence().SetDelay(0.2f).AppendCallback(() => 
						                                                 {tapRocketTutorialData.SetTargetableTokens (new List<Token>{grid.getElement (5,1, ElementLayer.TOP).Token});					
						});
					});

					tapRocketTutorialData.SetTargetElementCellRC1 (new CellRC (5, 1));
					tapRocketTutorialData.SetTargetElementCellRC2 (new CellRC (4, 1));
					tutorialList.Add (tapRocketTutorialData);
					
					
					// 4 definition -  bottom row
					List<Vector3> tutorialCells4 = new List < Vector3 > () {
						{ConvertToPosition(5, 6)}, {ConvertToPosition(3, 7)}, {ConvertToPosition(4, 7)}, {ConvertToPosition(5, 7)}, {ConvertToPosition(6, 7)},
					};

					// Swap (5,7) with (5,6); five cells are highlighted and the arrow goes to
					// (6,6).
					TutorialData tmpTutorialData2 = createTutorialSwapElements (tutorialCells4, 
					                                                           "Cool, let's make one more rocket!",
					                                                           new Vector3 (-100.0f, 40.0f), ConvertToPosition(6, 6), new CellRC (5, 7), new CellRC (5, 6));
					tutorialList.Add ( tmpTutorialData2 );
					
					
					// Rocket action definition step
					TutorialData swapRocketTutorialData = new TutorialData ();
					
					// Callback when this stage is completed
					tmpTutorialData2.SetCallBack (() => {
						// Attached to step three but fills swapRocketTutorialData, whose other
						// fields are set below; the lambda captures the variable, so those setters
						// apply to the same object. The token at (6,7) is read 0.2 seconds after
						// that step completes.
						DOTween.Sequence().SetDelay(0.2f).AppendCallback(() => 
						                                                 {swapRocketTutorialData.SetTargetableTokens (new List<Token>{grid.getElement (6,7, ElementLayer.TOP).Token});
						});
					});

					// This time, this cannot be dismissed, has to swap the rocket
					List<Vector3> tutorialCells7 = new List < Vector3 > () {
						{ConvertToPosition(6, 7)}, {ConvertToPosition(5, 7)},
					};
					swapRocketTutorialData.SetCenterRects (tutorialCells7);
					swapRocketTutorialData.SetHintPos (new Vector3 (-100.0f, 40.0f));

					swapRocketTutorialData.SetArrowPos (ConvertToPosition(6, 7));
					swapRocketTutorialData.SetHintText ("You can also activate a rocket by swapping it with another element. Swap now!");
					swapRocketTutorialData.SetTutorialActionType (TutorialActionType.SWAP_ELEMENT);
					
					// The rocket at (6,7) is swapped with (5,7), the two highlighted cells.
					swapRocketTutorialData.SetTargetElementCellRC1 (new CellRC (6, 7));
					swapRocketTutorialData.SetTargetElementCellRC2 (new CellRC (5, 7));
					tutorialList.Add (swapRocketTutorialData);
					
					tutorialList.Add (createSimpleTutorialDialogue("Good work! Continue collecting design elements to win!",
					                                               tutorialGeneralDialougPos));
					tutorialDataList = tutorialList;
					break;
				}
				
				// Level 5 - hammer introduction
			case LevelNumber.LEVEL5:
			{
				// The level grants 3 of this booster before the dialogue points at it.
				player.IncreaseBoosterAsset( BoosterType.HUMMER, 3);
				HandBoosterAssetView tmpView = Object.FindObjectOfType<HandBoosterAssetView> ();
				// Needs a HandBoosterAssetView in the scene; the highlight uses its local position
				// plus its parent's local position, with the booster hole size instead of grid
				// cells.
				Vector3 pos = tmpView.transform.localPosition + tmpView.transform.parent.localPosition;

				TutorialData tmpTutorialData = createSimpleTutorialDialogue("Cool! Now you can use the Hammer Booster to knock out any difficult design elements!",
				                                               				tutorialGeneralDialougPos);

				// The highlight rect takes only x and y, so its z is zero, while the arrow gets
				// pos unchanged.
				List<Vector3> tutorialCells = new List< Vector3 > () { new Vector3 ( pos.x, pos.y) };
				tmpTutorialData.SetCenterRects (tutorialCells);
				tmpTutorialData.SetHoleSize ( ViewConstant.TUTORIAL_HOLE_SIZE_BOOSTER);
				tmpTutorialData.SetArrowPos (pos);
				tutorialDataList.Add (tmpTutorialData);
				break;
			}
				
				// Level 6 - teddy bear introduction
			case LevelNumber.LEVEL6:
				{
					// Five cells form a cross around (2,4); the swap is (1,4) with (2,4), and the
					// arrow uses a fixed position instead of a converted cell.
					List<Vector3> tutorialCells = new List < Vector3 > () {
						{ConvertToPosition(1, 4)}, {ConvertToPosition(2, 4)}, {ConvertToPosition(2, 3)}, {ConvertToPosition(2, 5)}, {ConvertToPosition(3, 4)},
					};
					tutorialDataList.Add ( createTutorialSwapElements (tutorialCells, "Collect the Teddy Bear by matching elements next to it.",
					                                       new Vector3 (420.0f, -140.0f), new Vector3 ( 0.0f, 100.0f), new CellRC (1, 4), new CellRC (2, 4)));

					tutorialDataList.Add (createSimpleTutorialDialogue("Terrific work! Let's finish collecting the Teddy Bears to win!",
					                                               tutorialGeneralDialougPos));
					break;
				}
				
				// Level 7 - brush introduction
			case LevelNumber.LEVEL7:
				{
					player.IncreaseBoosterAsset( BoosterType.BRUSH, 3);
					HandBoosterAssetView tmpView = Object.FindObjectOfType<HandBoosterAssetView> ();
					// Same as level 5 but with the brush booster, and the highlight and arrow are
					// raised 10 units.
					Vector3 pos = tmpView.transform.localPosition + tmpView.transform.parent.localPosition; pos.y += 10;

					TutorialData tmpTutorialData = createSimpleTutorialDialogue("Fantastic! You can now use the Brush Booster to make a clean sweep!",
					                                                           tutorialGeneralDialougPos);

					List<Vector3> tutorialCells = new List< Vector3 > () { new Vector3 ( pos.x, pos.y) };
					tmpTutorialData.SetCenterRects (tutorialCells);
					tmpTutorialData.SetHoleSize ( ViewConstant.TUTORIAL_HOLE_SIZE_BOOSTER);
					tmpTutorialData.SetArrowPos (pos);
					tutorialDataList.Add (tmpTutorialData);
					break;
				}
				
				// Level 8 - chain introduction
			case LevelNumber.LEVEL8:
				{
					List<Vector3> tutorialCells = new List < Vector3 > () {
						{ConvertToPosition(4, 2)}, {ConvertToPosition(4, 3)}, {ConvertToPosition(4, 4)}, {ConvertToPosition(4, 5)},
					};
					// Four cells along row 4; the swap is (4,2) with (4,3), and the arrow sits at
					// (5,3).
					tutorialDataList.Add ( createTutorialSwapElements (tutorialCells, "Oh no, some elements are stuck in chains. Let's make a match to free them.",
					                                       new Vector3 (260.0f, -240.0f), ConvertToPosition(5, 3), new CellRC (4, 2), new CellRC (4, 3)));
					
					tutorialDataList.Add (createSimpleTutorialDialogue("Nice! Not even chains can hold you back from finishing this space!",
					                                        tutorialGeneralDialougPos));
					break;
				}
				
				// Level 12 - closed light introduction
			case LevelNumber.LEVEL12:
				{
					// Levels 12, 14, 52, 104 and 120 each use one informational step: highlighted
					// cells, a hint and an OK button, with no action type or target cells.
					TutorialData tmp = new TutorialData ();
					List<Vector3> tutorialCells = new List< Vector3 > () {
						{ConvertToPosition(5, 2)}, {ConvertToPosition(5, 3)}, {ConvertToPosition(5, 4)}, {ConvertToPosition(3, 3)},
					};
					tmp.SetCenterRects (tutorialCells);
					tmp.SetHintPos (new Vector3 (460.0f, -40.0f));
					tmp.SetButtonText ("OK");
					tmp.SetHintText ( "These lights will brigthen up the space! Make two consecutive matches next to them!");
					
					tutorialDataList.Add (tmp);
					break;
				}
				
				// Level 14 - open gift box introduction
			case LevelNumber.LEVEL14:
				{
					TutorialData tmp = new TutorialData ();
					List<Vector3> tutorialCells = new List< Vector3 > () {{ConvertToPosition(5, 2)}, {ConvertToPosition(5, 4)}, {ConvertToPosition(5, 6)}};
					tmp.SetCenterRects (tutorialCells);
					tmp.SetHintPos (new Vector3 (260.0f, 160.0f));
					tmp.SetButtonText ("OK");
					tmp.SetHintText ( "Jackpot! Let's open these boxes and see what design elements we can find! Just make a match next to them.");
					
					tutorialDataList.Add (tmp);
					break;
				}
				
				// Level 30 - carpet introduction
			case LevelNumber.LEVEL30:
				{
					List<Vector3> tutorialCells = new List< Vector3 > () {
						{ConvertToPosition( 2, 3)}, {ConvertToPosition( 3, 2)}, {ConvertToPosition( 3, 1)}, {ConvertToPosition( 3, 3)}, {ConvertToPosition( 3, 4)},
					};
					// Swap (3,3) with (2,3) among five highlighted cells, with the arrow on (3,3).
					tutorialDataList.Add ( createTutorialSwapElements (tutorialCells, "Make a match with at least one element on top of the carpet to lay it out.Try it now!",
					                                       new Vector3 (420.0f, 100.0f), ConvertToPosition(3, 3), new CellRC (3, 3), new CellRC (2, 3)));
					
					tutorialDataList.Add (createSimpleTutorialDialogue("Smooth move! Continue matching on top of carpet pieces to cover the rest of the field!",
					                                        tutorialGeneralDialougPos));
					break;
				}
				                    
				// Level 52 - flower tray introduction
			case LevelNumber.LEVEL52:
				{
					TutorialData tmp = new TutorialData ();
					List<Vector3> tutorialCells = new List< Vector3 > () {{ConvertToPosition(5, 4)}, {ConvertToPosition(5, 5)}, {ConvertToPosition(6, 4)}, {ConvertToPosition(6, 5)}};
					tmp.SetCenterRects (tutorialCells);
					tmp.SetHintPos (new Vector3 (260.0f, 160.0f));
					tmp.SetButtonText ("OK");
					tmp.SetHintText ( "Make a match next to the flower tray to collect a flower pot. Give it a try now!");
					
					tutorialDataList.Add (tmp);
					break;
				}
				
				// Level 104 - ice key introduction
			case LevelNumber.LEVEL104:
				{
					TutorialData tmp = new TutorialData ();
					List<Vector3> tutorialCells = new List< Vector3 > () {
						{ConvertToPosition( 6, 1)}, {ConvertToPosition( 6, 3)}, {ConvertToPosition( 6, 5)}, {ConvertToPosition( 6, 7)}, {ConvertToPosition( 6, 9)},
					};
					tmp.SetCenterRects (tutorialCells);
					tmp.SetHintPos (new Vector3 (260.0f, 160.0f));
					tmp.SetButtonText ("OK");
					tmp.SetHintText ( "Free the key from the ice by making a match next to it. Give it a try now!");
					
					tutorialDataList.Add (tmp);
					break;
				}
				
			case LevelNumber.LEVEL120:
			{
				TutorialData tmp = new TutorialData ();
				List<Vector3> tutorialCells = new List< Vector3 > () {
					{ConvertToPosition( 7, 2)}, {ConvertToPosition( 7, 4)}, {ConvertToPosition( 7, 6)}
				};
				tmp.SetCenterRects (tutorialCells);
				tmp.SetHintPos (new Vector3 (260.0f, 160.0f));
				tmp.SetButtonText ("OK");
				tmp.SetHintText ( "Make a match next to the waffle maker to collect a waffle. Let's give it a try now!");

				tutorialDataList.Add (tmp);
				break;
			}
			}
			
			// The level is marked viewed as soon as the list is handed to the view, not when the
			// player finishes the steps.
			viewInterface.addTutorial(tutorialDataList);
			player.SetTutorialViewed (levelNumber);
		}
	}
}
