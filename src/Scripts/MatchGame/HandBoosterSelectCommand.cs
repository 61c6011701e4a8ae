/*
 * Handles a tap on a hand booster of a type held in the asset map. During a tutorial, the tap
 * counts only when the current step asks to tap that same booster. An owned booster toggles the
 * selection on and off. With none left, the booster shop opens for that type.
 */
using strange.extensions.command.impl;

public sealed class HandBoosterSelectCommand : MatchGameCommand
{
	[Inject]	public		HandBoosterAssets		handBoosterAssets	{	get ; set ;	}

	[Inject]	public		HandBoosterSelection	handBoosterSelection{	get ; set ;	}

	[Inject]	public		PopupCommand			popupCommand		{	get ; set ;	}

	public void Execute(
			BoosterType					handBoosterType
	) {
		if( handBoosterAssets.ContainsKey(handBoosterType) == true ) {
			if(viewInterface.isTutorialActivated()) {
				TutorialData data = viewInterface.getCurrentTutorialData() ;
				if(
					data != null &&
					data.actionType == TutorialActionType.TAP_BOOSTER &&
					data.targetBoosterType == handBoosterType
				) {
					viewInterface.hideTutorial();
					viewInterface.showTutorial();
				}
				else {
					return ;
				}
			}
			if(handBoosterAssets[handBoosterType].Amount > 0) {
				if(handBoosterSelection.Value != handBoosterType ) {
					handBoosterSelection.Value = handBoosterType ;
				}
				else {
					handBoosterSelection.clear() ;
				}
			}
			else {
				NewBoosterShopView.boosterType = handBoosterType ;
				popupCommand.Open( PopupType.NEW_BOOSTER_SHOP ) ;
			}
		}
	}
}
