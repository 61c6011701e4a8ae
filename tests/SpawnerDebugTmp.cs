// temporary (spawners helper): removed before the end
using System.Linq;
using Xunit;
using Xunit.Abstractions;

public class SpawnerDebugTmp
{
	private readonly ITestOutputHelper output;
	public SpawnerDebugTmp(ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void Run()
	{
		string[] lines = System.IO.File.ReadAllLines("/tmp/spawners/play30.in");
		Play.Boot(MatchGameRoot.SCENE, 30);
		Grid grid = Start.Get<Grid>();
		string screen = "";
		foreach (string line in lines)
		{
			screen = Start.Do(line);
			for (int r = 0; r < grid.RowCount; r++) for (int c = 0; c < grid.ColumnCount; c++) foreach (ElementLayer layer in new[] { ElementLayer.SUBSTATE, ElementLayer.TOP })
			{
				IElement e = grid.hasCell(r, c) ? grid.getElement(r, c, layer) : null;
				if (e != null && e.IsActive()) output.WriteLine(line + " ACTIVE " + e.Type + " " + e.RC + " " + layer);
			}
		}
		var map = (System.Collections.IDictionary)typeof(Grid).GetField("elementByTokenMap", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(grid);
		foreach (IElement e in map.Values) if (e.IsActive()) output.WriteLine("MAPACTIVE " + e.Type + " " + e.RC + " " + e.Layer);
		output.WriteLine(screen); output.WriteLine("idle " + grid.IsIdle() + " enabled " + grid.IsEnabled() + " acts " + Start.Get<ElementActivityList>().GetActivityCount() + " routes " + Start.Get<ElementRouteMap>().Count() + " tut " + Start.Get<ViewInterface>().hasTutorial() + " " + Start.Get<ViewInterface>().isTutorialActivated());
	}
}
