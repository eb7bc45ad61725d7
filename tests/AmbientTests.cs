using System.Linq;
using Jalmeria;
using Jalmeria.Map;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Village = Jalmeria.Village.Village;

public class AmbientTests
{
    private readonly ITestOutputHelper output;
    public AmbientTests(ITestOutputHelper output) { this.output = output; }

    [Fact]
    public void Explore()
    {
        Play.Load(1);
        Transform cam = MainCamera.Instance.transform;
        output.WriteLine("start " + cam.localPosition);
        output.WriteLine(Play.Do("key RightArrow"));
        output.WriteLine("right " + cam.localPosition);
        output.WriteLine(Play.Do("key RightArrow 2"));
        output.WriteLine("right hold " + cam.localPosition);
        output.WriteLine(Play.Do("key W 2"));
        output.WriteLine("W hold " + cam.localPosition);
        output.WriteLine(Play.Do("drag LevelMap/Cells/Column_3/Cell_3_3 LevelMap/Cells/Column_4/Cell_4_3 right"));
        output.WriteLine("drag right " + cam.localPosition);
        output.WriteLine(Play.Do("drag LevelMap/Cells/Column_3/Cell_3_3 LevelMap/Cells/Column_2/Cell_2_3"));
        output.WriteLine("drag left " + cam.localPosition);
        output.WriteLine(Play.Do("wait 120"));
        var rabbits = Village.Instance.levelMap.ListMapEntitiesWithComponent<MapEntity>(true).Where(e => e.name.StartsWith("Rabbit")).ToList();
        output.WriteLine("rabbits " + rabbits.Count + " " + string.Join(" ", rabbits.Select(r => r.positionOnMap.x + "," + r.positionOnMap.y)));
        var fish = Village.Instance.levelMap.ListMapEntitiesWithComponent<Fish>(true);
        output.WriteLine("fish " + string.Join(" ", fish.Select(r => r.positionOnMap.x + "," + r.positionOnMap.y)));
    }
}
