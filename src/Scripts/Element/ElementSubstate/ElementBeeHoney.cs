/*
 * Honey substate element that unregisters itself from the injected honey mechanic before its base
 * removal completes.
 */
using strange.extensions.pool.api;

public sealed class ElementBeeHoney : ElementSubstateAbstract
{
	public ElementBeeHoney() : base(ElementType.BEE_HONEY) { }

	[Inject(ElementType.BEE_HONEY)]
	public override IPool elementPool { get; set; }

	[Inject]
	public MechanicBeeHoney mechanic { get; set; }
	
	public override void OnRemoveComplete ()	{
		this.mechanic.clear(this);
		base.OnRemoveComplete();
	}

}
