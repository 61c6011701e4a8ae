/*
 * Base for turn commands: its Execute clears the score meter, then calls retain on each of the
 * seven injected mechanics. The other injected services are only declared here for subclasses to
 * use.
 */
using UnityEngine;


public abstract class UserTurnCommand : MatchGameCommand
{

	[Inject]
	public MechanicChargingFlower mechanicChargingFlower{ get; set; }

    [Inject]
    public MechanicColorChanging mechanicColorChanging { get; set; }

    [Inject]
    public MechanicIce mechanicIce { get; set; }

    [Inject]
    public MechanicCalendar mechanicCalendar { get; set; }

    [Inject]
    public MechanicSpider mechanicSpider { get; set; }

    [Inject]
    public MechanicButterfly mechanicButterfly { get; set; }

    [Inject]
    public MechanicPaperLanternLamp mechanicPaperLanternLamp { get; set; }

    [Inject]
	public ScoreMeter scoreMeter{ get; set; }

	[Inject]
	public LevelLogService levelLogService{ get; set; }

	[Inject]
	public ElementActivityList elementActivityList{ get; set; }
	
	public override void Execute()
	{
		scoreMeter.clear();
		
		mechanicChargingFlower.retain();
        mechanicColorChanging.retain();
        mechanicIce.retain();
        mechanicCalendar.retain();
        mechanicSpider.retain();
        mechanicPaperLanternLamp.retain();
        // Butterfly is retained last, after the paper lantern lamp, although it is declared before
        // it.
        mechanicButterfly.retain();
    }
}
