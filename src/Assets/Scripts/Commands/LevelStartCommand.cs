/// <summary>
/// Requests the level configuration; when the service reports completion, it clears that completion
/// callback and runs the level setup command.
/// </summary>
public sealed class LevelStartCommand : MatchGameCommand
{
	[Inject]
	public ILevelConfigService levelConfigService{ get; set; }

	[Inject]
    public LevelLogService levelLogService{ get; set; }

	[Inject]
	public LevelSetupCommand levelSetupCommand{ get; set; }
	
	public override void Execute()
	{
		levelConfigService.onComplete (onLevelConfigComplete);
		levelConfigService.request ();
	}
	
	private void onLevelConfigComplete()
	{
		levelConfigService.onComplete (null);
		levelSetupCommand.Execute ();
	}
}
