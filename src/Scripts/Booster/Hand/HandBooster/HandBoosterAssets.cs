/*
 * Maps booster types to held assets. Get returns the asset only when it is present, non-null and
 * has a positive amount, else null.
 */
using System.Collections.Generic;
using UnityEngine;

public class HandBoosterAssets : Dictionary<BoosterType, HandBoosterAsset>
{
	public HandBoosterAsset Get (BoosterType boosterType)	{
		HandBoosterAsset handBooster = default(HandBoosterAsset);
		HandBoosterAsset handBoosterAsset;
		if(TryGetValue(boosterType, out handBoosterAsset) && handBoosterAsset != null && handBoosterAsset.Amount > 0) {
			handBooster = handBoosterAsset;
		}
		return handBooster;
	}
}
