using DG.Tweening;
using strange.extensions.command.impl;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using strange.extensions.context.api;

public class PopupCommand : ObservationSubject
{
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
		if (popupType == PopupType.LEVEL_COMPLETED && player.GetLevelDifficulty(player.LevelNumber) > 0)
		{
			popupType = PopupType.LEVEL_COMPLETED_HARD;
		}
		PV val = Create<PV>(popupType);
		if ((UnityEngine.Object)val != (UnityEngine.Object)null)
		{
			val.transform.localPosition = new Vector3(val.transform.localPosition.x, val.transform.localPosition.y, 10f - (float)popups.Count * 0.1f);
			if (val is LevelDetailView)
			{
				(val as LevelDetailView).Show(player, true);
				player.RefreshBoosterAssets();
			}
			else if (val is LevelDetailMatchView)
			{
				(val as LevelDetailMatchView).Show(player, true);
				player.RefreshBoosterAssets();
			}
			else if (val is LevelFailedView)
			{
				levelEscapeCommand.Execute();
				(val as LevelFailedView).Show(player.LevelNumber, player.Lives);
			}
			else if (val is OutOfMovesView)
			{
				playerGems.SetAmount(player.Gems, false);
				(val as OutOfMovesView).Show(30 * (int)Mathf.Pow(2f, player.extraMovesCount), HDGlobal.LevelConfig.Objective.ToLevelObjectiveData());
			}
			else if (val is GemShopView)
			{
				(val as GemShopView).Show(player.Gems);
			}
			else if (val is LifeShopView)
			{
				(val as LifeShopView).Show(Mathf.Max(5 - player.Lives, 0));
			}
			else if (val is PreBoosterShopView)
			{
				(val as PreBoosterShopView).Show(NewBoosterShopView.boosterType);
			}
			else if (val is NewBoosterShopView)
			{
				(val as NewBoosterShopView).Show(NewBoosterShopView.boosterType);
			}
			else
			{
				val.Show(onShown);
			}
		}
		return val;
	}

	private Transform GetPopupParent()
	{
		if ((UnityEngine.Object)parent == (UnityEngine.Object)null)
		{
			GameObject gameObject = GameObject.FindGameObjectWithTag("MainCanvas");
			if ((UnityEngine.Object)gameObject != (UnityEngine.Object)null)
			{
				parent = gameObject.transform;
			}
		}
		return parent;
	}

	public PV Create<PV>(PopupType popupType) where PV : PopupView
	{
		PV result = (PV)null;
		string name = Enum.GetName(typeof(PopupType), popupType);
		string path = Path.Combine("prefab/popups", name);
		GameObject original = Resources.Load<GameObject>(path);
		GameObject gameObject = UnityEngine.Object.Instantiate(original, GetPopupParent());
		if ((UnityEngine.Object)gameObject != (UnityEngine.Object)null)
		{
			gameObject.name = name;
			result = gameObject.GetComponent<PV>();
			if ((UnityEngine.Object)result != (UnityEngine.Object)null)
			{
				result.init();
				popups.Push(result);
			}
		}
		return result;
	}
}
