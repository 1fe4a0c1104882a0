using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void ScoresAWellAimedShot ()
	{
		Launch ();
		Shoot ();
		Wait (2);
		Assert.Equal (3, state.currentPoints);
		Assert.Equal (1, player.cleanShots);
	}
}
