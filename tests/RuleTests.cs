using System.Collections.Generic;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests {
    [Fact]
    public void ContentPoolGivesEachItemOnceBeforeAnyRepeats() {
        var pool = new ContentPoolS<string>();
        typeof(ContentPoolS<string>).GetField("initialPool", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(pool, new List<string> { "a", "b", "c" });
        var popped = Enumerable.Range(0, 6).Select(_ => pool.Pop()).ToList();
        Assert.Equal(new[] { "a", "b", "c" }, popped.Take(3).OrderBy(x => x));
        Assert.Equal(new[] { "a", "b", "c" }, popped.Skip(3).OrderBy(x => x));
    }
}
