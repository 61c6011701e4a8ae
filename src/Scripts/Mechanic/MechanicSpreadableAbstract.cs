/*
 * Mechanic for elements that spread. SpreadFrom picks replaceable grid elements and pairs each
 * passive one with a new spread instance. It registers each pair with the replace command, then
 * hands the view both lists with the command's Execute as the completion callback.
 */
using System.Collections.Generic;
using strange.extensions.pool.api;

public abstract class MechanicSpreadableAbstract : MechanicElementAbstract
{
	private readonly ElementType spreadType;
	/// <summary>
	/// Pool for the spread type, looked up in init after the base pool.
	/// </summary>
	private IPool spreadPool;
	protected List<Token> replaceElements;
	protected List<ElementData> spreadElements;

	public MechanicSpreadableAbstract (ElementType elementType, ElementType spreadType) : base (elementType) {
		this.spreadType = spreadType;
		replaceElements = new List<Token>();
		spreadElements = new List<ElementData>();
	}

	[Inject]
	public ElementReplaceCommand elementReplaceCommand { get; set; }

	public override void init ()	{
		base.init();
		spreadPool = elementCreator.getElementPool(this.spreadType);
	}

	public virtual IElement CreateSpread(ElementSpreadableAbstract originElement = null) {
		return spreadPool.GetInstance() as IElement;
	}

	/// <summary>
	/// Calls release on every tracked element that is an ElementSpreadableAbstract.
	/// </summary>
	protected override void onRelease ()	{
		foreach(IElement element in Elements) {
			ElementSpreadableAbstract spreadableElement = element as ElementSpreadableAbstract;
			if(spreadableElement != null) {
				spreadableElement.release();
			}
		}
	}

	public void SpreadFrom (ElementSpreadableAbstract originElement) {
		if(originElement != null)	{
			// The number requested comes from the origin's spread quantity. Null and non-passive
			// elements are skipped, as are those for which CreateSpread returns null.
			ElementList replaceableElements = grid.findReplaceableElements(originElement.GetSpreadQuantity());
			// Both lists are reused across calls and passed to the view, so they are emptied
			// first.
			this.replaceElements.Clear();
			this.spreadElements.Clear();
			replaceableElements.ForEach(delegate(IElement element)
			{
				IElement spread = null;
				if(element != null && element.IsPassive() && (spread = CreateSpread(originElement)) != null) {
					element.SetElementActive();
					this.elementReplaceCommand.setReplacement(element, spread);
					this.replaceElements.Add(element.Token);
					this.spreadElements.Add(spread.toElementData());
				}
			});
			replaceableElements.Clear();
			viewInterface.SpreadElements(originElement.Token, spreadElements, this.replaceElements, new DG.Tweening.TweenCallback(elementReplaceCommand.Execute));
		}
	}
}
