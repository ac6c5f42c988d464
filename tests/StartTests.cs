using Xunit;

public class StartTests
{
    [Fact]
    public void FreshStartRunsTheInitScene()
    {
        using var game = new GamePlayer();
        string screen = game.Run("show");
        Assert.StartsWith("scene: init", screen);
        Assert.DoesNotContain("Exception", game.Err);
    }
}
