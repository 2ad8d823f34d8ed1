using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void TheHostRunsTheFrameLoop()
    {
        Game.Start();
        float before = Time.time;
        Commands.Execute("wait 1");
        Assert.InRange(Time.time - before, 0.99f, 1.01f);
        Assert.NotNull(Camera.main);
    }
}
