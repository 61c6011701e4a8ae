// The popup prefabs that PopupCommand loads from prefab/popups/<PopupType>: a root with a RectTransform carrying
// the popup's view; the editor's fields of the view get blank placeholders. A scene may register a fuller one.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Popups
{
	private static readonly Dictionary<PopupType, Type> viewByPopup = new Dictionary<PopupType, Type>
	{
		{ PopupType.COIN_QUEST_CONGRATS, typeof(CoinQuestCongratsView) },
		{ PopupType.GEM_SHOP, typeof(GemShopView) },
		{ PopupType.HD_LEVEL_REWARD, typeof(HDLevelRewardPopup) },
		{ PopupType.HD_LEVEL_REWARD_ABOUT, typeof(HDLevelRewardAboutPopup) },
		{ PopupType.HD_ROOM_COMPLETE, typeof(HDRoomCompletePopupView) },
		{ PopupType.LEVEL_COMPLETED, typeof(LevelCompletedView) },
		{ PopupType.LEVEL_COMPLETED_HARD, typeof(LevelCompletedView) },
		{ PopupType.LEVEL_DETAIL, typeof(LevelDetailView) },
		{ PopupType.LIFE_SHOP, typeof(LifeShopView) },
		{ PopupType.NEW_BOOSTER_SHOP, typeof(NewBoosterShopView) },
		{ PopupType.NO_MORE_AVAILABLE_SHUFFLES, typeof(LevelFailedView) },
		{ PopupType.OUT_OF_MOVES, typeof(OutOfMovesView) },
		{ PopupType.PRE_BOOSTER_SHOP, typeof(PreBoosterShopView) },
		{ PopupType.PURCHASE_CONGRATS, typeof(PurchaseCongratsView) },
		{ PopupType.PURCHASE_FAILED, typeof(PurchaseFailedView) },
		{ PopupType.QUIT_LEVEL, typeof(LevelFailedView) },
		{ PopupType.RATE_US, typeof(RateUsView) },
		{ PopupType.ROOM_LIST, typeof(HDRoomListPopupView) },
	};

	public static void RegisterPrefabs()
	{
		foreach (KeyValuePair<PopupType, Type> popup in viewByPopup)
		{
			Type view = popup.Value;
			Engine.RegisterPrefab("prefab/popups/" + popup.Key, () => Prefab(popup.Key.ToString(), view));
		}
	}

	// A prefab root with a RectTransform and the given components.
	public static GameObject Prefab(string name, params Type[] components)
	{
		GameObject prefab = new GameObject(name, typeof(RectTransform));
		foreach (Type component in components)
		{
			prefab.AddComponent(component);
		}
		return prefab;
	}
}
