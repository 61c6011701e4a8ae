/*
 * Base command that builds popup views from prefabs and opens them with the data each view needs.
 * Create loads the prefab named after the PopupType from the popup folder under Resources, parents
 * it to the MainCanvas object, initialises it and pushes it on the shared popups stack. Open then
 * sets the popup's depth from the stack size and picks a Show call by the view's concrete type.
 * Subclasses reuse Create and the injected player and stack.
 */
using DG.Tweening;
using strange.extensions.command.impl;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using strange.extensions.context.api;

public class PopupCommand : ObservationSubject
{
	/// <summary>
	/// Cached MainCanvas transform, filled lazily by GetPopupParent.
	/// </summary>
	private Transform parent;

	[Inject(ContextKeys.CONTEXT_VIEW)]
	public GameObject contextView { get; set; }

	[Inject]
	public Player player { get; set; }

	[Inject]
	public PlayerLevelProgress playerLevelProgress { get; set; }

	[Inject]
	public PlayerGems playerGems { get; set; }

	[Inject]
	public Stack<PopupView> popups { get; set; }

	[Inject]
	public LevelEscapeCommand levelEscapeCommand { get; set; }

	public PopupView Open(PopupType popupType, TweenCallback onShown = null)
	{
		return Open<PopupView>(popupType, onShown);
	}

	public PV Open<PV>(PopupType popupType, TweenCallback onShown = null) where PV : PopupView
	{
		// A completed level with difficulty above 0 loads the hard variant prefab instead.
		if (popupType == PopupType.LEVEL_COMPLETED && player.GetLevelDifficulty(player.LevelNumber) > 0)
		{
			popupType = PopupType.LEVEL_COMPLETED_HARD;
		}
		PV popupView = Create<PV>(popupType);
		if (popupView != null)
		{
			// Each popup on the stack moves z 0.1 closer, e.g. with 3 entries z is POPUP_DEPTH -
			// 0.3. Create has already pushed this popup, so its own entry is counted.
			popupView.transform.localPosition = new Vector3(popupView.transform.localPosition.x, popupView.transform.localPosition.y, ViewConstant.POPUP_DEPTH - popups.Count * 0.1f);
			// Type checks run in order, so a view that derives from an earlier type takes that
			// branch. Only the final else passes onShown.
			if (popupView is LevelDetailView)
			{
				(popupView as LevelDetailView).Show(player, true);
				player.RefreshBoosterAssets();
			}
			else if (popupView is LevelDetailMatchView)
			{
				(popupView as LevelDetailMatchView).Show(player, true);
				player.RefreshBoosterAssets();
			}
			else if (popupView is LevelFailedView)
			{
				// The escape command runs before the failed view is shown.
				levelEscapeCommand.Execute();
				(popupView as LevelFailedView).Show(player.LevelNumber, player.Lives);
			}
			else if (popupView is OutOfMovesView)
			{
				// Refreshes the gem display first. The extra-moves price doubles with each
				// purchase, e.g. extraMovesCount 2 gives 30 * 4 = 120.
				playerGems.SetAmount(player.Gems, false);
				(popupView as OutOfMovesView).Show(30 * (int)Mathf.Pow(2f, player.extraMovesCount), HDGlobal.LevelConfig.Objective.ToLevelObjectiveData());
			}
			else if (popupView is GemShopView)
			{
				(popupView as GemShopView).Show(player.Gems);
			}
			else if (popupView is LifeShopView)
			{
				(popupView as LifeShopView).Show(Mathf.Max(5 - player.Lives, 0));
			}
			else if (popupView is PreBoosterShopView)
			{
				(popupView as PreBoosterShopView).Show(NewBoosterShopView.boosterType);
			}
			else if (popupView is NewBoosterShopView)
			{
				(popupView as NewBoosterShopView).Show(NewBoosterShopView.boosterType);
			}
			else
			{
				popupView.Show(onShown);
			}
		}
		return popupView;
	}

	private Transform GetPopupParent()
	{
		// The lookup is retried on every call until a MainCanvas-tagged object exists. Until then
		// parent stays null and popups are instantiated at the scene root.
		if (parent == null)
		{
			GameObject gameObject = GameObject.FindGameObjectWithTag("MainCanvas");
			if (gameObject != null)
			{
				parent = gameObject.transform;
			}
		}
		return parent;
	}

	public PV Create<PV>(PopupType popupType) where PV : PopupView
	{
		PV result = null;
		string name = Enum.GetName(typeof(PopupType), popupType);
		string path = Path.Combine(ViewConstant.PREFAB_POPUP_FOLDER, name);
		GameObject prefab = Resources.Load<GameObject>(path);
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab, GetPopupParent());
		if (gameObject != null)
		{
			gameObject.name = name;
			// A prefab without a PV component returns null; the instance stays in the scene and is
			// not pushed.
			result = gameObject.GetComponent<PV>();
			if (result != null)
			{
				result.init();
				popups.Push(result);
			}
		}
		return result;
	}
}
